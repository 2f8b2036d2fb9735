/*
 * Builds a CTE_FinishObjective timeline event, passing the timeline event's first string value as
 * the objective id.
 */
using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_FinishObjective_Factory : CTE_ObjectiveBase_Factory
    {
        /// <summary>
        /// Factory ID 2290; each factory in these files has a different ID.
        /// </summary>
        public new const int ID = 2290;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_FinishObjective(timelineEvent.stringValues[0]);
        }
    }
}
