// Stand-in for Unity's scene loading (UnityEngine.SceneManagement): a scene is its name. A Single
// load ends every object not kept by DontDestroyOnLoad and makes the scene active.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal SceneManagement.LoadSceneMode mode;
        internal bool unload;
        internal int startFrame;
        public bool allowSceneActivation = true;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; }
        public Scene(string name) { this.name = name; }
        public bool isLoaded => Engine.LoadedScenes.Contains(name);
    }

    public static class SceneManager
    {
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();

        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);
        public static int sceneCount => Engine.LoadedScenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(Engine.LoadedScenes[index]);
        /// <summary>
        /// Any name gives a scene here, loaded or not; Unity returns an invalid scene when no
        /// loaded scene has that name.
        /// </summary>
        public static Scene GetSceneByName(string name) => new Scene(name);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation { sceneName = sceneName, mode = mode, startFrame = Engine.Frame };
            operations.Add(op);
            return op;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // The load is applied at once here; Unity's LoadScene finishes it in the next frame.
            Apply(new AsyncOperation { sceneName = sceneName, mode = mode });
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            // As in Unity, a scene that is not loaded can't be unloaded.
            if (!Engine.LoadedScenes.Contains(sceneName)) throw new System.ArgumentException("Scene to unload is invalid");
            var op = new AsyncOperation { sceneName = sceneName, unload = true, startFrame = Engine.Frame };
            operations.Add(op);
            return op;
        }

        internal static void Reset() => operations.Clear();

        /// <summary>Runs at the end of each frame: a load reaches 0.9, and completes once allowed.</summary>
        internal static void Tick()
        {
            foreach (AsyncOperation op in operations.ToList())
            {
                if (op.startFrame == Engine.Frame) continue;
                if (op.unload)
                {
                    operations.Remove(op);
                    Engine.UnloadScenes(s => s == op.sceneName);
                    Engine.LoadedScenes.Remove(op.sceneName);
                    op.progress = 1; op.isDone = true;
                }
                else if (!op.allowSceneActivation) op.progress = 0.9f;
                else { operations.Remove(op); Apply(op); }
            }
        }

        static void Apply(AsyncOperation op)
        {
            if (op.mode == LoadSceneMode.Single)
            {
                Engine.UnloadScenes(s => s != Engine.DontDestroyScene);
                Engine.LoadedScenes.Clear();
                Engine.ActiveScene = op.sceneName;
            }
            Engine.LoadedScenes.Add(op.sceneName);
            op.progress = 1; op.isDone = true;
        }
    }
}
