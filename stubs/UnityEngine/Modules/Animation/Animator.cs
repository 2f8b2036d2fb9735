// Stand-in for Unity's Animator and its data types (not the engine): parameters, layer weights and the state last played kept; state time runs with game time.
using System.Collections.Generic;

namespace UnityEngine
{
    // The state machine data of an Animator or an AnimatorControllerPlayable: no controller asset is read.
    internal sealed class AnimatorCore
    {
        sealed class Layer
        {
            public string name;
            public float weight;
            public int fullHash, shortHash;
            public float time, stamp;
            public bool played;
        }

        readonly Dictionary<int, object> values = new Dictionary<int, object>();
        readonly List<AnimatorControllerParameter> declared = new List<AnimatorControllerParameter>();
        readonly List<Layer> layers = new List<Layer>();
        readonly HashSet<(int, int)> playedStates = new HashSet<(int, int)>();
        float speed = 1f;
        public bool paused;

        public AnimatorCore() { layers.Add(new Layer { name = "Base Layer", weight = 1f }); }

        public float Speed { get { return speed; } set { Advance(); speed = value; } }

        void Advance()
        {
            float now = Time.time;
            foreach (Layer l in layers)
            {
                if (!paused) l.time += (now - l.stamp) * speed;
                l.stamp = now;
            }
        }

        Layer At(int layer)
        {
            if (layer < 0) layer = 0;
            while (layers.Count <= layer) layers.Add(new Layer { name = "", weight = 0f, stamp = Time.time });
            return layers[layer];
        }

        void Set(int id, string name, AnimatorControllerParameterType type, object value)
        {
            // A parameter not declared before is added here and then listed in parameters; Unity
            // instead warns that the parameter does not exist and changes nothing.
            if (!values.ContainsKey(id)) declared.Add(new AnimatorControllerParameter { name = name ?? "", nameHash = id, type = type });
            values[id] = value;
        }
        T Get<T>(int id) { object v; return values.TryGetValue(id, out v) && v is T ? (T)v : default(T); }

        public void SetFloat(int id, string name, float v) { Set(id, name, AnimatorControllerParameterType.Float, v); }
        public void SetInteger(int id, string name, int v) { Set(id, name, AnimatorControllerParameterType.Int, v); }
        public void SetBool(int id, string name, bool v, AnimatorControllerParameterType type) { Set(id, name, type, v); }
        public float GetFloat(int id) { return Get<float>(id); }
        public int GetInteger(int id) { return Get<int>(id); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public AnimatorControllerParameter[] parameters { get { return declared.ToArray(); } }

        public int LayerCount { get { return layers.Count; } }
        public int GetLayerIndex(string name) { return layers.FindIndex(l => l.name == name); }
        public float GetLayerWeight(int layer) { return layer >= 0 && layer < layers.Count ? layers[layer].weight : 0f; }
        public void SetLayerWeight(int layer, float w) { if (layer >= 0) At(layer).weight = w; }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            int dot = stateName.LastIndexOf('.');
            int full = Animator.StringToHash(dot >= 0 ? stateName : At(layer).name + "." + stateName);
            Play(full, Animator.StringToHash(dot >= 0 ? stateName.Substring(dot + 1) : stateName), layer, normalizedTime);
        }
        public void Play(int full, int shortHash, int layer, float normalizedTime)
        {
            Advance();
            Layer l = At(layer);
            bool same = l.played && (l.fullHash == full || l.shortHash == shortHash);
            l.fullHash = full;
            l.shortHash = shortHash;
            l.played = true;
            if (!float.IsNegativeInfinity(normalizedTime)) l.time = normalizedTime;
            else if (!same) l.time = 0f;
            playedStates.Add((layer < 0 ? 0 : layer, full));
            playedStates.Add((layer < 0 ? 0 : layer, shortHash));
        }
        /// <summary>
        /// True only for states played earlier on this layer; Unity answers from the states in the
        /// controller.
        /// </summary>
        public bool HasState(int layer, int hash) { return playedStates.Contains((layer, hash)); }

        public AnimatorStateInfo GetState(int layer)
        {
            if (layer < 0 || layer >= layers.Count) return new AnimatorStateInfo();
            Advance();
            Layer l = layers[layer];
            return new AnimatorStateInfo(l.fullHash, l.shortHash, l.played ? l.time : 0f, speed);
        }

