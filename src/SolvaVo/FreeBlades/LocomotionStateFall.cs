using UnityEngine;


namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// 浮空狀態
    /// </summary>
    public class LocomotionStateFall : GameCharacterLocomotionState
    {
        public const int FALL_TYPE_DEFAULT = 0;
        public const int FALL_TYPE_CUSTOM = 10;
        public const int FALL_TYPE_CUSTOM_SWITCH = 30;
        private int _fallType = FALL_TYPE_DEFAULT;

        #region Do simple prediction for character to go to other side of wall if it is stuck in air instead of falling down

        /// <summary>
        /// Force of movement, that is applied to direction that is away from the wall to make character sliding down around the wall
        /// </summary>
        const float stuckResolutionForce = 1;
        /// <summary>
        /// Time that character have to remain stuck to be considered as stuck
        /// </summary>
        float stuckTimer = 0;
        /// <summary>
        /// Stuck means vertical position changing by under stuckDistance for at least this long,
        /// for example 0.25s while moving less than 0.05.
        /// </summary>
        const float stuckTimerMax = 0.25f;
        /// <summary>
        /// Distance that character have to not change in order for it to be detected
        /// </summary>
        const float stuckDistance = 0.05f;
        float stuckPosition = 0;

        #endregion

        /// <summary>
        /// 進入狀態
        /// </summary>
        public override void OnEnter()
        {
            // Starting the stuck check from the current height keeps a previous state's position
            // from counting as stuck at entry.
            ResetFallStuck();
        }

        /// <summary>
        /// setCustomParams
        /// </summary>
        /// <param name="_parameter1"></param>
        /// <param name="_parameter2"></param>
        /// <param name="_parameter3"></param>
        /// <param name="_parameter4"></param>
        /// <param name="_parameter5"></param>
        public override void SetCustomParameters(float _parameter1, float _parameter2 = 0, float _parameter3 = 0, float _parameter4 = 0, float _parameter5 = 0)
        {
            _fallType = (int)_parameter1;

            switch (_fallType)
            {
                case FALL_TYPE_DEFAULT:
                    Owner.StartFallAnimation(Owner.ToFallCrossfade, 0);
                    break;
                case FALL_TYPE_CUSTOM:
                // Custom fall types keep the current velocity as the movement target and start no
                // fall animation.
                case FALL_TYPE_CUSTOM_SWITCH:
                    Owner.SetTargetGameMoveValueToActiveVelocity();
                    Owner.ForceActiveGameMoveForTarget();
                    break;
            }
        }

        public override void OnUpdate(float time)
        {
            UpdateStandardParameters(time);

            UpdateMovement(time);
            UpdateJump(time);
        }

        /// <summary>
        /// Can control character during jump/fall
        /// </summary>
        /// <param name="time"></param>
        protected void UpdateMovement(float time)
        {
            Owner.UpdateMovementWalkInput(time, true);
            Owner.UpdateMovementWalk(time, true);
        }

        /// <summary>
        /// 更新跳躍 - 判斷狀態切換
        /// </summary>
        /// <param name="time"></param>
        protected void UpdateJump(float time)
        {
            // The switch fall type never lands by itself here; something else must end it.
            if (Owner.IsJumpForce() == false && Owner.IsOverLandHeight() == false && (_fallType != FALL_TYPE_CUSTOM_SWITCH))
                Owner.StartLocomotionStateLand();
        }

        public override void OnFixedUpdate(float time)
        {
            FixedUpdateStandardParameters(time);
            FixedUpdateJump(time);

            // Prediction for stuck against wall
            {
                if (!IsFallStuck())
                {
                    // Until stuck is detected the character is immovable during physics moves;
                    // once stuck, this is skipped and FallStuck lets it push others.
                    Owner.SetAsImmovableDuringPhysicsMove();
                }
            }
        }

        /// <summary>
        /// Do movement related things during OnFixedUpdate
        /// </summary>
        /// <param name="time"></param>
        protected void FixedUpdateJump(float time)
        {
            float actualTime = Owner.GetUpdateTime(time);
            Owner.FixedUpdateMovementWalk(actualTime);

            //We manage when the jumping is finished so we can return to walking
            if (Owner.UpdateJumpForce(actualTime))
            {
                Owner.MoveWithJumpForce(actualTime, time);
            }

            CheckFallStuck(time);
        }

        /// <summary>
        /// 檢查目前物件是否在空中
        /// </summary>
        /// <returns></returns>
        public override bool Air() => true;

        /// <summary>
        /// 物件碰撞時處理
        /// </summary>
        /// <param name="collisionInfo"></param>
        public override void DoCollisionStay(Collision collisionInfo)
        {
            ///Push away from walls that the character is stuck against
            const int CollisionTypeWall = 20;
            // Layers are looked up by name on each contact; a missing layer gives -1 and never
            // matches.
            int GroundCollision = LayerMask.NameToLayer("GroundCollision");
            int Ground = LayerMask.NameToLayer("Ground");

            int objectLayer = collisionInfo.gameObject.layer;

            if (objectLayer == GroundCollision || objectLayer == Ground)
            {
                if (Owner.GetCollisionType(collisionInfo) == CollisionTypeWall)
                {
                    Vector3 diff = ((Vector3)Owner.transform.position - collisionInfo.contacts[0].point);
                    // Push is snapped to the z axis away from the first contact at a fixed small
                    // speed, so the character slides off the wall edge.
                    if (diff.z < 0) {
                        diff = Vector3.back;
                    } else {
                        diff = Vector3.forward;
                    }

                    Owner.SetRigidBodyVelocityXZ(diff * stuckResolutionForce);
                }
            }
        }

        protected bool IsFallStuck()
        {
            return stuckTimer >= stuckTimerMax;
        }

        protected void ResetFallStuck()
        {
            stuckPosition = Owner.transform.position.y;
            stuckTimer = 0;
        }

        /// <summary>
        /// Checks if character has stopped falling for a while
        /// </summary>
        /// <param name="time"></param>
        protected void CheckFallStuck(float time)
        {
            float newStuckPos = Owner.transform.position.y;
            // Only the vertical position is compared; a character sliding sideways at constant
            // height still counts as stuck.
            if (Mathf.Abs(stuckPosition - newStuckPos) < stuckDistance)
            {
                //Count once again
                stuckTimer += time;

                //If was counting before, now is stuck
                if (IsFallStuck())
                {
                    FallStuck();
                }
            }
            else
            {
                // Must be persistent
                stuckTimer = 0;
                // Any real drop restarts the timer from the new height, so the stall must be
                // continuous.
                stuckPosition = newStuckPos;
            }
        }

        protected void FallStuck()
        {
            Owner.SetAsImmovableMovingOthers();
        }
    }
}
