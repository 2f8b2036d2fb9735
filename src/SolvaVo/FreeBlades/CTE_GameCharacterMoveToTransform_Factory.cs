/*
 * Builds the blended transform move event from a timeline event's stored values. The target object
 * is read from object slot 0 and distanceMin from float slot 0. Ints 0, 1 and 2 are blend, facing
 * and target type, and bools 0 and 1 are lockDirection and doNotStop.
 */
using static CutsceneTimeline;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterMoveToTransform_Factory : CutsceneTimelineEventFactory
    {
        public const int ID = 170;
        public const int MoveToGameObjectParameter = 0;
        public const int DistanceMinFloatParameter = 0;
        public const int BlendIntParameter = 0;
        public const int FacingIntParameter = 1;
        public const int TargetTypeIntParameter = 2;
        public const int LockDirectionBoolParameter = 0;
        public const int DoNotStopBoolParameter = 1;

        override public CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, TimelineEvent timelineEvent)
        {
            // Old file version compatibility (parameter target game object type was added after launch)
            if (timelineEvent.intValues.Length <= 2)
            {
                // At most two int values means data without a target type, which falls back to
                // UseExistingGameObject; three or more cast int slot 2 instead. Blend and facing
                // are cast straight from their ints in both paths.
                return new CTE_GameCharacterMoveToTransform(
                    TimelineGameObjectType.UseExistingGameObject, // This is the default type for compatibility with old behaviour                    
                    timelineEvent.gameObjectValues[0],
                    (MassBlendType)timelineEvent.intValues[BlendIntParameter],
                    timelineEvent.floatValues[DistanceMinFloatParameter],
                    (GameCharacterFacing)timelineEvent.intValues[FacingIntParameter],
                    timelineEvent.boolValues[LockDirectionBoolParameter],
                    timelineEvent.boolValues[DoNotStopBoolParameter]);
            }

            return new CTE_GameCharacterMoveToTransform(
                    (TimelineGameObjectType)timelineEvent.intValues[TargetTypeIntParameter],
                    timelineEvent.gameObjectValues[0],
                    (MassBlendType)timelineEvent.intValues[BlendIntParameter],
                    timelineEvent.floatValues[DistanceMinFloatParameter],
                    (GameCharacterFacing)timelineEvent.intValues[FacingIntParameter],
                    timelineEvent.boolValues[LockDirectionBoolParameter],
                    timelineEvent.boolValues[DoNotStopBoolParameter]);
        }
    } // class CTE_GameCharacterMoveToTransform_Factory
}
