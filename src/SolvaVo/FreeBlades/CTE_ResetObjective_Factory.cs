/*
 * Builds a CTE_ResetObjective, taking the objective id from the first string value.
 */
using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_ResetObjective_Factory : CTE_ObjectiveBase_Factory
    {
        /// <summary>
        /// Factory ID 2220; each factory here uses its own value.
        /// </summary>
        public new const int ID = 2220;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_ResetObjective(timelineEvent.stringValues[0]);
        }
    }
}
