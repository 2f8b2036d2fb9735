// Stand-in for Unity's Playables (not the engine): graphs of value-type handles keeping connections, weights, times, speeds and play states; a playing graph steps with the frame.
using System.Collections.Generic;
using UnityEngine.Animations;

namespace UnityEngine.Playables
{
    internal sealed class PlayableNode
    {
        public GraphData graph;
        public readonly List<PlayableNode> inputs = new List<PlayableNode>();
        public readonly List<float> weights = new List<float>();
        public double time;
        public double speed = 1.0;
        public PlayState state = PlayState.Playing;
        public bool destroyed, done;
        public PlayableBehaviour behaviour;
        public AnimationClip clip;
        public AnimatorCore animator;

        public bool Valid { get { return !destroyed && graph != null && !graph.destroyed; } }

        public void SetInputCount(int count)
        {
            while (inputs.Count < count) { inputs.Add(null); weights.Add(0f); }
        }
    }

    internal sealed class GraphData
    {
        internal static readonly List<GraphData> live = new List<GraphData>();

        static GraphData() { EngineLoop.OnUpdate += StepAll; }
        public readonly List<PlayableNode> nodes = new List<PlayableNode>();
        public readonly List<OutputData> outputs = new List<OutputData>();
        public DirectorUpdateMode mode = DirectorUpdateMode.GameTime;
        public bool playing, destroyed;

        public void Evaluate(float dt)
        {
            var seen = new HashSet<PlayableNode>();
            foreach (OutputData o in outputs.ToArray()) Visit(o.source, dt, seen);
        }

        static void Visit(PlayableNode n, float dt, HashSet<PlayableNode> seen)
        {
            if (n == null || !n.Valid || !seen.Add(n) || n.state != PlayState.Playing) return;
            n.time += dt * n.speed;
            // Only PrepareFrame is called; Unity also calls ProcessFrame and the play, pause and
            // graph start callbacks, which this PlayableBehaviour doesn't declare.
            if (n.behaviour != null) n.behaviour.PrepareFrame(new Playable(n), new FrameData(dt * (float)n.speed));
            foreach (PlayableNode i in n.inputs.ToArray()) Visit(i, dt, seen);
        }

        // Once a frame: steps every playing graph in game or unscaled time.
        static void StepAll()
        {
            foreach (GraphData g in live.ToArray())
            {
                if (g.destroyed) { live.Remove(g); continue; }
                if (!g.playing || g.mode == DirectorUpdateMode.Manual) continue;
                // DSPClock is stepped with unscaled frame time, unlike Unity, which follows the
                // audio DSP clock.
                g.Evaluate(g.mode == DirectorUpdateMode.GameTime ? Time.deltaTime : Time.unscaledDeltaTime);
            }
        }
    }

    internal sealed class OutputData
    {
        public string name;
        public PlayableNode source;
        public Animator target;
    }

    public struct PlayableHandle
    {
        internal PlayableNode node;
    }

    public interface IPlayable
    {
        PlayableHandle GetHandle();
    }

    public interface IPlayableOutput { }

    public struct PlayableGraph
    {
        internal GraphData data;

        public static PlayableGraph Create() { return Create(null); }
        /// <summary>
        /// The name is dropped, unlike Unity, which keeps it as the graph's editor name.
        /// </summary>
        public static PlayableGraph Create(string name)
        {
            var g = new PlayableGraph { data = new GraphData() };
            GraphData.live.Add(g.data);
            return g;
        }

        public bool IsValid() { return data != null && !data.destroyed; }
        public void Play() { if (IsValid()) data.playing = true; }
        public void Stop() { if (IsValid()) data.playing = false; }
        public void Destroy() { if (data != null) { data.destroyed = true; data.playing = false; } }
        public void SetTimeUpdateMode(DirectorUpdateMode value) { if (IsValid()) data.mode = value; }

        internal PlayableNode NewNode(int inputCount)
        {
            var n = new PlayableNode { graph = data };
            n.SetInputCount(inputCount);
            data.nodes.Add(n);
            return n;
        }

