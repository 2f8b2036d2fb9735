/*
 * Plays a clip on the ClipAnimator of the timeline's target. StartEvent resolves the animator
 * through Init and calls Play with the clip id and speed. SkipEvent calls the three-argument Play,
 * which also takes the event's length, and resolves the animator itself only when the event is not
 * running. The factory reads the clip id from intValues[0] and the speed from floatValues[0].
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_ClipAnimatorPlay : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private int clipId;
        private float clipSpeed;
        private ClipAnimator clipAnimator;

        public CTE_ClipAnimatorPlay(int clipId, float clipSpeed)
        {
            this.clipId = clipId;
            this.clipSpeed = clipSpeed;
        }

        /// <summary>
        /// Drops the references held since the last Init.
        /// </summary>
        public override void ResetEvent(GameObject ownerGameObject) {
            gameObject = null;
            clipAnimator = null;
        }



        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {

            ResetTimer(start, length);
            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }
            // Reached only when Init has found an animator; the result is then true only for zero
            // or negative length.
            clipAnimator.Play(clipId,clipSpeed);

            return length <= 0;
        }

        public override string Info() {

            return "CTE_ClipAnimatorPlay clipId: "+clipId + " clipSpeed: " + clipSpeed;
        }

        bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (gameObject == null)
            {
                return true;
            }

            clipAnimator = gameObject.GetComponent<ClipAnimator>();
            if (clipAnimator == null)
            {
                return true;
            }


            return false;
        }


        /// <summary>
        /// A running event reuses the animator cached by StartEvent; a failed lookup returns true
        /// without playing anything.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {

            if (!IsRunning)
            {
                if(Init(cutsceneTimeline, timeline))
                {
                    return true;
                }
            }
            clipAnimator.Play(clipId,length, clipSpeed);
            return true;
        }



    }

    public class CTE_ClipAnimatorPlay_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 490;


        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_ClipAnimatorPlay(timelineEvent.intValues[0], timelineEvent.floatValues[0]);

        }
    }
}
