/*
 * Evade state that dashes along any normalized horizontal direction rather than a forward/back
 * axis, and passes the direction to the animator as two blend floats. SetDirectionVector takes the
 * move input as the direction. SetTargetPositionAndSpeed instead derives the evade duration and
 * speeds from a target point so the dash covers that distance.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// 迴避狀態 - 2個方向
    /// </summary>
    public class LocomotionStateEvadeTwoDirections : LocomotionStateEvade
    {
        /// <summary>
        /// Animator parameter hashes are computed once from the names below when the type
        /// initializes.
        /// </summary>
        public static readonly int ANIMATION_FLOAT_DASH_DIRECTIONZ_HASH = GameCharacter.GetAnimatorParameterHash(ANIMATION_FLOAT_DASH_DIRECTIONZ);

        public static readonly int ANIMATION_FLOAT_DASH_DIRECTIONX_HASH = GameCharacter.GetAnimatorParameterHash(ANIMATION_FLOAT_DASH_DIRECTIONX);

        public const string ANIMATION_FLOAT_DASH_DIRECTIONZ = "dash_direction_z";

        public const string ANIMATION_FLOAT_DASH_DIRECTIONX = "dash_direction_x";

        public LocomotionStateEvadeTwoDirections(bool _IsAirEvadeAvailable) : base(_IsAirEvadeAvailable)
        {
        }

        /// <summary>
        /// 根據移動向量來設置面向與迴避方向
        /// </summary>
        /// <param name="_gameMoveVector"></param>
        public override void SetDirectionVector(Vector3 _gameMoveVector)
        {
            EvadeDirection = _gameMoveVector;
            EvadeDirection = EvadeDirection.normalized;
            Owner.ResetActiveGameMove();
            Owner.ResetJumpForce();

            // The animator's z float takes the world z and the x float the world x, with one of
            // them sign-flipped by facing. For example, facing right with direction (0.6, 0, 0.8)
            // gives z 0.8, x -0.6 and DirectionLerp 0.6.
            float x = EvadeDirection.z;
            float z = EvadeDirection.x;
            if (Owner.IsFacingLeft() == true)
            {
                // DirectionLerp is the lerp fraction between forward and depth speed, and
                // Mathf.Lerp clamps negative values to 0, which gives forward speed.
                DirectionLerp = -EvadeDirection.x;
                x = -x;
            }
            else
            {
                DirectionLerp = EvadeDirection.x;
                z = -z;
            }
            Owner.AnimationSetFloat(ANIMATION_FLOAT_DASH_DIRECTIONZ_HASH, x);
            Owner.AnimationSetFloat(ANIMATION_FLOAT_DASH_DIRECTIONX_HASH, z);

            StartState(State.RUN);

            Owner.ResetRigidBodyVelocity();
            Owner.HideCharacterCollider();

            previousMovementSpeed = Vector3.zero;
            previousEvadeSpeed = Mathf.Lerp(Evade_Speed_Forward, Evade_Speed_Depth, DirectionLerp);

            Owner.BuffEvadeStart();
        }

        public override void SetTargetPositionAndSpeed(Vector3 targetPosition, float speed)
        {
            Vector3 diff = targetPosition - Owner.GetPosition();
            diff.y = 0;

            float distance = diff.magnitude;

            // For example, distance 3 and speed 6 give Evade_Time 0.5 and Evade_Slowdown 0.05.
            // Equal forward and depth speeds leave DirectionLerp with no effect on speed.
            Evade_Time = distance / speed;
            Evade_Slowdown = Mathf.Min(0.05f, Evade_Time);
            Evade_Speed_Forward = speed;
            Evade_Speed_Depth = speed;

            {
                EvadeDirection = diff.normalized;
            }

            Owner.ResetActiveGameMove();
            Owner.ResetJumpForce();

            float x = EvadeDirection.z;
            float z = EvadeDirection.x;
            if (Owner.IsFacingLeft() == true)
            {
                DirectionLerp = -EvadeDirection.x;
                x = -x;
            }
            else
            {
                DirectionLerp = EvadeDirection.x;
                z = -z;
            }
            Owner.AnimationSetFloat(ANIMATION_FLOAT_DASH_DIRECTIONZ_HASH, x);
            Owner.AnimationSetFloat(ANIMATION_FLOAT_DASH_DIRECTIONX_HASH, z);
            StartState(State.RUN);

            Owner.ResetRigidBodyVelocity();
            Owner.HideCharacterCollider();

            previousMovementSpeed = Vector3.zero;
            // Seeded with the requested speed rather than a lerp between the tuning speeds.
            previousEvadeSpeed = speed;

            Owner.BuffEvadeStart();
        }
    }
}