        /// <summary>
        /// sourceOutputPort is not used; Unity connects from that output port of the source.
        /// </summary>
        public bool Connect<U, V>(U source, int sourceOutputPort, V destination, int destinationInputPort) where U : struct, IPlayable where V : struct, IPlayable
        {
            PlayableNode s = source.GetHandle().node, d = destination.GetHandle().node;
            if (s == null || d == null || !s.Valid || !d.Valid || destinationInputPort < 0) return false;
            d.SetInputCount(destinationInputPort + 1);
            d.inputs[destinationInputPort] = s;
            return true;
        }

        public void Disconnect<U>(U input, int inputPort) where U : struct, IPlayable
        {
            PlayableNode n = input.GetHandle().node;
            if (n != null && inputPort >= 0 && inputPort < n.inputs.Count) n.inputs[inputPort] = null;
        }

        /// <summary>
        /// T is ignored: every output of the graph is counted, unlike Unity, which counts only
        /// outputs of type T.
        /// </summary>
        public int GetOutputCountByType<T>() where T : struct, IPlayableOutput
        {
            return IsValid() ? data.outputs.Count : 0;
        }

        /// <summary>
        /// T is ignored here too, so the index runs over all outputs.
        /// </summary>
        public PlayableOutput GetOutputByType<T>(int index) where T : struct, IPlayableOutput
        {
            return new PlayableOutput { data = IsValid() && index >= 0 && index < data.outputs.Count ? data.outputs[index] : null };
        }
    }

    public struct PlayableOutput : IPlayableOutput
    {
        internal OutputData data;
    }

    public struct Playable : IPlayable
    {
        internal readonly PlayableNode node;
        internal Playable(PlayableNode node) { this.node = node; }
        public PlayableHandle GetHandle() { return new PlayableHandle { node = node }; }
        public override bool Equals(object other) { return other is IPlayable p && p.GetHandle().node == node; }
        public override int GetHashCode() { return node == null ? 0 : node.GetHashCode(); }
    }

    public static class PlayableExtensions
    {
        static PlayableNode N<U>(U p) where U : struct, IPlayable { return p.GetHandle().node; }

        public static bool IsValid<U>(this U playable) where U : struct, IPlayable { PlayableNode n = N(playable); return n != null && n.Valid; }
        public static void Destroy<U>(this U playable) where U : struct, IPlayable { PlayableNode n = N(playable); if (n != null) n.destroyed = true; }
        public static void Play<U>(this U playable) where U : struct, IPlayable { PlayableNode n = N(playable); if (n != null) n.state = PlayState.Playing; }
        public static void Pause<U>(this U playable) where U : struct, IPlayable { PlayableNode n = N(playable); if (n != null) n.state = PlayState.Paused; }
        public static PlayState GetPlayState<U>(this U playable) where U : struct, IPlayable { PlayableNode n = N(playable); return n != null ? n.state : PlayState.Paused; }
        public static void SetDone<U>(this U playable, bool value) where U : struct, IPlayable { PlayableNode n = N(playable); if (n != null) n.done = value; }
        public static bool IsDone<U>(this U playable) where U : struct, IPlayable { PlayableNode n = N(playable); return n != null && n.done; }
        public static void SetTime<U>(this U playable, double value) where U : struct, IPlayable { PlayableNode n = N(playable); if (n != null) n.time = value; }
        public static double GetTime<U>(this U playable) where U : struct, IPlayable { PlayableNode n = N(playable); return n != null ? n.time : 0.0; }
        public static void SetSpeed<U>(this U playable, double value) where U : struct, IPlayable { PlayableNode n = N(playable); if (n != null) n.speed = value; }
        public static Playable GetInput<U>(this U playable, int inputIndex) where U : struct, IPlayable
        {
            PlayableNode n = N(playable);
            return new Playable(n != null && inputIndex >= 0 && inputIndex < n.inputs.Count ? n.inputs[inputIndex] : null);
        }
        public static void SetInputWeight<U>(this U playable, int inputIndex, float weight) where U : struct, IPlayable
        {
            PlayableNode n = N(playable);
            if (n == null || inputIndex < 0) return;
            n.SetInputCount(inputIndex + 1);
            n.weights[inputIndex] = weight;
        }
        public static float GetInputWeight<U>(this U playable, int inputIndex) where U : struct, IPlayable
        {
            PlayableNode n = N(playable);
            return n != null && inputIndex >= 0 && inputIndex < n.weights.Count ? n.weights[inputIndex] : 0f;
        }
    }

