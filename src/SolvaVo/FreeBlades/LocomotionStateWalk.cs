/*
 * Runs a character's ground locomotion as a main state machine (idle, walking, running, running
 * stop), with three smaller machines layered on top: guard, idle turn and idle wait. Each frame
 * OnUpdate advances guard, movement input, idle wait and idle turn, then the main state, then
 * movement. OnFixedUpdate drives the physics step. guardValue blends walk and guard speeds and
 * drives the guard animation. SetCustomParameters takes a start-type code and picks the entry
 * sub-state. Everything is applied through Owner. RUNNING_STOP, FORCED_IDLE and slopes switch
 * movement to rotation-only.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class LocomotionStateWalk : GameCharacterLocomotionState
    {
        /// <summary>
        /// Main sub-state. OnUpdate acts on IDLE, WALKING, RUNNING and RUNNING_STOP. The movement
        /// code handles FORCED_IDLE the same way as RUNNING_STOP.
        /// </summary>
        public enum State
        {
            FORCED_IDLE,
            IDLE,
            START_IDLE_WAIT,
            IDLE_WAIT,
            STOP_IDLE_WAIT,
            WALKING,
            RUNNING,
            RUNNING_STOP,
        }

        /// <summary>
        /// GUARD_START is transient: StartGuardState moves straight on to GUARD in the same call.
        /// GUARD_STOP fades guardValue toward 0 and then drops to IDLE.
        /// </summary>
        public enum GuardState { IDLE, GUARD_START, GUARD, GUARD_STOP };
        /// <summary>
        /// START fades the animator idle-type float from 0 to 1 over idleValue. START_IDLE plays a
        /// start animation and then switches to RUN. STOP fades the float from 1 back to 0.
        /// </summary>
        public enum IdleWaitState { DISABLED, START_IDLE, START, RUN, STOP };
        /// <summary>
        /// START fades the turn layer weight up to 1, RUN holds it until the turn ends, and STOP
        /// fades it back to 0.
        /// </summary>
        public enum IdleTurnState { DISABLED, START, RUN, STOP };

        protected GuardState guardState;
        /// <summary>
        /// Blend from 0 (walk) to 1 (guard). Used as the Lerp factor for speed limits and sent to
        /// the guard animation parameter.
        /// </summary>
        private float guardValue;
        /// <summary>
        /// Copied from Owner in OnEnter. Multiplied by the update time to give the per-update Lerp
        /// rate of the GUARD_STOP fade.
        /// </summary>
        private float GuardWalkSmooth;
        /// <summary>
        /// GUARD_STOP finishes below this value. Example: with a rate times time of 0.1, the value
        /// goes 1, 0.9, 0.81, and so on; 0.9^51 is about 0.0046, so IDLE starts after 51 updates.
        /// </summary>
        private const float GUARD_VALUE_STOP_VALUE = 0.005f;
        /// <summary>
        /// Guard() needs the value above this. In the 0.1-rate example, guard rules switch off
        /// after 7 fade updates (0.9^7 is about 0.48), long before the fade ends.
        /// </summary>
        private const float GUARD_VALUE_IS_GUARD = 0.5f;

        protected IdleTurnState idleTurnState;
        /// <summary>
        /// Length of the current turn-layer fade. Set by StartIdleTurn and StopIdleTurn, or by the
        /// RUN state when the turn ends or walking begins.
        /// </summary>
        private float idleTurnValue;
        private float idleTurnTimer;
        /// <summary>
        /// Layer weight captured when a fade starts, so the fade begins from the current weight
        /// without a jump.
        /// </summary>
        private float startTurnLayerWeight;

        protected IdleWaitState idleWaitState;
        /// <summary>
        /// Idle-wait fade length. Also passed as the crossfade of the START_IDLE animation.
        /// </summary>
        private float idleValue;
        private float idleWaitTimer;
        public const float IDLE_WAIT_START_ANIMATION_END_TIME = 0.5f;

        /// <summary>
        /// Start-type codes arrive as a float in the first custom parameter and are cast to int, so
        /// 10.0f becomes START_TYPE_WALK.
        /// </summary>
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
        /// <summary>
        /// Entry cause. Read when leaving IDLE (LAND and EVADE keep the walk animation) and by
        /// ResetMoveForGuardStart (NONE). Entering WALKING overwrites it with START_TYPE_IDLE.
        /// </summary>
        private int startType_;
        /// <summary>
        /// Sideways component of the facing direction, with its sign flipped when facing left.
        /// Passed to Owner.StartRunningStop.
        /// </summary>
        protected float DirectionLerp;
        protected State state;

        /// <summary>
        /// Reused per state. IDLE accumulates it. RUNNING and RUNNING_STOP reset it on entry and
        /// measure their own duration.
        /// </summary>
        protected float timer;
        private float timerMax;

        /// <summary>
        /// Debounce counter. In RUNNING, two updates without running are needed before WALKING. In
        /// RUNNING_STOP it works as a 0/1 flag so the idle direction is set only once.
        /// </summary>
        protected int walkCounter;
        /// <summary>
        /// Counts updates in a row that meet the run-stop condition. It must reach 2 before
        /// RUNNING_STOP starts.
        /// </summary>
        protected int runStopCounter;

        /// <summary>
        /// Slopes at or below this absolute angle don't trigger the standing-still velocity tweak
        /// in OnFixedUpdate.
        /// </summary>
        public const float MIN_SLOPE_ANGLE = 1f;

        /// <summary>
        /// Set by the constructor and can be changed at runtime. Each flag gates its feature:
        /// guard, run stop, idle wait, idle turn.
        /// </summary>
        public bool IsGuardAvailable { get; set; }
        public bool IsRunStopAvailable { get; set; }
        public bool IsIdleWaitAvailable { get; set; }
        public bool IsIdleTurnAvailable { get; set; }

        public LocomotionStateWalk( bool _isRunStopAvailable, bool _isGuardAvailable, bool _isIdleWaitAvailable, bool _isIdleTurnAvailable )
		{
            IsRunStopAvailable = _isRunStopAvailable;
            IsGuardAvailable = _isGuardAvailable;
            IsIdleWaitAvailable = _isIdleWaitAvailable;
            IsIdleTurnAvailable = _isIdleTurnAvailable;
		}
		/// <summary>
		/// Blends the two maximums by guardValue. Example: walk max 4, guard max 2, guardValue 0.5
		/// gives 3; in GUARD, guardValue 1 gives 2.
		/// </summary>
		public override float GetActiveWalkSpeedMax()
		{
            return Mathf.Lerp( Owner.WalkMovement.SpeedMax(), Owner.GuardMovement.SpeedMax(), guardValue );
		}
		public override float GetActiveWalkSpeedMinPercent()
		{
            return Mathf.Lerp( Owner.WalkMovement.SpeedMinPrecent(), Owner.GuardMovement.SpeedMinPrecent(), guardValue );
		}
		/// <summary>
		/// Clears attack, collider and parry state. Idle wait resumes only if the animator
		/// idle-type float is already 1, and guard always drops straight to IDLE with no fade.
		/// </summary>
		public override void OnEnter()
		{
            Owner.ResetActiveAttackTimer();
            Owner.ResetCharacterCollider();
            Owner.ResetBodyCollider();

            Owner.ParryWindowInactive();
            
            GuardWalkSmooth = Owner.GuardWalkSmooth;

            timer = 0;
            state = State.IDLE;
            SetIdleWaitState();
            ResetIdleTurnState();
            InterruptGuard();
            Owner.StopFreezePosition();
            Owner.ForceUpdateWalkIdleBlend();
        }
		/// <summary>
		/// Only the first parameter is read. Each listed code forces the main state through
		/// StartState. A code with no case, such as START_TYPE_REVIVE, only updates startType_.
		/// </summary>
		public override void SetCustomParameters( float _parameter1, float _parameter2 = 0, float _parameter3 = 0, float _parameter4 = 0, float _parameter5 = 0 )
		{
            startType_ = (int)_parameter1;
            switch( startType_ )
			{
                case START_TYPE_NONE:
                    Owner.ForceSetIdleAnimationDirection();
                    // Starts the walk animation with the to-walk crossfade before settling into
                    // IDLE.
                    Owner.StartWalkAnimation( Owner.ToWalkCrossfade, 0 );
                    StartState( State.IDLE );
                    break;
                case START_TYPE_IDLE:
                    Owner.ForceSetIdleAnimationDirection();
                    StartState( State.IDLE );
                    break;
                case START_TYPE_WALK:
                    // Carries the current velocity into the target move and forces the idle/walk
                    // blend fully to walk, so movement continues without a blend-in.
                    Owner.SetTargetGameMoveValueToActiveVelocity();
                    Owner.SetTargetWalkIdleBlendToWalk();
                    Owner.ForceUpdateWalkIdleBlend();
                    Owner.ForceActiveGameMoveForTarget();
                    StartState( State.WALKING );
                    break;
                case START_TYPE_EVADE:
                    Owner.ForceSetIdleAnimationDirection();
                    StartState( State.IDLE );
                    break;
                case START_TYPE_FIGHT:
                    Owner.ForceSetIdleAnimationDirection();
                    StartState( State.IDLE );
                    break;
                case START_TYPE_KNOCKDOWN_GET_UP:
                    Owner.ForceSetIdleAnimationDirection();
                    StartState( State.IDLE );
                    break;
                case START_TYPE_LAND:
                    // Keeps the landing velocity but enters IDLE; leaving IDLE then skips
                    // ResetWalkAnimation because the type is LAND.
                    Owner.SetTargetGameMoveValueToActiveVelocity();
                    Owner.ForceActiveGameMoveForTarget();
                    Owner.ForceSetIdleAnimationDirection();
                    StartState( State.IDLE );
                    break;
                case START_TYPE_PARRY_STAGGER:
                    Owner.ForceSetIdleAnimationDirection();
                    StartState( State.IDLE );
                    break;
                case START_TYPE_RESET:
                    Owner.ForceSetIdleAnimationDirection();
                    Owner.ResetWalkAnimation();
                    StartState( State.IDLE );
                    break;
                case START_TYPE_HEAVY_ATTACK:
                    Owner.ForceSetIdleAnimationDirection();
                    StartState( State.IDLE );
                    break;
			}
		}
		public override void OnExit()
		{
            InterruptGuard();
            ResetIdleWaitState();
            ResetIdleTurnState();
        }
        /// <summary>
        /// Does nothing while there is no active move, so the last running direction is kept for
        /// the stop. Example: facing yaw 90 degrees gives forward (1,0,0) and DirectionLerp 1, or
        /// -1 when facing left.
        /// </summary>
        protected void UpdateDirectionLerp()
		{
            if( Owner.ActiveGameMoveValue <= 0 )
                return;

            Vector3 _pivotDirection = Owner.ActiveGameRotation * Vector3.forward;
            if( Owner.IsFacingLeft() )
                DirectionLerp = -_pivotDirection.x;
            else
                DirectionLerp = _pivotDirection.x;
        }
		/// <summary>
		/// True when the state is IDLE or the owner reports idle, but never during RUNNING_STOP.
		/// </summary>
		public override bool IsWalkIdle()
		{
            return ( state == State.IDLE || Owner.IsIdle() ) && !( state == State.RUNNING_STOP );
        }
        public override bool IsWalkRunningStop()
		{
            return ( state == State.RUNNING_STOP );
        }
        public override void OnUpdate( float time )
		{
            // Read before UpdateMovementInput, which can reset the move input on a slope during
            // RUNNING_STOP, so TryBreakRunStop still sees this frame's input.
            float _moveValue = Owner.MoveValue;

            UpdateStandardParameters( time );
            UpdateGuard( time );
            UpdateMovementInput( time );
            UpdateIdleWaitState( time );
            UpdateIdleTurnState( time );

            switch( state )
            {
                case State.IDLE:
                    walkCounter++;
                    if( !Owner.IsIdle() )
                    {
                        // After LAND or EVADE the walk animation keeps playing instead of being
                        // restarted.
                        if( startType_ != START_TYPE_LAND && startType_ != START_TYPE_EVADE )
                            Owner.ResetWalkAnimation();
                        StartState( State.WALKING );
                    }
                    else
                    {
                        timer += time;
                    }
                    break;

                case State.WALKING:
                    if( Owner.IsIdle() )
                        StartState( State.IDLE );
                    else if( Owner.IsRunning() )
                        StartState( State.RUNNING );
                    break;

                // Run stop needs Owner.CanStartRunningStop, at least RunStop_MinRunTime of
                // running, and two qualifying updates. Example: minimum 0.5 with 0.25 steps
                // qualifies on the 2nd update and stops on the 3rd.
                case State.RUNNING:
                    timer += time;
                    if( IsRunStopAvailable )
                        UpdateDirectionLerp();

                    if( IsRunStopAvailable && Owner.CanStartRunningStop( time ) && timer >= Owner.RunStop_MinRunTime )
                    {
                        runStopCounter++;
                        if( runStopCounter >= 2 )
                            StartState( State.RUNNING_STOP );
                    }
                    else if( !Owner.IsRunning() )
                    {
                        walkCounter++;
                        if( walkCounter >= 2 )
                            StartState( State.WALKING );
                    }
                    else
                    {
                        // Running normally with no stop condition, so both debounces start over.
                        runStopCounter = 0;
                        walkCounter = 0;
                    }
                    break;

                case State.RUNNING_STOP:
                    timer += time;
                    // Once the walk-to-stop crossfade time has passed, the idle direction is set a
                    // single time, using walkCounter as the flag.
                    if( timer >= Owner.WalkToRunStopCrossfade && walkCounter == 0 )
                    {
                        walkCounter = 1;
                        Owner.ForceSetIdleAnimationDirection();
                    }

                    // Any input that isn't staggered cancels the stop: it crossfades back to walk
                    // and returns to IDLE. Without input, the stop ends after RunStop_Time.
                    if( TryBreakRunStop( _moveValue ) )
                    {
                        Owner.StartWalkAnimation( Owner.RunStopToWalkCrossfade, 0 );
                        Owner.ForceActiveGameMoveForTarget();
                        StartState( State.IDLE );
                    }
                    else if( timer >= Owner.RunStop_Time )
                        StartState( State.IDLE );
                    break;
            }

            UpdateMovement( time );
        }
        /// <summary>
        /// Breaks on any nonzero move value, compared exactly with 0, unless Owner.Stagger is set.
        /// </summary>
        public bool TryBreakRunStop( float MoveValue )
		{
            if( MoveValue == 0 )
                return false;

            if( Owner.Stagger )
                return false;

            return true;
        }
        /// <summary>
        /// Runs entry actions only. Calling it with the current state runs them again, for example
        /// resetting timer.
        /// </summary>
        protected void StartState( State _state )
        {
            state = _state;
            switch( state )
            {
                case State.IDLE:
                    walkCounter = 0;
                    // Entering IDLE can start an idle turn at once if a turn is requested and
                    // allowed.
                    if( Owner.GetIsTurnActive() && CanStartIdleTurn() )
                        StartIdleTurn( Owner.IdleToIdleTurnCrossfade, Owner.GetStartIdleTurnClockwise() );
                    break;

                case State.WALKING:
                    // Clears the entry cause, so the LAND/EVADE and NONE checks apply only until
                    // the first walk.
                    startType_ = START_TYPE_IDLE;
                    break;

                case State.RUNNING:
                    runStopCounter = 0;
                    timer = 0;
                    break;

                case State.RUNNING_STOP:
                    walkCounter = 0;
                    timer = 0;
                    // Uses DirectionLerp from the last RUNNING update that had an active move.
                    Owner.StartRunningStop( DirectionLerp );
                    break;
            }
        }
        /// <summary>
        /// Raw input from the last OnUpdate. OnFixedUpdate reads it to detect standing still on a
        /// slope.
        /// </summary>
        private Vector3 previousMoveVector;
        /// <summary>
        /// Reduces input to pure forward or back for the slope check. Zero input uses the facing;
        /// otherwise z &gt; 0 means forward. Example: (0.5,0,0) has z 0, so it maps to back.
        /// </summary>
        protected void UpdateMovementInput( float time )
        {
            Vector3 _inputVec = Owner.GameMoveVector;

            previousMoveVector = _inputVec;

            if( _inputVec.sqrMagnitude == 0 )
            {
                if( Owner.IsFacingLeft() )
                    _inputVec = Vector3.back;
                else
                    _inputVec = Vector3.forward;
            }
            else if( _inputVec.z > 0 )
                _inputVec = Vector3.forward;
            else
                _inputVec = Vector3.back;

            Owner.RefreshSlopeStatus( _inputVec );

            // In RUNNING_STOP or FORCED_IDLE input is not applied, and on a slope the input and
            // active move are zeroed. Elsewhere input is read, but on a slope the target move is
            // zeroed.
            if( state == State.RUNNING_STOP || state == State.FORCED_IDLE )
            {
                if( Owner.IsOnSlope() )
                {
                    Owner.ResetMoveInputValue();
                    Owner.ResetActiveGameMove();
                }
            }
            else
            {
                Owner.UpdateMovementWalkInput( time, true );
                if( Owner.IsOnSlope() )
                    Owner.SetTargetGameMoveValueToZero();
            }
        }
        /// <summary>
        /// Movement is rotation-only while stopping, forced idle or on a slope; the flag is true
        /// only for RUNNING_STOP. The death check returns first, so a ghost jump never starts in
        /// the same update.
        /// </summary>
        protected virtual void UpdateMovement( float time )
        {
            if( state == State.RUNNING_STOP || state == State.FORCED_IDLE ||Owner.IsOnSlope() )
                Owner.UpdateOnlyGameRotationAndForceIdleAnimation( time, state == State.RUNNING_STOP );
            else
                Owner.UpdateMovementWalk( time, true );

            if( Owner.IsDeathState() )
            {
                Owner.StartLocomotionStateIdleDeath();
                return;
            }

            if( Owner.IsOverLandHeight() && Owner.IsFallingVelocity() )
            {
                Owner.StartLocomotionStateGhostJump();
            }
        }
        public override void OnFixedUpdate( float time )
        {
            // Standing still (input under 0.001 squared) on a slope between MIN_SLOPE_ANGLE and
            // slopeLimit, with any height probe grounded, sets velocity to -gravity*time. With
            // gravity -9.81 and time 0.02 that is +0.1962 up, which roughly cancels the gravity
            // added during the step.
            float _slopeAngle = Mathf.Abs( Owner.GetSlopeAngle() );
            if( _slopeAngle > MIN_SLOPE_ANGLE && _slopeAngle<Owner.slopeLimit && previousMoveVector.sqrMagnitude < 0.001f )
            {
                if( Owner.GetHeight() < 0.001f || Owner.GetHeightLeft() < 0.001f || Owner.GetHeightRight() < 0.001f ) 
                    Owner.SetRigidBodyVelocity( -Physics.gravity * time );
            }
            FixedUpdateStandardParameters( time );

            // Mirrors the rotation-only or walk choice made in UpdateMovement, so the two updates
            // stay consistent.
            if( state == State.RUNNING_STOP || state == State.FORCED_IDLE || Owner.IsOnSlope() )
                Owner.FixedUpdateOnlyGameRotationAndForceIdleAnimation( time, state == State.RUNNING_STOP );
            else
                Owner.FixedUpdateMovementWalk( time );

            Owner.SetAsImmovableDuringPhysicsMove();
        }
        /// <summary>
        /// The passed _walkLerp is replaced by horizontal speed divided by the active max; the
        /// speed multiplier appears above and below the line and cancels. Example: speed 3 with max
        /// 4 gives 0.75 for the curve.
        /// </summary>
        public override bool UpdateWalkSpeedAnimation( float _walkLerp, float _updatePhysicsTime )
        {
            if( state == State.RUNNING_STOP )
            {
                // During a run stop the walk animation speed is held at exactly 1.
                Owner.AnimationSetWalkSpeed( 1 );
                return true;
            }

            if( GetActiveWalkSpeedMax() == 0 )
            {
                _walkLerp = 0;
            }
            else
            {
                Vector3 _velocity = Owner.Velocity;
                Vector3 _velXZ = new Vector3( _velocity.x, 0, _velocity.z );
                _walkLerp = _velXZ.magnitude* Owner.MoveSpeedMultiplier() / ( GetActiveWalkSpeedMax() * Owner.MoveSpeedMultiplier() );
            }

            float _currentWalkSpeed = Owner.AnimationGetWalkSpeed();
            float _newWalkAnimSpeed = 0;
            if( Guard() )
            {
                if( Owner.IsWalkingReversed() )
                    _newWalkAnimSpeed = Owner.GuardWalkAnim_Speed.Evaluate( Mathf.Abs(_walkLerp) );
                else
                    _newWalkAnimSpeed = Owner.GuardWalkAnim_Speed.Evaluate( _walkLerp );
            }
            else
            {
                if( Owner.IsWalkingReversed() )
                    _newWalkAnimSpeed = Owner.WalkAnim_Speed.Evaluate( Mathf.Abs( _walkLerp ) );
                else
                    _newWalkAnimSpeed = Owner.WalkAnim_Speed.Evaluate( _walkLerp );
            }
            _newWalkAnimSpeed *= Owner.MoveSpeedMultiplier();

            // Smooths toward the curve speed at a rate of 20 times the time. Example: time 0.02
            // gives t 0.4, so current 1 with target 2 gives 1.4. Mathf.Lerp clamps t, so a time of
            // 0.05 or more jumps straight to the target.
            float _newSpeed = Mathf.Lerp( _currentWalkSpeed, _newWalkAnimSpeed, 20 * _updatePhysicsTime );
            // Snaps to the target once within 0.001, so the speed settles exactly.
            if( Mathf.Abs( _newSpeed - _newWalkAnimSpeed ) < 0.001f )
                _newSpeed = _newWalkAnimSpeed;

            Owner.AnimationSetWalkSpeed( _newSpeed );
            return true;
        }
        /// <summary>
        /// A jump needs no stagger and at least one grounded height probe. An idle wait still
        /// fading in is snapped to RUN with the float at 1 before the jump starts.
        /// </summary>
        public override bool StartJumping()
        {
            if( Owner.IsStagger() )
                return false;

            if( Owner.GetHeight() < 0.001f || Owner.GetHeightLeft() < 0.001f || Owner.GetHeightRight() < 0.001f )
            {
                if( idleWaitState == IdleWaitState.START || idleWaitState == IdleWaitState.START_IDLE )
                {
                    SetIdleTypeValue( 1 );
                    StartIdleWaitState( IdleWaitState.RUN );
                }

                Owner.StartLocomotionStateJump();
                return true;
            }
            else
                return false;
        }
		/// <summary>
		/// Standard parry is refused only during a stagger move.
		/// </summary>
		public override bool CanStartParryStandard()
		{
            if( Owner.IsStaggerMove() )
                return false;
            return true;
        }
        public override bool CanStartParryFinisher()
		{
            if( Owner.IsStaggerMove() )
                return false;
            return true;
        }
        public override bool CanStartHeavyAttack()
        {
            if( Owner.IsStaggerMove() )
                return false;
            return true;

        }
        /// <summary>
        /// Always allowed in this state, even during a stagger move.
        /// </summary>
        public override bool CanStartForceParryFinisherStagger()
        {
            return true;
        }
        /// <summary>
        /// False only when walk-idle, not guarding and able to start a guard; every other
        /// combination allows fixing the synchronized position.
        /// </summary>
        public override bool CanFixSynchronizePosition()
		{
            return ( ( !IsWalkIdle() || Guard() ) || ( !Owner.CanStartGuard() ) );
        }

        #region GUARD
        /// <summary>
        /// GUARD_START calls this again with GUARD, so the state ends as GUARD. On a networked
        /// character the inner call sends GUARD first and the outer call then sends GUARD_START.
        /// </summary>
        private void StartGuardState( GuardState _guardState )
        {
            guardState = _guardState;
            switch( guardState )
            {
                case GuardState.IDLE:
                    Owner.DisableSwordCollider();
                    Owner.ActionStopGuardBlock();
                    guardValue = 0;
                    RefreshGuardAnimation();
                    break;

                case GuardState.GUARD_START:
                    Owner.ShowWeapon();
                    // An idle wait in progress fades out over 0.2 when the guard raises.
                    if( CanStopIdleWait() )
                        StopIdleWait( 0.2f );

                    guardValue = 1;

                    if( !Owner.IsWalkAnimationPlaying() )
                        Owner.StartWalkAnimation( Owner.ToWalkGuardCrossfade, 0 );

                    StartGuardState( GuardState.GUARD );
                    break;

                case GuardState.GUARD:
                    Owner.EnableSwordCollider();
                    guardValue = 1;
                    RefreshGuardAnimation();
                    Owner.ActionStartGuardBlock();
                    break;

                case GuardState.GUARD_STOP:
                    Owner.DisableSwordCollider();
                    Owner.ActionStopGuardBlock();
                    break;
            }

            if( Owner.IsNetworkGameCharacter() )
                Owner.networkGameCharacter.NetworkStartGuardState( _guardState );
        }
        /// <summary>
        /// Applies a guard state received over the network. It ignores repeats and a GUARD_START
        /// arriving after GUARD, matching the send order above. GUARD from IDLE or GUARD_STOP goes
        /// through GUARD_START so the weapon and walk animation are started.
        /// </summary>
        public override void SynchronizeStartGuardState( GuardState _guardState )
		{
			if( _guardState == guardState )
				return;

            if( _guardState == GuardState.GUARD_START && guardState == GuardState.GUARD )
                return;
                
            if( _guardState == GuardState.GUARD  )
			{
                if( guardState == GuardState.IDLE || guardState == GuardState.GUARD_STOP )
				{
                    StartGuardState( GuardState.GUARD_START );
                    return;
				}
			}

            StartGuardState( _guardState );
        }
        /// <summary>
        /// Only GUARD_STOP changes guardValue over time; the other states pin it at 0 or 1.
        /// </summary>
        protected void UpdateGuard( float time )
        {
            float _updateTime = Owner.GetUpdateTime( time );
            switch( guardState )
            {
                case GuardState.IDLE:
                    guardValue = 0;
                    break;

                case GuardState.GUARD_START:
                    guardValue = 1;
                    break;

                case GuardState.GUARD:
                    guardValue = 1;
                    break;

                case GuardState.GUARD_STOP:
                    // Exponential fade toward 0; the GUARD_VALUE_STOP_VALUE threshold ends it,
                    // because the Lerp alone never reaches 0 exactly.
                    guardValue = Mathf.Lerp( guardValue, 0, GuardWalkSmooth * _updateTime );
                    RefreshGuardAnimation();
                    if( guardValue < GUARD_VALUE_STOP_VALUE )
                        StartGuardState( GuardState.IDLE );
                    break;
            }
        }
        private void RefreshGuardAnimation()
        {
            Owner.SetGuardAnimationValue( guardValue );
        }
        /// <summary>
        /// True in GUARD, and in GUARD_STOP until the fade passes 0.5.
        /// </summary>
        public override bool Guard()
        {
            return ( guardState != GuardState.IDLE && guardValue > GUARD_VALUE_IS_GUARD );
        }
        /// <summary>
        /// While guarding, the raw move value is used as it is, instead of the base state's
        /// adjustment.
        /// </summary>
        public override float GetActiveGameMoveValue( Vector3 _gameMoveVector, float _gameMoveValue )
        {
            if( Guard() )
                return _gameMoveValue;
            return base.GetActiveGameMoveValue( _gameMoveVector, _gameMoveValue );
        }
		public override float GetMovementSpeedValue( Vector3 _gameMoveVector, float _gameMoveValue )
		{
            if( Guard() )
                return Owner.GuardMovement.Speed( _gameMoveValue );
            return base.GetMovementSpeedValue( _gameMoveVector, _gameMoveValue );
		}
		public override float GetMovementSpeedValueMax()
		{
            if( Guard() )
                return Owner.GuardMovement.SpeedMax();
            return base.GetMovementSpeedValueMax();
		}
		/// <summary>
		/// Facing is locked while guarding.
		/// </summary>
		public override bool CanChangeFacingDuringMove()
		{
            if( Guard() )
                return false;
            return base.CanChangeFacingDuringMove();
        }
        /// <summary>
        /// A release stops guard only while Guard() is true. A press is refused during a stagger
        /// move; otherwise it returns true even when guard is unavailable.
        /// </summary>
        public override bool GuardHold( bool on )
        {
            if( !on )
            {
                if( Guard() )
                    StopGuard();
                return false;
            }
            if( Owner.IsStaggerMove() )
                return false;
            StartGuard();
            return true;
        }
        /// <summary>
        /// Pressing again during GUARD_STOP restarts the guard with guardValue back at 1. The move
        /// reset and cooldown reset run on every call that passes the availability check, including
        /// while already in GUARD.
        /// </summary>
        private void StartGuard()
        {
            if( !IsGuardAvailable )
                return;
            if( guardState == GuardState.IDLE || guardState == GuardState.GUARD_STOP )
                StartGuardState( GuardState.GUARD_START );

            ResetMoveForGuardStart();
            Owner.ResetAttackCooldowns();
        }
        private void ResetMoveForGuardStart()
		{
            // Raising guard cancels a run stop: it crossfades to idle and enters IDLE.
            if( state == State.RUNNING_STOP )
            {
                Owner.StartWalkAnimation( Owner.RunStopToIdleCrossfade , 0);
                StartState( State.IDLE );
            }
            else if( startType_ != START_TYPE_NONE && !Owner.IsWalkAnimationPlaying() )
                Owner.StartWalkAnimation( Owner.ToIdleCrossfade, 0 );
        }
        private void StopGuard()
        {
            if( !IsGuardAvailable )
                return;

            if( guardState == GuardState.GUARD_START || guardState == GuardState.GUARD )
                StartGuardState( GuardState.GUARD_STOP );
        }
        /// <summary>
        /// Skips the GUARD_STOP fade and goes straight to IDLE with guardValue 0.
        /// </summary>
        private void InterruptGuard()
        {
            if( guardState != GuardState.IDLE )
                StartGuardState( GuardState.IDLE );
        }
        #endregion GUARD

        #region IDLE_TURN
        private void SetTurnLayerWeight( float weight )
        {
            Owner.SetAnimationLayerWeight( Owner.ANIMATION_TURN_LAYER, weight );
        }
        private float GetTurnLayerWeight()
        {
            return Owner.GetAnimationLayerWeight( Owner.ANIMATION_TURN_LAYER );
        }
        private void StartTurnAnimationClockwise()
        {
            Owner.StartLayerAnimation( Owner.ANIMATION_TURN_LAYER, GameCharacter.ANIMATION_IDLE_TURN_CW_HASH, 0, 0 );
        }
        private void StartTurnAnimationCounterClockwise()
        {
            Owner.StartLayerAnimation( Owner.ANIMATION_TURN_LAYER, GameCharacter.ANIMATION_IDLE_TURN_CCW_HASH, 0, 0 );
        }
        private void StartTurnAnimationFinished()
        {
            Owner.StartLayerAnimation( Owner.ANIMATION_TURN_LAYER, GameCharacter.ANIMATION_NEW_STATE_HASH, 0, 0 );
        }
        /// <summary>
        /// A turn counts as finished when only the empty state is playing on the turn layer.
        /// </summary>
        private bool IsIdleTurnAnimationFinished()
        {
            return Owner.IsOnlyOneAnimationPlaying( GameCharacter.ANIMATION_NEW_STATE_HASH, Owner.ANIMATION_TURN_LAYER );
        }
        private void ResetIdleTurnState()
        {
            if( idleTurnState != IdleTurnState.DISABLED )
                StartIdleTurnState( IdleTurnState.DISABLED );
        }
        /// <summary>
        /// Resets the fade timer on every transition. START and STOP capture the current weight so
        /// their fades continue smoothly from it.
        /// </summary>
        private void StartIdleTurnState( IdleTurnState _idleTurnState )
        {
            idleTurnState = _idleTurnState;
            idleTurnTimer = 0;
            switch( idleTurnState )
            {
                case IdleTurnState.DISABLED:
                    SetTurnLayerWeight( 0 );
                    // Plays the empty state on the turn layer only if it isn't already the only
                    // state playing.
                    if( !IsIdleTurnAnimationFinished() )
                    {
                        StartTurnAnimationFinished();
                    }
                    break;

                case IdleTurnState.START:
                    startTurnLayerWeight = GetTurnLayerWeight();
                    break;

                case IdleTurnState.RUN:
                    SetTurnLayerWeight( 1 );
                    break;

                case IdleTurnState.STOP:
                    startTurnLayerWeight = GetTurnLayerWeight();
                    break;
            }
        }
        /// <summary>
        /// START fades to 1 and STOP fades to 0 over idleTurnValue; a value of 0 ends the fade on
        /// the first update without dividing. Example: start weight 0.2, value 0.25, at 0.125 gives
        /// 0.6.
        /// </summary>
        protected void UpdateIdleTurnState( float time )
        {
            switch( idleTurnState )
            {
                case IdleTurnState.START:
                    {
                        float _updateTime = Owner.GetUpdateTime( time );
                        idleTurnTimer += _updateTime;
                        if( idleTurnTimer >= idleTurnValue )
                            StartIdleTurnState( IdleTurnState.RUN );
                        else
                            SetTurnLayerWeight( Mathf.Lerp( startTurnLayerWeight, 1, idleTurnTimer / idleTurnValue ) );
                    }
                    break;

                case IdleTurnState.RUN:
                    // A finished turn ends with the idle crossfade, while leaving walk-idle ends
                    // it early with the walk crossfade.
                    if( IsIdleTurnAnimationFinished() )
                    {
                        idleTurnValue = Owner.IdleTurnToIdleCrossfade;
                        StartIdleTurnState( IdleTurnState.STOP );
                    }
                    else if( !IsWalkIdle() )
                    {
                        idleTurnValue = Owner.IdleTurnToWalkCrossfade;
                        StartIdleTurnState( IdleTurnState.STOP );
                    }
                    break;

                case IdleTurnState.STOP:
                    {
                        float _updateTime = Owner.GetUpdateTime( time );
                        idleTurnTimer += _updateTime;
                        if( idleTurnTimer >= idleTurnValue )
                            StartIdleTurnState( IdleTurnState.DISABLED );
                        else
                            SetTurnLayerWeight( Mathf.Lerp( startTurnLayerWeight, 0, idleTurnTimer / idleTurnValue ) );
                    }
                    break;
            }
        }
        /// <summary>
        /// True only in START or RUN; a turn fading out no longer counts.
        /// </summary>
        public override bool IsIdleTurn()
        {
            return ( ( idleTurnState != IdleTurnState.DISABLED ) && ( idleTurnState != IdleTurnState.STOP ) );
        }
        public override bool CanStartIdleTurn()
        {
            return ( IsIdleTurnAvailable && IsWalkIdle() && !Owner.IsJumpLandAnimationPlaying() );
        }
        /// <summary>
        /// Restarts the turn animation on every call. When already in START or RUN it keeps the
        /// state and timer and only updates the duration. Always returns true.
        /// </summary>
        public override bool StartIdleTurn( float crossfadeDuration, bool clockwise )
        {
            idleTurnValue = crossfadeDuration;
            if( clockwise )
                StartTurnAnimationClockwise();
            else
                StartTurnAnimationCounterClockwise();

            if( idleTurnState != IdleTurnState.START && idleTurnState != IdleTurnState.RUN )
                StartIdleTurnState( IdleTurnState.START );
            return true;
        }
        public override bool CanStopIdleTurn()
        {
            return idleTurnState != IdleTurnState.DISABLED && ( idleTurnState != IdleTurnState.STOP );
        }
        /// <summary>
        /// Enters STOP from any state, including DISABLED, and fades from the current layer weight.
        /// </summary>
        public override bool StopIdleTurn( float crossfadeDuration )
        {
            idleTurnValue = crossfadeDuration;
            StartIdleTurnState( IdleTurnState.STOP );
            return true;
        }
        #endregion IDLE_TURN

        #region IDLE_WAIT
        /// <summary>
        /// When idle wait is unavailable it only marks the state DISABLED and leaves the animator
        /// float alone.
        /// </summary>
        private void ResetIdleWaitState()
        {
            if(!IsIdleWaitAvailable)
            {
                idleWaitState = IdleWaitState.DISABLED;
                return;
            }
            if( idleWaitState != IdleWaitState.DISABLED )
            {
                SetIdleTypeValue( 0 );
                StartIdleWaitState( IdleWaitState.DISABLED );
            }
        }
        /// <summary>
        /// Resumes RUN only when idle wait is enabled on Owner and the animator float is already at
        /// least 1, as left by an earlier state. Otherwise it clears the float.
        /// </summary>
        private void SetIdleWaitState()
        {
            if( !IsIdleWaitAvailable )
                return;

            if( !Owner.isIdleWaitEnabled )
            {
                SetIdleTypeValue( 0 );
                StartIdleWaitState( IdleWaitState.DISABLED );
            }
            else if( GetIdleTypeValue() < 1 )
            {
                SetIdleTypeValue( 0 );
                StartIdleWaitState( IdleWaitState.DISABLED );
            }
            else
                StartIdleWaitState( IdleWaitState.RUN );
        }
        private void SetIdleTypeValue( float value )
        {
            Owner.AnimationSetFloat( GameCharacter.ANIMATION_FLOAT_IDLE_TYPE_HASH, value );
        }
        private float GetIdleTypeValue()
        {
            return Owner.AnimationGetFloat( GameCharacter.ANIMATION_FLOAT_IDLE_TYPE_HASH );
        }
        /// <summary>
        /// Resets the fade timer. START and STOP don't set the float on entry; their fades in
        /// UpdateIdleWaitState start from 0 and from 1.
        /// </summary>
        private void StartIdleWaitState( IdleWaitState _idleWaitState )
        {
            idleWaitState = _idleWaitState;
            idleWaitTimer = 0;
            switch( idleWaitState )
            {
                case IdleWaitState.DISABLED:
                    SetIdleTypeValue( 0 );
                    break;

                case IdleWaitState.START_IDLE:
                    Owner.StartAnimation( GameCharacter.ANIMATION_IDLE_WAIT_START_HASH,idleValue, 0 );
                    break;

                case IdleWaitState.RUN:
                    SetIdleTypeValue( 1 );
                    break;
            }
        }
        /// <summary>
        /// START_IDLE waits a fixed 0.5 whatever idleValue is, then snaps to RUN. START and STOP
        /// scale linearly over idleValue; at 0 they finish on the first update. Example: idleValue
        /// 0.5 at 0.2 gives 0.4.
        /// </summary>
        protected void UpdateIdleWaitState( float time )
        {
            switch( idleWaitState )
            {
                case IdleWaitState.START_IDLE:
                    {
                        float _updateTime = Owner.GetUpdateTime( time );
                        idleWaitTimer += _updateTime;
                        if( idleWaitTimer >= IDLE_WAIT_START_ANIMATION_END_TIME )
                        {
                            SetIdleTypeValue( 1 );
                            StartIdleWaitState( IdleWaitState.RUN );
                        }
                    }
                    break;

                case IdleWaitState.START:
                    {
                        float _updateTime = Owner.GetUpdateTime( time );
                        idleWaitTimer += _updateTime;
                        if( idleWaitTimer >= idleValue )
                        {
                            SetIdleTypeValue( 1 );
                            StartIdleWaitState( IdleWaitState.RUN );
                        }
                        else
                            SetIdleTypeValue( Mathf.Lerp( 0, 1, idleWaitTimer / idleValue ) );
                    }
                    break;

                case IdleWaitState.STOP:
                    {
                        float _updateTime = Owner.GetUpdateTime( time );
                        idleWaitTimer += _updateTime;
                        if( idleWaitTimer >= idleValue )
                        {
                            SetIdleTypeValue( 0 );
                            StartIdleWaitState( IdleWaitState.DISABLED );
                        }
                        else
                            SetIdleTypeValue( Mathf.Lerp( 1, 0, idleWaitTimer / idleValue ) );
                    }
                    break;
            }
        }
        /// <summary>
        /// Only the fully faded-in RUN state counts as idle wait.
        /// </summary>
        public override bool IsIdleWait()
        {
            return ( idleWaitState == IdleWaitState.RUN );
        }
        public override bool CanStartIdleWait()
        {
            return IsIdleWaitAvailable && Owner.isIdleWaitEnabled && idleWaitState == IdleWaitState.DISABLED && Owner.IsWalkAnimationPlaying();
        }
        /// <summary>
        /// Doesn't check CanStartIdleWait itself. START_IDLE is used only in IDLE with the weapon
        /// animation active and no jump-land animation as the only one playing; otherwise a plain
        /// START fade is used. Always returns true.
        /// </summary>
        public override bool StartIdleWait( float crossfadeDuration )
        {
            idleValue = crossfadeDuration;

            if( state == State.IDLE  && Owner.IsWeaponAnimationActive()  && !Owner.IsOnlyOneJumpLandAnimationPlaying() )
                StartIdleWaitState( IdleWaitState.START_IDLE );
            else
                StartIdleWaitState( IdleWaitState.START );
            return true;
        }
        public override bool CanStopIdleWait()
        {
            return ( ( idleWaitState != IdleWaitState.DISABLED ) && ( idleWaitState != IdleWaitState.STOP ) );
        }
        /// <summary>
        /// Enters STOP from any state, and the fade then runs from 1 to 0 over crossfadeDuration.
        /// </summary>
        public override bool StopIdleWait( float crossfadeDuration )
        {
            idleValue = crossfadeDuration;
            StartIdleWaitState( IdleWaitState.STOP );
            return true;
        }
        #endregion IDLE_WAIT
    }

}
