/*
 * Clears the buffs of the timeline's target by calling RemoveAllBuffCached on its BuffComponent.
 * The factory reads nothing from the timeline event. StartEvent runs Init directly, and SkipEvent
 * runs it only when IsRunning is false.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_BuffDeleteAll : CutsceneTimelineEvent
    {

        /// <summary>
        /// Holds the component found by Init until ResetEvent sets it back to null.
        /// </summary>
        private BuffComponent buffComponent;

        public CTE_BuffDeleteAll()
        {
        }

        public override void ResetEvent(GameObject owner) {
            buffComponent = null;
        }

        /// <summary>
        /// Returns true when the target or its BuffComponent is missing. Otherwise it returns true
        /// only for zero or negative length: length 0 returns true, and length 2 returns false
        /// after the buffs are cleared.
        /// </summary>
        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length) {

            ResetTimer(start, length);
            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }
            return length <= 0;
        }

        public override string Info() {

            return "CTE_BuffDeleteAll";
        }

        bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            var targetGameObject = timeline.GetTimelineGameObject(cutsceneTimeline);
            if (targetGameObject == null)
            {
                return true;
            }

            buffComponent = targetGameObject.GetComponent<BuffComponent>();
            if (buffComponent == null)
            {
                return true;
            }

            buffComponent.RemoveAllBuffCached();

            return false;
        }

        /// <summary>
        /// Returns true in both branches; while the event is running, nothing is cleared.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {


            if(!IsRunning)
            {
                Init(cutsceneTimeline, timeline);
            }

            return true;
        }

    }
    public class CTE_BuffDeleteAll_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 880;


        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_BuffDeleteAll();
        }
    }

}
