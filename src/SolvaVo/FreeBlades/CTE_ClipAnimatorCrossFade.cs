/*
 * Cross-fades the ClipAnimator on the timeline's target to a clip when the event starts.
 * StartEvent resolves the animator through Init and calls CrossFade with the stored clip,
 * cross-fade time and speed. SkipEvent instead calls Play with the event's length, and resolves
 * the animator itself only when the event is not running.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_ClipAnimatorCrossFade : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        private int clipId;
        private float clipCrossfade;
        private float clipSpeed;
        private ClipAnimator clipAnimator;

        public CTE_ClipAnimatorCrossFade(int clipId, float clipCrossfade, float clipSpeed)
        {
            this.clipId = clipId;
            this.clipCrossfade = clipCrossfade;
            this.clipSpeed = clipSpeed;
        }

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
            // Reached only after Init has found the animator; a missing target or animator returns
            // true without any call.
            clipAnimator.CrossFade(clipId, clipCrossfade, clipSpeed);

            return length <= 0;
        }

        public override string Info() {

            return "CTE_ClipAnimatorCrossFade clipId: "+clipId + " clipCrossfade: " + clipCrossfade + " clipSpeed: " + clipSpeed;
        }

        /// <summary>
        /// Stores both the object and the animator in fields; a true result means either one is
        /// missing.
        /// </summary>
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
        /// When IsRunning is true, the animator cached by StartEvent is used without a new lookup.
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

    public class CTE_ClipAnimatorCrossFade_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 491;


        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            // floatValues[1] is the cross-fade time and floatValues[0] is the speed, the reverse
            // of their order in the constructor; intValues[0] is the clip id.
            return new CTE_ClipAnimatorCrossFade(timelineEvent.intValues[0], timelineEvent.floatValues[1],timelineEvent.floatValues[0]);

        }
    }
}
