/*
 * Builds a CTE_StartObjective, taking the objective id from the first string value.
 */
using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_StartObjective_Factory : CTE_ObjectiveBase_Factory
    {
        /// <summary>
        /// Factory ID 2230; each factory here uses its own value.
        /// </summary>
        public new const int ID = 2230;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_StartObjective(timelineEvent.stringValues[0]);
        }
    }
}
