// Stand-in for Unity's animation, audio and particles: Animator keeps parameters and one state per
// layer (set by Play), AudioSource plays a clip for its length, ParticleSystem particles live a
// fixed time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => state == name;
        public bool IsTag(string tag) => state == tag;
    }

    public class Animator : Behaviour, ITicking
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<int, AnimatorStateInfo> layers = new Dictionary<int, AnimatorStateInfo>();
        public float speed = 1f;

        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) =>
            layers[layer < 0 ? 0 : layer] = new AnimatorStateInfo { state = stateName, normalizedTime = normalizedTime };

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            layers.TryGetValue(layerIndex, out AnimatorStateInfo s) ? s : new AnimatorStateInfo { state = string.Empty };

        void ITicking.Tick(float dt)
        {
            foreach (int layer in layers.Keys.ToList())
            {
                AnimatorStateInfo s = layers[layer];
                s.normalizedTime += dt * speed;
                layers[layer] = s;
            }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour, ITicking
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        float time;
        public bool isPlaying { get; private set; }

        void Awake() { if (playOnAwake && clip != null) Play(); }
        public void Play() { if (clip == null) return; time = 0; isPlaying = true; }
        public void Stop() { isPlaying = false; time = 0; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) => Debug.Log("PlayOneShot: " + (c == null ? "null" : c.name));

        void ITicking.Tick(float dt)
        {
            if (!isPlaying) return;
            time += dt;
            if (time >= clip.length)
            {
                if (loop) time -= clip.length;
                else Stop();
            }
        }
    }

    public class ParticleSystem : Component, ITicking
    {
        /// <summary>How long an emitted particle lives, in seconds.</summary>
        const float Lifetime = 1f;
        readonly List<float> ages = new List<float>();
        public int particleCount => ages.Count;
        public void Emit(int count) { for (int i = 0; i < count; i++) ages.Add(0); }

        void ITicking.Tick(float dt)
        {
            for (int i = 0; i < ages.Count; i++) ages[i] += dt;
            ages.RemoveAll(a => a >= Lifetime);
        }
    }
}
