/*
 * Puts a component face on one CrossFadeAnimatorControllerPlayable object built over this
 * GameObject's Animator. It forwards parameter, playback, cross-fade, state-query, layer and
 * weight calls to that object, and the External forms add a slot number. InitAnimator or
 * CopyAnimator must run first: they build that object, cache the Animator's parameter list and
 * then clear the Animator's own runtimeAnimatorController. Until then, and after DestroyAnimator,
 * guarded calls do nothing and getters return a fallback of 0, false or -1. The cached parameter
 * list also feeds the Mirror NetworkWriter and NetworkReader passes in OnChildSerializeAll and
 * OnChildDeserializeAll.
 */
using System.Collections.Generic;
using System.Linq;
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    ///  クロスフェード付きのアニメーションコンポーネント.
    /// </summary>
    public class CrossFadeAnimatorPlayable : MonoBehaviour
    {
        /* メインのコントローラ */
        private CrossFadeAnimatorControllerPlayable animationPlayable = null;

        private Animator Anim_;
        /// <summary>
        /// Looks up the Animator on this GameObject on first use and caches it; a destroyed
        /// Animator compares equal to null in Unity, so it is looked up again.
        /// </summary>
        public Animator Anim
        {
            get
            {
                if (Anim_ == null)
                {
                    Anim_ = GetComponent<Animator>();
                }
                return Anim_;
            }
        }

        /// <summary>
        /// Animator parameters not driven by an animation curve, filled on the first
        /// InitAnimatorParameters call and never refreshed, so it keeps the list read at that
        /// moment even if the Animator's controller changes later.
        /// </summary>
        private AnimatorControllerParameter[] parameters;

        /// <summary>
        /// Slot count handed to Create; kept public so CopyAnimator can give the copy the same
        /// count as its source.
        /// </summary>
        public int externalPlayableNumberMax;
        
        /*
         * 同期機能
         */
        
#region Network関数

        public RuntimeAnimatorController GetAnimationPlayableMainAnimatorController()
        {
            // Returns the main controller held by the playable, not the Animator's
            // runtimeAnimatorController, which InitAnimator clears.
            return animationPlayable.GetMainAnimatorController();
        }
        
        public RuntimeAnimatorController GetAnimationPlayableExternalAnimatorController(int externalNumber)
        {
            return animationPlayable.GetExternalAnimatorController(externalNumber);
        }

        /// <summary>
        /// Caches once: a non-null array makes later calls return at once, whichever Animator is
        /// passed. Example: parameters Speed, Jump and a curve-driven Blend give a two-entry array
        /// holding Speed and Jump.
        /// </summary>
        private void InitAnimatorParameters(Animator animator)
        {
            if (parameters == null)
            {
                parameters = animator.parameters
                    .Where(par => !animator.IsParameterControlledByCurve(par.nameHash))
                    .ToArray();
            }
        }

        public void OnChildSerializeAll(NetworkWriter writer)
        {
            // Fills the cache even on a component that was never initialized, so the list passed
            // on is not null.
            InitAnimatorParameters(Anim);
            // Nothing is written without a playable, and OnChildDeserializeAll likewise reads
            // nothing without one, so both ends need a built playable for the stream to line up.
            if (animationPlayable != null)
            {
                animationPlayable.OnChildSerializeAll(writer, parameters);
            }
        }

        public void OnChildDeserializeAll(NetworkReader reader)
        {
            InitAnimatorParameters(Anim);
            if (animationPlayable != null)
            {
                // Also hands over whether the Animator component is currently enabled.
                animationPlayable.OnChildDeserializeAll(reader, parameters, Anim.enabled);
            }
        }

#endregion Network関数


        /*
         * 内部関数
         */

#region 内部関数

        public void InitAnimator(RuntimeAnimatorController mainAnimator, int externalPlayableNumberMax)
        {
            // Stores the count first so the field matches the slot count the new playable is built
            // with.
            this.externalPlayableNumberMax = externalPlayableNumberMax;
            animationPlayable = CrossFadeAnimatorControllerPlayable.Create(Anim, mainAnimator, externalPlayableNumberMax);
            // Reads the parameter list before the next line clears the controller; if the cache
            // was already filled, the earlier list stays.
            InitAnimatorParameters(Anim);
            // From here on the main controller is reached through
            // GetAnimationPlayableMainAnimatorController, not through the Animator.
            Anim.runtimeAnimatorController = null;
        }

        public void CopyAnimator(CrossFadeAnimatorPlayable crossfadeAnimator)
        {
            // Copies the slot count from the source component and builds the new playable from
            // that component rather than from a controller; the remaining steps match
            // InitAnimator.
            externalPlayableNumberMax = crossfadeAnimator.externalPlayableNumberMax;
            animationPlayable = CrossFadeAnimatorControllerPlayable.Create(Anim, crossfadeAnimator, externalPlayableNumberMax);
            InitAnimatorParameters(Anim);
            Anim.runtimeAnimatorController = null;
        }

        public void CopyPlay(CrossFadeAnimatorPlayable crossfadeAnimator)
        {
            // Reads the source's private field, which is allowed because access is per class, not
            // per instance; nothing happens if this component has no playable yet.
            if (animationPlayable != null)
            {
                animationPlayable.Play(crossfadeAnimator.animationPlayable);
            }
        }

        void OnDestroy()
        {
            // Releases the playable when the component or its GameObject is destroyed.
            DestroyAnimator();
        }

        public void DestroyAnimator()
        {
            if (animationPlayable != null)
            {
                animationPlayable.CustomDestroy();
                // Clearing the field makes a second call, such as an explicit DestroyAnimator
                // followed by OnDestroy, do nothing, and turns the guarded methods into their
                // fallbacks.
                animationPlayable = null;
            }
        }

        /// <summary>
        /// EnableAnimator and DisableAnimator only tell the playable and leave the Animator
        /// component's own enabled flag untouched; without a playable both do nothing.
        /// </summary>
        public void EnableAnimator()
        {
            if (animationPlayable != null)
            {
                animationPlayable.CustomEnable();
            }
        }

        public void DisableAnimator()
        {
            if (animationPlayable != null)
            {
                animationPlayable.CustomDisable();
            }
        }
#endregion 内部関数



        /*
         * public 関数
         */

#region public 関数

        public void StartExternal(RuntimeAnimatorController secondaryController, int externalNumber)
        {
            // Unlike CrossFadeAnimatorMove, the secondary controller goes into a numbered slot and
            // takes no duration; calls made before InitAnimator are dropped.
            if (animationPlayable != null)
            {
                animationPlayable.StartExternal(secondaryController, externalNumber);
            }
        }

        public void StopExternal(int externalNumber)
        {
            if (animationPlayable != null)
            {
                animationPlayable.StopExternal(externalNumber);
            }
        }

        // パラメータをセットする
        public void SetFloat(string name, float value)
        {
            // Setters called before InitAnimator or after DestroyAnimator are dropped without
            // error and are not replayed later.
            if (animationPlayable != null)
            {
                animationPlayable.SetFloat(name, value);
            }
        }

        public void SetFloat(int nameHash, float value)
        {
            if (animationPlayable != null)
            {
                animationPlayable.SetFloat(nameHash, value);
            }
        }

        /// <summary>
        /// externalNumber selects the slot, in the same numbering StartExternal uses.
        /// </summary>
        public void SetExternalFloat(int externalNumber, string name, float value)
        {
            if (animationPlayable != null)
            {
                animationPlayable.SetExternalFloat(externalNumber, name, value);
            }
        }

        public void SetExternalFloat(int externalNumber, int nameHash, float value)
        {
            if (animationPlayable != null)
            {
                animationPlayable.SetExternalFloat(externalNumber, nameHash, value);
            }
        }

        // パラメータを取得する
        public float GetFloat(string name)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.GetFloat(name);
            }
            // 0 is also a value a real parameter can hold, so callers cannot tell a missing
            // playable from a zero value.
            return 0.0f;
        }

        public float GetFloat(int nameHash)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.GetFloat(nameHash);
            }
            return 0.0f;
        }

        public float GetExternalFloat(int externalNumber, string name)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.GetExternalFloat(externalNumber, name);
            }
            return 0.0f;
        }

        public float GetExternalFloat(int externalNumber, int nameHash)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.GetExternalFloat(externalNumber, nameHash);
            }
            return 0.0f;
        }

        // パラメータをセットする
        public void SetInteger(string name, int value)
        {
            if (animationPlayable != null)
            {
                animationPlayable.SetInteger(name, value);
            }
        }
        public void SetInteger(int nameHash, int value)
        {
            if (animationPlayable != null)
            {
                animationPlayable.SetInteger(nameHash, value);
            }
        }

        public void SetExternalInteger(int externalNumber, string name, int value)
        {
            if (animationPlayable != null)
            {
                animationPlayable.SetExternalInteger(externalNumber, name, value);
            }
        }

        public void SetExternalInteger(int externalNumber, int nameHash, int value)
        {
            if (animationPlayable != null)
            {
                animationPlayable.SetExternalInteger(externalNumber, nameHash, value);
            }
        }

        // パラメータを取得する
        public int GetInteger(string name)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.GetInteger(name);
            }
            // Falls back to 0 like the float getters, with the same ambiguity.
            return 0;
        }

        public int GetInteger(int nameHash)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.GetInteger(nameHash);
            }
            return 0;
        }

        public int GetExternalInteger(int externalNumber, string name)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.GetExternalInteger(externalNumber, name);
            }
            return 0;
        }

        public int GetExternalInteger(int externalNumber, int nameHash)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.GetExternalInteger(externalNumber, nameHash);
            }
            return 0;
        }

        // パラメータをセットする
        public void SetBool(string name, bool value)
        {
            if (animationPlayable != null)
            {
                animationPlayable.SetBool(name, value);
            }
        }
        public void SetBool(int nameHash, bool value)
        {
            if (animationPlayable != null)
            {
                animationPlayable.SetBool(nameHash, value);
            }
        }

        public void SetExternalBool(int externalNumber, string name, bool value)
        {
            if (animationPlayable != null)
            {
                animationPlayable.SetExternalBool(externalNumber, name, value);
            }
        }

        public void SetExternalBool(int externalNumber, int nameHash, bool value)
        {
            if (animationPlayable != null)
            {
                animationPlayable.SetExternalBool(externalNumber, nameHash, value);
            }
        }

        // パラメータを取得する
        public bool GetBool(string name)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.GetBool(name);
            }
            // False without a playable, the same answer as a parameter that is off.
            return false;
        }

        public bool GetBool(int nameHash)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.GetBool(nameHash);
            }
            return false;
        }

        public bool GetExternalBool(int externalNumber, string name)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.GetExternalBool(externalNumber, name);
            }
            return false;
        }

        public bool GetExternalBool(int externalNumber, int nameHash)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.GetExternalBool(externalNumber, nameHash);
            }
            return false;
        }

        // アニメーション再生速度.
        public float GetAnimationSpeed()
        {
            if (animationPlayable != null)
            {
                return animationPlayable.GetAnimationSpeed();
            }
            // Returns 0 without a playable, which reads the same as a stopped animation.
            return 0;
        }

        public void SetAnimationSpeed(float _speed)
        {
            if (animationPlayable != null)
            {
                animationPlayable.SetAnimationSpeed(_speed);
            }
        }

        public bool HasLayerAnimation(int layer, int stateNameHash)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.HasLayerAnimation(layer, stateNameHash);
            }
            return false;
        }

        /// <summary>
        /// Same check as HasLayerAnimation, aimed at one slot's controller; false without a
        /// playable.
        /// </summary>
        public bool HasExternalLayerAnimation(int externalNumber, int layer, int stateNameHash)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.HasExternalLayerAnimation(externalNumber, layer, stateNameHash);
            }
            return false;
        }

        // アニメーション再生.
        public void Play(CrossFadeAnimatorControllerPlayable parent)
        {
            // Forwards another controller-playable object to this one's Play; CopyPlay reaches the
            // same call with a source component's playable.
            if (animationPlayable != null)
            {
                animationPlayable.Play(parent);
            }
        }

        // アニメーション再生.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (animationPlayable != null)
            {
                animationPlayable.Play(stateName, layer, normalizedTime);
            }
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            if (animationPlayable != null)
            {
                animationPlayable.Play(stateNameHash, layer, normalizedTime);
            }
        }

        public void PlayExternal(int externalNumber, string stateName, int layer, float normalizedTime)
        {
            if (animationPlayable != null)
            {
                animationPlayable.PlayExternal(externalNumber, stateName, layer, normalizedTime);
            }
        }

        public void PlayExternal(int externalNumber, int stateNameHash, int layer, float normalizedTime)
        {
            if (animationPlayable != null)
            {
                animationPlayable.PlayExternal(externalNumber, stateNameHash, layer, normalizedTime);
            }
        }

        // アニメーションのクロスフェード.
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime)
        {
            if (animationPlayable != null)
            {
                animationPlayable.CrossFade(stateName, transitionDuration, layer, normalizedTime);
            }
        }

        public void CrossFade(int stateNameHash, float transitionDuration, int layer, float normalizedTime)
        {
            if (animationPlayable != null)
            {
                animationPlayable.CrossFade(stateNameHash, transitionDuration, layer, normalizedTime);
            }
        }

        public void CrossFadeExternal(int externalNumber, string stateName, float transitionDuration, int layer, float normalizedTime)
        {
            if (animationPlayable != null)
            {
                animationPlayable.CrossFadeExternal(externalNumber, stateName, transitionDuration, layer, normalizedTime);
            }
        }

        public void CrossFadeExternal(int externalNumber, int stateNameHash, float transitionDuration, int layer, float normalizedTime)
        {
            if (animationPlayable != null)
            {
                animationPlayable.CrossFadeExternal(externalNumber, stateNameHash, transitionDuration, layer, normalizedTime);
            }
        }

        // アニメーション中か
        public bool IsAnimationPlaying(string stateName)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.IsAnimationPlaying(stateName);
            }
            // False without a playable, the same answer as a state that is not playing.
            return false;
        }

        public bool IsAnimationPlaying(int stateNameHash)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.IsAnimationPlaying(stateNameHash);
            }
            return false;
        }

        public bool IsAnimationPlaying(string stateName, int layer)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.IsAnimationPlaying(stateName, layer);
            }
            return false;
        }

        public bool IsAnimationPlaying(int stateNameHash, int layer)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.IsAnimationPlaying(stateNameHash, layer);
            }
            return false;
        }

        public bool IsOnlyOneAnimationPlaying(string stateName, int layer)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.IsOnlyOneAnimationPlaying(stateName, layer);
            }
            // False without a playable; the test itself is carried out by the playable.
            return false;
        }

        public bool IsOnlyOneAnimationPlaying(int stateNameHash, int layer)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.IsOnlyOneAnimationPlaying(stateNameHash, layer);
            }
            return false;
        }

        // 再生位置.
        public float GetAnimationNormalizedTime(int stateNameHash, int layer)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.GetAnimationNormalizedTime(stateNameHash, layer);
            }
            // Returns -1 without a playable, below the 0 at which every clip starts, so callers
            // can tell the missing case from a real position.
            return -1.0f;
        }

        // 外部用Animator再生中か
        public bool IsExternalAnimationPlaying(int externalNumber, string stateName)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.IsExternalAnimationPlaying(externalNumber, stateName);
            }
            return false;
        }

        public bool IsExternalAnimationPlaying(int externalNumber, int stateNameHash)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.IsExternalAnimationPlaying(externalNumber, stateNameHash);
            }
            return false;
        }

        public bool IsExternalAnimationPlaying(int externalNumber, string stateName, int layer)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.IsExternalAnimationPlaying(externalNumber, stateName, layer);
            }
            return false;
        }

        public bool IsExternalAnimationPlaying(int externalNumber, int stateNameHash, int layer)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.IsExternalAnimationPlaying(externalNumber, stateNameHash, layer);
            }
            return false;
        }

        // 現在再生中のアニメーションを取得
        public void GetCurrentAnimatorClipInfo(int layerIndex, List<AnimatorClipInfo> clips)
        {
            // The list is filled by the playable; without one it is left exactly as the caller
            // passed it, not cleared.
            if (animationPlayable != null)
            {
                animationPlayable.GetCurrentAnimatorClipInfo(layerIndex, clips);
            }
        }

        public AnimatorStateInfo GetCurrentAnimationStateInfo(int layer)
        {
            return animationPlayable.GetCurrentAnimationStateInfo(layer);
        }

        public AnimatorStateInfo GetExternalCurrentAnimationStateInfo(int externalNumber, int layer)
        {
            return animationPlayable.GetExternalCurrentAnimationStateInfo(externalNumber, layer);
        }

        public void GetExternalCurrentAnimatorClipInfo(int externalNumber, int layerIndex, List<AnimatorClipInfo> clips)
        {
            animationPlayable.GetExternalCurrentAnimatorClipInfo(externalNumber, layerIndex, clips);
        }

        // 再生.
        public void Play()
        {
            // Play() and Stop() with no arguments pass straight to the playable and touch neither
            // the Animator's speed nor its enabled flag.
            if (animationPlayable != null)
            {
                animationPlayable.Play();
            }
        }

        // 停止.
        public void Stop()
        {
            if (animationPlayable != null)
            {
                animationPlayable.Stop();
            }
        }

        // Layer

        public int GetLayerIndex(string name)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.GetLayerIndex(name);
            }
            // The fallback 0 is also the base layer's index, while GetExternalLayerIndex falls
            // back to -1.
            return 0;
        }

        public void SetLayerWeight(int _layer, float _weight)
        {
            if (animationPlayable != null)
            {
                animationPlayable.SetLayerWeight(_layer, _weight);
            }
        }

        public float GetLayerWeight(int _layer)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.GetLayerWeight(_layer);
            }
            return 0.0f;
        }

        public int GetExternalLayerIndex(int externalNumber, string name)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.GetExternalLayerIndex(externalNumber, name);
            }
            // Returns -1 without a playable, the value Unity's own GetLayerIndex uses for a name
            // it cannot find.
            return -1;
        }

        /// <summary>
        /// Layer weight for one slot's controller, addressed by slot number first and layer second.
        /// </summary>
        public void SetExternalLayerWeight(int externalNumber, int _layer, float _weight)
        {
            if (animationPlayable != null)
            {
                animationPlayable.SetExternalLayerWeight(externalNumber, _layer, _weight);
            }
        }

        public float GetExternalLayerWeight(int externalNumber, int _layer)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.GetExternalLayerWeight(externalNumber, _layer);
            }
            return 0.0f;
        }

        /// <summary>
        /// Sets one weight for the playable as a whole, apart from the per-layer and per-slot
        /// weights.
        /// </summary>
        public void SetWeight(float _weight)
        {
            if (animationPlayable != null)
            {
                animationPlayable.SetWeight(_weight);
            }
        }
            
        public float GetWeight()
        {
            if (animationPlayable != null)
            {
                return animationPlayable.GetWeight();
            }
            return 0.0f;
        }

        // Layer
        public void SetExternalWeight(int externalNumber, float _weight)
        {
            // Weight for one external slot, chosen by externalNumber.
            if (animationPlayable != null)
            {
                animationPlayable.SetExternalWeight(externalNumber, _weight);
            }
        }

        public float GetExternalWeight(int externalNumber)
        {
            if (animationPlayable != null)
            {
                return animationPlayable.GetExternalWeight(externalNumber);
            }
            return 0.0f;
        }



        public void SetLayerAnimationNormalizedTime(int _layer, int _animationHash, float _weight)
        {
            if (animationPlayable != null)
            {
                animationPlayable.SetLayerWeight(_layer, _weight);
            }
        }

#endregion public 関数
    }
}
