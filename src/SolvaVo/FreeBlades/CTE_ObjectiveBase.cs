/*
 * Shared flow for timeline events that act on one objective chosen by id. StartEvent resets the
 * event timer, then Init looks the objective up through ObjectiveManager and passes it to the
 * subclass's CustomInit. SkipEvent runs the same Init when it is told the event is not running, so
 * a skipped event still changes the objective.
 */
using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public abstract class CTE_ObjectiveBase : CutsceneTimelineEvent
    {
        public string objectiveId;

        public CTE_ObjectiveBase(string objectiveId)
        {
            this.objectiveId = objectiveId;
        }

        public override bool StartEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, float start, float length)
        {
            ResetTimer(start, length);
            // Init reports true when nothing was applied (unknown id, or CustomInit declined), and
            // that is passed straight through.
            if (Init(cutsceneTimeline, timeline))
            {
                return true;
            }
            else
            {
                // The effect was applied. Report true only for a zero or negative length: length 0
                // gives true, length 1.5 gives false.
                return length <= 0f;
            }
        }

        private bool Init(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline)
        {
            ObjectiveBase objective = ObjectiveManager.GetObjectiveWithId(objectiveId);
            // Unknown id: CustomInit is not called and true is returned.
            if (objective == null)
            {
                return true;
            }

            if (CustomInit(cutsceneTimeline, timeline, objective))
            {
                return true;
            }

            return false;
        }

        public override bool SkipEvent(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, bool IsRunning)
        {
            if (!IsRunning)
            {
                // Init's result is ignored; SkipEvent returns true either way. When the IsRunning
                // argument is true, Init is not called again.
                Init(cutsceneTimeline, timeline);
            }
            return true;
        }

        /// <summary>
        /// Subclasses apply their action to the found, non-null objective. They return false when
        /// it was applied and true when it was not.
        /// </summary>
        protected abstract bool CustomInit(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, ObjectiveBase objective);
    }
}
