/*
 * Builds a CTE_GameObjectStartDynamicHudElement. The prefab comes from gameObjectValues[1], layer,
 * priority and offset id from intValues[0..2], and the offset from vectorValues[0].
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameObjectStartDynamicHudElement_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 2360; //Layer , Priority , Offset Id , Offset Position

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_GameObjectStartDynamicHudElement
                ( 
                    timelineEvent.gameObjectValues[1]
                    , timelineEvent.intValues[0]
                    , timelineEvent.intValues[1]
                    , timelineEvent.intValues[2]
                    , timelineEvent.vectorValues[0]
                );
        }
    }
}
