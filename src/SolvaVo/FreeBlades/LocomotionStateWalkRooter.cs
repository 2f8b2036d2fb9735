/*
 * Drives the rooter's walk-and-idle locomotion. On entry it resets attack, collider and parry
 * state, and a start-type code decides how the animation direction and movement targets are
 * primed. Each frame, input is reduced to straight forward or back along z; slopes are refreshed
 * and stop movement, walking is updated, and death hands over to idle death. Each physics step
 * holds the body on gentle slopes when there is no input, and walk animation speed follows
 * horizontal velocity, smoothed toward a curve value.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class LocomotionStateWalkRooter : GameCharacterLocomotionState
    {
		public const int START_TYPE_NONE = -10;
		public const int START_TYPE_IDLE = 0;
		public const int START_TYPE_WALK = 10;
		public const int START_TYPE_EVADE = 20;
		public const int START_TYPE_FIGHT = 30;
		public const int START_TYPE_KNOCKDOWN_GET_UP = 40;
		public const int START_TYPE_LAND = 50;
		public const int START_TYPE_PARRY_STAGGER = 60;
		public const int START_TYPE_RESET = 70;
		public const int START_TYPE_REVIVE = 80;
		public const int START_TYPE_HEAVY_ATTACK = 90;
		private int startType_;
		private GameEnemyRooter OwnerRooter;
        protected float timer;
		private float timerMax;
        protected int walkCounter;
        protected int runStopCounter;

		// Minimalny kąt żeby aktywować animację slope (poniżej traktowane jak walk)
		public const float MIN_SLOPE_ANGLE = 1f;

        private Vector3 previousMoveVector;

        #region === Locomotion state methods ===
        public override void OnEnter()
		{
			if (OwnerRooter == null)
			{
                // The owner is cached once through as, so this stays null if the owner is not a
                // GameEnemyRooter.
                OwnerRooter = Owner as GameEnemyRooter;
			}

			Owner.ResetActiveAttackTimer();
			Owner.ResetCharacterCollider();
            Owner.ResetBodyCollider();
			Owner.ParryWindowInactive();

			timer = 0.0f;
			Owner.StopFreezePosition();
			Owner.ForceUpdateWalkIdleBlend();
        }
        
        public override void SetCustomParameters(float _parameter1, float _parameter2 = 0.0f, float _parameter3 = 0.0f, float _parameter4 = 0.0f, float _parameter5 = 0.0f)
        {
			// The float is truncated, so 10.9 becomes 10 (START_TYPE_WALK); codes with no case
			// below, such as START_TYPE_REVIVE, are only stored.
			startType_ = (int)_parameter1;

			switch (startType_)
			{
				case START_TYPE_NONE:
				{
					Owner.ForceSetIdleAnimationDirection();
					Owner.StartWalkAnimation(Owner.ToWalkCrossfade, 0f);
				}
				break;

				case START_TYPE_IDLE:
					Owner.ForceSetIdleAnimationDirection();
				break;

				case START_TYPE_WALK:
				{
					Owner.SetTargetGameMoveValueToActiveVelocity();
					Owner.SetTargetWalkIdleBlendToWalk();
					Owner.ForceUpdateWalkIdleBlend();
                    Owner.ForceActiveGameMoveForTarget();
				}
				break;

				case START_TYPE_EVADE:
				{
					Owner.ForceSetIdleAnimationDirection();
				}
				break;

				case START_TYPE_FIGHT:
				{
					Owner.ForceSetIdleAnimationDirection();
				}
				break;

				case START_TYPE_KNOCKDOWN_GET_UP:
				{
					Owner.ForceSetIdleAnimationDirection();
				}
				break;

				case START_TYPE_LAND:
				{
					Owner.SetTargetGameMoveValueToActiveVelocity();
                    Owner.ForceActiveGameMoveForTarget();
					Owner.ForceSetIdleAnimationDirection();
				}
				break;

				case START_TYPE_PARRY_STAGGER:
				{
					Owner.ForceSetIdleAnimationDirection();
				}
				break;

				case START_TYPE_RESET:
				{
					Owner.ForceSetIdleAnimationDirection();
					Owner.ResetWalkAnimation();
				}
				break;
                
				case START_TYPE_HEAVY_ATTACK:
				{
					Owner.ForceSetIdleAnimationDirection();
				}
				break;
			}
        }

        protected void UpdateDirectionLerp()
        {
            if (Owner.ActiveGameMoveValue <= 0.0f)
            {
                return;
            }

            var walkRotation = Owner.ActiveGameRotation * Vector3.forward;
        }
        #endregion
        
        #region === Locomotion state methods ===
        public override bool IsWalkIdle()
        {
            return true;
        }
        
		public override void OnUpdate(float time)
		{
			var moveValue = Owner.MoveValue;

			UpdateStandardParameters(time);
			UpdateMovementInput(time);
			UpdateMovement(time);
		}


		protected void UpdateMovementInput(float time)
		{
			// Blokada przejścia na naochodzie
            var walkVector = Owner.GameMoveVector;
            // The raw input is kept before snapping so that OnFixedUpdate can tell whether there
            // was any movement input.
            previousMoveVector = walkVector;

            // Przy zerowym wektorze wektor walk nadal ma wskazywać kierunek zwrócenia się w Update
            if (walkVector.sqrMagnitude == 0.0f)
            {
                if (Owner.IsFacingLeft())
                {
                    walkVector = Vector3.back;
                }
                else
                {
                    walkVector = Vector3.forward;
                }
            }
            else if (walkVector.z > 0.0f)
            {
                // Only the sign of z counts: (0.3, 0, -0.2) snaps to back, and a non-zero vector
                // with z exactly 0, such as (1, 0, 0), also falls to back.
                walkVector = Vector3.forward;
            }
            else
            {
                walkVector = Vector3.back;
            }

            // Slope status is refreshed along the snapped direction before the walk input update;
            // the slope check after it overrides whatever target speed that update set.
            Owner.RefreshSlopeStatus(walkVector);
            Owner.UpdateMovementWalkInput(time, true);

            // Stop on slope
            if (Owner.IsOnSlope())
            {
                Owner.SetTargetGameMoveValueToZero();
            }
		}

		protected virtual void UpdateMovement(float time)
		{
            Owner.UpdateMovementWalk(time, true);

			// Death is checked after this frame's walk update, so the last movement step still
			// runs before the switch to idle death.
			if (Owner.IsDeathState())
			{
				Owner.StartLocomotionStateIdleDeath();
			}
		}

		public override void OnFixedUpdate(float time)
		{
            // Anti slide - walk
            var slopeAngleAbs = Mathf.Abs(Owner.GetSlopeAngle());
            // Anti-slide applies only on slopes strictly between MIN_SLOPE_ANGLE and slopeLimit,
            // when last frame's raw input was near zero and any of the three height readings is
            // under 0.001.
            if (slopeAngleAbs > MIN_SLOPE_ANGLE && slopeAngleAbs < Owner.slopeLimit)
            {
                // Input = 0
                if (previousMoveVector.sqrMagnitude < 0.001f)
                {
                    // Poniżej wartości epsilon - symulacje grawitacji
		            if (Owner.GetHeight() < 0.001f || Owner.GetHeightLeft() < 0.001f || Owner.GetHeightRight() < 0.001f)
                    {
                        // Sets a purely vertical velocity opposite to gravity, scaled by the step.
                        // With gravity (0, -9.81, 0) and a 0.02 s step, that gives (0, 0.1962, 0).
                        Owner.SetRigidBodyVelocity(-Physics.gravity * time);
                    }
                }
            }

			// Locomotion states
			FixedUpdateStandardParameters(time);
			Owner.FixedUpdateMovementWalk(time);
            Owner.SetAsImmovableDuringPhysicsMove();
		}
        #endregion
                
        #region === Animation state methods ===
		public override bool UpdateWalkSpeedAnimation(float _walkLerp, float _updatePhysicsTime)
		{
			// A zero maximum speed forces the ratio to 0 rather than dividing by zero.
			if (GetActiveWalkSpeedMax() == 0.0f)
            {
				_walkLerp = 0.0f;
            }
			else
			{
				var velocity = Owner.Velocity;
				var velocityXZ = new Vector3(velocity.x, 0.0f, velocity.z);
				// This is the ratio of horizontal speed to the scaled maximum, with y ignored.
				// Velocity (3, -5, 4), maximum 10 and multiplier 1 give 5 / 10 = 0.5.
				_walkLerp = velocityXZ.magnitude / (GetActiveWalkSpeedMax() * Owner.MoveSpeedMultiplier());
			}

            // Start synchronize
            var currentSpeed = Owner.AnimationGetWalkSpeed();

            // Update params
			var walkSpeed = 0.0f;

            // Guarding picks the guard curve and otherwise the normal walk curve; the curve value
            // is then scaled by the same speed multiplier.
            if (Guard())
            {
                if (Owner.IsWalkingReversed())
                {
                    walkSpeed = Owner.GuardWalkAnim_Speed.Evaluate(Mathf.Abs(_walkLerp));
                }
                else
                {
                    walkSpeed = Owner.GuardWalkAnim_Speed.Evaluate(_walkLerp);
                }
            }
            else
            {
                if (Owner.IsWalkingReversed())
                {
                    walkSpeed = Owner.WalkAnim_Speed.Evaluate(Mathf.Abs(_walkLerp));
                }
                else
                {
                    walkSpeed = Owner.WalkAnim_Speed.Evaluate(_walkLerp);
                }
            }

            walkSpeed *= Owner.MoveSpeedMultiplier();

            // Update lerp
			var updateLerp = Mathf.Lerp(currentSpeed,
				                        walkSpeed,
				                        20.0f * _updatePhysicsTime);

            // The lerp factor is 20 times the physics step, so a 0.02 s step covers 40% of the gap
            // (0 toward 1 gives 0.4), and steps of 0.05 s or more jump straight to the target.
            // Within 0.001, the value snaps to the target so it does not keep creeping toward it.
            if (Mathf.Abs(updateLerp - walkSpeed) < 0.001f)
            {
                updateLerp = walkSpeed;
            }

            Owner.AnimationSetWalkSpeed(updateLerp);
            return true;
		}

        /// <summary>
        /// IsWalkIdle always returns true here, so position fixing is never allowed in this state.
        /// </summary>
        public override bool CanFixSynchronizePosition()
        {
            return !IsWalkIdle();
        }
        #endregion
    }
}
