/*
 * Wraps the Animator on the same GameObject and fades one secondary ("external") layer's weight in
 * and out over time, while passing parameter, playback, layer-weight and state queries straight to
 * that Animator. StartExternal and StopExternal queue weight ramps through AddCrossfade, and
 * Update advances every queued ramp each frame by Time.deltaTime. Each ramp drops out of the queue
 * once its layer reaches its target weight. secondaryLayer keeps the index StartExternal resolved,
 * or -1 when none is active, and the External playback and state-query methods aim at that index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CrossFadeAnimatorLayer : MonoBehaviour
    {
        /// <summary>
        /// Backing field for Anim, filled on first read.
        /// </summary>
        private Animator Anim_;

        public Animator Anim
        {
            get
            {
                // Unity's overloaded == also treats a destroyed Animator as null, so a missing or
                // destroyed component makes every read repeat the GetComponent lookup.
                if (Anim_ == null)
                {
                    Anim_ = GetComponent<Animator>();
                }
                return Anim_;
            }
        }
        private State state;

        private bool IsMain
        {
            get
            {
                return state == State.MAIN;
            }
        }
        private bool IsSecondary
        {
            get
            {
                return state == State.SECONDARY;
            }
        }

        /// <summary>
        /// One layer's linear weight ramp: speed is weight per second, so any full 0-to-1 change
        /// takes the given time and shorter changes finish sooner. Example: time 0.5 gives speed 2,
        /// and a ramp from 0.2 to 1.0 finishes after 0.4 s.
        /// </summary>
        public class Fade
        {
            public int     layer;
            public float   targetWeight;
            public float   activeWeight;
            public float   speed;

            /// <summary>
            /// Reads the layer's current weight as the start. A non-positive time or a start
            /// already equal to the target snaps the weight at once and leaves speed 0, which Run
            /// treats as finished.
            /// </summary>
            public Fade(Animator anim, int layer, float targetWeight, float time)
            {
                this.layer = layer;
                this.activeWeight = anim.GetLayerWeight(this.layer);
                this.targetWeight = targetWeight;
                if (time <= 0 || this.activeWeight == this.targetWeight)
                {
                    speed = 0;
                    activeWeight = this.targetWeight;
                    anim.SetLayerWeight(this.layer, this.targetWeight);
                }
                else
                {
                    speed = 1.0f / time;
                }
            }

            /// <summary>
            /// Advances the ramp by time seconds and returns true once the target is reached, which
            /// tells the caller to drop this Fade. Example: weight 0.9, target 1, speed 2, time 0.1
            /// gives 1.1, clamped to 1, and returns true.
            /// </summary>
            public bool Run(Animator anim, float time)
            {
                if (speed == 0)
                {
                    return true;
                }
                // The weight is re-read from the Animator rather than kept from the last step, so
                // a weight set elsewhere between frames becomes the new starting point and the
                // ramp continues from there.
                activeWeight = anim.GetLayerWeight(layer);
                if (activeWeight == targetWeight)
                {
                    return true;
                }
                if (activeWeight < targetWeight)
                {
                    activeWeight += speed * time;
                    // Clamping to the target stops the weight from overshooting on a long frame,
                    // and it ends the ramp in the same step.
                    if (activeWeight >= targetWeight)
                    {
                        activeWeight = targetWeight;
                        anim.SetLayerWeight(layer, activeWeight);
                        return true;
                    }
                    anim.SetLayerWeight(layer, activeWeight);
                }
                else if (activeWeight > targetWeight)
                {
                    activeWeight -= speed * time;
                    if (activeWeight <= targetWeight)
                    {
                        activeWeight = targetWeight;
                        anim.SetLayerWeight(layer, activeWeight);
                        return true;
                    }
                    anim.SetLayerWeight(layer, activeWeight);
                }

                return false;
            }
        }
        /// <summary>
        /// Pending ramps, with at most one per layer, because AddCrossfade removes any earlier
        /// entry for the same layer first.
        /// </summary>
        private List<Fade> activeFade = new List<Fade>();

        public enum State
        {
            MAIN,
            SECONDARY
        }

        /// <summary>
        /// アニメーターを初期化する
        /// </summary>
        public void InitAnimator()
        {
            // Only resets state; queued fades, secondaryLayer and layer weights are left as they
            // are.
            state = State.MAIN;
        }

        /// <summary>
        ///  アニメーターをコピーする
        /// </summary>
        public void CopyAnimator(CrossFadeAnimatorLayer crossfadeAnimator)
        {
            Anim.runtimeAnimatorController = crossfadeAnimator.Anim.runtimeAnimatorController;
        }

        /// <summary>
        /// 同じアニメーションを再生する
        /// </summary>
        public void CopyPlay(CrossFadeAnimatorLayer crossfadeAnimator)
        {
            // Reads layer 0 only. Both values come from the source's current state, so the copy
            // starts that state at the same point of its cycle.
            int nameHash = crossfadeAnimator.Anim.GetCurrentAnimatorStateInfo(0).shortNameHash;
            float normalizedTime = crossfadeAnimator.Anim.GetCurrentAnimatorStateInfo(0).normalizedTime;
            Anim.Play(nameHash, 0, normalizedTime);
        }

        private void OnDestroy()
        {
            DestroyAnimator();
        }

        private void DestroyAnimator()
        {
        }

        /// <summary>
        /// Index of the active external layer, or -1 when StopExternal has run or StartExternal has
        /// not.
        /// </summary>
        private int secondaryLayer = -1;

        /// <summary>
        /// 外部アニメーションを有効化する
        /// </summary>
        public void StartExternal(string secondaryControllerLayer, float transitionDuration)
        {
            // An earlier external layer is faded out first, so switching layers without
            // StopExternal crossfades both at once. If the new name resolves to the same index,
            // the fade-in added below replaces this fade-out.
            if (secondaryLayer >= 0)
            {
                AddCrossfade(secondaryLayer, 0.0f, transitionDuration);
            }
            state = State.SECONDARY;
            secondaryLayer = Anim.GetLayerIndex(secondaryControllerLayer);
            AddCrossfade(secondaryLayer, 1.0f, transitionDuration);
        }

        /// <summary>
        /// 外部アニメーションを無効化する
        /// </summary>
        public void StopExternal(float transitionDuration)
        {
            // With no active external layer, only state changes and no fade is queued.
            state = State.MAIN;
            if (secondaryLayer >= 0)
            {
                AddCrossfade(secondaryLayer, 0.0f, transitionDuration);
            }
            secondaryLayer = -1;
        }

        private void Update()
        {
            // Ramps run on Time.deltaTime, so Time.timeScale affects them but Anim.speed does not.
            // Fades keep moving after Stop().
            RunCrossfade(Time.deltaTime);
        }

        /// <summary>
        /// Replaces any pending ramp for the layer, so the newest target wins. Removal walks
        /// backward so that RemoveAt does not shift an unvisited entry into the current index.
        /// </summary>
        private void AddCrossfade(int layer, float targetWeight, float time)
        {
            for (int i = activeFade.Count - 1; i >= 0; i--)
            {
                if (activeFade[i].layer == layer)
                {
                    activeFade.RemoveAt(i);
                }
            }
            activeFade.Add(new Fade(Anim, layer, targetWeight, time));
            // A zero-time Run returns true only for ramps that are already finished, such as speed
            // 0 or the weight already at the target. These are dropped at once instead of waiting
            // a frame.
            if (activeFade[activeFade.Count - 1].Run(Anim, 0))
            {
                activeFade.RemoveAt(activeFade.Count - 1);
            }
        }

        /// <summary>
        /// アニメーションの変化を進める
        /// </summary>
        private void RunCrossfade(float time)
        {
            // Iterates from the end so that finished ramps can be removed during the loop.
            for (int i = activeFade.Count - 1; i >= 0; i--)
            {
                if (activeFade[i].Run(Anim, time))
                {
                    activeFade.RemoveAt(i);
                }
            }
        }

        public void SetFloat(string name, float value)
        {
            Anim.SetFloat(name, value);
        }
        public void SetFloat(int nameHash, float value)
        {
            Anim.SetFloat(nameHash, value);
        }

        /// <summary>
        /// With a single Animator, this writes the same parameter as SetFloat.
        /// </summary>
        public void SetAllFloat(int nameHash, float value)
        {
            Anim.SetFloat(nameHash, value);
        }

        /// <summary>
        /// Parameters belong to the one Animator and are shared by all of its layers, so the
        /// External setters and getters below read and write the same values as the plain ones.
        /// </summary>
        public void SetExternalFloat(int externalNumber, string name, float value)
        {
            Anim.SetFloat(name, value);
        }
        public void SetExternalFloat(int externalNumber, int nameHash, float value)
        {
            Anim.SetFloat(nameHash, value);
        }

        public float GetFloat(string name)
        {
            return Anim.GetFloat(name);
        }
        public float GetFloat(int nameHash)
        {
            return Anim.GetFloat(nameHash);
        }
        public float GetExternalFloat(int externalNumber, string name)
        {
            return Anim.GetFloat(name);
        }
        public float GetExternalFloat(int externalNumber, int nameHash)
        {
            return Anim.GetFloat(nameHash);
        }

        public void SetInteger(string name, int value)
        {
            Anim.SetInteger(name, value);
        }
        public void SetInteger(int nameHash, int value)
        {
            Anim.SetInteger(nameHash, value);
        }
        public void SetExternalInteger(int externalNumber, string name, int value)
        {
            Anim.SetInteger(name, value);
        }
        public void SetExternalInteger(int externalNumber, int nameHash, int value)
        {
            Anim.SetInteger(nameHash, value);
        }

        public int GetInteger(string name)
        {
            return Anim.GetInteger(name);
        }
        public int GetInteger(int nameHash)
        {
            return Anim.GetInteger(nameHash);
        }
        public int GetExternalInteger(int externalNumber, string name)
        {
            return Anim.GetInteger(name);
        }
        public int GetExternalInteger(int externalNumber, int nameHash)
        {
            return Anim.GetInteger(nameHash);
        }

        public void SetBool(string name, bool value)
        {
            Anim.SetBool(name, value);
        }
        public void SetBool(int nameHash, bool value)
        {
            Anim.SetBool(nameHash, value);
        }
        public void SetExternalBool(int externalNumber, string name, bool value)
        {
            Anim.SetBool(name, value);
        }
        public void SetExternalBool(int externalNumber, int nameHash, bool value)
        {
            Anim.SetBool(nameHash, value);
        }

        public bool GetBool(string name)
        {
            return Anim.GetBool(name);
        }
        public bool GetBool(int nameHash)
        {
            return Anim.GetBool(nameHash);
        }
        public bool GetExternalBool(int externalNumber, string name)
        {
            return Anim.GetBool(name);
        }
        public bool GetExternalBool(int externalNumber, int nameHash)
        {
            return Anim.GetBool(nameHash);
        }

        public float GetAnimationSpeed()
        {
            return Anim.speed;
        }

        /// <summary>
        /// Scales playback of every layer; the layer-weight fades run separately in Update and
        /// ignore it.
        /// </summary>
        public void SetAnimationSpeed(float _speed)
        {
            Anim.speed = _speed;
        }

        public bool HasLayerAnimation(int layer, int stateNameHash)
        {
            return Anim.HasState(layer, stateNameHash);
        }
        /// <summary>
        /// The lookup uses secondaryLayer, the index StartExternal resolved.
        /// </summary>
        public bool HasExternalLayerAnimation(int externalNumber, int layer, int stateNameHash)
        {
            return Anim.HasState(secondaryLayer, stateNameHash);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Anim.Play(stateName, layer, normalizedTime);
        }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            Anim.Play(stateNameHash, layer, normalizedTime);
        }
        /// <summary>
        /// The External Play and CrossFade overloads target secondaryLayer, so StartExternal must
        /// run first for them to reach the external layer.
        /// </summary>
        public void PlayExternal(int externalNumber, string stateName, int layer, float normalizedTime)
        {
            Anim.Play(stateName, secondaryLayer, normalizedTime);
        }
        public void PlayExternal(int externalNumber, int stateNameHash, int layer, float normalizedTime)
        {
            Anim.Play(stateNameHash, secondaryLayer, normalizedTime);
        }

        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime)
        {
            Anim.CrossFade(stateName, transitionDuration, layer, normalizedTime);
        }
        public void CrossFade(int stateNameHash, float transitionDuration, int layer, float normalizedTime)
        {
            Anim.CrossFade(stateNameHash, transitionDuration, layer, normalizedTime);
        }
        public void CrossFadeExternal(int externalNumber, string stateName, float transitionDuration, int layer, float normalizedTime)
        {
            Anim.CrossFade(stateName, transitionDuration, secondaryLayer, normalizedTime);
        }
        public void CrossFadeExternal(int externalNumber, int stateNameHash, float transitionDuration, int layer, float normalizedTime)
        {
            Anim.CrossFade(stateNameHash, transitionDuration, secondaryLayer, normalizedTime);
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
        /// During a transition this checks the destination state, so it returns true as soon as a
        /// crossfade into stateName begins and false for the state being faded out.
        /// </summary>
        public bool IsAnimationPlaying(string stateName, int layer)
        {
            if (Anim.IsInTransition(layer))
            {
                return Anim.GetNextAnimatorStateInfo(layer).IsName(stateName);
            }
            else
            {
                return Anim.GetCurrentAnimatorStateInfo(layer).IsName(stateName);
            }
        }
        public bool IsAnimationPlaying(int stateNameHash, int layer)
        {
            if (Anim.IsInTransition(layer))
            {
                return Anim.GetNextAnimatorStateInfo(layer).shortNameHash == stateNameHash;
            }
            else
            {
                return Anim.GetCurrentAnimatorStateInfo(layer).shortNameHash == stateNameHash;
            }
        }
        /// <summary>
        /// Returns true only when the layer is not transitioning and its current state matches, so
        /// a crossfade in either direction counts as false.
        /// </summary>
        public bool IsOnlyOneAnimationPlaying(string stateName, int layer)
        {
            if (Anim.IsInTransition(layer))
            {
                return false;
            }
            else
            {
                return Anim.GetCurrentAnimatorStateInfo(layer).IsName(stateName);
            }
        }
        public bool IsOnlyOneAnimationPlaying(int stateNameHash, int layer)
        {
            if (Anim.IsInTransition(layer))
            {
                return false;
            }
            else
            {
                return Anim.GetCurrentAnimatorStateInfo(layer).shortNameHash == stateNameHash;
            }
        }

        /// <summary>
        /// Each External query checks secondaryLayer through the matching plain query above.
        /// </summary>
        public bool IsExternalAnimationPlaying(int externalNumber, string stateName)
        {
            return IsAnimationPlaying(stateName, secondaryLayer);
        }
        public bool IsExternalAnimationPlaying(int externalNumber, int stateNameHash)
        {
            return IsAnimationPlaying(stateNameHash, secondaryLayer);
        }
        public bool IsExternalAnimationPlaying(int externalNumber, string stateName, int layer)
        {
            return IsAnimationPlaying(stateName, secondaryLayer);
        }
        public bool IsExternalAnimationPlaying(int externalNumber, int stateNameHash, int layer)
        {
            return IsAnimationPlaying(stateNameHash, secondaryLayer);
        }
        public bool IsExternalOnlyOneAnimationPlaying(int externalNumber, string stateName, int layer)
        {
            return IsOnlyOneAnimationPlaying(stateName, secondaryLayer);
        }
        public bool IsExternalOnlyOneAnimationPlaying(int externalNumber, int stateNameHash, int layer)
        {
            return IsOnlyOneAnimationPlaying(stateNameHash, secondaryLayer);
        }

        /// <summary>
        /// Speed 0 holds every layer's state where it is; SetAnimationSpeed starts them again.
        /// </summary>
        public void Stop()
        {
            Anim.speed = 0f;
        }

        public int GetLayerIndex(string name)
        {
            return Anim.GetLayerIndex(name);
        }
        /// <summary>
        /// A weight set here on a layer with a pending fade is picked up by Fade.Run on the next
        /// frame, which continues the ramp from this value toward its target.
        /// </summary>
        public void SetLayerWeight(int _layer, float _weight)
        {
            Anim.SetLayerWeight(_layer, _weight);
        }
        public float GetLayerWeight(int _layer)
        {
            return Anim.GetLayerWeight(_layer);
        }

        public int GetExternalLayerIndex(int externalNumber, string name)
        {
            return GetLayerIndex(name);
        }
        /// <summary>
        /// Weights are set by index on the one Animator, the same way as SetLayerWeight.
        /// </summary>
        public void SetExternalLayerWeight(int externalNumber, int _layer, float _weight)
        {
            SetLayerWeight(_layer, _weight);
        }
        public float GetExternalLayerWeight(int externalNumber, int _layer)
        {
            return GetLayerWeight(_layer);
        }

        public void SetWeight(float _weight)
        { }

        public float GetWeight()
        {
            return 0;
        }

        public void SetExternalWeight(int externalNumber, float _weight)
        { }

        public float GetExternalWeight(int externalNumber)
        {
            return 0;
        }

        /// <summary>
        /// Gives the raw AnimatorStateInfo for callers that need more than the name checks above,
        /// such as normalizedTime.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimationStateInfo(int layer)
        {
            return Anim.GetCurrentAnimatorStateInfo(layer);
        }

        public AnimatorStateInfo GetExternalCurrentAnimationStateInfo(int externalNumber, int layer)
        {
            return GetCurrentAnimationStateInfo(layer);
        }
    }
}
