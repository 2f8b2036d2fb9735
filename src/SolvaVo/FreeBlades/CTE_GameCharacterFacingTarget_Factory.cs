/*
 * Factory registered under ID 700 that builds a CTE_GameCharacterFacingTarget from a serialized
 * timeline event.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterFacingTarget_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 700;


        public override CutsceneTimelineEvent Create (CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
            {
                // The first int becomes the target object type, and the first object slot and
                // first two bool slots pass through in order.
                return new CTE_GameCharacterFacingTarget((CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[0], timelineEvent.gameObjectValues[0], timelineEvent.boolValues[0],timelineEvent.boolValues[1]);
            }
    }
}
