/*
 * Timeline event that resets one objective found by id. Unlike the counter events, it does not
 * check whether the objective is running.
 */
using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_ResetObjective : CTE_ObjectiveBase
    {
        public CTE_ResetObjective(string objectiveId) : base(objectiveId)
        {
        }

        public override string Info()
        {
            return "CTE_ResetObjective objectiveId: " + objectiveId;
        }

        /// <summary>
        /// Calls ResetObjective in any state and returns false, marking the action as applied.
        /// </summary>
        protected override bool CustomInit(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, ObjectiveBase objective)
        {
            objective.ResetObjective();
            return false;
        }
    }
}
