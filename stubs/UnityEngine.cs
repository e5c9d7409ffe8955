// Stand-in for Unity core (UnityEngine): the object tree, Unity's null, messages, coroutines,
// Time, Input, Debug, Application, Screen, PlayerPrefs, Resources, the attributes, and the value
// types and math (vectors, quaternions in Unity's Z-X-Y Euler order, colors, Mathf with real
// Perlin noise, Random). The host (Unity's player loop) is played by Host.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = string.Empty;
        public virtual string name { get => _name; set => _name = value; }

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object u ? this == u : o is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Any object moves its root here; Unity's DontDestroyOnLoad accepts only a root
            // GameObject or a component on one, and warns for others.
            if (go != null) go.transform.root.gameObject.scene = Engine.DontDestroyScene;
        }

        /// <summary>
        /// Only a GameObject is copied here; Unity's Instantiate also copies a component (with its
        /// GameObject) or an asset and returns the copy as the same type.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Clone(original as GameObject);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type == typeof(GameObject)) { list.Add(go); continue; }
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
            }
            return list.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            // No Awake or OnEnable is sent to the new instance here, while Unity sends both when
            // it creates a ScriptableObject.
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            return so;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal string scene;
        bool active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Every object gets a RectTransform here; Unity gives a new GameObject a plain
            // Transform.
            components.Add(new RectTransform { gameObject = this });
            if (!asset) { scene = Engine.ActiveScene; Engine.Objects.Add(this); }
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            if (!value) Engine.ChangeActive(this, false, was);
            active = value;
            if (value && !was && activeInHierarchy) Engine.ChangeActive(this, true, false);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            // RequireComponent and DisallowMultipleComponent are not read here; Unity's
            // AddComponent adds the required components first and refuses a second
            // DisallowMultipleComponent script.
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (!isAsset && activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
        Component GetComponentInChildren(Type type)
        {
            if (!activeInHierarchy) return null;
            Component c = GetComponent(type);
            if (c != null) return c;
            foreach (Transform child in transform.children)
            {
                c = child.gameObject.GetComponentInChildren(type);
                if (c != null) return c;
            }
            return null;
        }

        /// <summary>Calls the method of that name on every script of this object, private ones too.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            // A method name that no script has is skipped without a word here; Unity's SendMessage
            // logs an error for it by default.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed) Engine.Call(mb, methodName, value);
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.Objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy && !g.destroyed);
        /// <summary>
        /// The name must match exactly here; Unity's GameObject.Find also takes a path of names
        /// split by '/'.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy && !g.destroyed);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (gameObject.isAsset || !gameObject.activeInHierarchy || !awoken) return;
                Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
        internal bool awoken, started;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.Find(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { null }));
        }
        public void StopCoroutine(Coroutine routine) => routine.done = true;
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only a direct child's name is matched here; Unity's Transform.Find also follows a '/'
        /// path down to grandchildren.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (p != null && !gameObject.isAsset) gameObject.scene = p.root.gameObject.scene;
            // Only world position and rotation are kept; Unity also adjusts localScale so the
            // world scale stays about the same.
            if (worldPositionStays) { position = pos; rotation = rot; }
            if (!gameObject.isAsset) Engine.ParentChanged(gameObject, was);
        }

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public void LookAt(Transform target) { if (target != null) LookAt(target.position); }
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// These fields stand alone here; in Unity offsetMin, offsetMax and sizeDelta are computed
        /// from each other, the anchors and anchoredPosition, and setting one moves the others.
        /// </summary>
        public Vector2 anchorMin, anchorMax = Vector2.one, offsetMin, offsetMax, sizeDelta;
        /// <summary>
        /// anchoredPosition is just localPosition here; in Unity it is measured from the anchor
        /// reference point, so the two differ unless anchors and pivot line up.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
    }

    /// <summary>A running coroutine; it ends with its object.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float waitStart;
        internal int lastFrame = -1;
        internal bool done;
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    /// <summary>
    /// Waiting treats this as no wait, so the coroutine resumes on the next frame; Unity resumes it
    /// after the next FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    /// <summary>Unity's player loop: objects, messages, coroutines and scene loads.</summary>
    static class Engine
    {
        internal const string DontDestroyScene = "DontDestroyOnLoad";
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Coroutine> Routines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        internal static string ActiveScene = "Title_Download";
        internal static readonly List<string> LoadedScenes = new List<string> { "Title_Download" };
        internal static int Frame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            return methods[(type, name)] = m;
        }

        internal static void Call(Component c, string name, object arg = null)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            object r;
            // As in Unity, an exception in a message is logged and the frame goes on.
            try { r = m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
            if (r is IEnumerator e2 && c is MonoBehaviour mb) StartCoroutine(mb, e2);
        }

        internal static void Awaken(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.destroyed) Call(b, "OnEnable");
        }

        static IEnumerable<GameObject> Tree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToList().SelectMany(t => Tree(t.gameObject)));

        internal static void ChangeActive(GameObject go, bool on, bool wasActive)
        {
            if (on)
            {
                foreach (GameObject g in Tree(go).ToList())
                    if (g.activeInHierarchy) foreach (Component c in g.components.ToList()) Awaken(c);
            }
            else if (wasActive)
            {
                foreach (GameObject g in Tree(go).ToList())
                    if (g.activeInHierarchy)
                        foreach (Component c in g.components.ToList())
                            if (c is Behaviour b && b.enabled && b.awoken) Call(b, "OnDisable");
            }
        }

        internal static void ParentChanged(GameObject go, bool wasActive)
        {
            if (!wasActive && go.activeInHierarchy) ChangeActive(go, true, false);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            Routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner) => Routines.FindAll(c => c.owner == owner).ForEach(c => c.done = true);

        static bool Waiting(Coroutine c)
        {
            switch (c.waitingOn)
            {
                case null: return false;
                case WaitForSeconds w: return Time.time - c.waitStart < w.seconds - 1e-5f;
                case Coroutine other: return !other.done;
                case CustomYieldInstruction y: return y.keepWaiting;
                case AsyncOperation op: return !op.isDone;
                default: return false;
            }
        }

        static void Advance(Coroutine c)
        {
            c.lastFrame = Frame;
            c.waitingOn = null;
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); break; }
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                c.waitingOn = y is int ? null : y;
                c.waitStart = Time.time;
                if (y is CustomYieldInstruction ci && !ci.keepWaiting) continue;
                return;
            }
            c.done = true;
        }

        static bool Alive(Behaviour b) => !b.destroyed && !b.gameObject.destroyed && b.gameObject.activeInHierarchy;

        internal static void Step(float dt)
        {
            Frame++;
            Time.deltaTime = dt;
            Time.time += dt;
            foreach (Behaviour b in Behaviours())
                if (!b.started && b.awoken && b.enabled && Alive(b)) { b.started = true; Call(b, "Start"); }
            // Only Start and Update reach scripts in this loop; Unity also sends FixedUpdate and
            // LateUpdate each frame.
            foreach (Behaviour b in Behaviours())
                if (b.started && b.enabled && Alive(b)) Call(b, "Update");
            foreach (Coroutine c in Routines.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed || c.owner.gameObject.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (c.lastFrame == Frame || Waiting(c)) continue;
                Advance(c);
            }
            Routines.RemoveAll(c => c.done);
            foreach (Component c in Objects.ToList().SelectMany(g => g.components.ToList()))
                if (c is ITicking t && !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) t.Tick(dt);
            foreach (var (obj, at) in pendingDestroy.ToList())
                if (at <= Time.time) { pendingDestroy.Remove((obj, at)); DestroyNow(obj); }
            Input.EndFrame();
            SceneManagement.SceneManager.Tick();
        }

        static List<Behaviour> Behaviours() =>
            Objects.ToList().SelectMany(g => g.components.ToList()).OfType<Behaviour>().ToList();

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null) return;
            pendingDestroy.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                bool wasActive = go.activeInHierarchy;
                foreach (GameObject g in Tree(go).Reverse().ToList())
                {
                    foreach (Component c in g.components.ToList())
                    {
                        if (c is Behaviour b && b.awoken && !go.isAsset)
                        {
                            if (wasActive && b.enabled && g.activeInHierarchy) Call(b, "OnDisable");
                            Call(b, "OnDestroy");
                        }
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                    Objects.Remove(g);
                }
                go.transform._parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is ignored without a word here; Unity refuses it too but
                // logs an error.
                if (c is Transform) return;
                if (c is Behaviour b && b.awoken)
                {
                    if (b.enabled && c.gameObject.activeInHierarchy) Call(b, "OnDisable");
                    Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        /// <summary>Copies an object, its children, components and fields, pointing copied references at the copies.</summary>
        internal static GameObject Clone(GameObject src)
        {
            var map = new Dictionary<object, object>();
            GameObject root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component a && !(a is Transform)) CopyFields(a, pair.Value, map);
            foreach (GameObject g in Tree(root).ToList())
            {
                g.isAsset = false;
                g.scene = ActiveScene;
                Objects.Add(g);
            }
            if (root.activeInHierarchy)
                foreach (GameObject g in Tree(root).ToList())
                    if (g.activeInHierarchy) foreach (Component c in g.components.ToList()) Awaken(c);
            return root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go;
            map[src.transform] = go.transform;
            Transform t = go.transform, s = src.transform;
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            foreach (Component c in src.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in s.children)
            {
                GameObject cg = CloneTree(child.gameObject, map);
                cg.transform._parent = t;
                t.children.Add(cg.transform);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            // Every instance field is copied here, private and non-serialized ones too, and an
            // object not in the map stays shared by reference; Unity copies only serialized fields
            // and gives serializable class fields fresh copies.
            for (Type type = from.GetType(); type != null && type != typeof(Component) && type != typeof(Object); type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (type == typeof(Behaviour) && f.Name != "_enabled") continue;
                    object v = f.GetValue(from);
                    if (v != null && map.TryGetValue(v, out object mapped)) v = mapped;
                    else if (v is Array arr && !(v is string))
                    {
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            object e = copy.GetValue(i);
                            if (e != null && map.TryGetValue(e, out object me)) copy.SetValue(me, i);
                        }
                        v = copy;
                    }
                    f.SetValue(to, v);
                }
        }

        internal static void Reset(string scene)
        {
            foreach (GameObject g in Objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            Objects.Clear();
            Routines.Clear();
            pendingDestroy.Clear();
            ActiveScene = scene;
            LoadedScenes.Clear();
            LoadedScenes.Add(scene);
            SceneManagement.SceneManager.Reset();
            Time.time = 0; Time.deltaTime = 0; Frame = 0;
            Input.Reset();
        }

        /// <summary>Ends every object of the scenes that a Single load replaces.</summary>
        internal static void UnloadScenes(Func<string, bool> which)
        {
            foreach (GameObject g in Objects.Where(g => g.transform.parent == null && which(g.scene)).ToList()) DestroyNow(g);
        }
    }

    /// <summary>An engine component that the player loop advances each frame.</summary>
    internal interface ITicking { void Tick(float dt); }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, P = 112 }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();
        internal static void Press(KeyCode key) => next.Add(key);
        internal static void EndFrame() { down.Clear(); down.UnionWith(next); next.Clear(); }
        internal static void Reset() { down.Clear(); next.Clear(); }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    /// <summary>
    /// The numbers differ from Unity's, where Assert and Warning come between Error and Log, so
    /// casting these to int gives other values.
    /// </summary>
    public enum LogType { Error, Log, Exception }

    public static class Debug
    {
        static void Write(object message, LogType type)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine((type == LogType.Error || type == LogType.Exception ? "[error] " : "[log] ") + text);
            Application.Raise(text, type);
        }
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogException(Exception e) => Write(e, LogType.Exception);
    }

    public enum SystemLanguage { English = 10, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// The stack trace is always empty here; Unity passes the trace of the log call.
        /// </summary>
        internal static void Raise(string text, LogType type) => logMessageReceived?.Invoke(text, string.Empty, type);
        /// <summary>
        /// Language and reachability are fixed values here, changed only from inside the engine;
        /// Unity reads them from the device.
        /// </summary>
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.Japanese;
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// The address is only logged here; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        /// <summary>
        /// The size is fixed here; Unity reports the real window or display size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void SetInt(string key, int value) => values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int v) ? v : defaultValue;
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
        /// <summary>
        /// Does nothing here, and the values are lost when the program ends; Unity writes them to
        /// disk.
        /// </summary>
        public static void Save() { }
    }

    /// <summary>Reads Resources/&lt;path&gt;.json beside the program: a GameObject prefab as AssetBundle's files hold one.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!System.IO.File.Exists(file)) return null;
            return AssetBundle.ReadAsset(System.Text.Json.JsonDocument.Parse(System.IO.File.ReadAllText(file)).RootElement, typeof(GameObject));
        }
    }

    public struct LayerMask
    {
        /// <summary>
        /// The layer names are a fixed list here; Unity reads them from the project's tag and layer
        /// settings.
        /// </summary>
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Fade", "Character", "Face", "Item", "VRRay" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string layerName) => names.IndexOf(layerName);
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames) { int i = NameToLayer(n); if (i >= 0) m |= 1 << i; }
            return m;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } }
    /// <summary>
    /// The order is not read here, so scripts get their messages in object and component order;
    /// Unity orders script calls by it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public class DefaultExecutionOrder : Attribute { public DefaultExecutionOrder(int order) { } }
    [AttributeUsage(AttributeTargets.Class)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> { }
}

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override bool Equals(object o) => o is Vector2 v && this == v;
        public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() << 2;
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 back => new Vector3(0, 0, -1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public float sqrMagnitude => x * x + y * y + z * z;
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
        public float this[int i] { get => i == 0 ? x : i == 1 ? y : z; set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; } }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        /// <summary>
        /// Vectors count as equal when the squared distance is under 1e-9 here, ten times looser
        /// than Unity's 1e-10.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-9f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Reflect(Vector3 d, Vector3 n) => d - 2f * Dot(d, n) * n;
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2;
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = 2f * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            float h = angle * Mathf.Deg2Rad * 0.5f, s = (float)Math.Sin(h);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
        }

        /// <summary>Unity's order: z first, then x, then y.</summary>
        public static Quaternion Euler(float x, float y, float z) =>
            AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

        public Vector3 eulerAngles
        {
            get
            {
                float sx = Mathf.Clamp(2f * (w * x - y * z), -1f, 1f);
                float ex = (float)Math.Asin(sx);
                float ey, ez;
                if (Math.Abs(sx) > 0.99999f)
                {
                    ey = (float)Math.Atan2(2f * (x * z - w * y) * -1f, 1f - 2f * (y * y + z * z));
                    ez = 0;
                }
                else
                {
                    ey = (float)Math.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
                    ez = (float)Math.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
                }
                return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
            }
            set { this = Euler(value); }
        }

        static float Wrap(float a) { a %= 360f; if (a < 0) a += 360f; if (a > 359.9995f) a = 0; return a; }

        public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        public static float Angle(Quaternion a, Quaternion b)
        {
            float d = Math.Min(Math.Abs(Dot(a, b)), 1f);
            return d > 0.999999f ? 0f : (float)(Math.Acos(d) * 2.0 * Mathf.Rad2Deg);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float d = Dot(a, b);
            if (d < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
            float s0, s1;
            if (d > 0.9995f) { s0 = 1 - t; s1 = t; }
            else
            {
                double th = Math.Acos(d), sn = Math.Sin(th);
                s0 = (float)(Math.Sin((1 - t) * th) / sn); s1 = (float)(Math.Sin(t * th) / sn);
            }
            Quaternion r = new Quaternion(a.x * s0 + b.x * s1, a.y * s0 + b.y * s1, a.z * s0 + b.z * s1, a.w * s0 + b.w * s1);
            float m = (float)Math.Sqrt(Dot(r, r));
            return new Quaternion(r.x / m, r.y / m, r.z / m, r.w / m);
        }

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            // The up vector is not used here, so the result never rolls; that matches Unity only
            // for an up of Vector3.up.
            Vector3 f = forward.normalized;
            if (f == Vector3.zero) return identity;
            float yaw = (float)Math.Atan2(f.x, f.z) * Mathf.Rad2Deg;
            float pitch = (float)-Math.Asin(Mathf.Clamp(f.y, -1f, 1f)) * Mathf.Rad2Deg;
            return Euler(pitch, yaw, 0);
        }

        public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
        public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
        public override bool Equals(object o) => o is Quaternion q && this == q;
        public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode() ^ w.GetHashCode();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0, 1);
        public static Color white => new Color(1, 1, 1, 1);
        public static Color red => new Color(1, 0, 0, 1);
        public static Color green => new Color(0, 1, 0, 1);
        public static Color blue => new Color(0, 0, 1, 1);
        public static Color yellow => new Color(1, 0.92156863f, 0.015686275f, 1);
        public static Color clear => new Color(0, 0, 0, 0);
        public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
        public static Color operator *(Color x, float d) => new Color(x.r * d, x.g * d, x.b * d, x.a * d);
        public static bool operator ==(Color x, Color y) => Math.Abs(x.r - y.r) + Math.Abs(x.g - y.g) + Math.Abs(x.b - y.b) + Math.Abs(x.a - y.a) < 1e-5f;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public override bool Equals(object o) => o is Color c && this == c;
        public override int GetHashCode() => r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode();
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static float Sin(float v) => (float)Math.Sin(v);
        public static int RoundToInt(float v) => (int)Math.Round(v, MidpointRounding.ToEven);

        static readonly int[] perm = BuildPermutation();
        static int[] BuildPermutation()
        {
            var rnd = new System.Random(1);
            int[] p = new int[256];
            for (int i = 0; i < 256; i++) p[i] = i;
            for (int i = 255; i > 0; i--) { int j = rnd.Next(i + 1); (p[i], p[j]) = (p[j], p[i]); }
            int[] r = new int[512];
            for (int i = 0; i < 512; i++) r[i] = p[i & 255];
            return r;
        }
        static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
        static float Grad(int h, float x, float y) => ((h & 1) == 0 ? x : -x) + ((h & 2) == 0 ? y : -y);

        /// <summary>Two-dimensional gradient noise, in 0..1.</summary>
        public static float PerlinNoise(float x, float y)
        {
            int xi = (int)Math.Floor(x) & 255, yi = (int)Math.Floor(y) & 255;
            float xf = x - (float)Math.Floor(x), yf = y - (float)Math.Floor(y);
            float u = Fade(xf), v = Fade(yf);
            int aa = perm[perm[xi] + yi], ab = perm[perm[xi] + yi + 1], ba = perm[perm[xi + 1] + yi], bb = perm[perm[xi + 1] + yi + 1];
            float x1 = Lerp(Grad(aa, xf, yf), Grad(ba, xf - 1, yf), u);
            float x2 = Lerp(Grad(ab, xf, yf - 1), Grad(bb, xf - 1, yf - 1), u);
            // The result is clamped to 0..1 here; Unity's PerlinNoise can fall slightly below 0 or
            // above 1.
            return Clamp01((Lerp(x1, x2, v) + 1f) * 0.5f);
        }
    }

    public static class Random
    {
        static System.Random rnd = new System.Random();
        /// <summary>
        /// NextDouble stays below 1, so max is never returned here, while Unity's float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rnd.NextDouble() * (max - min);
        public static int Range(int min, int max) => max <= min ? min : rnd.Next(min, max);
    }
}
