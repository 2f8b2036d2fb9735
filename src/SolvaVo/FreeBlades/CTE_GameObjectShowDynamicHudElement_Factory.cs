/*
 * Builds a CTE_GameObjectShowDynamicHudElement. The prefab comes from gameObjectValues[1]; this
 * factory does not read slot 0. Layer, priority and offset id come from intValues[0..2], and the
 * offset position from vectorValues[0].
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameObjectShowDynamicHudElement_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 2180; //Layer , Priority , Offset Id , Offset Position

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_GameObjectShowDynamicHudElement
                (   timelineEvent.gameObjectValues[1]
                    , timelineEvent.intValues[0]
                    , timelineEvent.intValues[1]
                    , timelineEvent.intValues[2]
                    , timelineEvent.vectorValues[0]
                );
        }
    }
}
