/*
 * Builds a CTE_GameObjectSetTransform. intValues[0] is cast to the target type and
 * gameObjectValues[0] is the target object. boolValues[0] turns on rotation copying and
 * boolValues[1] turns on scale copying.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameObjectSetTransform_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 2210; //Target actor, Object, Rotate, Scale

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_GameObjectSetTransform
                (
                    (CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[0]
                    , timelineEvent.gameObjectValues[0]
                    , timelineEvent.boolValues[0]
                    , timelineEvent.boolValues[1]
                );
        }
    }
}
