/*
 * Builds a CTE_GameObjectSynchronizeMove. gameObjectValues[0..2] are the start marker, end marker
 * and target, and boolValues[0] is the move flag. gameObjectValues[3..4] are the move markers, and
 * boolValues[1] and [2] are the rotate and Euler flags. vectorValues[0..1] are the angle pair, and
 * intValues[0] is cast to MassBlendType.
 */
using UnityEngine;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameObjectSynchronizeMove_Factory : CutsceneTimeline.CutsceneTimelineEventFactory
    {
        /// <summary>
        /// The constant evaluates to 10 × 53 = 530.
        /// </summary>
        public const int ID = 10 * 53; //Start Position , End Posisiton, Target, Move, Move Start ,Move End, Rotate , UseEulerAngles , Euler Angles Start, Euler Angles End , Blend

        public override CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, CutsceneTimeline.TimelineEvent timelineEvent)
        {
            return new CTE_GameObjectSynchronizeMove
                (
                    timelineEvent.gameObjectValues[0]
                    , timelineEvent.gameObjectValues[1]
                    , timelineEvent.gameObjectValues[2]
                    , timelineEvent.boolValues[0]
                    , timelineEvent.gameObjectValues[3]
                    , timelineEvent.gameObjectValues[4]
                    , timelineEvent.boolValues[1]
                    , timelineEvent.boolValues[2]
                    , timelineEvent.vectorValues[0]
                    , timelineEvent.vectorValues[1]
                    , (MassBlendType)timelineEvent.intValues[0]
                );
        }
    }
}
