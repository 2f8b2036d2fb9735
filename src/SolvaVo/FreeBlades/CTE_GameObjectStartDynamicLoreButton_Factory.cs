/*
 * Builds a CTE_GameObjectStartDynamicLoreButton. The prefab comes from gameObjectValues[1], layer,
 * priority and offset id from intValues[0..2], and the offset from vectorValues[0].
 * stringValues[0..2] supply the lore id, pack id and text id, in that order.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameObjectStartDynamicLoreButton_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 2340; //Layer , Priority , Offset Id , Offset Position , Lore Id , Pack Id , Text Id

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_GameObjectStartDynamicLoreButton
                (   timelineEvent.gameObjectValues[1]
                    , timelineEvent.intValues[0]
                    , timelineEvent.intValues[1]
                    , timelineEvent.intValues[2]
                    , timelineEvent.vectorValues[0]
                    , timelineEvent.stringValues[0]
                    , timelineEvent.stringValues[1]
                    , timelineEvent.stringValues[2]
                );
        }
    }
}
