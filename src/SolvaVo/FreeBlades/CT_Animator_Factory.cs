/*
 * A timeline factory with static helpers that wrap Animator calls for layer lookup, layer weights,
 * float parameters and starting states; the animator cutscene events call these instead of the
 * Animator directly. Each helper forwards to one Animator method, except StartLayerAnimation,
 * which picks CrossFade or Play.
 */
using BrinoVel.Utils;
using UnityEngine;
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CT_Animator_Factory : CutsceneTimelineFactory {
        public const int ID = 230;

        public static void StartLayerAnimation(
            Animator animator,
            int _layer,
            string animationName,
            float CrossfadeDuration,
            float normalizedTime)
        {
            // A zero or negative duration uses Play, which switches to the state with no
            // crossfade.
            if (CrossfadeDuration > 0.0f)
            {
                animator.CrossFade(animationName, CrossfadeDuration, _layer, normalizedTime);
            }
            else
            {
                animator.Play(animationName, _layer, normalizedTime);
            }
        }

        public static int GetAnimatorLayerHash(Animator animator, string name)
        {
            // Returns a layer index, not a hash; -1 when the name is unknown.
            return animator.GetLayerIndex(name);
        }

        public static void SetAnimationLayerWeight(Animator animator, int _layer, float _weight)
        {
            animator.SetLayerWeight(_layer, _weight);
        }

        public static float GetAnimationLayerWeight(Animator animator, int _layer)
        {
            return animator.GetLayerWeight(_layer);
        }

        public static void AnimationSetFloat(Animator animator, int nameHash, float value)
        {
            animator.SetFloat(nameHash, value);
        }

        public static float AnimationGetFloat(Animator animator, int nameHash)
        {
            return animator.GetFloat(nameHash);
        }
    }
}