    public interface IPlayableBehaviour { }

    public abstract class PlayableBehaviour : IPlayableBehaviour
    {
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
    }

    public struct ScriptPlayable<T> : IPlayable where T : class, IPlayableBehaviour, new()
    {
        readonly PlayableNode node;
        ScriptPlayable(PlayableNode node) { this.node = node; }

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            PlayableNode n = graph.NewNode(inputCount);
            T behaviour = new T();
            // A T not derived from PlayableBehaviour is created but not kept, so GetBehaviour
            // gives null for it, unlike Unity.
            n.behaviour = behaviour as PlayableBehaviour;
            return new ScriptPlayable<T>(n) { };
        }

        public T GetBehaviour() { return node != null ? node.behaviour as T : null; }
        public PlayableHandle GetHandle() { return new PlayableHandle { node = node }; }
        public static implicit operator Playable(ScriptPlayable<T> playable) { return new Playable(playable.node); }
    }

    public struct FrameData
    {
        internal FrameData(float deltaTime) { this.deltaTime = deltaTime; }
        public float deltaTime { get; }
    }

    public enum PlayState { Paused = 0, Playing = 1 }
    public enum DirectorUpdateMode { DSPClock = 0, GameTime = 1, UnscaledGameTime = 2, Manual = 3 }
}

namespace UnityEngine.Animations
{
    using UnityEngine.Playables;

    public struct AnimationClipPlayable : IPlayable
    {
        internal PlayableNode node;
        /// <summary>
        /// The clip is only stored; no pose is sampled from it, unlike Unity, which samples the
        /// clip for the animator.
        /// </summary>
        public static AnimationClipPlayable Create(PlayableGraph graph, AnimationClip clip)
        {
            PlayableNode n = graph.NewNode(0);
            n.clip = clip;
            return new AnimationClipPlayable { node = n };
        }
        public PlayableHandle GetHandle() { return new PlayableHandle { node = node }; }
        public bool Equals(AnimationClipPlayable other) { return other.node == node; }
        public override bool Equals(object other) { return other is IPlayable p && p.GetHandle().node == node; }
        public override int GetHashCode() { return node == null ? 0 : node.GetHashCode(); }
        public static implicit operator Playable(AnimationClipPlayable playable) { return new Playable(playable.node); }
    }

    public struct AnimationMixerPlayable : IPlayable
    {
        internal PlayableNode node;
        /// <summary>
        /// normalizeWeights is ignored and inputs aren't blended; weights are only stored.
        /// </summary>
        public static AnimationMixerPlayable Create(PlayableGraph graph, int inputCount = 0, bool normalizeWeights = false) { return new AnimationMixerPlayable { node = graph.NewNode(inputCount) }; }
        public PlayableHandle GetHandle() { return new PlayableHandle { node = node }; }
        public static implicit operator Playable(AnimationMixerPlayable playable) { return new Playable(playable.node); }
    }

    public struct AnimationLayerMixerPlayable : IPlayable
    {
        internal PlayableNode node;
        public static AnimationLayerMixerPlayable Create(PlayableGraph graph, int inputCount = 0) { return new AnimationLayerMixerPlayable { node = graph.NewNode(inputCount) }; }
        public PlayableHandle GetHandle() { return new PlayableHandle { node = node }; }
        public static implicit operator Playable(AnimationLayerMixerPlayable playable) { return new Playable(playable.node); }
    }

    public struct AnimationPlayableOutput : IPlayableOutput
    {
        OutputData data;

