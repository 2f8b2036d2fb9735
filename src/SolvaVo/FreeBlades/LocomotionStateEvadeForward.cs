/*
 * Runs a character's forward-or-back evade as a locomotion state driven by one timer,
 * EvadeFixedTimer. OnEnter copies the tuning values from Owner. SetDirectionVector or
 * SetTargetPositionAndSpeed then chooses an axis direction along z, plays the RUN clip, zeroes
 * velocity, hides the character collider and starts the evade buff. Each OnFixedUpdate advances
 * the timer, cuts the evade short when other characters block the path, regrows the collider near
 * the end, and sets XZ speed with an end slowdown plus an upward velocity. OnUpdate leaves the
 * state when the timer reaches Evade_Time or movement input breaks it, and the guard, attack and
 * hit windows are measured against the same timer.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// 迴避狀態 - 前後
    /// </summary>
    public class LocomotionStateEvadeForward : GameCharacterLocomotionState
    {
        /// <summary>
        /// 迴避方向
        /// </summary>
        public enum EvadeType
        {
            /// <summary>
            /// 前
            /// </summary>
            FORWARD = 0,

            /// <summary>
            /// 後
            /// </summary>
            BACK = 1,
        }

        /// <summary>
        /// 迴避狀態
        /// </summary>
        public enum State
        {
            /// <summary>
            /// 迴避移動
            /// </summary>
            RUN,

            /// <summary>
            /// 迴避移動結束 - 掉落
            /// </summary>
            ANIMATION_END_FALL,

            /// <summary>
            /// 迴避移動結束 - 走路
            /// </summary>
            ANIMATION_END_WALK,

            /// <summary>
            /// 迴避移動結束 - 待機
            /// </summary>
            ANIMATION_END_IDLE,
        }

        /// <summary>
        /// 迴避方向向量
        /// </summary>
        protected Vector3 EvadeDirection;

        /// <summary>
        /// 迴避計時器
        /// </summary>
        protected float EvadeFixedTimer;

        /// <summary>
        /// 目前的狀態
        /// </summary>
        protected State state;

        /// <summary>
        /// 迴避方向差值(目前不甚清楚~ XD)
        /// </summary>
        protected float DirectionLerp;

        /// <summary>
        /// 目前的迴避方向類型
        /// </summary>
        EvadeType evadeType;

        /// <summary>
        /// 迴避持續時間
        /// </summary>
        protected float Evade_Time;

        /// <summary>
        /// 結束時控制速度的時間
        /// </summary>
        protected float Evade_Slowdown;

        /// <summary>
        /// 前方迴避速度
        /// </summary>
        protected float Evade_Speed_Forward;

        /// <summary>
        /// 後方迴避速度
        /// </summary>
        protected float Evade_Speed_Depth;

        /// <summary>
        /// 迴避結束時上升速度的時間
        /// </summary>
        protected float Evade_Up_Slowdown;

        /// <summary>
        /// 地面斷層高度?
        /// </summary>
        protected float Evade_LandHeight;

        /// <summary>
        /// 可被攻擊取消時間
        /// </summary>
        protected float Evade_Allowcut_Attack;

        /// <summary>
        /// 允許受擊
        /// </summary>
        protected float Evade_AllowHit;

        /// <summary>
        /// 可被格擋取消時間
        /// </summary>
        protected float Evade_Allowcut_Guard;

        /// <summary>
        /// 啟用角色碰撞距離
        /// </summary>
        protected float Evade_StartEnablingCollider;

        /// <summary>
        /// 上一次的角色移動速度
        /// </summary>
        private Vector3 previousMovementSpeed;

        /// <summary>
        /// 上一次迴避速度
        /// </summary>
        private float previousEvadeSpeed;

        /// <summary>
        /// 檢查是否可以迴避
        /// </summary>
        /// <returns></returns>
        public override bool Evade() =>  true;

        /// <summary>
        /// 開始處理狀態
        /// </summary>
        /// <param name="_state"></param>
        public void StartState(State _state)
        {
            // The chosen ending is stored before its animation starts, because
            // StartNextLocomotionState and the Stop methods later read state to decide which
            // locomotion state follows.
            state = _state;

            switch (state)
            {
                case State.RUN:
                    // evadeType must already be set by SetDirectionVector or
                    // SetTargetPositionAndSpeed, since it picks the forward clip or the back clip
                    // here.
                    if (evadeType == EvadeType.FORWARD)
                    {
                        Owner.StartEvadeForwardAnimation(Owner.ToEvadeCrossfade, 0);
                    }
                    else
                    {
                        Owner.StartEvadeBackAnimation(Owner.ToEvadeCrossfade, 0);
                    }

                    break;
                case State.ANIMATION_END_FALL:
                    Owner.StartFallAnimation(Owner.EvadeToFallCrossfade, 0);

                    break;
                case State.ANIMATION_END_WALK:
                    Owner.StartWalkAnimation(Owner.EvadeToWalkCrossfade, 0);

                    break;
                // The idle ending clears movement input first and then plays the walk animation
                // using the idle crossfade time.
                case State.ANIMATION_END_IDLE:
                    Owner.ResetMove();
                    Owner.StartWalkAnimation(Owner.EvadeToIdleCrossfade, 0);

                    break;
            }
        }

        /// <summary>
        /// 檢查能否開始背後迴避狀態
        /// </summary>
        /// <returns></returns>
        public override bool CanStartEvadeState() => false;

        /// <summary>
        /// 根據移動向量來設置面向與迴避方向
        /// </summary>
        /// <param name="_gameMoveVector"></param>
        public override void SetDirectionVector(Vector3 _gameMoveVector)
        {
            // Facing left mirrors the mapping. For example, facing left with z = -0.3 gives
            // FORWARD moving along Vector3.back, while facing right with the same z gives BACK. A
            // z of exactly 0 takes the else branch in both cases.
            if (Owner.IsFacingLeft() == true)
            {
                //在順向方向時~背向會變成正向~亦然
                if (_gameMoveVector.z < 0)
                {
                    evadeType = EvadeType.FORWARD;
                    EvadeDirection = Vector3.back;
                }
                else
                {
                    evadeType = EvadeType.BACK;
                    EvadeDirection = Vector3.forward;
                }
            }
            else
            {
                if (_gameMoveVector.z < 0)
                {
                    evadeType = EvadeType.BACK;
                    EvadeDirection = Vector3.back;
                }
                else
                {
                    evadeType = EvadeType.FORWARD;
                    EvadeDirection = Vector3.forward;
                }
            }
            // Clearing the active move and the jump force keeps earlier input or a jump from
            // adding to the evade.
            Owner.ResetActiveGameMove();
            Owner.ResetJumpForce();
            // With DirectionLerp at 0, Mathf.Lerp yields Evade_Speed_Forward for both evade types.
            // For example, Forward 10 and Depth 6 give 10.
            DirectionLerp = 0;
            StartState(State.RUN);

            // Velocity is zeroed and the collider hidden so the dash starts cleanly and can pass
            // characters. OnFixedUpdate regrows the collider near the end, and
            // StartNextLocomotionState restores it.
            Owner.ResetRigidBodyVelocity();
            Owner.HideCharacterCollider();

            previousMovementSpeed = Vector3.zero;
            // Seeds previousEvadeSpeed with the full speed, which OnFixedUpdate recomputes on
            // every step.
            previousEvadeSpeed = Mathf.Lerp(Evade_Speed_Forward, Evade_Speed_Depth, DirectionLerp);

            // Paired with BuffEvadeStop, which StopEvadeState calls through OnExit.
            Owner.BuffEvadeStart();
        }

        /// <summary>
        /// Every exit path runs StopEvadeState, so the buff stop and the cooldown are applied
        /// however the evade ends.
        /// </summary>
        public override void OnExit() => StopEvadeState();

        public override void SetTargetPositionAndSpeed(Vector3 targetPosition, float speed)
        {
            // The height difference is dropped so that only the horizontal offset to the target
            // counts.
            Vector3 diff = targetPosition - Owner.GetPosition();
            diff.y = 0;

            {
                // The normalized offset is overwritten below, so only the sign of diff.z decides
                // the direction, mapped through the facing exactly as in SetDirectionVector.
                EvadeDirection = diff.normalized;
            }

            if (Owner.IsFacingLeft() == true)
            {
                //在順向方向時~背向會變成正向~亦然
                if (diff.z < 0)
                {
                    evadeType = EvadeType.FORWARD;
                    EvadeDirection = Vector3.back;
                }
                else
                {
                    evadeType = EvadeType.BACK;
                    EvadeDirection = Vector3.forward;
                }
            }
            else
            {
                if (diff.z < 0)
                {
                    evadeType = EvadeType.BACK;
                    EvadeDirection = Vector3.back;
                }
                else
                {
                    evadeType = EvadeType.FORWARD;
                    EvadeDirection = Vector3.forward;
                }
            }
            Owner.ResetActiveGameMove();
            Owner.ResetJumpForce();
            DirectionLerp = 0;
            StartState(State.RUN);

            Owner.ResetRigidBodyVelocity();
            Owner.HideCharacterCollider();

            previousMovementSpeed = Vector3.zero;
            previousEvadeSpeed = Mathf.Lerp(Evade_Speed_Forward, Evade_Speed_Depth, DirectionLerp);

            Owner.BuffEvadeStart();
        }

        public override void OnEnter()
        {
            // -1 makes the next overlap resolution in OnFixedUpdate search checkAngles afresh
            // instead of reusing the index from an earlier evade.
            fixDirection = -1;

            EvadeFixedTimer = 0;

            // Defaults are copied first so that SetEvadeCustomParameters overrides in subclasses
            // replace them.
            SetEvadeParameters();
            SetEvadeCustomParameters();

            Owner.StartHitEmptyAnimation(0, 0);
        }

        /// <summary>
        /// 設置迴避參數
        /// </summary>
        protected virtual void SetEvadeParameters()
        {
            // Per-evade copies let a subclass or a target-based evade change these values without
            // changing the values on Owner.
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
        }

        /// <summary>
        /// 設置迴避中的自訂參數
        /// </summary>
        protected virtual void SetEvadeCustomParameters()
        {
        }
        /// <summary>
        /// Rotation is updated each frame, then UpdateMovement checks for the timer end or a
        /// movement break.
        /// </summary>
        public override void OnUpdate(float time)
        {
            float MoveValue = Owner.MoveValue;

            UpdateStandardParameters(time);

            Owner.UpdateOnlyGameRotation(time);
            UpdateMovement(time, MoveValue);
        }
        /// <summary>
        /// The static field caches the mask across all instances, and -1 marks it as not yet looked
        /// up. The property, not the field, must be read.
        /// </summary>
        private static int LayerGroundCollision
        {
            get
            {
                if (layerGroundCollision_ < 0)
                    layerGroundCollision_ = LayerMask.GetMask("Ground");

                return layerGroundCollision_;
            }
        }
        private static int LayerCharacterCollision
        {
            get
            {
                if (layerCharacterCollision_ < 0)
                    layerCharacterCollision_ = LayerMask.GetMask("CharacterCollision");

                return layerCharacterCollision_;
            }
        }
        private static int LayerCharacterAndGroundCollision
        {
            get
            {
                if (layerCharacterAndGroundCollision_ < 0)
                    layerCharacterAndGroundCollision_ = LayerMask.GetMask("CharacterCollision", "Ground");

                return layerCharacterAndGroundCollision_;
            }
        }
        private static int layerGroundCollision_ = -1;
        private static int layerCharacterCollision_ = -1;
        private static int layerCharacterAndGroundCollision_ = -1;
        /// <summary>
        /// Index into LocomotionStateKnockdownGetUp.checkAngles, saved once an escape angle is
        /// found. It stays -1 until then and is reset in OnEnter.
        /// </summary>
        private int fixDirection = -1;
        public override void OnFixedUpdate(float time)
        {
            // The step time accumulates here. It is clamped below, and it may jump to Evade_Time
            // when the path is blocked.
            EvadeFixedTimer += time;

            FixedUpdateStandardParameters(time);
            Owner.FixedUpdateOnlyGameRotation(time);

            // The clamp keeps every later window fraction at or below 1, and it leaves the timer
            // equal to Evade_Time so UpdateMovement ends the state.
            if (EvadeFixedTimer > Evade_Time)
                EvadeFixedTimer = Evade_Time;

            // Ground collision check
            {
                // Check if velocity lead character to hit wall
                float capsuleRadius = Owner.CharacterColliderRadius;
                Vector3 capsuleCenter = Owner.CharacterColliderCenter;
                float capsuleHeight = Owner.CharacterColliderHeight;
                int layer = LayerGroundCollision;
                int layer_alt = LayerCharacterCollision;
                int layer_both = LayerCharacterAndGroundCollision;

                bool StopDashMove = false;
                Vector3 capsuleTop, capsuleDown;
                CapsuleCollider capsule = Owner.CharacterCapsuleCollider;
                int colliderDirection = capsule.direction;
                // Half the distance between the capsule's two sphere centres, capped by center.y.
                // For example, center.y 1, height 2 and radius 0.5 give min(1, 1) - 0.5 = 0.5.
                // With center.y 0.3 the value falls below 0 and is clamped, so both points sit at
                // the centre.
                float radiusDifference = Mathf.Max(0, Mathf.Min(capsuleCenter.y, capsuleHeight * 0.5f) - capsuleRadius);
                capsuleTop = capsuleCenter;
                capsuleDown = capsuleCenter;
                // CapsuleCollider.direction is 0 for the X axis and 1 for the Y axis; the else
                // branch handles Z.
                if (colliderDirection == 0)
                {
                    capsuleTop.x -= radiusDifference;
                    capsuleDown.x += radiusDifference;
                }
                else if (colliderDirection == 1)
                {
                    capsuleTop.y -= radiusDifference;
                    capsuleDown.y += radiusDifference;
                }
                else
                {
                    capsuleTop.z -= radiusDifference;
                    capsuleDown.z += radiusDifference;
                }
                Transform capsule_transform = capsule.transform;
                // Both points are computed in collider-local space and must be converted to world
                // space for the overlap checks.
                capsuleTop = capsule_transform.TransformPoint(capsuleTop);
                capsuleDown = capsule_transform.TransformPoint(capsuleDown);
                // Check the remaining evade path against other characters
                float collisionDistance = 0;
                // The first probe goes a quarter radius ahead, and later probes go in half-radius
                // steps. For example, a radius of 0.4 gives a first probe of 0.1 and then steps of
                // 0.2.
                float collisionPrecise = capsuleRadius * 0.25f;
                // Bounds the forward search to how far the evade would still travel at its current
                // speed profile.
                float remainingDistance = GetRemainingDistance();
                var maxMove = EvadeDirection * collisionPrecise;

                // A character just ahead marks the dash to stop. The loop then steps along the
                // remaining path: ground hit at 95% radius keeps the stop, and the first step
                // clear of characters cancels it. If the remaining distance runs out first, the
                // stop stands.
                if (GameManager.CheckCapsuleColliderWithDynamicObjects(capsule, capsuleTop, capsuleDown, capsuleRadius, maxMove, layer_alt))
                {
                    collisionDistance += collisionPrecise;
                    collisionPrecise = capsuleRadius * 0.5f;
                    StopDashMove = true;

                    while (collisionDistance <= remainingDistance)
                    {
                        collisionDistance += collisionPrecise;
                        maxMove += EvadeDirection * collisionPrecise;

                        if (GameManager.CheckCapsuleColliderWithDynamicObjects(capsule, capsuleTop, capsuleDown, capsuleRadius * 0.95f, maxMove, layer))
                        {
                            break;
                        }
                        else if (!GameManager.CheckCapsuleColliderWithDynamicObjects(capsule, capsuleTop, capsuleDown, capsuleRadius, maxMove, layer_alt))
                        {
                            StopDashMove = false;
                            break;
                        }
                    }
                }

                // Jumping the timer to Evade_Time drives the slowdown fraction to 1 this step,
                // giving zero speed when Evade_Slowdown is positive, and UpdateMovement then ends
                // the state.
                if (StopDashMove)
                {
                    EvadeFixedTimer = Evade_Time;
                }
            }

            //enable the character collider sphere as needed
            Vector3 moveDirection = EvadeDirection;
            // The collider grows during the last Evade_StartEnablingCollider seconds. For example,
            // Evade_Time 0.5 and a value of 0.2 give size (0.4 - 0.3) / 0.2 = 0.5 at 0.4 s. The >
            // 0 test avoids dividing by zero.
            if (EvadeFixedTimer >= Evade_Time - Evade_StartEnablingCollider && Evade_StartEnablingCollider > 0)
            {
                //lerp the size of the collider from 0 to 1 (hidden to full)
                Owner.SetCharacterColliderSize(Mathf.Lerp(0, 1, (EvadeFixedTimer - (Evade_Time - Evade_StartEnablingCollider)) / Evade_StartEnablingCollider));

                Vector3 dynamicCheckDirection = Vector3.zero;
                // Check if character overlaps other characters
                float capsuleRadius = Owner.CharacterColliderRadius;
                Vector3 capsuleCenter = Owner.CharacterColliderCenter;
                float capsuleHeight = Owner.CharacterColliderHeight;
                int layer_ground = LayerGroundCollision;
                int layer = LayerCharacterCollision;

                Vector3 capsuleTop, capsuleDown;
                CapsuleCollider capsule = Owner.CharacterCapsuleCollider;
                int colliderDirection = capsule.direction;
                // Unlike the path check above, this check does not cap the radius difference by
                // center.y.
                float radiusDifference = Mathf.Max(0, capsuleHeight * 0.5f - capsuleRadius);
                capsuleTop = capsuleCenter;
                capsuleDown = capsuleCenter;
                if (colliderDirection == 0)
                {
                    capsuleTop.x -= radiusDifference;
                    capsuleDown.x += radiusDifference;
                }
                else if (colliderDirection == 1)
                {
                    capsuleTop.y -= radiusDifference;
                    capsuleDown.y += radiusDifference;
                }
                else
                {
                    capsuleTop.z -= radiusDifference;
                    capsuleDown.z += radiusDifference;
                }
                Transform capsule_transform = capsule.transform;
                capsuleTop = capsule_transform.TransformPoint(capsuleTop);
                capsuleDown = capsule_transform.TransformPoint(capsuleDown);

                //calculate new direction
                float facingDirection = Owner.IsFacingLeft() ? Mathf.PI : 0;

                // Candidate escape directions are probed half a radius out.
                float colliderRaidus = capsuleRadius * 0.5f;
                // A zero offset tests whether the capsule already overlaps a character where it
                // stands.
                if (GameManager.CheckCapsuleColliderWithDynamicObjects(capsule, capsuleTop, capsuleDown, capsuleRadius, dynamicCheckDirection, layer))
                {
                    // The loop has no break, so the last free angle in checkAngles order becomes
                    // the move direction. Cos feeds z and Sin feeds x, so angle 0 points along +z.
                    if (fixDirection < 0)
                    {
                        int checkAnglesLength = LocomotionStateKnockdownGetUp.checkAngles.Length;
                        for (int colliderCheckerIndex = 0; colliderCheckerIndex < checkAnglesLength; colliderCheckerIndex++)
                        {
                            float radians = LocomotionStateKnockdownGetUp.checkAngles[colliderCheckerIndex] + facingDirection;
                            dynamicCheckDirection.z = Mathf.Cos(radians);
                            dynamicCheckDirection.x = Mathf.Sin(radians);

                            if (!GameManager.CheckCapsuleColliderWithDynamicObjects(capsule, capsuleTop, capsuleDown, capsuleRadius, dynamicCheckDirection * colliderRaidus, layer))
                            {
                                moveDirection = dynamicCheckDirection;
                                fixDirection = colliderCheckerIndex;
                            }
                        }
                    }
                    else
                    {
                        // Later steps reuse the saved angle without probing again until OnEnter
                        // resets fixDirection.
                        float radians = LocomotionStateKnockdownGetUp.checkAngles[fixDirection] + facingDirection;
                        dynamicCheckDirection.z = Mathf.Cos(radians);
                        dynamicCheckDirection.x = Mathf.Sin(radians);
                        moveDirection = dynamicCheckDirection;
                    }
                }
            }

            //stop the horizontal movement on slopes while on the ground
            if (Air() == false)
            {
                // The slope test uses the pure axis matching the sign of the evade's z, whatever
                // the evade's exact direction.
                Vector3 _evadeDirection = EvadeDirection;
                if (_evadeDirection.z > 0)
                {
                    _evadeDirection = Vector3.forward;
                }
                else
                {
                    _evadeDirection = Vector3.back;
                }
                Owner.RefreshSlopeStatus(_evadeDirection);
                // On a grounded slope horizontal speed is zeroed, while the vertical Evade_Up
                // below still applies.
                if (Owner.IsOnSlope() == true)
                {
                    moveDirection = Vector3.zero;
                }
            }

            //calculate how fast the character should move
            if (EvadeFixedTimer >= Evade_Time - Evade_Slowdown)
            {
                //slow the character down toward the end of the time
                previousEvadeSpeed = Mathf.Lerp(Mathf.Lerp(Evade_Speed_Forward, Evade_Speed_Depth, DirectionLerp), 0, (EvadeFixedTimer - (Evade_Time - Evade_Slowdown)) / Evade_Slowdown);
                // Speed falls from full to 0 over the last Evade_Slowdown seconds. For example,
                // speed 10, Evade_Time 0.5, slowdown 0.1 and timer 0.45 give a fraction of 0.5, so
                // the speed is 5.
                previousMovementSpeed = moveDirection * previousEvadeSpeed;
            }
            else
            {
                // Before the slowdown window the speed stays at the full lerped value.
                previousEvadeSpeed = Mathf.Lerp(Evade_Speed_Forward, Evade_Speed_Depth, DirectionLerp);
                previousMovementSpeed = moveDirection * previousEvadeSpeed;
            }

            //set the character's velocity for the evade state
            Owner.SetRigidBodyVelocityXZ(previousMovementSpeed);

            //stop applying input speed when finished evading
            if (previousEvadeSpeed <= 0)
            {
                // Once the speed reaches zero, stored movement input is cleared so it does not
                // carry into the next state.
                Owner.ResetMove();
            }

            //we need to apply the evade_up
            if (EvadeFixedTimer >= Evade_Time - Evade_Up_Slowdown)
            {
                Vector3 rbVelocity = Owner.GetRigidBodyVelocity();
                // Inside the last Evade_Up_Slowdown seconds the vertical value blends from
                // Vector3.up * Evade_Up toward the current rigidbody velocity by the elapsed
                // fraction. Evade_Up is re-read from Air() on each step.
                Owner.SetRigidBodyVelocityY(Vector3.Lerp(Vector3.up * Evade_Up, rbVelocity, (EvadeFixedTimer - (Evade_Time - Evade_Up_Slowdown)) / Evade_Up_Slowdown));
            }
            else
            {
                Owner.SetRigidBodyVelocityY(Vector3.up * Evade_Up);
            }
        }

        /// <summary>
        /// Area under the speed curve from now to the end, with the slowdown part counted as a
        /// triangle. For example, speed 10, Evade_Time 0.5, slowdown 0.1 and timer 0.2 give 0.2*10
        /// + 10*0.5*0.1 = 2.5. At timer 0.45 the speed is 5, giving 0.5*5*0.05 = 0.125.
        /// </summary>
        private float GetRemainingDistance()
        {
            float accumulate = 0;
            float evadeSpeed = Mathf.Lerp(Evade_Speed_Forward, Evade_Speed_Depth, DirectionLerp);

            if (EvadeFixedTimer >= Evade_Time - Evade_Slowdown)
            {
                float remainingEvadeSpeed = Mathf.Lerp(evadeSpeed, 0, (EvadeFixedTimer - (Evade_Time - Evade_Slowdown)) / Evade_Slowdown);
                accumulate += (0.5f * remainingEvadeSpeed) * Mathf.Max(0, Evade_Time - EvadeFixedTimer);
            }
            else
            {
                float remainingTime = (Evade_Time - Evade_Slowdown) - EvadeFixedTimer;
                accumulate += (remainingTime * evadeSpeed) + (evadeSpeed * 0.5f * Evade_Slowdown);
            }

            return accumulate;
        }

        /// <summary>
        /// 迴避狀態移動
        /// </summary>
        /// <param name="time"></param>
        /// <param name="MoveValue"></param>
        protected void UpdateMovement(float time, float MoveValue)
        {
            // When the time is used up, StartNextLocomotionState turns a RUN state into the idle
            // ending.
            if (EvadeFixedTimer >= Evade_Time)
            {
                StartNextLocomotionState(false);
                return;
            }

            //check for breaking the evade by moving
            if (TryBreakEvade(MoveValue))
            {
                StopRunStateWalk();
            }
        }

        /// <summary>
        /// 結束跑步狀態
        /// </summary>
        protected void StopRunState()
        {
            //idle 待機 掉落

            if (state == State.RUN)
            {
                // Applies only while still in RUN, choosing the fall ending in the air and the
                // idle ending on the ground.
                if (Air() == true)
                {
                    StartState(State.ANIMATION_END_FALL);
                }
                else
                {
                    StartState(State.ANIMATION_END_IDLE);
                }
            }
        }

        /// <summary>
        /// 結束跑步狀態 - 走路
        /// </summary>
        protected void StopRunStateWalk()
        {
            // 走路 掉落 待機

            if (state != State.ANIMATION_END_WALK && state != State.ANIMATION_END_FALL && state != State.ANIMATION_END_IDLE)
            {
                // An ending already chosen is kept. Otherwise air leads to fall, a slope to idle
                // and flat ground to walk, and the next state starts either way.
                if (Air() == true)
                {
                    StartState(State.ANIMATION_END_FALL);

                }
                else if (Owner.IsOnSlope() == true)
                {
                    StartState(State.ANIMATION_END_IDLE);
                }
                else
                {
                    StartState(State.ANIMATION_END_WALK);
                }
            }

            StartNextLocomotionState(false);
        }

        /// <summary>
        /// 上升位置
        /// </summary>
        private float Evade_Up
        {
            get
            {
                // Air() compares height with Evade_LandHeight on each read, so this value can
                // switch during one evade.
                if (Air())
                {
                    return Owner.Evade_Up_Air;
                }
                else
                {
                    return Owner.Evade_Up_Ground;
                }
            }
        }

        /// <summary>
        /// 能透過移動取消的時間
        /// </summary>
        private float Evade_Allowcut_Move
        {
            get
            {
                // The move-cancel window length differs between air and ground.
                if (Air())
                    return Owner.Evade_Allowcut_Move_Air;
                else
                    return Owner.Evade_Allowcut_Move;
            }
        }

        /// <summary>
        /// 動作結尾
        /// </summary>
        private float Evade_AnimEnd
        {
            get
            {
                if (Air())
                {
                    return Owner.Evade_AnimEnd_Air;
                }
                else
                {
                    return Owner.Evade_AnimEnd;
                }
            }
        }

        /// <summary>
        /// 迴避狀態結束 成待機
        /// </summary>
        protected void StopRunStateIdle()
        {
            // Like StopRunStateWalk, but the only endings it picks are idle and fall, never walk.
            if (state != State.ANIMATION_END_IDLE && state != State.ANIMATION_END_FALL)
            {
                if (Air())
                {
                    StartState(State.ANIMATION_END_FALL);
                }
                else
                {
                    StartState(State.ANIMATION_END_IDLE);
                }
            }
            StartNextLocomotionState(false);
        }

        /// <summary>
        /// 開始下一個狀態
        /// </summary>
        /// <param name="startWalk"></param>
        protected void StartNextLocomotionState(bool startWalk)
        {
            // Restores the collider that was hidden at the start and shrunk during the evade.
            Owner.ResetJumpForce();
            Owner.ResetCharacterCollider();

            // A state still in RUN becomes the idle ending so that its animation plays before the
            // walk state takes over.
            if (state == State.RUN)
            {
                StartState(State.ANIMATION_END_IDLE);
            }

            if (state == State.ANIMATION_END_FALL)
            {
                // If the fall state does not start, the character drops back to the walk state.
                if (Owner.StartLocomotionStateFall(10) == false)
                    Owner.StartLocomotionStateWalk(-10);
            }
            else if (state == State.ANIMATION_END_WALK)
            {
                Owner.StartLocomotionStateWalk(10);
            }
            else if (state == State.ANIMATION_END_IDLE)
            {
                Owner.StartLocomotionStateWalk(0);
            }
            else
            {
                Owner.StartLocomotionStateWalk(20);
            }
        }

        /// <summary>
        /// 結束迴避狀態
        /// </summary>
        protected void StopEvadeState()
        {
            // Called from OnExit. It stops the evade buff, restores the XZ velocity limit and
            // starts the evade cooldown.
            Owner.BuffEvadeStop();

            Owner.SetRigidBodyMaxVelocityXZ();

            Owner.SetStaggerEvade(Owner.Evade_Cooldown);
        }

        /// <summary>
        /// 嘗試被攻擊動作打斷迴避
        /// </summary>
        /// <returns></returns>
        protected bool TryBreakEvade_Attack()
        {
            // Attacks may cancel only during the last Evade_Allowcut_Attack seconds. For example,
            // time 0.5 and cut 0.2 allow it from 0.3 on.
            if (EvadeFixedTimer >= Evade_Time - Evade_Allowcut_Attack)
                return true;

            return false;
        }

        /// <summary>
        /// 嘗試打斷迴避
        /// </summary>
        /// <param name="MoveValue"></param>
        /// <returns></returns>
        public bool TryBreakEvade(float MoveValue)
        {
            // Input below the stick dead zone never breaks the evade, whatever the timer.
            if (MoveValue < Owner.Evade_StickDeadzone)
                return false;

            if (EvadeFixedTimer >= Evade_Time - Evade_Allowcut_Move)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 檢查是否可開始受擊
        /// </summary>
        /// <param name="LastDamageHitbox"></param>
        /// <returns></returns>
        public override bool CanStartHit(WeaponHitbox LastDamageHitbox)
        {
            // Hits are refused during the first Evade_AllowHit seconds, and the base class decides
            // after that.
            if (EvadeFixedTimer < Evade_AllowHit)
                return false;

            return base.CanStartHit(LastDamageHitbox);
        }

        /// <summary>
		/// Before trying to perform attack, checks if state allows to begin attack pipeline based on given variables.
		/// Breaks evade state if time allows.
		/// </summary>
		/// <param name="_attackId"></param>
		/// <param name="_attackAngle"></param>
		/// <param name="IgnoreStaggers"></param>
		/// <returns></returns>
		public override bool CanBeginBuferedAttack(int _attackId, float _attackAngle, bool IgnoreStaggers = false)
        {
            // With IgnoreStaggers set the attack may always begin. Otherwise it must fall in the
            // attack-cancel window.
            bool canBreak = TryBreakEvade_Attack();
            if (IgnoreStaggers == true)
            {
                TryBreakEvade_Attack();
            }
            else if (canBreak == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 迴避格擋
        /// </summary>
        /// <param name="on"></param>
        /// <returns></returns>
        public override bool GuardHold(bool on)
        {
            if (on == false) return false;

            if (Owner.IsStaggerMove()) return false;

            // Inside the guard window the evade ends right away through StopRunStateIdle.
            if (EvadeFixedTimer >= Evade_Time - Evade_Allowcut_Guard)
            {
                StopRunStateIdle();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 目前是否為空中狀態
        /// </summary>
        /// <returns></returns>
        public override bool Air() =>  Owner.GetHeight() > Evade_LandHeight;

        /// <summary>
        /// 目前是否可同步，避免同步位置?
        /// </summary>
        /// <returns></returns>
        public override bool CanSynchronizePosition() => false;

        /// <summary>
        /// Both synchronize queries return false during the evade.
        /// </summary>
        public override bool CanFixSynchronizePosition() => false;
    }
}
