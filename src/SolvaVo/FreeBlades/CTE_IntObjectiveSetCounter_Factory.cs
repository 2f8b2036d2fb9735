/*
 * Builds a CTE_IntObjectiveSetCounter from the first string value (objective id) and the first int
 * value (new counter).
 */
using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_IntObjectiveSetCounter_Factory : CTE_ObjectiveBase_Factory
    {
        /// <summary>
        /// Factory ID 2280; each factory here uses its own value.
        /// </summary>
        public new const int ID = 2280;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_IntObjectiveSetCounter(timelineEvent.stringValues[0], timelineEvent.intValues[0]);
        }
    }
}
