// Stand-in for Unity's Timeline and Playables: a TimelineAsset holds clips on tracks;
// PlayableDirector.Evaluate builds a graph from its playableAsset, and playing it advances time
// each frame, calling the behaviours' callbacks and each track mixer's ProcessFrame with its
// clips as weighted inputs and the track's binding.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct PropertyName
    {
        readonly string id;
        public PropertyName(string name) { id = name; }
        public static implicit operator PropertyName(string name) => new PropertyName(name);
        public override string ToString() => id;
        public override bool Equals(object o) => o is PropertyName p && p.id == id;
        public override int GetHashCode() => id?.GetHashCode() ?? 0;
    }

    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(PropertyName id, out bool idValid);
    }

    [Serializable]
    public struct ExposedReference<T> where T : Object
    {
        public PropertyName exposedName;
        public T defaultValue;
        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                Object v = resolver.GetReferenceValue(exposedName, out bool valid);
                if (valid) return v as T;
            }
            return defaultValue;
        }
    }
}

namespace UnityEngine.Playables
{
    public struct FrameData
    {
        public float deltaTime;
        public float weight;
    }

    public interface IPlayableAsset
    {
        Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        double duration { get; }
    }

    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        public virtual double duration => 5.0;
    }

    public class PlayableBehaviour
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
    }

    internal class PlayableNode
    {
        internal PlayableBehaviour behaviour;
        internal readonly List<PlayableNode> inputs = new List<PlayableNode>();
        internal readonly List<float> weights = new List<float>();
        internal PlayableNode(PlayableGraph graph, PlayableBehaviour b, int inputCount)
        {
            behaviour = b;
            for (int i = 0; i < inputCount; i++) { inputs.Add(null); weights.Add(0); }
            graph.data?.nodes.Add(this);
        }
    }

    public struct Playable
    {
        internal PlayableNode node;
        internal Playable(PlayableNode node) { this.node = node; }
        public static Playable Create(PlayableGraph graph, int inputCount = 0) => new Playable(new PlayableNode(graph, null, inputCount));
        public int GetInputCount() => node?.inputs.Count ?? 0;
        public Playable GetInput(int index) => new Playable(node.inputs[index]);
        public float GetInputWeight(int index) => node.weights[index];
        public void SetInputWeight(int index, float weight) => node.weights[index] = weight;
        internal PlayableBehaviour Behaviour => node?.behaviour;
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        PlayableNode node;
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) =>
            new ScriptPlayable<T> { node = new PlayableNode(graph, new T(), inputCount) };

        static readonly MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>Clones the template, so a playable's changes leave it alone.</summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0) =>
            new ScriptPlayable<T> { node = new PlayableNode(graph, template == null ? new T() : (T)clone.Invoke(template, null), inputCount) };

        public T GetBehaviour() => node?.behaviour as T;
        public static implicit operator Playable(ScriptPlayable<T> p) => new Playable(p.node);
        public static explicit operator ScriptPlayable<T>(Playable p)
        {
            if (p.node != null && !(p.node.behaviour is T)) throw new InvalidCastException("not a ScriptPlayable<" + typeof(T).Name + ">");
            return new ScriptPlayable<T> { node = p.node };
        }
    }

    internal class GraphData
    {
        internal readonly List<PlayableNode> nodes = new List<PlayableNode>();
        internal IExposedPropertyTable resolver;
        internal bool valid = true, playing, started;
    }

    public struct PlayableGraph
    {
        internal GraphData data;
        public static PlayableGraph Create() => new PlayableGraph { data = new GraphData() };
        public bool IsValid() => data != null && data.valid;
        public bool IsPlaying() => IsValid() && data.playing;
        public void Play() { if (IsValid()) data.playing = true; }
        public void Destroy() { if (data != null) data.valid = false; }
        public IExposedPropertyTable GetResolver() => data?.resolver;
    }


    public class PlayableDirector : Behaviour, IExposedPropertyTable, ITicking
    {
        public PlayableAsset playableAsset;
        public double time;
        public double duration => playableAsset?.duration ?? 0;
        public PlayableGraph playableGraph { get; private set; }

        readonly Dictionary<PropertyName, Object> references = new Dictionary<PropertyName, Object>();
        readonly Dictionary<Object, Object> bindings = new Dictionary<Object, Object>();

        class ClipRun { internal double start, end; internal Playable playable; internal bool active; }
        class TrackRun { internal Object track; internal Playable mixer; internal readonly List<ClipRun> clips = new List<ClipRun>(); }
        readonly List<TrackRun> runs = new List<TrackRun>();
        PlayableAsset builtFrom;

        public Object GetReferenceValue(PropertyName id, out bool idValid) { idValid = references.TryGetValue(id, out Object v); return v; }
        public void SetReferenceValue(PropertyName id, Object value) => references[id] = value;
        public void SetGenericBinding(Object key, Object value) => bindings[key] = value;
        public Object GetGenericBinding(Object key) => bindings.TryGetValue(key, out Object v) ? v : null;

        /// <summary>Builds a new graph from playableAsset: each clip's playable, and for a track its mixer with the clips as inputs.</summary>
        public void Evaluate()
        {
            // Evaluate only builds the graph here, and does nothing when one is already built from
            // the same asset; Unity's Evaluate also runs the graph at the current time, calling
            // ProcessFrame.
            if (playableGraph.IsValid() && builtFrom == playableAsset) return;
            Stop();
            builtFrom = playableAsset;
            if (playableAsset == null) return;
            PlayableGraph graph = PlayableGraph.Create();
            graph.data.resolver = this;
            if (playableAsset is Timeline.TimelineAsset timeline)
            {
                foreach (Timeline.TrackAsset track in timeline.GetOutputTracks())
                {
                    var run = new TrackRun { track = track };
                    List<Timeline.TimelineClip> clips = track.GetClips().ToList();
                    run.mixer = track.CreateTrackMixer(graph, gameObject, clips.Count);
                    for (int i = 0; i < clips.Count; i++)
                    {
                        Playable p = clips[i].asset.CreatePlayable(graph, gameObject);
                        run.mixer.node.inputs[i] = p.node;
                        run.clips.Add(new ClipRun { start = clips[i].start, end = clips[i].end, playable = p });
                    }
                    runs.Add(run);
                }
            }
            else
            {
                var run = new TrackRun { track = playableAsset, mixer = Playable.Create(graph, 1) };
                Playable p = playableAsset.CreatePlayable(graph, gameObject);
                run.mixer.node.inputs[0] = p.node;
                run.clips.Add(new ClipRun { start = 0, end = playableAsset.duration, playable = p });
                runs.Add(run);
            }
            playableGraph = graph;
        }


        public void Stop()
        {
            if (playableGraph.IsValid())
            {
                var info = new FrameData();
                foreach (ClipRun c in runs.SelectMany(r => r.clips).Where(c => c.active))
                {
                    c.active = false;
                    c.playable.Behaviour?.OnBehaviourPause(c.playable, info);
                }
                if (playableGraph.data.started)
                    foreach (PlayableNode n in playableGraph.data.nodes) n.behaviour?.OnGraphStop(new Playable(n));
                playableGraph.Destroy();
            }
            runs.Clear();
            time = 0;
        }

        void ITicking.Tick(float dt)
        {
            if (!playableGraph.IsPlaying()) return;
            GraphData data = playableGraph.data;
            if (!data.started)
            {
                data.started = true;
                foreach (PlayableNode n in data.nodes.ToList()) n.behaviour?.OnGraphStart(new Playable(n));
            }
            else time = Math.Min(time + dt, duration);
            foreach (TrackRun run in runs)
            {
                Object binding = GetGenericBinding(run.track);
                for (int i = 0; i < run.clips.Count; i++)
                {
                    ClipRun c = run.clips[i];
                    bool on = time >= c.start && time < c.end;
                    // A clip's weight is only 0 or 1 here, live over [start, end); Unity's
                    // Timeline gives fractional weights where clips blend or ease in and out.
                    var info = new FrameData { deltaTime = dt, weight = on ? 1f : 0f };
                    if (on && !c.active) c.playable.Behaviour?.OnBehaviourPlay(c.playable, info);
                    if (!on && c.active) c.playable.Behaviour?.OnBehaviourPause(c.playable, info);
                    c.active = on;
                    run.mixer.SetInputWeight(i, info.weight);
                    if (on)
                    {
                        c.playable.Behaviour?.PrepareFrame(c.playable, info);
                        c.playable.Behaviour?.ProcessFrame(c.playable, info, binding);
                    }
                }
                var mixInfo = new FrameData { deltaTime = dt, weight = 1f };
                run.mixer.Behaviour?.PrepareFrame(run.mixer, mixInfo);
                run.mixer.Behaviour?.ProcessFrame(run.mixer, mixInfo, binding);
            }
        }
    }
}

