/*
 * Builds a CTE_IntObjectiveAddCounter: the first string value is the objective id and the first
 * int value is the amount to add.
 */
using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_IntObjectiveAddCounter_Factory : CTE_ObjectiveBase_Factory
    {
        /// <summary>
        /// Factory ID 2270; each factory here uses its own value.
        /// </summary>
        public new const int ID = 2270;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_IntObjectiveAddCounter(timelineEvent.stringValues[0], timelineEvent.intValues[0]);
        }
    }
}
