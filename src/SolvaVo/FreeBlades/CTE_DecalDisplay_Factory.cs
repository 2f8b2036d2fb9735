/*
 * Builds a decal event from the timeline event's data: the target kind from intValues[0], the
 * target object from gameObjectValues[0] and the decal key from stringValues[0], so each of these
 * arrays needs at least one entry.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_DecalDisplay_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 1010;

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_DecalDisplay(
                (CutsceneTimeline.TimelineGameObjectType)timelineEvent.intValues[0],
                timelineEvent.gameObjectValues[0],
                timelineEvent.stringValues[0]);
        }
    }
}
