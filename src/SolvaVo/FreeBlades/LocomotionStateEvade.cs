/*
 * Drives a character through one dash. OnEnter copies the owner's evade tuning into fields, so
 * SetTargetPositionAndSpeed can override time, slowdown and speeds for a single dash without
 * changing the owner. Either SetDirectionVector or SetTargetPositionAndSpeed then starts the dash
 * through BeginRun. OnFixedUpdate advances EvadeFixedTimer and sets the horizontal and vertical
 * velocity. OnUpdate leaves when the timer reaches Evade_Time, or earlier when the stick moves
 * inside the allowed window. Attack, guard and hit checks compare the same timer against windows
 * measured back from the end of the dash.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Evade in any direction of the stick: a dash at the evade speed that slows down at its end,
    /// then hands over to fall, walk or idle. In the air it needs IsAirEvadeAvailable.
    /// </summary>
    public class LocomotionStateEvade : GameCharacterLocomotionState
    {
        /// <summary>
        /// RUN lasts for the dash itself. The other values record which end animation was started,
        /// and StartNextLocomotionState uses them to choose the next locomotion state.
        /// </summary>
        public enum State
        {
            RUN,
            ANIMATION_END_FALL,
            ANIMATION_END_WALK,
            ANIMATION_END_IDLE,
        }

        /// <summary>
        /// Decides both the start animation (air or ground evade when airborne) and whether the
        /// fall end uses the air-evade end animation.
        /// </summary>
        public bool IsAirEvadeAvailable { get; set; }

        protected State state;
        protected Vector3 EvadeDirection;
        /// <summary>
        /// Share of the dash across the lane (x), which blends the forward speed toward the depth
        /// speed.
        /// </summary>
        protected float DirectionLerp;
        /// <summary>
        /// Seconds of the dash so far. It advances only in OnFixedUpdate and is capped at
        /// Evade_Time, so every "Evade_Time minus window" comparison ends at exactly Evade_Time.
        /// </summary>
        protected float EvadeFixedTimer;
        /// <summary>
        /// These tuning fields are copied from Owner in OnEnter; SetTargetPositionAndSpeed
        /// overwrites the time, the slowdown and both speeds.
        /// </summary>
        protected float Evade_Time;
        protected float Evade_Slowdown;
        protected float Evade_Speed_Forward;
        protected float Evade_Speed_Depth;
        protected float Evade_Up_Slowdown;
        protected float Evade_LandHeight;
        protected float Evade_Allowcut_Attack;
        protected float Evade_AllowHit;
        protected float Evade_Allowcut_Guard;
        protected float Evade_StartEnablingCollider;
        protected Vector3 previousMovementSpeed;
        protected float previousEvadeSpeed;

        /// <summary>
        /// -1 marks the mask as not yet built; it is built on the first read and reused after that.
        /// </summary>
        private static int layerCharacterAndGroundCollision_ = -1;
        public static int LayerCharacterAndGroundCollision
        {
            get
            {
                if (layerCharacterAndGroundCollision_ < 0)
                {
                    layerCharacterAndGroundCollision_ = LayerMask.GetMask("CharacterCollision", "Ground");
                }
                return layerCharacterAndGroundCollision_;
            }
        }

        public LocomotionStateEvade(bool _IsAirEvadeAvailable)
        {
            IsAirEvadeAvailable = _IsAirEvadeAvailable;
        }

        public override bool Evade()
        {
            return true;
        }

        public override bool Air()
        {
            return Owner.GetHeight() > Evade_LandHeight;
        }

        public override bool CanStartEvadeState()
        {
            return false;
        }

        public override bool CanSynchronizePosition()
        {
            return false;
        }

        public override bool CanFixSynchronizePosition()
        {
            return false;
        }

        public void StartState(State _state)
        {
            state = _state;
            switch (state)
            {
                case State.RUN:
                    // 1 when dashing straight ahead, -1 straight back and 0 sideways; the
                    // animation receives this value.
                    float direction = Vector3.Dot(EvadeDirection, Owner.GetForwardVector());
                    if (IsAirEvadeAvailable && Air())
                    {
                        Owner.StartEvadeAirAnimation(Owner.ToEvadeCrossfade, direction);
                    }
                    else
                    {
                        Owner.StartEvadeAnimation(Owner.ToEvadeCrossfade, direction);
                    }
                    break;
                case State.ANIMATION_END_FALL:
                    if (IsAirEvadeAvailable)
                    {
                        Owner.StartEvadeAirEndAnimation(Owner.EvadeToFallCrossfade);
                    }
                    else
                    {
                        Owner.StartFallAnimation(Owner.EvadeToFallCrossfade);
                    }
                    break;
                case State.ANIMATION_END_WALK:
                    Owner.StartWalkAnimation(Owner.EvadeToWalkCrossfade);
                    break;
                case State.ANIMATION_END_IDLE:
                    // Movement is reset before the end-to-idle animation starts; the walk and fall
                    // endings keep it.
                    Owner.ResetMove();
                    Owner.StartEvadeEndAnimation(Owner.EvadeToEvadeEndCrossfade);
                    break;
            }
        }

        public override void OnEnter()
        {
            EvadeFixedTimer = 0f;
            Evade_Time = Owner.Evade_Time;
            Evade_Slowdown = Owner.Evade_Slowdown;
            Evade_Speed_Forward = Owner.Evade_Speed_Forward;
            Evade_Speed_Depth = Owner.Evade_Speed_Depth;
            Evade_Up_Slowdown = Owner.Evade_Up_Slowdown;
            Evade_LandHeight = Owner.Evade_LandHeight;
            Evade_Allowcut_Attack = Owner.Evade_Allowcut_Attack;
            Evade_AllowHit = Owner.Evade_AllowHit;
            Evade_Allowcut_Guard = Owner.Evade_Allowcut_Guard;
            Evade_StartEnablingCollider = Owner.Evade_StartEnablingCollider;
            Owner.StartHitEmptyAnimation(0f, 0f);
        }

        public override void OnExit()
        {
            Owner.BuffEvadeStop();
            Owner.SetRigidBodyMaxVelocityXZ();
            // Leaving the state always stops the evade buff, restores the XZ velocity limit and
            // starts the evade cooldown stagger.
            Owner.SetStaggerEvade(Owner.Evade_Cooldown);
        }

        /// <summary>
        /// The dash follows the stick; its sideways share sets the blend of the two speeds.
        /// </summary>
        public override void SetDirectionVector(Vector3 _gameMoveVector)
        {
            _gameMoveVector.y = 0f;
            // With no stick input the dash goes the way the character faces. With stick (0.6, 0,
            // 0.8), DirectionLerp is 0.6; with forward speed 10 and depth speed 6 the speed is 10
            // + (6 - 10) * 0.6 = 7.6.
            EvadeDirection = _gameMoveVector.sqrMagnitude > 0f ? _gameMoveVector.normalized : Owner.GetForwardVector();
            DirectionLerp = Mathf.Abs(EvadeDirection.x);
            BeginRun(Mathf.Lerp(Evade_Speed_Forward, Evade_Speed_Depth, DirectionLerp));
        }

        /// <summary>
        /// A dash toward a point at a given speed: its time is the distance over the speed.
        /// </summary>
        public override void SetTargetPositionAndSpeed(Vector3 targetPosition, float speed)
        {
            Vector3 diff = targetPosition - Owner.GetPosition();
            diff.y = 0f;
            // With a target 6 units away at speed 12, Evade_Time is 0.5 and Evade_Slowdown is
            // min(0.05, 0.5) = 0.05. A speed of 0 or less gives a time of 0, so the next OnUpdate
            // ends the dash.
            Evade_Time = speed > 0f ? diff.magnitude / speed : 0f;
            Evade_Slowdown = Mathf.Min(0.05f, Evade_Time);
            Evade_Speed_Forward = speed;
            Evade_Speed_Depth = speed;
            EvadeDirection = diff.sqrMagnitude > 0f ? diff.normalized : Owner.GetForwardVector();
            DirectionLerp = Mathf.Abs(EvadeDirection.x);
            BeginRun(speed);
        }

        private void BeginRun(float speed)
        {
            // EvadeDirection must be set before this runs, because StartState(RUN) reads it. The
            // hidden collider comes back through SetCharacterColliderSize near the end and
            // ResetCharacterCollider when leaving.
            Owner.ResetActiveGameMove();
            Owner.ResetJumpForce();
            StartState(State.RUN);
            Owner.ResetRigidBodyVelocity();
            Owner.HideCharacterCollider();
            previousMovementSpeed = Vector3.zero;
            previousEvadeSpeed = speed;
            Owner.BuffEvadeStart();
        }

        public override void OnUpdate(float time)
        {
            UpdateStandardParameters(time);
            Owner.UpdateOnlyGameRotation(time);
            // The dash has run its full time, so it ends whatever the stick does.
            if (EvadeFixedTimer >= Evade_Time)
            {
                StartNextLocomotionState();
                return;
            }
            // With Evade_Time 0.4 and Evade_Allowcut_Move 0.1, a stick above the deadzone ends the
            // dash from 0.3 s on. The state is set to a walk or fall end first, so
            // StartNextLocomotionState does not choose idle.
            if (Owner.MoveValue >= Owner.Evade_StickDeadzone && EvadeFixedTimer >= Evade_Time - (Air() ? Owner.Evade_Allowcut_Move_Air : Owner.Evade_Allowcut_Move))
            {
                if (state == State.RUN)
                {
                    StartState(Air() ? State.ANIMATION_END_FALL : State.ANIMATION_END_WALK);
                }
                StartNextLocomotionState();
            }
        }

        public override void OnFixedUpdate(float time)
        {
            FixedUpdateStandardParameters(time);
            Owner.FixedUpdateOnlyGameRotation(time);
            EvadeFixedTimer = Mathf.Min(EvadeFixedTimer + time, Evade_Time);

            // The collider grows back over the last Evade_StartEnablingCollider seconds.
            if (Evade_StartEnablingCollider > 0f && EvadeFixedTimer >= Evade_Time - Evade_StartEnablingCollider)
            {
                // With Evade_Time 0.5 and Evade_StartEnablingCollider 0.2, growth starts at 0.3 s.
                // At 0.4 s the size is (0.4 - 0.3) / 0.2 = 0.5, and at 0.5 s it reaches 1.
                Owner.SetCharacterColliderSize((EvadeFixedTimer - (Evade_Time - Evade_StartEnablingCollider)) / Evade_StartEnablingCollider);
            }

            Vector3 moveDirection = EvadeDirection;
            if (!Air())
            {
                Owner.RefreshSlopeStatus(EvadeDirection);
                if (Owner.IsOnSlope())
                {
                    // On a slope the dash keeps its timing and vertical velocity but moves nowhere
                    // horizontally.
                    moveDirection = Vector3.zero;
                }
            }

            float speed = Mathf.Lerp(Evade_Speed_Forward, Evade_Speed_Depth, DirectionLerp);
            if (Evade_Slowdown > 0f && EvadeFixedTimer >= Evade_Time - Evade_Slowdown)
            {
                // Speed falls linearly to 0 at Evade_Time. With a slowdown of 0.05, Evade_Time 0.5
                // and speed 12, at 0.475 s the speed is 6.
                speed = Mathf.Lerp(speed, 0f, (EvadeFixedTimer - (Evade_Time - Evade_Slowdown)) / Evade_Slowdown);
            }
            previousEvadeSpeed = speed;
            previousMovementSpeed = moveDirection * speed;
            Owner.SetRigidBodyVelocityXZ(previousMovementSpeed);
            // Speed reaches 0 only at the end of the slowdown or with a zero speed, and then
            // movement is reset.
            if (previousEvadeSpeed <= 0f)
            {
                Owner.ResetMove();
            }

            // Up speed stays fixed until the last Evade_Up_Slowdown seconds, then blends linearly
            // into the body's current velocity.
            float up = Air() ? Owner.Evade_Up_Air : Owner.Evade_Up_Ground;
            if (Evade_Up_Slowdown > 0f && EvadeFixedTimer >= Evade_Time - Evade_Up_Slowdown)
            {
                Vector3 velocity = Owner.GetRigidBodyVelocity();
                Owner.SetRigidBodyVelocityY(Vector3.Lerp(Vector3.up * up, velocity, (EvadeFixedTimer - (Evade_Time - Evade_Up_Slowdown)) / Evade_Up_Slowdown));
            }
            else
            {
                Owner.SetRigidBodyVelocityY(Vector3.up * up);
            }
        }

        protected void StartNextLocomotionState()
        {
            Owner.ResetJumpForce();
            Owner.ResetCharacterCollider();
            // A dash that ends while still in RUN chooses a fall end in the air and an idle end on
            // the ground.
            if (state == State.RUN)
            {
                StartState(Air() ? State.ANIMATION_END_FALL : State.ANIMATION_END_IDLE);
            }
            switch (state)
            {
                case State.ANIMATION_END_FALL:
                    // If the fall state does not start, walk is started instead, with -10 in place
                    // of 10.
                    if (!Owner.StartLocomotionStateFall(10))
                    {
                        Owner.StartLocomotionStateWalk(-10);
                    }
                    break;
                case State.ANIMATION_END_WALK:
                    Owner.StartLocomotionStateWalk(10);
                    break;
                default:
                    Owner.StartLocomotionStateWalk(0);
                    break;
            }
        }

        /// <summary>
        /// Hits are refused for the first Evade_AllowHit seconds.
        /// </summary>
        public override bool CanStartHit(WeaponHitbox LastDamageHitbox)
        {
            return EvadeFixedTimer >= Evade_AllowHit && base.CanStartHit(LastDamageHitbox);
        }

        public override bool CanBeginBuferedAttack(int _attackId, float _attackAngle, bool IgnoreStaggers = false)
        {
            // Attacks are allowed only in the last Evade_Allowcut_Attack seconds, unless
            // IgnoreStaggers is set.
            return IgnoreStaggers || EvadeFixedTimer >= Evade_Time - Evade_Allowcut_Attack;
        }

        public override bool GuardHold(bool on)
        {
            // Guard ends the dash only when pressed, with no stagger move, inside the last
            // Evade_Allowcut_Guard seconds; true reports that the state was left.
            if (!on || Owner.IsStaggerMove() || EvadeFixedTimer < Evade_Time - Evade_Allowcut_Guard)
            {
                return false;
            }
            StartNextLocomotionState();
            return true;
        }
    }
}
