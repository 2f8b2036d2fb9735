/*
 * Builds the fixed-position move event: vector 0 is the target, int 0 the blend, float 0
 * distanceMin, int 1 the facing and bool 0 lockDirection.
 */
using static CutsceneTimeline;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterMoveTo_Factory : CutsceneTimelineEventFactory
    {
        public const int ID = 150;

        override public CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, TimelineEvent timelineEvent)
        {
            return new CTE_GameCharacterMoveTo(timelineEvent.vectorValues[0], (MassBlendType)timelineEvent.intValues[0], timelineEvent.floatValues[0], (GameCharacterFacing)timelineEvent.intValues[1], timelineEvent.boolValues[0]);
        }    
    } // class CTE_GameCharacterMoveTo_Factory
}
