/*
 * Routes one main AnimatorController and up to a fixed number of extra "external" controllers
 * through a single AnimationLayerMixerPlayable that drives an Animator's output. Mixer input 0
 * always carries the main controller, and external slot n is wired to mixer input n + 1, so the
 * mixer is built with 1 + externalPlayableNumberMax inputs. Public calls either go straight to the
 * main playable or, for a slot, first pass IsExternalPlayableValid and otherwise do nothing or
 * return a neutral value. RemoveExternalInput retires a slot by zeroing its weight, disconnecting
 * it and marking it done, and StartExternal refills it. The main controller's layer states and
 * parameters can be written to and read back from a Mirror network stream in a fixed order.
 */
namespace SolvaVo.FreeBlades
{
    using UnityEngine;
    using UnityEngine.Animations;
    using UnityEngine.Playables;
    using Mirror;
    using System.Collections.Generic;

    public class CrossFadeAnimatorControllerPlayable : PlayableBehaviour
    {
        /// <summary>
        /// Writes one record per layer of the main playable, then one value per listed parameter,
        /// with no counts or type tags, so the reader must have the same layer count and the same
        /// parameter array in the same order.
        /// </summary>
        public void OnChildSerializeAll(NetworkWriter writer, AnimatorControllerParameter[] parameters)
        {
            int count = mainPlayable.GetLayerCount();

            // Serialize Animator layer data
            {
                for (int i = 0; i < count; ++i)
                {
                    // During a transition the destination state is sent rather than the source, so
                    // the receiver lands directly on the state being faded into.
                    if (mainPlayable.IsInTransition(i))
                    {
                        AnimatorStateInfo next = mainPlayable.GetNextAnimatorStateInfo(i);

                        writer.WriteInt32(next.fullPathHash);
                        writer.WriteSingle(next.normalizedTime);
                    }
                    else
                    {
                        AnimatorStateInfo current = mainPlayable.GetCurrentAnimatorStateInfo(i);

                        writer.WriteInt32(current.fullPathHash);
                        writer.WriteSingle(current.normalizedTime);
                    }

                    // Each layer record is therefore hash, normalized time, weight, which is the
                    // exact order OnChildDeserializeAll reads back.
                    writer.WriteSingle(mainPlayable.GetLayerWeight(i));
                }
            }

            // Serialize Animator paramers
            {
                // Parameters go out in array order: Int as Int32, Float as Single, Bool as
                // Boolean. Any other type, such as a trigger, writes nothing and is skipped the
                // same way on reading.
                for (int i = 0, len = parameters.Length; i < len; ++i)
                {
                    var parameter = parameters[i];

                    if (parameter.type == AnimatorControllerParameterType.Int)
                    {
                        int value = mainPlayable.GetInteger(parameter.nameHash);
                        writer.WriteInt32(value);
                    }
                    else if (parameter.type == AnimatorControllerParameterType.Float)
                    {
                        float value = mainPlayable.GetFloat(parameter.nameHash);
                        writer.WriteSingle(value);
                    }
                    else if (parameter.type == AnimatorControllerParameterType.Bool)
                    {
                        bool value = mainPlayable.GetBool(parameter.nameHash);
                        writer.WriteBoolean(value);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors OnChildSerializeAll field for field. Every value is consumed from the reader
        /// even when it is not applied, so the reader stays aligned for whatever is read after this
        /// block.
        /// </summary>
        public void OnChildDeserializeAll(NetworkReader reader, AnimatorControllerParameter[] parameters, bool animatorEnabled)
        {
            int count = mainPlayable.GetLayerCount();

            {
                for (int i = 0; i < count; ++i)
                {
                    int hash = reader.ReadInt32();
                    float normalizedTime = reader.ReadSingle();

                    // The weight sits between the time and the next layer's hash in the stream, so
                    // it must be read here, before the following iteration's ReadInt32.
                    mainPlayable.SetLayerWeight(i, reader.ReadSingle());

                    // Play jumps straight to the sent state at the sent time with no blend. A
                    // sender that was mid-transition shows up here already on its destination
                    // state.
                    mainPlayable.Play(hash, i, normalizedTime);
                }
            }

            // Deserialize Animator paramers
            {
                for (int i = 0, len = parameters.Length; i < len; ++i)
                {
                    var parameter = parameters[i];

                    // The value is read whatever animatorEnabled is, and applied only when it is
                    // true. Skipping the read when disabled would shift every later field.
                    if (parameter.type == AnimatorControllerParameterType.Int)
                    {
                        int value = reader.ReadInt32();
                        if (animatorEnabled)
                            mainPlayable.SetInteger(parameter.nameHash, value);
                    }
                    else if (parameter.type == AnimatorControllerParameterType.Float)
                    {
                        float value = reader.ReadSingle();
                        if (animatorEnabled)
                            mainPlayable.SetFloat(parameter.nameHash, value);
                    }
                    else if (parameter.type == AnimatorControllerParameterType.Bool)
                    {
                        bool value = reader.ReadBoolean();
                        if (animatorEnabled)
                            mainPlayable.SetBool(parameter.nameHash, value);
                    }
                }
            }
        }

        /// <summary>
        /// Constructs the wrapper directly rather than through a ScriptPlayable. It builds the
        /// mixer on the Animator's graph (or a new one), hooks it to an animation output, gives the
        /// main input full weight, and starts the graph in game time. No controller is attached
        /// yet; both Create overloads do that next.
        /// </summary>
        public CrossFadeAnimatorControllerPlayable(Animator animator, int externalPlayableNumberMax)
        {
            this.externalPlayableNumberMax = externalPlayableNumberMax;
            externalPlayable = new AnimatorControllerPlayable[externalPlayableNumberMax];
            externalAnimatorController = new RuntimeAnimatorController[externalPlayableNumberMax];

            // The Animator's own playableGraph is reused when it is valid, so the mixer lives in
            // the same graph as anything else already feeding that Animator.
            mixerGraph = animator.playableGraph;

            if (!mixerGraph.IsValid())
                mixerGraph = PlayableGraph.Create();

            // An existing AnimationPlayableOutput is taken over (the first one) rather than adding
            // a second output for the same Animator.
            if (mixerGraph.GetOutputCountByType<AnimationPlayableOutput>() > 0)
            {
                this.m_animOutput = (AnimationPlayableOutput) mixerGraph.GetOutputByType<AnimationPlayableOutput>(0);
            }
            else
            {
                this.m_animOutput = AnimatorHelpers.AnimationPlayableOutput_create(mixerGraph, "AnimationOutput", animator);
            }

            // Example: with externalPlayableNumberMax = 2 the mixer has 3 inputs; 0 is the main
            // controller, and inputs 1 and 2 are external slots 0 and 1.
            mixer = AnimatorHelpers.AnimationLayerMixerPlayable_Create(mixerGraph, 1 + externalPlayableNumberMax);
            AnimatorHelpers.AnimationPlayableOutput_SetSourcePlayable(m_animOutput, mixer);
            // Only the main input's weight is set here. External inputs get their weight from
            // SetExternalWeight.
            SetWeight(1);

            mixerGraph.SetTimeUpdateMode(DirectorUpdateMode.GameTime);

            mixerGraph.Play();
        }

        /// <summary>
        /// Only puts the graph back into game-time updating and plays it. Inputs and controllers
        /// are left as they are.
        /// </summary>
        public void Reset(Animator animator, CrossFadeAnimatorPlayable crossfadeAnimator, int externalPlayableNumberMax)
        {
            mixerGraph.SetTimeUpdateMode(DirectorUpdateMode.GameTime);

            mixerGraph.Play();
        }

        /// <summary>
        /// Builds the mixer and installs the given controller as the main input; external slots
        /// start empty.
        /// </summary>
        public static CrossFadeAnimatorControllerPlayable Create(Animator animator, RuntimeAnimatorController mainAnimator, int externalPlayableNumberMax)
        {
            var animatorControllerPlayable = new CrossFadeAnimatorControllerPlayable(animator, externalPlayableNumberMax);
            animatorControllerPlayable.SetMainAnimatorController(mainAnimator);

            return animatorControllerPlayable;
        }

        /// <summary>
        /// Builds the mixer and then copies the other object's main controller and every non-null
        /// external controller into the same slot numbers.
        /// </summary>
        public static CrossFadeAnimatorControllerPlayable Create(Animator animator, CrossFadeAnimatorPlayable crossfadeAnimator, int externalPlayableNumberMax)
        {
            var animatorControllerPlayable = new CrossFadeAnimatorControllerPlayable(animator, externalPlayableNumberMax);

            animatorControllerPlayable.CopyMainAndExternalAnimatorController(crossfadeAnimator);

            return animatorControllerPlayable;
        }

        /// <summary>
        /// Resumes the graph in game-time mode; the animator argument is not read.
        /// </summary>
        public void PlayAnimator(Animator animator)
        {
            mixerGraph.SetTimeUpdateMode(DirectorUpdateMode.GameTime);
            mixerGraph.Play();
        }

        /// <summary>
        /// Retires every external slot and the main input before destroying the graph. The object
        /// must not be used afterwards, because every later call reaches playables in a destroyed
        /// graph.
        /// </summary>
        public void CustomDestroy()
        {
            for (int i = 0; i < externalPlayableNumberMax; i++)
            {
                RemoveExternalInput(i);
            }
            RemoveMainInput();
            mixerGraph.Destroy();
        }

        /// <summary>
        /// Only acts after CustomDisable. It reconnects the same main playable kept during the
        /// disable, so its state and parameters carry over.
        /// </summary>
        public void CustomEnable()
        {
            if (customDisabled)
            {
                customDisabled = false;
                SetMainInput(mainPlayable);
                mixerGraph.Play();
            }
        }

        /// <summary>
        /// The flag makes repeated calls harmless. Only the main input is disconnected; external
        /// inputs stay connected while the whole graph is stopped.
        /// </summary>
        public void CustomDisable()
        {
            if (!customDisabled)
            {
                customDisabled = true;
                mixerGraph.Disconnect(mixer, MAIN_PLAYABLE_INDEX);
                mixerGraph.Stop();
            }
        }

        /// <summary>
        /// The previous playable is disconnected and destroyed before a new one is created. The
        /// mixer input is then connected to the new one.
        /// </summary>
        public void SetMainAnimatorController(RuntimeAnimatorController mainController)
        {
            // RemoveMainInput also clears mainAnimatorController, which is why the new controller
            // is stored only after it.
            RemoveMainInput();
            mainPlayable = AnimatorControllerPlayable.Create(mixerGraph, mainController);
            mainAnimatorController = mainController;
            SetMainInput(mainPlayable);
        }

        /// <summary>
        /// Creates and connects a new main playable without removing any existing one, so it is
        /// meant for a freshly constructed instance, as Create uses it.
        /// </summary>
        public void CopyMainAndExternalAnimatorController(CrossFadeAnimatorPlayable crossfadeAnimator)
        {
            this.mainAnimatorController = crossfadeAnimator.GetAnimationPlayableMainAnimatorController();
            mainPlayable = AnimatorControllerPlayable.Create(mixerGraph, mainAnimatorController);
            SetMainInput(mainPlayable);
            for (int i = 0; i < externalPlayableNumberMax; i++)
            {
                RuntimeAnimatorController additionalAnimatorController = crossfadeAnimator.GetAnimationPlayableExternalAnimatorController(i);
                // Empty slots in the source are skipped, and each copied controller keeps its
                // original slot number.
                if (additionalAnimatorController != null)
                {
                    this.StartExternal(additionalAnimatorController, i);
                }
            }
        }

        #region Private Methods
        /// <summary>
        /// Output port 0 of the controller playable goes to mixer input 0.
        /// </summary>
        private void SetMainInput(Playable input)
        {
            mixerGraph.Connect(input, 0, mixer, MAIN_PLAYABLE_INDEX);
        }

        /// <summary>
        /// Example: externalNumber 1 connects to mixer input EXTERNAL_PLAYABLE_INDEX + 1 = 2.
        /// </summary>
        private void SetExternalInput(Playable input, int externalNumber)
        {
            mixerGraph.Connect(input, 0, mixer, EXTERNAL_PLAYABLE_INDEX + externalNumber);
        }

        private void RemoveMainInput()
        {

            // A default AnimatorControllerPlayable is not valid, so the first call, made before
            // any main playable exists, does nothing.
            if ((mainPlayable.IsValid()))
            {
                mixerGraph.Disconnect(mixer, MAIN_PLAYABLE_INDEX);
                mainPlayable.Destroy();
                this.mainAnimatorController = null;
            }
        }

        /// <summary>
        /// A slot number counts as usable only when it is below the slot count and its playable is
        /// both valid and not marked done.
        /// </summary>
        private bool IsExternalPlayableValid(int externalNumber)
        {
            if (externalNumber >= this.externalPlayableNumberMax)
            {
                return false;
            }
            // The IsDone test matters because RemoveExternalInput marks a playable done instead of
            // destroying it; a retired slot still holds a valid handle.
            return this.externalPlayable[externalNumber].IsValid() && !this.externalPlayable[externalNumber].IsDone();
        }

        /// <summary>
        /// Only a live slot is retired. Its weight drops to 0 before it is disconnected, so the
        /// mixer input stays silent even if something is later connected there without a new
        /// weight.
        /// </summary>
        private void RemoveExternalInput(int externalNumber)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                SetExternalWeight(externalNumber, 0);
                mixerGraph.Disconnect(mixer, EXTERNAL_PLAYABLE_INDEX + externalNumber);
                // The playable is marked done rather than destroyed, so it stays in the graph
                // until the graph is destroyed, while IsExternalPlayableValid treats the slot as
                // empty from now on.
                this.externalPlayable[externalNumber].SetDone(true);
                this.externalAnimatorController[externalNumber] = null;
            }
        }
        #endregion

        #region Parameter Methods

        public void SetFloat(string name, float value)
        {
            mainPlayable.SetFloat(name, value);
        }

        public void SetFloat(int nameHash, float value)
        {
            mainPlayable.SetFloat(nameHash, value);
        }

        /// <summary>
        /// External setters silently do nothing for an empty, retired or out-of-range slot.
        /// </summary>
        public void SetExternalFloat(int externalNumber, string name, float value)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                this.externalPlayable[externalNumber].SetFloat(name, value);
            }
        }