namespace UnityEngine.Timeline
{
    [Flags] public enum ClipCaps { None = 0, Looping = 1, Extrapolation = 2, ClipIn = 4, SpeedMultiplier = 8, Blending = 16, All = ~0 }
    public interface ITimelineClipAsset { ClipCaps clipCaps { get; } }
    public interface IPropertyCollector { }

    public class TimelineClip
    {
        public double start, duration;
        public Playables.PlayableAsset asset;
        public double end => start + duration;
    }

    public abstract class TrackAsset : Playables.PlayableAsset
    {
        readonly List<TimelineClip> clips = new List<TimelineClip>();
        public IEnumerable<TimelineClip> GetClips() => clips;

        /// <summary>Adds a clip of a new asset after the last one.</summary>
        public TimelineClip CreateClip<T>() where T : Playables.PlayableAsset
        {
            var clip = new TimelineClip { asset = ScriptableObject.CreateInstance<T>(), start = clips.Count == 0 ? 0 : clips.Max(c => c.end), duration = 5 };
            clips.Add(clip);
            return clip;
        }

        public virtual Playables.Playable CreateTrackMixer(Playables.PlayableGraph graph, GameObject go, int inputCount) =>
            Playables.Playable.Create(graph, inputCount);
        public virtual void GatherProperties(Playables.PlayableDirector director, IPropertyCollector driver) { }
        public override Playables.Playable CreatePlayable(Playables.PlayableGraph graph, GameObject owner) =>
            CreateTrackMixer(graph, owner, clips.Count);
        public override double duration => clips.Count == 0 ? 0 : clips.Max(c => c.end);
    }

    public class PlayableTrack : TrackAsset { }

    public class TimelineAsset : Playables.PlayableAsset
    {
        readonly List<TrackAsset> tracks = new List<TrackAsset>();
        public T CreateTrack<T>() where T : TrackAsset
        {
            T track = ScriptableObject.CreateInstance<T>();
            tracks.Add(track);
            return track;
        }
        public IEnumerable<TrackAsset> GetOutputTracks() => tracks;
        public override double duration => tracks.Count == 0 ? 0 : tracks.Max(t => t.duration);
        /// <summary>
        /// This playable has no inputs; Unity's TimelineAsset builds the playables of all its
        /// tracks here.
        /// </summary>
        public override Playables.Playable CreatePlayable(Playables.PlayableGraph graph, GameObject owner) => Playables.Playable.Create(graph, 0);
    }

    [AttributeUsage(AttributeTargets.Class)] public class TrackColorAttribute : Attribute { public TrackColorAttribute(float r, float g, float b) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class TrackClipTypeAttribute : Attribute { public TrackClipTypeAttribute(Type clipClass) { } }
    [AttributeUsage(AttributeTargets.Class)] public class TrackBindingTypeAttribute : Attribute { public TrackBindingTypeAttribute(Type type) { } }
}
