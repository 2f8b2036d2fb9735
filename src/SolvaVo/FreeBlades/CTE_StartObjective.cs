/*
 * Timeline event that starts one objective found by id. No running-state check is made before
 * StartObjective is called.
 */
using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_StartObjective : CTE_ObjectiveBase
    {
        public CTE_StartObjective(string objectiveId) : base(objectiveId)
        {
        }

        public override string Info()
        {
            return "CTE_StartObjective objectiveId: " + objectiveId;
        }

        /// <summary>
        /// Calls StartObjective whatever the current state and returns false, marking it as
        /// applied.
        /// </summary>
        protected override bool CustomInit(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.Timeline timeline, ObjectiveBase objective)
        {
            objective.StartObjective();
            return false;
        }
    }
}
