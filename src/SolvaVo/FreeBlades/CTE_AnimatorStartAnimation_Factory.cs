/*
 * Defines a cutscene event that starts a named animation state on one Animator layer, and its
 * factory; a positive crossfade time blends into the state. StartEvent finds the Animator and
 * layer index through Init, then calls CT_Animator_Factory.StartLayerAnimation once, with no
 * per-frame work after that. An empty animation name, a missing object or Animator, or an unknown
 * layer ends the event without playing anything.
 */
using UnityEngine;
using BrinoVel.Utils;
using static CutsceneTimeline;

namespace SolvaVo.FreeBlades {
    public class CTE_AnimatorStartAnimation : CutsceneTimelineEvent {
        GameObject gameObject;

        /// <summary>
        /// Layer index from Animator.GetLayerIndex, set by Init; negative values are rejected
        /// there.
        /// </summary>
        int layerNumber;
        string layerName;
        string animationName;
        float crossfadeTime;
        /// <summary>
        /// Passed straight to Play or CrossFade as the normalized start offset within the state.
        /// </summary>
        float normalizedTime;

        Animator animator;


        public CTE_AnimatorStartAnimation(
            string layerName,
            string animationName,
            float crossfadeTime,
            float normalizedTime
        )
        {
            this.layerName = layerName;
            this.animationName = animationName;
            this.crossfadeTime = crossfadeTime;
            this.normalizedTime = normalizedTime;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
            animator = null;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);
            if (Init(cutsceneTimeline, timeline)) {
                return true;
            }

            // A crossfade time above zero uses CrossFade; otherwise Play starts the state at once.
            CT_Animator_Factory.StartLayerAnimation(animator, layerNumber, animationName, crossfadeTime, normalizedTime);

            return length <= 0.0f;
        }

        public override string Info()
        {
            return "CTE_AnimatorStartAnimation "
                + "layerName: " + layerName
                + " animationName: " + animationName
                + " crossfadeTime: " + crossfadeTime
                + " normalizedTime: " + normalizedTime
               ;
        }

        bool Init(CutsceneTimeline cutsceneTimeline, Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            // The name check comes after the GameObject lookup, so gameObject is cached even when
            // an empty name rejects the event.
            if (string.IsNullOrEmpty(animationName)) {
                return true;
            }
            if (gameObject == null) {
                return true;
            }
            animator = gameObject.GetComponent<Animator>();
            if (animator == null) {
                return true;
            }
            layerNumber = CT_Animator_Factory.GetAnimatorLayerHash(animator, layerName);
            if (layerNumber < 0) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Skipping never starts the animation, even when the event never ran.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, Timeline timeline, bool IsRunning)
        {
            return true;
        }
    }

    public class CTE_AnimatorStartAnimation_Factory : CutsceneTimelineEventFactory
    {
        public const int ID = 2380;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, TimelineEvent timelineEvent)
        {
            // The layer name comes from stringValues[1] and the animation name from
            // stringValues[0], the reverse of the constructor's argument order.
            return new CTE_AnimatorStartAnimation(
                timelineEvent.stringValues[1], // layerName
                timelineEvent.stringValues[0], // animationName
                timelineEvent.floatValues[0], // crossfadeTime
                timelineEvent.floatValues[1] // normalizedTime
            );
        }
    }
}
