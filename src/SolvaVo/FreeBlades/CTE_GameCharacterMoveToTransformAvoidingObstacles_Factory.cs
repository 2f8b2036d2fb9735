/*
 * Builds the obstacle-avoiding transform move event from a timeline event's stored values. Each
 * index constant points into its own typed array, so equal numbers such as
 * MoveToGameObjectParameter and LockDirectionBoolParameter name different slots. Data saved before
 * the target type was stored has at most two int values and gets UseExistingGameObject, while
 * newer data casts int slot 2 to the type.
 */
using static CutsceneTimeline;
using BrinoVel.Utils;

namespace SolvaVo.FreeBlades
{
    public class CTE_GameCharacterMoveToTransformAvoidingObstacles_Factory : CutsceneTimelineEventFactory
    {
        public const int ID = 2440;

        public const int MoveToGameObjectParameter = 0;
        public const int LockDirectionBoolParameter = 0;
        public const int DoNotStopBoolParameter = 1;
        /// <summary>
        /// Int slots hold blend, facing and target type in that order, each cast straight to its
        /// enum.
        /// </summary>
        public const int BlendIntParameter = 0;
        public const int FacingIntParameter = 1;
        public const int TargetTypeIntParameter = 2;
        public const int DistanceMinFloatParameter = 0;
        public const int MaxCheckDistanceFloatParameter = 1;

        override public CutsceneTimelineEvent Create(CutsceneTimeline cutsceneTimeline, TimelineEvent timelineEvent)
        {
            // Old file version compatibility (parameter target game object type was added after launch)
            if (timelineEvent.intValues.Length <= 2)
            {
                // Example: intValues of length 2 (blend, facing) take this branch, while length 3
                // reads the target type from slot 2 below.
                return new CTE_GameCharacterMoveToTransformAvoidingObstacles(
                    TimelineGameObjectType.UseExistingGameObject, // This is the default type for compatibility with old behaviour                    
                    timelineEvent.gameObjectValues[MoveToGameObjectParameter],
                    (MassBlendType)timelineEvent.intValues[BlendIntParameter],
                    timelineEvent.floatValues[DistanceMinFloatParameter],
                    (GameCharacterFacing)timelineEvent.intValues[FacingIntParameter],
                    timelineEvent.boolValues[LockDirectionBoolParameter],
                    timelineEvent.boolValues[DoNotStopBoolParameter],
                    timelineEvent.floatValues[MaxCheckDistanceFloatParameter]);
            }

            // Both paths read the same object, float and bool slots; only the target type differs.
            return new CTE_GameCharacterMoveToTransformAvoidingObstacles(
                    (TimelineGameObjectType)timelineEvent.intValues[TargetTypeIntParameter],
                    timelineEvent.gameObjectValues[MoveToGameObjectParameter],
                    (MassBlendType)timelineEvent.intValues[BlendIntParameter],
                    timelineEvent.floatValues[DistanceMinFloatParameter],
                    (GameCharacterFacing)timelineEvent.intValues[FacingIntParameter],
                    timelineEvent.boolValues[LockDirectionBoolParameter],
                    timelineEvent.boolValues[DoNotStopBoolParameter],
                    timelineEvent.floatValues[MaxCheckDistanceFloatParameter]);
        }
    } // class CTE_GameCharacterMoveToTransformAvoidingObstacles_Factory
}
