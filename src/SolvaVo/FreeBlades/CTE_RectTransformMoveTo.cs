/*
 * A timeline event that moves a UI RectTransform's local position to a target over the event's
 * length, shaped by a MassBlendType curve. StartEvent resolves the target object through Init and
 * records the starting position. RunEvent then blends from that start to the target on each frame
 * until the elapsed time reaches the length. A zero length, or a skip, places the transform on the
 * target directly. ResetEvent clears the cached object so the next start looks it up again.
 */
using BrinoVel.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace SolvaVo.FreeBlades
{
    public class CTE_RectTransformMoveTo : CutsceneTimelineEvent
    {
        private GameObject gameObject;
        RectTransform rectTransform;

        private Vector3 moveToPosition;
        /// <summary>
        /// Captured in StartEvent from the transform's current local position, so the move always
        /// starts from wherever the element is at that moment.
        /// </summary>
        private Vector3 startPosition;

        private MassBlendType blend;
     
        public CTE_RectTransformMoveTo(Vector3 moveToPosition, MassBlendType blend)
        {
            this.moveToPosition = moveToPosition;
            this.blend = blend;
        }

        public override void ResetEvent(GameObject ownerGameObject)
        {
            gameObject = null;
            rectTransform = null;
        }

        /// <summary>
        /// Init must succeed before any position is touched, because rectTransform is only set
        /// there.
        /// </summary>
        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);
            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }

            // A zero or negative length jumps straight to the target and finishes, which also
            // keeps RunEvent from dividing by zero.
            if (length <= 0)
            {
                rectTransform.localPosition = moveToPosition;
                return true;
            }

            startPosition = rectTransform.localPosition;

            if (length <= 0)
            {
                return true;
            }
            return false;
        }

        public override bool IsValid()
        {
            return gameObject != null;
        }

        /// <summary>
        /// Progress is time since start over length: with start 10 and length 2, a timeline time of
        /// 11 gives progress 0.5, and at 12 the event reports done.
        /// </summary>
        public override bool RunEvent(float _timer, float time)
        {
            timer = _timer - start;

            float progress =  timer / length;

            rectTransform.localPosition = MassBlendTypeUtils.Blend(startPosition, moveToPosition, progress, blend) ;
            bool done = timer >= length;

            return done;
        }

        public override string Info()
        {
            return "CTE_RectTransformMoveTo moveToPosition: " + moveToPosition + " blend: " + blend;
        }

        /// <summary>
        /// Returns true on failure, when either the timeline object or its RectTransform is
        /// missing.
        /// </summary>
        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            gameObject =  timeline.GetTimelineGameObject(cutsceneTimeline);
            if( gameObject == null)
            {
                return true;
            }

            rectTransform = gameObject.GetComponent<RectTransform>();
            if ( rectTransform == null)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// If the event never started, rectTransform has to be resolved first. A running event
        /// already has it, and either way the element is placed on the target.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                if (Init(cutsceneTimeline, timeline))
                {
                    return true;
                }
            }
            rectTransform.localPosition = moveToPosition;
            return true;
        }
    }


    public class CTE_RectTransformMoveTo_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 0x0000019A;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            // Reads the target from the entry's first vector and the blend curve from its first
            // int.
            return new CTE_RectTransformMoveTo(timelineEvent.vectorValues[0], (MassBlendType)timelineEvent.intValues[0]);
        }
    }
}