        public void SetExternalFloat(int externalNumber, int nameHash, float value)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                this.externalPlayable[externalNumber].SetFloat(nameHash, value);
            }
        }

        public float GetFloat(string name)
        {
            return mainPlayable.GetFloat(name);
        }

        public float GetFloat(int nameHash)
        {
            return mainPlayable.GetFloat(nameHash);
        }

        /// <summary>
        /// An unusable slot reads as 0, which callers cannot tell apart from a real value of 0.
        /// </summary>
        public float GetExternalFloat(int externalNumber, string name)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                return this.externalPlayable[externalNumber].GetFloat(name);
            }
            return 0;
        }

        public float GetExternalFloat(int externalNumber, int nameHash)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                return this.externalPlayable[externalNumber].GetFloat(nameHash);
            }
            return 0;
        }

        public void SetInteger(string name, int value)
        {
            mainPlayable.SetInteger(name, value);
        }

        public void SetInteger(int nameHash, int value)
        {
            mainPlayable.SetInteger(nameHash, value);
        }

        public void SetExternalInteger(int externalNumber, string name, int value)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                this.externalPlayable[externalNumber].SetInteger(name, value);
            }
        }

        public void SetExternalInteger(int externalNumber, int nameHash, int value)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                this.externalPlayable[externalNumber].SetInteger(nameHash, value);
            }
        }

        public int GetInteger(string name)
        {
            return mainPlayable.GetInteger(name);
        }

        public int GetInteger(int nameHash)
        {
            return mainPlayable.GetInteger(nameHash);
        }

        public int GetExternalInteger(int externalNumber, string name)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                return this.externalPlayable[externalNumber].GetInteger(name);
            }
            return 0;
        }

        public int GetExternalInteger(int externalNumber, int nameHash)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                return this.externalPlayable[externalNumber].GetInteger(nameHash);
            }
            return 0;
        }

        public void SetBool(string name, bool value)
        {
            mainPlayable.SetBool(name, value);
        }

        public void SetBool(int nameHash, bool value)
        {
            mainPlayable.SetBool(nameHash, value);
        }

        public void SetExternalBool(int externalNumber, string name, bool value)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                this.externalPlayable[externalNumber].SetBool(name, value);
            }
        }

        public void SetExternalBool(int externalNumber, int nameHash, bool value)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                this.externalPlayable[externalNumber].SetBool(nameHash, value);
            }
        }

        public bool GetBool(string name)
        {
            return mainPlayable.GetBool(name);
        }

        public bool GetBool(int nameHash)
        {
            return mainPlayable.GetBool(nameHash);
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so an unusable slot returns false without touching its
        /// playable.
        /// </summary>
        public bool GetExternalBool(int externalNumber, string name)
        {
            return IsExternalPlayableValid(externalNumber) && this.externalPlayable[externalNumber].GetBool(name);
        }

        public bool GetExternalBool(int externalNumber, int nameHash)
        {
            return IsExternalPlayableValid(externalNumber) && this.externalPlayable[externalNumber].GetBool(nameHash);
        }

        /// <summary>
        /// Speed here is binary: 1 when the mixer is playing, 0 otherwise.
        /// </summary>
        public float GetAnimationSpeed()
        {
            if (mixer.GetPlayState() == PlayState.Playing)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Only exactly 1 resumes the mixer. Any other value pauses it; for example 0.5 and 2 both
        /// stop playback, the same as 0.
        /// </summary>
        public void SetAnimationSpeed(float _speed)
        {
            if (_speed == 1)
                mixer.Play();
            else
                mixer.Pause();
        }

        #endregion

        #region Animation Methods


        public bool HasLayerAnimation(int layer, int stateNameHash)
        {
            return mainPlayable.HasState(layer, stateNameHash);
        }

        public bool HasExternalLayerAnimation(int externalNumber, int layer, int stateNameHash)
        {
            return IsExternalPlayableValid(externalNumber) && externalPlayable[externalNumber].HasState(layer, stateNameHash);
        }

        /// <summary>
        /// Copies another instance's main-controller state into this one: layer 0 only, same state
        /// and same normalized time.
        /// </summary>
        public void Play(CrossFadeAnimatorControllerPlayable parent)
        {
            AnimatorControllerPlayable parentPlayable = parent.GetMainPlayable();
            // The parent's current state is used even if it is mid-transition, so its destination
            // state is not copied.
            var state = parentPlayable.GetCurrentAnimatorStateInfo(0);
            var hashState = state.shortNameHash;
            var normalizeTime = state.normalizedTime;
            mainPlayable.Play(hashState, 0, normalizeTime);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            mainPlayable.Play(stateName, layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            mainPlayable.Play(stateNameHash, layer, normalizedTime);
        }

        public void PlayExternal(int externalNumber, string stateName, int layer, float normalizedTime)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                this.externalPlayable[externalNumber].Play(stateName, layer, normalizedTime);
            }
        }

        public void PlayExternal(int externalNumber, int stateNameHash, int layer, float normalizedTime)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                this.externalPlayable[externalNumber].Play(stateNameHash, layer, normalizedTime);
            }
        }

        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime)
        {
            mainPlayable.CrossFade(stateName, transitionDuration, layer, normalizedTime);
        }

        public void CrossFade(int stateNameHash, float transitionDuration, int layer, float normalizedTime)
        {
            mainPlayable.CrossFade(stateNameHash, transitionDuration, layer, normalizedTime);
        }

        public void CrossFadeExternal(int externalNumber, string stateName, float transitionDuration, int layer, float normalizedTime)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                this.externalPlayable[externalNumber].CrossFade(stateName, transitionDuration, layer, normalizedTime);
            }
        }

        public void CrossFadeExternal(int externalNumber, int stateNameHash, float transitionDuration, int layer, float normalizedTime)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                this.externalPlayable[externalNumber].CrossFade(stateNameHash, transitionDuration, layer, normalizedTime);
            }
        }

        public bool IsAnimationPlaying(string stateName)
        {
            return IsAnimationPlaying(stateName, 0);
        }

        public bool IsAnimationPlaying(int stateNameHash)
        {
            return IsAnimationPlaying(stateNameHash, 0);
        }

        /// <summary>
        /// During a transition this reports the destination state, so the state being faded out
        /// already answers false.
        /// </summary>
        public bool IsAnimationPlaying(string stateName, int layer)
        {
            if (mainPlayable.IsInTransition(layer))
            {
                return mainPlayable.GetNextAnimatorStateInfo(layer).IsName(stateName);
            }
            else
            {
                return mainPlayable.GetCurrentAnimatorStateInfo(layer).IsName(stateName);
            }
        }

        public bool IsAnimationPlaying(int stateNameHash, int layer)
        {
            if (mainPlayable.IsInTransition(layer))
            {
                return mainPlayable.GetNextAnimatorStateInfo(layer).shortNameHash == stateNameHash;
            }
            else
            {
                return mainPlayable.GetCurrentAnimatorStateInfo(layer).shortNameHash == stateNameHash;
            }
        }

        /// <summary>
        /// Any transition on the layer gives false, even when the destination is the named state.
        /// </summary>
        public bool IsOnlyOneAnimationPlaying(string stateName, int layer)
        {
            if (mainPlayable.IsInTransition(layer))
            {
                return false;
            }
            else
            {
                return mainPlayable.GetCurrentAnimatorStateInfo(layer).IsName(stateName);
            }
        }

        public bool IsOnlyOneAnimationPlaying(int stateNameHash, int layer)
        {
            if (mainPlayable.IsInTransition(layer))
            {
                return false;
            }
            else
            {
                return mainPlayable.GetCurrentAnimatorStateInfo(layer).shortNameHash == stateNameHash;
            }
        }

        /// <summary>
        /// Checks the current state first, then the next (transition target), and returns the
        /// normalized time of whichever has the given short name hash. For a looping state the
        /// value keeps growing past 1, the whole part counting loops.
        /// </summary>
        public float GetAnimationNormalizedTime(int stateNameHash, int layer)
        {
            var stateInfo = mainPlayable.GetCurrentAnimatorStateInfo(layer);
            if (stateInfo.shortNameHash == stateNameHash)
                return stateInfo.normalizedTime;


            stateInfo = mainPlayable.GetNextAnimatorStateInfo(layer);
            if (stateInfo.shortNameHash == stateNameHash)
                return stateInfo.normalizedTime;


            // -1 means the state is neither current nor the transition target on this layer.
            return -1;
        }

        /// <summary>
        /// These overloads check layer 0 of the slot's controller.
        /// </summary>
        public bool IsExternalAnimationPlaying(int externalNumber, string stateName)
        {
            return IsExternalAnimationPlaying(externalNumber, stateName, 0);
        }

        public bool IsExternalAnimationPlaying(int externalNumber, int stateNameHash)
        {
            return IsExternalAnimationPlaying(externalNumber, stateNameHash, 0);
        }

        public bool IsExternalAnimationPlaying(int externalNumber, string stateName, int layer)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                if (externalPlayable[externalNumber].IsInTransition(layer))
                {
                    return externalPlayable[externalNumber].GetNextAnimatorStateInfo(layer).IsName(stateName);
                }
                else
                {
                    return externalPlayable[externalNumber].GetCurrentAnimatorStateInfo(layer).IsName(stateName);
                }
            }
            return false;
        }

        public bool IsExternalAnimationPlaying(int externalNumber, int stateNameHash, int layer)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                if (externalPlayable[externalNumber].IsInTransition(layer))
                {
                    return externalPlayable[externalNumber].GetNextAnimatorStateInfo(layer).shortNameHash == stateNameHash;
                }
                else
                {
                    return externalPlayable[externalNumber].GetCurrentAnimatorStateInfo(layer).shortNameHash == stateNameHash;
                }
            }
            return false;
        }

        public void GetCurrentAnimatorClipInfo(int layerIndex, List<AnimatorClipInfo> clips)
        {
            mainPlayable.GetCurrentAnimatorClipInfo(layerIndex, clips);
        }

        public AnimatorStateInfo GetCurrentAnimationStateInfo(int layer)
        {
            return mainPlayable.GetCurrentAnimatorStateInfo(layer);
        }

        /// <summary>
        /// An unusable slot yields a default AnimatorStateInfo rather than an error.
        /// </summary>
        public AnimatorStateInfo GetExternalCurrentAnimationStateInfo(int externalNumber, int layer)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                return externalPlayable[externalNumber].GetCurrentAnimatorStateInfo(layer);
            }
            return default;
        }

        public void GetExternalCurrentAnimatorClipInfo(int externalNumber, int layerIndex, List<AnimatorClipInfo> clips)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                externalPlayable[externalNumber].GetCurrentAnimatorClipInfo(layerIndex, clips);
            }
        }

        /// <summary>
        /// Resumes the mixer and the main playable, but external slots retired by Stop stay empty
        /// until StartExternal is called again.
        /// </summary>
        public void Play()
        {
            mixer.Play();
            mainPlayable.Play();
        }

        /// <summary>
        /// Pauses the mixer and main playable, retires every external slot, and restores full
        /// weight to the main input.
        /// </summary>
        public void Stop()
        {
            mixer.Pause();
            mainPlayable.Pause();
            for (int i = 0; i < externalPlayableNumberMax; i++)
            {
                StopExternal(i);
            }
            SetWeight(1);
        }

        public int GetLayerIndex(string name)
        {
            return mainPlayable.GetLayerIndex(name);
        }

        public void SetLayerWeight(int _layer, float _weight)
        {
            mainPlayable.SetLayerWeight(_layer, _weight);
        }

        public float GetLayerWeight(int _layer)
        {
            return mainPlayable.GetLayerWeight(_layer);
        }

        /// <summary>
        /// -1 for an unusable slot.
        /// </summary>
        public int GetExternalLayerIndex(int externalNumber, string name)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                return this.externalPlayable[externalNumber].GetLayerIndex(name);
            }
            return -1;
        }

        public void SetExternalLayerWeight(int externalNumber, int _layer, float _weight)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                this.externalPlayable[externalNumber].SetLayerWeight(_layer, _weight);
            }
        }

        public float GetExternalLayerWeight(int externalNumber, int _layer)
        {
            if (IsExternalPlayableValid(externalNumber))
            {
                return this.externalPlayable[externalNumber].GetLayerWeight(_layer);
            }
            return 0;
        }


        public void SetWeight(float _weight)
        {
            mixer.SetInputWeight(MAIN_PLAYABLE_INDEX, _weight);

        }

        public float GetWeight()
        {
            return mixer.GetInputWeight(MAIN_PLAYABLE_INDEX);
        }

        /// <summary>
        /// Only the upper bound is checked, so a weight can be set on an empty or retired slot and
        /// will apply to whatever is connected there next.
        /// </summary>
        public void SetExternalWeight(int externalNumber, float _weight)
        {
            if (externalNumber < this.externalPlayableNumberMax)
            {
                mixer.SetInputWeight(EXTERNAL_PLAYABLE_INDEX + externalNumber, _weight);
            }
        }

        public float GetExternalWeight(int externalNumber)
        {
            if (externalNumber < this.externalPlayableNumberMax)
            {
                return mixer.GetInputWeight(EXTERNAL_PLAYABLE_INDEX + externalNumber);
            }
            return 0;
        }

        public RuntimeAnimatorController GetMainAnimatorController()
        {
            return this.mainAnimatorController;
        }

        /// <summary>
        /// No bounds check: indexes outside 0 to externalPlayableNumberMax - 1 throw
        /// IndexOutOfRangeException.
        /// </summary>
        public RuntimeAnimatorController GetExternalAnimatorController(int externalNumber)
        {
            return this.externalAnimatorController[externalNumber];
        }

        public AnimatorControllerPlayable GetMainPlayable()
        {
            return this.mainPlayable;
        }

        public AnimatorControllerPlayable GetExternalPlayable(int externalNumber)
        {
            return this.externalPlayable[externalNumber];
        }

        /// <summary>
        /// Replaces whatever occupied the slot with a new playable for the controller, connects it
        /// to its mixer input and plays it. The slot's mixer weight is not set here; if a live
        /// playable was just retired, its weight is now 0 and SetExternalWeight is needed before
        /// the new controller shows.
        /// </summary>
        public void StartExternal(RuntimeAnimatorController secondaryController, int externalNumber)
        {
            RemoveExternalInput(externalNumber);

            this.externalAnimatorController[externalNumber] = secondaryController;
            this.externalPlayable[externalNumber] = AnimatorControllerPlayable.Create(mixerGraph, secondaryController);
            SetExternalInput(this.externalPlayable[externalNumber], externalNumber);
            this.externalPlayable[externalNumber].Play();
        }

        public void StopExternal(int externalNumber)
        {
            RemoveExternalInput(externalNumber);
        }

        /// <summary>
        /// The layer mixer whose input 0 is the main controller and inputs 1 and up are the
        /// external slots.
        /// </summary>
        public AnimationLayerMixerPlayable mixer;
        private PlayableGraph mixerGraph;
        private AnimationPlayableOutput m_animOutput;
        private int externalPlayableNumberMax;
        private bool customDisabled;

        /// <summary>
        /// Mixer input index for the main controller.
        /// </summary>
        private const int MAIN_PLAYABLE_INDEX = 0;
        /// <summary>
        /// Mixer input index of external slot 0; slot n uses this + n.
        /// </summary>
        private const int EXTERNAL_PLAYABLE_INDEX = 1;

        /// <summary>
        /// Left as the default, invalid playable until SetMainAnimatorController or
        /// CopyMainAndExternalAnimatorController creates one.
        /// </summary>
        private AnimatorControllerPlayable mainPlayable;
        private RuntimeAnimatorController mainAnimatorController;

        /// <summary>
        /// Parallel arrays of length externalPlayableNumberMax, indexed by slot number; a
        /// controller entry is null while its slot is empty.
        /// </summary>
        private AnimatorControllerPlayable[] externalPlayable;
        private RuntimeAnimatorController[] externalAnimatorController;
        #endregion
    }
}
