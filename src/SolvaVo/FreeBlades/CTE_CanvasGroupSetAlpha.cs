/*
 * Fades the alpha of a CanvasGroup on the timeline's target from its current value to a fixed
 * target over the event's length. StartEvent finds the group and records the starting alpha.
 * RunEvent blends toward the target on each call using the elapsed fraction, and SkipEvent jumps
 * straight to the target. The two factories build the same class with a target of 1 or 0, taking
 * the blend type from intValues[0].
 */
using BrinoVel.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_CanvasGroupSetAlpha : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private CanvasGroup canvasGroup;
        private MassBlendType blend;
        /// <summary>
        /// Captured in StartEvent only when length is positive; zero-length events never set it.
        /// </summary>
        private float startAlpha;
        private float targetAlpha;
     


        public CTE_CanvasGroupSetAlpha(MassBlendType blend, float targetAlpha)
        {
            this.blend = blend;
            this.targetAlpha = targetAlpha;
        }

        public override void ResetEvent(GameObject ownerGameObject) {
            gameObject = null;
            canvasGroup = null;
        }

        public override string Info() {

            return "CTE_CanvasGroupSetAlpha blend: "+blend + " targetAlpha: " + targetAlpha;
        }


        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {

            ResetTimer(start, length);

            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null)
            {
                return true;
            }

            canvasGroup = gameObject.GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                return true;
            }

            // A zero or negative length sets the final alpha at once and returns true without
            // recording startAlpha.
            if (length <= 0)
            {
                canvasGroup.alpha = targetAlpha;
                return true;
            }

            startAlpha = canvasGroup.alpha;
            // length is positive at this point, so this always returns false.
            return length <= 0;
        }

        public override bool IsValid() {
            return gameObject != null && canvasGroup != null;       
        }

        /// <summary>
        /// Elapsed time is the timeline clock minus the event start, and its share of length drives
        /// Blend. For example, start 2, length 0.5 and _timer 2.25 give a timer of 0.25 and a
        /// fraction of 0.5. Returns true once timer reaches length.
        /// </summary>
        public override bool RunEvent(float _timer, float time) {

            timer = _timer - start;
            canvasGroup.alpha = MassBlendTypeUtils.Blend(startAlpha, targetAlpha, timer / length, blend);

            return timer >= length;
        }

        bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null)
            {
                return true;
            }

            canvasGroup = gameObject.GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                return true;
            }

            return false;
        }

 

        /// <summary>
        /// When IsRunning is true, the group cached by StartEvent is reused; otherwise Init finds
        /// it first. Either way, alpha is set straight to targetAlpha.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {

            if (!IsRunning)
            {
                if(Init(cutsceneTimeline, timeline))
                {
                    return true;
                }
            }
            

            canvasGroup.alpha = targetAlpha;
            return true;
        }



    }

    public class CTE_CanvasGroupShowAlpha_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 400;



        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_CanvasGroupSetAlpha((MassBlendType)timelineEvent.intValues[0],1);

        }
    }

    public class CTE_CanvasGroupHideAlpha_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 401;



        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_CanvasGroupSetAlpha((MassBlendType)timelineEvent.intValues[0], 0);

        }
    }
}
