/*
 * Builds the fixed-speed transform move event from a timeline event's stored values. Index
 * constants point into separate typed arrays: object 0 is the target, floats 0 and 1 are
 * distanceMin and speed, ints 0 and 1 are facing and target type, and bools 0 and 1 are
 * lockDirection and forcePrecise.
 */
using static CutsceneTimeline;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterMoveToTransformWithSpeed_Factory : CutsceneTimelineEventFactory
    {
        public const int ID = 440;
        public const int MoveToGameObjectParameter = 0;
        public const int DistanceMinFloatParameter = 0;
        public const int SpeedFloatParameter = 1;
        public const int FacingIntParameter = 0;
        public const int TargetTypeIntParameter = 1;
        public const int LockDirectionBoolParameter = 0;
        public const int ForcePreciseBoolParameter = 1;

        override public CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, TimelineEvent timelineEvent)
        {
            // Old file version compatibility (parameter target game object type was added after launch)
            if (timelineEvent.intValues.Length <= 1)
            {
                // Data with a single int value predates the stored target type and gets
                // UseExistingGameObject; with two or more values, int slot 1 is cast to the type.
                // Example: intValues {facing} takes this branch, while {facing, type} takes the
                // one below.
                return new CTE_GameCharacterMoveToTransformWithSpeed(
                    TimelineGameObjectType.UseExistingGameObject, // This is the default type for compatibility with old behaviour                    
                    timelineEvent.gameObjectValues[MoveToGameObjectParameter],
                    timelineEvent.floatValues[DistanceMinFloatParameter],
                    (GameCharacterFacing)timelineEvent.intValues[FacingIntParameter],
                    timelineEvent.floatValues[SpeedFloatParameter],
                    timelineEvent.boolValues[LockDirectionBoolParameter],
                    timelineEvent.boolValues[ForcePreciseBoolParameter]
                );
            }

            return new CTE_GameCharacterMoveToTransformWithSpeed(
                    (TimelineGameObjectType)timelineEvent.intValues[TargetTypeIntParameter],
                    timelineEvent.gameObjectValues[MoveToGameObjectParameter],
                    timelineEvent.floatValues[DistanceMinFloatParameter],
                    (GameCharacterFacing)timelineEvent.intValues[FacingIntParameter],
                    timelineEvent.floatValues[SpeedFloatParameter],
                    timelineEvent.boolValues[LockDirectionBoolParameter],
                    timelineEvent.boolValues[ForcePreciseBoolParameter]);
        }
    } // class CTE_GameCharacterMoveToTransformWithSpeed_Factory
}
