// Stand-in for Unity's rendering and devices: renderers, materials, lights, cameras, quality
// settings, the XR device and the video player hold their fields. Camera.Render draws nothing;
// ScreenCapture writes a blank PNG of the screen size.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        /// <summary>
        /// Any name yields a shader here, made and cached on first use; Unity's Shader.Find returns
        /// null for a name it does not know.
        /// </summary>
        public static Shader Find(string name) => shaders.TryGetValue(name, out Shader s) ? s : shaders[name] = new Shader { name = name };
    }

    public class Texture : Object { }
    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Shader shader;
        public Texture mainTexture;
        public Color color = Color.white;
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? "Material"; }
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class Renderer : Component
    {
        bool _enabled = true;
        public bool enabled { get => _enabled; set => _enabled = value; }
        public Material[] materials = new Material[0];
        public Material material
        {
            get { if (materials.Length == 0) materials = new[] { new Material((Shader)null) }; return materials[0]; }
            set { if (materials.Length == 0) materials = new Material[1]; materials[0] = value; }
        }
        /// <summary>
        /// Both properties give the same array entry here; in Unity, reading material makes a
        /// per-renderer copy of the shared material.
        /// </summary>
        public Material sharedMaterial { get => material; set => material = value; }
    }
    public class MeshRenderer : Renderer { }

    public class Light : Behaviour { public float intensity = 1f; }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public float nearClipPlane = 0.3f, fieldOfView = 60f, aspect = 16f / 9f;
        public int cullingMask = -1;
        public float depth;
        public int renderCount { get; private set; }

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

        public Ray ViewportPointToRay(Vector3 p)
        {
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = new Vector3((p.x - 0.5f) * 2f * tan * aspect, (p.y - 0.5f) * 2f * tan, 1f);
            // The ray starts at the camera's position here; Unity's ray starts on the near clip
            // plane.
            return new Ray(transform.position, transform.rotation * local);
        }

        /// <summary>Draws nothing; counts the renders.</summary>
        public void Render() => renderCount++;
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = index;
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank PNG of the screen size times superSize.</summary>
        public static void CaptureScreenshot(string filename, int superSize = 1)
        {
            int w = Screen.width * Math.Max(1, superSize), h = Screen.height * Math.Max(1, superSize);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + w * 3];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            using var f = File.Create(filename);
            f.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, w); BigEndian(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 2;
            Chunk(f, "IHDR", ihdr); Chunk(f, "IDAT", raw.ToArray()); Chunk(f, "IEND", new byte[0]);
        }

        static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head);
            s.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in head.Skip(4).Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            BigEndian(tail, 0, (int)~crc);
            s.Write(tail);
        }
    }
}

namespace UnityEngine.XR
{
    public static class XRDevice
    {
        /// <summary>
        /// Does nothing here; in Unity it stops the headset's pose from driving this camera's
        /// transform.
        /// </summary>
        public static void DisableAutoXRCameraTracking(Camera camera, bool disabled) { }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object { }

    public class VideoPlayer : Behaviour
    {
        public string url;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
    }
}
