/*
 * Builds a CTE_GameObjectSpawn with the prefab from gameObjectValues[0] and the placement object
 * from gameObjectValues[1].
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameObjectSpawn_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 790; //Prefab, Game Object

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_GameObjectSpawn
                (
                    timelineEvent.gameObjectValues[0]
                    , timelineEvent.gameObjectValues[1]
                );
        }
    }
}
