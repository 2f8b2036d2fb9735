/*
 * Adds a buff of type 162 to the timeline's target and stores a tag number in the buff's first int
 * slot, which is the slot and type CTE_BuffTagDelete matches when removing by tag. The factory
 * takes the tag from intValues[0]. StartEvent runs Init directly, and SkipEvent runs it only when
 * IsRunning is false.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_BuffTagAdd : CutsceneTimelineEvent
    {
        private int buffTag;

        public CTE_BuffTagAdd(int buffTag)
        {
            this.buffTag = buffTag;
        }

        public override void ResetEvent(GameObject owner) {
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {

            ResetTimer(start, length);
            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }
            return length <= 0;
        }

        public override string Info() {

            return "CTE_BuffTagAdd buffTag: " + buffTag;
        }

        /// <summary>
        /// Returns true when no target, IBuffTarget or buff component is found, and false
        /// otherwise.
        /// </summary>
        bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            var targetGameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (targetGameObject == null)
            {
                return true;
            }

            var buffTarget = targetGameObject.GetComponent<IBuffTarget>();
            if (buffTarget == null)
            {
                return true;
            }
            var buffComponent = buffTarget.buffComponent;

            if (buffComponent == null)
            {
                return true;
            }



            // The type is fixed at 162. buffTag is written to i[0] before DoStart, so the started
            // buff already carries the tag.
            var buffElement = buffComponent.AddBuffCached(162);
            if (buffElement != null)
            {

                buffElement.i[0] = buffTag;

   
                buffElement.DoStart(buffTarget);
            }
            return false;
        }
        /// <summary>
        /// Always returns true; when IsRunning is true, no buff is added here.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {

            if (!IsRunning)
            {
                Init(cutsceneTimeline, timeline);
            }
            return true;
        }
    }

    public class CTE_BuffTagAdd_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 2450;



        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {

            return new CTE_BuffTagAdd(timelineEvent.intValues[0]);

        }
    }
}