        /// <summary>
        /// The target Animator is only stored and nothing is written to it; with an invalid graph
        /// the output is returned but not added to any graph.
        /// </summary>
        public static AnimationPlayableOutput Create(PlayableGraph graph, string name, Animator target)
        {
            var o = new OutputData { name = name, target = target };
            if (graph.IsValid()) graph.data.outputs.Add(o);
            return new AnimationPlayableOutput { data = o };
        }
        public void SetSourcePlayable<U>(U value) where U : struct, IPlayable { if (data != null) data.source = value.GetHandle().node; }
        public static explicit operator AnimationPlayableOutput(PlayableOutput output) { return new AnimationPlayableOutput { data = output.data }; }
    }

    // The same state machine data as an Animator, driven through the playable handle.
    public struct AnimatorControllerPlayable : IPlayable
    {
        internal PlayableNode node;
        AnimatorCore Core { get { return node != null ? node.animator : Empty; } }
        static readonly AnimatorCore Empty = new AnimatorCore();

        /// <summary>
        /// The controller is ignored: the state machine starts empty, unlike Unity, which takes the
        /// controller's layers, states and parameters.
        /// </summary>
        public static AnimatorControllerPlayable Create(PlayableGraph graph, RuntimeAnimatorController controller)
        {
            PlayableNode n = graph.NewNode(0);
            n.animator = new AnimatorCore();
            return new AnimatorControllerPlayable { node = n };
        }
        public PlayableHandle GetHandle() { return new PlayableHandle { node = node }; }
        public static implicit operator Playable(AnimatorControllerPlayable playable) { return new Playable(playable.node); }

        public void SetFloat(string name, float value) { Core.SetFloat(Animator.StringToHash(name), name, value); }
        public void SetFloat(int id, float value) { Core.SetFloat(id, null, value); }
        public float GetFloat(string name) { return Core.GetFloat(Animator.StringToHash(name)); }
        public float GetFloat(int id) { return Core.GetFloat(id); }
        public void SetInteger(string name, int value) { Core.SetInteger(Animator.StringToHash(name), name, value); }
        public void SetInteger(int id, int value) { Core.SetInteger(id, null, value); }
        public int GetInteger(string name) { return Core.GetInteger(Animator.StringToHash(name)); }
        public int GetInteger(int id) { return Core.GetInteger(id); }
        public void SetBool(string name, bool value) { Core.SetBool(Animator.StringToHash(name), name, value, AnimatorControllerParameterType.Bool); }
        public void SetBool(int id, bool value) { Core.SetBool(id, null, value, AnimatorControllerParameterType.Bool); }
        public bool GetBool(string name) { return Core.GetBool(Animator.StringToHash(name)); }
        public bool GetBool(int id) { return Core.GetBool(id); }

        public int GetLayerCount() { return Core.LayerCount; }
        public int GetLayerIndex(string layerName) { return Core.GetLayerIndex(layerName); }
        public float GetLayerWeight(int layerIndex) { return Core.GetLayerWeight(layerIndex); }
        public void SetLayerWeight(int layerIndex, float weight) { Core.SetLayerWeight(layerIndex, weight); }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Core.Play(stateName, layer, normalizedTime); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { Core.Play(stateNameHash, stateNameHash, layer, normalizedTime); }
        /// <summary>
        /// The transition duration is ignored and the state switches at once, as Play does, so
        /// IsInTransition stays false.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) { Core.Play(stateName, layer, normalizedTime); }
        public void CrossFade(int stateNameHash, float normalizedTransitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) { Core.Play(stateNameHash, stateNameHash, layer, normalizedTime); }
        public bool HasState(int layerIndex, int stateID) { return Core.HasState(layerIndex, stateID); }
        public bool IsInTransition(int layerIndex) { return false; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Core.GetState(layerIndex); }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        /// <summary>
        /// Clip info is not tracked: the list is only cleared, unlike Unity, which fills it with
        /// the current clips.
        /// </summary>
        public void GetCurrentAnimatorClipInfo(int layerIndex, List<AnimatorClipInfo> clips) { clips.Clear(); }
    }
}
