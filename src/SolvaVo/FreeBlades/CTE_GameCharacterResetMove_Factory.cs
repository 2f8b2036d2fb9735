/*
 * Creates a parameterless reset-move event without reading any of the timeline event's stored
 * values.
 */
using static CutsceneTimeline;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterResetMove_Factory : CutsceneTimelineEventFactory
    {
        public const int ID = 2500;

        override public CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, TimelineEvent timelineEvent)
        {
            return new CTE_GameCharacterResetMove();
        }
    } // class CTE_GameCharacterResetMove_Factory
}
