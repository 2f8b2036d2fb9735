/*
 * Removes a buff by id from the timeline's target through RemoveBuffCached. The factory takes the
 * id from intValues[0]. StartEvent runs Init directly, and SkipEvent runs it only when IsRunning
 * is false. The BuffComponent found is kept in a field until ResetEvent clears it.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_BuffDelete : CutsceneTimelineEvent
    {
        private int buffId;
        /// <summary>
        /// Set by Init and cleared by ResetEvent; no other member of this class reads it.
        /// </summary>
        private BuffComponent buffComponent;

        public CTE_BuffDelete(int buffId)
        {
            this.buffId = buffId;
        }

        public override void ResetEvent(GameObject owner) {
            buffComponent = null;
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

            return "CTE_BuffDelete buffId: " + buffId;
        }

        /// <summary>
        /// Looks up BuffComponent directly on the target object, not through IBuffTarget as the add
        /// events do. Returns true when either lookup fails.
        /// </summary>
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


            buffComponent.RemoveBuffCached(buffId);


            return false;
        }
        /// <summary>
        /// Always returns true; a running event removes nothing here.
        /// </summary>
        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning) {


            if(!IsRunning)
            {
                Init(cutsceneTimeline, timeline);
            }

            return true;
        }






    }
    public class CTE_BuffDelete_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 890;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {

            return new CTE_BuffDelete(timelineEvent.intValues[0]);
        }
    }
}
