/*
 * Builds a CTE_GameObjectSetPivotParent from timeline event data. intValues[0] is cast to the
 * target type and gameObjectValues[0] is the target object. intValues[1] is the pivot index and
 * boolValues[0] the local-transform reset flag.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameObjectSetPivotParent_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 581; //Pivot, Target, Pivot , Local Transform

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_GameObjectSetPivotParent
                (
                    (CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[0]
                    , timelineEvent.gameObjectValues[0]
                    , timelineEvent.intValues[1]
                    , timelineEvent.boolValues[0]
                );
        }
    }
}