        public void Reset()
        {
            foreach (Layer l in layers) { l.played = false; l.time = 0f; l.fullHash = l.shortHash = 0; }
        }
    }

    public class Animator : Behaviour
    {
        internal readonly AnimatorCore core = new AnimatorCore();

        public static int StringToHash(string name) { return Shader.PropertyToID(name); }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool isInitialized { get { return runtimeAnimatorController != null; } }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public float speed { get { return core.Speed; } set { core.Speed = value; } }
        public int layerCount { get { return core.LayerCount; } }
        public AnimatorControllerParameter[] parameters { get { return core.parameters; } }
        /// <summary>
        /// Each read gives a new default PlayableGraph, not the graph the Animator plays through as
        /// in Unity.
        /// </summary>
        public Playables.PlayableGraph playableGraph { get { return new Playables.PlayableGraph(); } }

        public void SetFloat(string name, float value) { core.SetFloat(StringToHash(name), name, value); }
        public void SetFloat(int id, float value) { core.SetFloat(id, null, value); }
        public float GetFloat(string name) { return core.GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return core.GetFloat(id); }
        public void SetInteger(string name, int value) { core.SetInteger(StringToHash(name), name, value); }
        public void SetInteger(int id, int value) { core.SetInteger(id, null, value); }
        public int GetInteger(string name) { return core.GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return core.GetInteger(id); }
        public void SetBool(string name, bool value) { core.SetBool(StringToHash(name), name, value, AnimatorControllerParameterType.Bool); }
        public void SetBool(int id, bool value) { core.SetBool(id, null, value, AnimatorControllerParameterType.Bool); }
        public bool GetBool(string name) { return core.GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return core.GetBool(id); }
        /// <summary>
        /// The trigger stays true here until ResetTrigger; in Unity a transition that uses it
        /// clears it.
        /// </summary>
        public void SetTrigger(string name) { core.SetBool(StringToHash(name), name, true, AnimatorControllerParameterType.Trigger); }
        public void SetTrigger(int id) { core.SetBool(id, null, true, AnimatorControllerParameterType.Trigger); }
        public void ResetTrigger(string name) { core.SetBool(StringToHash(name), name, false, AnimatorControllerParameterType.Trigger); }
        public void ResetTrigger(int id) { core.SetBool(id, null, false, AnimatorControllerParameterType.Trigger); }
        /// <summary>
        /// Fixed false here; Unity reports whether an animation curve drives the parameter.
        /// </summary>
        public bool IsParameterControlledByCurve(int id) { return false; }

        public int GetLayerIndex(string layerName) { return core.GetLayerIndex(layerName); }
        public float GetLayerWeight(int layerIndex) { return core.GetLayerWeight(layerIndex); }
        public void SetLayerWeight(int layerIndex, float weight) { core.SetLayerWeight(layerIndex, weight); }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { core.Play(stateName, layer, normalizedTime); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { core.Play(stateNameHash, stateNameHash, layer, normalizedTime); }
        /// <summary>
        /// Switches state at once, ignoring the duration, so IsInTransition stays false; Unity
        /// blends over the duration and reports the transition while it runs.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) { core.Play(stateName, layer, normalizedTimeOffset); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) { core.Play(stateHashName, stateHashName, layer, normalizedTimeOffset); }
        public bool HasState(int layerIndex, int stateID) { return core.HasState(layerIndex, stateID); }
        public bool IsInTransition(int layerIndex) { return false; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return core.GetState(layerIndex); }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public void Rebind() { core.Reset(); }
        /// <summary>
        /// Empty body here; Unity ends the Animator's playback mode.
        /// </summary>
        public void StopPlayback() { }
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int full, int shortHash, float normalizedTime, float speed)
        {
            fullPathHash = full;
            shortNameHash = shortHash;
            this.normalizedTime = normalizedTime;
            this.speed = speed;
        }

        public int fullPathHash { get; }
        public int shortNameHash { get; }
        public float normalizedTime { get; }
        public float speed { get; }
        // No clip is read: every state lasts one second.
        public float length { get { return 1f; } }
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == fullPathHash || h == shortNameHash; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; } = "";
        public int nameHash { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    public class RuntimeAnimatorController : Object { }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public sealed class AnimationEvent
    {
        public int intParameter { get; set; }
        public AnimatorClipInfo animatorClipInfo { get; internal set; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
}
