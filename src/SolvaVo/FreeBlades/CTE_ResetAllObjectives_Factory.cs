/*
 * Builds a CTE_ResetAllObjectives; the timeline event's values are not read.
 */
using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_ResetAllObjectives_Factory : CTE_ObjectiveManagerBase_Factory
    {
        /// <summary>
        /// Factory ID 2300; each factory here uses its own value.
        /// </summary>
        public new const int ID = 2300;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_ResetAllObjectives();
        }
    }
}
