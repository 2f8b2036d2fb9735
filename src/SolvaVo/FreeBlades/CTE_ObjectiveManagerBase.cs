using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Shared flow for timeline events that act on the ObjectiveManager as a whole rather than on
    /// one objective. StartEvent resets the timer and runs Init, which fetches
    /// ObjectiveManager.InstanceOnDisable and hands it to CustomInit. SkipEvent applies Init only
    /// when told the event is not running.
    /// </summary>
    public abstract class CTE_ObjectiveManagerBase : CutsceneTimelineEvent
    {
        public CTE_ObjectiveManagerBase()
        {
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);
            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }
            else
            {
                // The effect was applied. True is returned only when length is zero or negative,
                // for example 0 gives true and 2 gives false.
                return length <= 0f;
            }
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            ObjectiveManager objectiveManager = ObjectiveManager.InstanceOnDisable;
            // No manager instance: CustomInit is skipped and true is returned.
            if (objectiveManager == null)
            {
                return true;
            }

            if (CustomInit(cutsceneTimeline, timeline, objectiveManager))
            {
                return true;
            }

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                // Init's result is ignored, and SkipEvent always returns true.
                Init(cutsceneTimeline, timeline);
            }
            return true;
        }

        /// <summary>
        /// Receives a non-null manager. Returns false when the action was applied.
        /// </summary>
        protected abstract bool CustomInit(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, ObjectiveManager objectiveManager);
    }
}
