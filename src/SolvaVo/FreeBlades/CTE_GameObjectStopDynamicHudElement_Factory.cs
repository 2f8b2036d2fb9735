/*
 * Builds a CTE_GameObjectStopDynamicHudElement with layer from intValues[0] and priority from
 * intValues[1].
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameObjectStopDynamicHudElement_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 2190; //Layer , Priority 

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_GameObjectStopDynamicHudElement
                (
                    timelineEvent.intValues[0]
                    , timelineEvent.intValues[1]
                );
        }
    }
}
