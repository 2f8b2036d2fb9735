/*
 * Drives one Animator with either a main controller or a secondary one by swapping its
 * runtimeAnimatorController, and records which is loaded in a State flag. Parameter, play,
 * cross-fade, state-query and layer methods come in plain and External forms. The plain forms act
 * only while the main controller is loaded, and the External forms only while the secondary one
 * is. A call aimed at the controller that is not loaded is dropped, or answers 0 or false.
 * InitAnimator has to run before StopExternal, because StopExternal reloads the controller that
 * InitAnimator stored.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    // CrossFadeAnimatorの複数のAnimatorController管理用クラス
    public class CrossFadeAnimatorMove : MonoBehaviour
    {
        /// <summary>
        /// MAIN means the controller given to InitAnimator is loaded; SECONDARY means the one given
        /// to StartExternal is. Every gated method reads this through IsMain or IsSecondary.
        /// </summary>
        public enum State
        {
            MAIN,
            SECONDARY,
        }

        private Animator Anim_;

        /// <summary>
        /// Looks up the Animator on this GameObject on first use and caches it; Unity's null
        /// comparison also treats a destroyed Animator as null, so a later call looks it up again.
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
        /// Set only by InitAnimator and read only by StopExternal; if StopExternal runs first it
        /// loads null into the Animator.
        /// </summary>
        private RuntimeAnimatorController mainAnimator;
        /// <summary>
        /// Defaults to MAIN, the first enum value, so before InitAnimator runs the plain methods
        /// act on whatever controller the Animator already has.
        /// </summary>
        private State state;
        private bool IsMain => state == State.MAIN;
        private bool IsSecondary => state == State.SECONDARY;

        /*
         * 内部関数
         */

        #region 内部関数

        public void InitAnimator(RuntimeAnimatorController mainAnimator)
        {
            // Resets the flag to MAIN, so a component reused after StartExternal gates as main
            // again.
            state = State.MAIN;
            this.mainAnimator = mainAnimator;
            Anim.runtimeAnimatorController = mainAnimator;
        }

        public void CopyAnimator(CrossFadeAnimatorMove crossfadeAnimator)
        {
        }

        public void CopyPlay(CrossFadeAnimatorMove crossfadeAnimator)
        {
        }

        void OnDestroy()
        {
            DestroyAnimator();
        }

        private void DestroyAnimator()
        {
        }

        #endregion 内部関数



        /*
         * public 関数
         */

        #region public 関数

        public void StartExternal(RuntimeAnimatorController secondaryController, float transitionDuration)
        {
            // Only the flag and the loaded controller change here; this class keeps no parameter
            // values, so nothing set on the main controller is carried over.
            state = State.SECONDARY;
            Anim.runtimeAnimatorController = secondaryController;
        }

        public void StopExternal(float transitionDuration)
        {
            state = State.MAIN;
            // Reloads the stored main controller; values sent to plain setters while the secondary
            // controller was loaded were dropped, so they are not reapplied here.
            Anim.runtimeAnimatorController = mainAnimator;
        }

        // パラメータをセットする
        public void SetFloat(string name, float value)
        {
            // While SECONDARY the value is discarded, not queued for later.
            if (IsMain) Anim.SetFloat(name, value);
        }

        public void SetFloat(int nameHash, float value)
        {
            if (IsMain) Anim.SetFloat(nameHash, value);
        }

        // すべてのパラメータに設定する場合は内部フラグは無視
        public void SetAllFloat(int nameHash, float value)
        {
            // Skips the flag check, so the value lands on whichever controller is loaded at the
            // time of the call.
            Anim.SetFloat(nameHash, value);
        }

        public void SetExternalFloat(string name, float value)
        {
            // Writes only while the secondary controller is loaded, the reverse of SetFloat.
            if (IsSecondary) Anim.SetFloat(name, value);
        }

        public void SetExternalFloat(int nameHash, float value)
        {
            if (IsSecondary) Anim.SetFloat(nameHash, value);
        }

        // パラメータを取得する
        public float GetFloat(string name)
        {
            // Returns 0 while SECONDARY, which a caller cannot tell apart from a real parameter
            // value of 0.
            if (IsMain) return Anim.GetFloat(name);
            else return 0;
        }

        public float GetFloat(int nameHash)
        {
            if (IsMain) return Anim.GetFloat(nameHash);
            else return 0;
        }

        public float GetExternalFloat(string name)
        {
            if (IsSecondary) return Anim.GetFloat(name);
            else return 0;
        }

        public float GetExternalFloat(int nameHash)
        {
            if (IsSecondary) return Anim.GetFloat(nameHash);
            else return 0;
        }

        // パラメータをセットする
        public void SetInteger(string name, int value)
        {
            if (IsMain) Anim.SetInteger(name, value);
        }

        public void SetInteger(int nameHash, int value)
        {
            if (IsMain) Anim.SetInteger(nameHash, value);
        }

        public void SetExternalInteger(string name, int value)
        {
            if (IsSecondary) Anim.SetInteger(name, value);
        }

        public void SetExternalInteger(int nameHash, int value)
        {
            if (IsSecondary) Anim.SetInteger(nameHash, value);
        }

        // パラメータを取得する
        public int GetInteger(string name)
        {
            if (IsMain) return Anim.GetInteger(name);
            else return 0;
        }

        public int GetInteger(int nameHash)
        {
            if (IsMain) return Anim.GetInteger(nameHash);
            else return 0;
        }

        public int GetExternalInteger(string name)
        {
            if (IsSecondary) return Anim.GetInteger(name);
            else return 0;
        }

        public int GetExternalInteger(int nameHash)
        {
            if (IsSecondary) return Anim.GetInteger(nameHash);
            else return 0;
        }

        // パラメータをセットする
        public void SetBool(string name, bool value)
        {
            if (IsMain) Anim.SetBool(name, value);
        }

        public void SetBool(int nameHash, bool value)
        {
            if (IsMain) Anim.SetBool(nameHash, value);
        }

        public void SetExternalBool(string name, bool value)
        {
            if (IsSecondary) Anim.SetBool(name, value);
        }

        public void SetExternalBool(int nameHash, bool value)
        {
            if (IsSecondary) Anim.SetBool(nameHash, value);
        }

        // パラメータを取得する
        public bool GetBool(string name)
        {
            // The && short-circuits, so the Animator is not read at all while SECONDARY and the
            // result is false.
            return IsMain && Anim.GetBool(name);
        }

        public bool GetBool(int nameHash)
        {
            return IsMain && Anim.GetBool(nameHash);
        }

        public bool GetExternalBool(string name)
        {
            return IsSecondary && Anim.GetBool(name);
        }

        public bool GetExternalBool(int nameHash)
        {
            return IsSecondary && Anim.GetBool(nameHash);
        }

        // アニメーション再生速度.
        public float GetAnimationSpeed()
        {
            // Speed belongs to the Animator rather than to either controller, so it is read and
            // set without the flag and stays in force across StartExternal and StopExternal.
            return Anim.speed;
        }

        public void SetAnimationSpeed(float _speed)
        {
            Anim.speed = _speed;
        }

        public bool HasLayerAnimation(int layer, int stateNameHash)
        {
            // Not gated: asks whichever controller is loaded whether the layer holds a state with
            // this hash.
            return Anim.HasState(layer, stateNameHash);
        }

        public bool HasExternalLayerAnimation(int layer, int stateNameHash)
        {
            // Same query as HasLayerAnimation, answered by the controller loaded at the time of
            // the call.
            return Anim.HasState(layer, stateNameHash);
        }

        // アニメーション再生.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (IsMain) Anim.Play(stateName, layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            if (IsMain) Anim.Play(stateNameHash, layer, normalizedTime);
        }

        public void PlayExternal(string stateName, int layer, float normalizedTime)
        {
            if (IsSecondary) Anim.Play(stateName, layer, normalizedTime);
        }

        public void PlayExternal(int stateNameHash, int layer, float normalizedTime)
        {
            if (IsSecondary) Anim.Play(stateNameHash, layer, normalizedTime);
        }

        // アニメーションのクロスフェード.
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime)
        {
            if (IsMain) Anim.CrossFade(stateName, transitionDuration, layer, normalizedTime);
        }

        public void CrossFade(int stateNameHash, float transitionDuration, int layer, float normalizedTime)
        {
            if (IsMain) Anim.CrossFade(stateNameHash, transitionDuration, layer, normalizedTime);
        }

        public void CrossFadeExternal(string stateName, float transitionDuration, int layer, float normalizedTime)
        {
            if (IsSecondary) Anim.CrossFade(stateName, transitionDuration, layer, normalizedTime);
        }

        public void CrossFadeExternal(int stateNameHash, float transitionDuration, int layer, float normalizedTime)
        {
            if (IsSecondary) Anim.CrossFade(stateNameHash, transitionDuration, layer, normalizedTime);
        }

        // アニメーション中か
        private bool _IsAnimationPlaying(string stateName, int layer)
        {
            // During a transition the destination state is checked, so a state being faded out
            // already counts as not playing and the target counts as playing from the moment the
            // transition begins.
            if (Anim.IsInTransition(layer))
            {
                return Anim.GetNextAnimatorStateInfo(layer).IsName(stateName);
            }
            else
            {
                return Anim.GetCurrentAnimatorStateInfo(layer).IsName(stateName);
            }
        }

        private bool _IsAnimationPlaying(int stateNameHash, int layer)
        {
            if (Anim.IsInTransition(layer))
            {
                // shortNameHash is the hash of the bare state name, so the caller must hash e.g.
                // "Run" rather than "Base Layer.Run"; the string overload uses IsName, which
                // accepts either form.
                return Anim.GetNextAnimatorStateInfo(layer).shortNameHash == stateNameHash;
            }
            else
            {
                return Anim.GetCurrentAnimatorStateInfo(layer).shortNameHash == stateNameHash;
            }
        }

        public bool IsAnimationPlaying(string stateName)
        {
            // Layer 0 is the Animator's base layer.
            return IsAnimationPlaying(stateName, 0);
        }

        public bool IsAnimationPlaying(int stateNameHash)
        {
            return IsAnimationPlaying(stateNameHash, 0);
        }
        public bool IsAnimationPlaying(string stateName, int layer)
        {
            // Checks the flag first, so a state name that exists in both controllers answers false
            // here while the secondary one is loaded.
            return (IsMain) && _IsAnimationPlaying(stateName, layer);
        }

        public bool IsAnimationPlaying(int stateNameHash, int layer)
        {
            return (IsMain) && _IsAnimationPlaying(stateNameHash, layer);
        }

        // 外部用Animator再生中か
        public bool IsExternalAnimationPlaying(string stateName)
        {
            return IsExternalAnimationPlaying(stateName, 0);
        }

        public bool IsExternalAnimationPlaying(int stateNameHash)
        {
            return IsExternalAnimationPlaying(stateNameHash, 0);
        }

        public bool IsExternalAnimationPlaying(string stateName, int layer)
        {
            // Answers false while the main controller is loaded, even if that controller has a
            // state with this name.
            return (IsSecondary) && _IsAnimationPlaying(stateName, layer);
        }

        public bool IsExternalAnimationPlaying(int stateNameHash, int layer)
        {
            return (IsSecondary) && _IsAnimationPlaying(stateNameHash, layer);
        }

        // 停止.
        public void Stop()
        {
            // Speed 0 holds the state machine where it is; SetAnimationSpeed starts it again.
            Anim.speed = 0f;
        }

        // Layer

        public int GetLayerIndex(string name)
        {
            // Returns 0 while SECONDARY, which is also the base layer's index, whereas
            // Animator.GetLayerIndex itself gives -1 for an unknown name.
            if (IsMain) return Anim.GetLayerIndex(name);
            else return 0;
        }

        public void SetLayerWeight(int _layer, float _weight)
        {
            if (IsMain) Anim.SetLayerWeight(_layer, _weight);
        }

        public float GetLayerWeight(int _layer)
        {
            // A 0 while SECONDARY reads the same as a layer with no weight.
            if (IsMain) return Anim.GetLayerWeight(_layer);
            else return 0;
        }

        #endregion public 関数
    }
}
