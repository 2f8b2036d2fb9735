/*
 * Builds a CTE_GameObjectShowText. Note the order: stringValues[1] supplies packId and
 * stringValues[0] supplies textId, and vectorValues[0] is the offset.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameObjectShowText_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        public const int ID = 420; //PackId, TextId, Position

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_GameObjectShowText
                (   timelineEvent.stringValues[1]
                    , timelineEvent.stringValues[0]
                    , timelineEvent.vectorValues[0]
                );
        }
    }
}
