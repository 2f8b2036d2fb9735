/*
 * Runs one attack from start to hand-off. StartAttack either begins a snap phase or goes straight
 * to the attack. Each frame, RunState watches for death, movement cancels, interruption and the
 * attack finishing, while FixedRunState advances the physics side of the current phase. Two values
 * are tracked side by side: state is the logic phase, and animationState is the animation last
 * started, which StartNextLocomotionState uses to pick the next locomotion state. OnEnter bumps
 * AttackCount, and RunState snapshots it so that an update outlived by a re-entry returns early.
 * Both update paths scale time by the owner's attack speed multiplier.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class LocomotionStateFight : GameCharacterLocomotionState
	{
		/// <summary>
		/// Records the animation StartAnimationState last started. The FINISH and INTERRUPT
		/// variants blend with the move crossfade, while FALL and WALK use the idle crossfade.
		/// </summary>
		public enum AnimationState
		{
			SNAP,
			ATTACK,
			LAND,
			FALL,
			WALK,
			FALL_FINISH,
			WALK_FINISH,
			FALL_INTERRUPT,
			WALK_INTERRUPT
		}

		/// <summary>
		/// SNAP runs before the attack and is advanced only in fixed updates. ATTACK_MOVE is
		/// entered only for an attack with no animation that ignores both horizontal and upward
		/// attack move, so walking movement runs alongside it.
		/// </summary>
		public enum State
		{
			SNAP,
			ATTACK,
			ATTACK_MOVE
		}

		protected State state;

		protected AnimationState animationState;

		public bool IsSnapAvailable { get; set; }

		/// <summary>
		/// Incremented on each OnEnter. RunState compares a snapshot against it through
		/// IsAttackInterrupted.
		/// </summary>
		protected int AttackCount;

		/// <summary>
		/// Returned by Air(). It is recomputed on entry and at the top of each RunState pass, then
		/// overwritten whenever a fall, walk or land animation is chosen.
		/// </summary>
		protected bool isAir;

		private bool ignoreAttackMove;

		/// <summary>
		/// Refreshed from the active attack only when ignoreAttackMove is set; otherwise the
		/// previous value is kept and still passed to UpdateMovementFight.
		/// </summary>
		private bool ignoreAttackMoveBack;

		private bool ignoreAttackMoveUp;

		private bool ignoreCollisionAttackMove;

		/// <summary>
		/// Set when Owner.StartActiveAttackAnimation returns false. It suppresses FALL_FINISH and,
		/// together with both move-ignore flags, routes the attack into ATTACK_MOVE.
		/// </summary>
		private bool ignoreAttackAnimation;

		private const float SNAP_INTERRUPT_TIME = 1f;

		/// <summary>
		/// Accumulates scaled fixed-update time during SNAP so the snap cannot run for longer than
		/// 1 before the attack starts.
		/// </summary>
		private float snapTime;

		public LocomotionStateFight(bool _isSnapAvailable)
		{
			IsSnapAvailable = _isSnapAvailable;
		}

		public override float GetAttackBufferTime(float attackBufferTime)
		{
			return attackBufferTime;
		}

		/// <summary>
		/// Weapon animations are blocked only in the ATTACK phase; SNAP and ATTACK_MOVE allow them.
		/// </summary>
		public override bool CanShowWeaponAnimation()
		{
			return state != State.ATTACK;
		}

		/// <summary>
		/// Records the phase and starts the matching owner animation. LAND closes the parry window,
		/// resets the attack timer and starts the land state. FALL, WALK and the FINISH/INTERRUPT
		/// variants close the parry window, reset jump force and blend into a fall or walk
		/// animation. WALK alone resumes at the attack's move normalized time, and SNAP only
		/// records the value.
		/// </summary>
		protected void StartAnimationState(AnimationState _animationState)
		{
			animationState = _animationState;
			switch (animationState)
			{
			case AnimationState.ATTACK:
				ignoreAttackAnimation = !Owner.StartActiveAttackAnimation();
				break;
			case AnimationState.LAND:
				Owner.ParryWindowInactive();
				Owner.ResetActiveAttackTimer();
				Owner.StartLocomotionStateLand();
				break;
			case AnimationState.FALL:
				Owner.ParryWindowInactive();
				Owner.ResetJumpForce();
				Owner.StartAttackFallAnimation(Owner.GetActiveAttackIdleCrossfade(), 0f);
				break;
			case AnimationState.WALK:
				Owner.ParryWindowInactive();
				Owner.ResetJumpForce();
				Owner.StartAttackWalkAnimation(Owner.GetActiveAttackIdleCrossfade(), Owner.GetActiveAttackMoveNormalizedTime());
				break;
			case AnimationState.FALL_FINISH:
				// With no attack animation, the fall animation is skipped, but animationState
				// still becomes FALL_FINISH.
				if (!ignoreAttackAnimation)
				{
					Owner.ParryWindowInactive();
					Owner.ResetJumpForce();
					Owner.StartAttackFallAnimation(Owner.GetActiveAttackMoveCrossfade(), 0f);
				}
				break;
			case AnimationState.WALK_FINISH:
				Owner.ParryWindowInactive();
				Owner.ResetJumpForce();
				Owner.StartAttackWalkAnimation(Owner.GetActiveAttackMoveCrossfade(), 0f);
				break;
			case AnimationState.FALL_INTERRUPT:
				Owner.ParryWindowInactive();
				Owner.ResetJumpForce();
				Owner.StartAttackFallAnimation(Owner.GetActiveAttackMoveCrossfade(), 0f);
				break;
			case AnimationState.WALK_INTERRUPT:
				Owner.ParryWindowInactive();
				Owner.ResetJumpForce();
				Owner.StartAttackWalkAnimation(Owner.GetActiveAttackMoveCrossfade(), 0f);
				break;
			case AnimationState.SNAP:
				break;
			}
		}

		/// <summary>
		/// Counts the character as airborne when above land height or still rising, so a character
		/// just leaving the ground is already treated as in the air.
		/// </summary>
		protected bool IsAttackInAir()
		{
			return Owner.IsOverLandHeight() || Owner.IsMovingUp();
		}

		/// <summary>
		/// Entering ATTACK reads per-attack flags from the active attack, so StartAttack must call
		/// SetActiveAttack before this.
		/// </summary>
		protected void StartState(State _state)
		{
			state = _state;
			switch (state)
			{
			case State.SNAP:
				snapTime = 0f;
				Owner.ResetRigidBodyVelocityXZ();
				StartAnimationState(AnimationState.SNAP);
				break;
			case State.ATTACK:
			{
				ignoreAttackMove = Owner.GetActiveAttackIgnoreAttackMove();
				if (ignoreAttackMove)
				{
					ignoreAttackMoveBack = Owner.GetActiveAttackIgnoreAttackMoveBack();
				}
				ignoreAttackMoveUp = Owner.GetActiveAttackIgnoreAttackMoveUp();
				if (!ignoreAttackMove)
				{
					// Horizontal velocity is cleared only when the attack drives movement itself;
					// attacks that ignore attack move keep their momentum.
					Owner.ResetRigidBodyVelocityXZ();
				}
				ignoreCollisionAttackMove = Owner.GetActiveAttackIgnoreCollisionAttackMove();
				isAir = IsAttackInAir();
				StartAnimationState(AnimationState.ATTACK);
				// The recursive call changes only state, so the flags read above stay in effect
				// for ATTACK_MOVE.
				if (ignoreAttackAnimation && ignoreAttackMove && ignoreAttackMoveUp)
				{
					StartState(State.ATTACK_MOVE);
				}
				break;
			}
			}
		}

		/// <summary>
		/// True when the state was re-entered after the snapshot was taken, or when the owner's
		/// attack state is no longer active.
		/// </summary>
		protected bool IsAttackInterrupted(int _attackCount)
		{
			return _attackCount != AttackCount || !Owner.IsAttackStateActive();
		}

		/// <summary>
		/// The AttackCount snapshot is rechecked after owner calls that may restart or end the
		/// attack. Returning early keeps this pass from changing a newer attack's animation or
		/// state.
		/// </summary>
		protected void RunState(float time)
		{
			int attackCount = AttackCount;
			State state = this.state;
			if (state == State.ATTACK)
			{
				isAir = IsAttackInAir();
				// Death cancels the attack. If the attack animation is still current, a fall
				// interrupt is chosen when above land height and falling is allowed, otherwise a
				// walk interrupt, and then control is handed off.
				if (Owner.IsDeathState())
				{
					switch (animationState)
					{
					case AnimationState.ATTACK:
						if (Owner.IsOverLandHeight() && Owner.IsFallAvailable())
						{
							StartAnimationState(AnimationState.FALL_INTERRUPT);
						}
						else
						{
							StartAnimationState(AnimationState.WALK_INTERRUPT);
						}
						break;
					}
					Owner.InterruptActiveAttack();
					StartNextLocomotionState();
					return;
				}
				// Movement cancels the attack only if UpdateMovementFight reports movement, the
				// character is not stagger-moving and the attack allows a move cancel. The exit
				// mirrors the death path.
				if (Owner.UpdateMovementFight(time, ignoreAttackMove, ignoreAttackMoveBack) && !Owner.IsStaggerMove() && Owner.CanStartAttackMove())
				{
					switch (animationState)
					{
					case AnimationState.ATTACK:
						if (Owner.IsOverLandHeight() && Owner.IsFallAvailable())
						{
							StartAnimationState(AnimationState.FALL_INTERRUPT);
						}
						else
						{
							StartAnimationState(AnimationState.WALK_INTERRUPT);
						}
						break;
					}
					Owner.InterruptActiveAttack();
					StartNextLocomotionState();
					return;
				}
				if (IsAttackInterrupted(attackCount))
				{
					return;
				}
				// This fires at most once per attack, because it moves animationState away from
				// ATTACK.
				if (animationState == AnimationState.ATTACK && Owner.CanStartAttackIdleCrossfade())
				{
					if (IsAttackInAir() && Owner.IsFallAvailable())
					{
						isAir = true;
						StartAnimationState(AnimationState.FALL);
					}
					else
					{
						isAir = false;
						StartAnimationState(AnimationState.WALK);
					}
				}
				// Lands only a character that was airborne, is under land height and is not
				// rising. For example, a vertical velocity of -2 lands, but 0.5 does not.
				if (isAir && Owner.IsUnderLandHeight() && Owner.Velocity.y <= 0f && Owner.IsFallAvailable())
				{
					isAir = false;
					StartAnimationState(AnimationState.LAND);
				}
				Owner.UpdateFightStateEvent(time);
				// The interrupt check is repeated after each event update, because event handlers
				// can end or restart the attack.
				if (!IsAttackInterrupted(attackCount) && Owner.UpdateFightStateAttackFinished(time))
				{
					Owner.UpdateFightStateEventAfterFinish(time);
					if (!IsAttackInterrupted(attackCount))
					{
						float activeAttackIdleCrossfade = Owner.GetActiveAttackIdleCrossfade();
						// A finish animation is started here only if the attack animation is still
						// current and no idle crossfade is configured. Otherwise the fall or walk
						// animation chosen earlier decides the next state.
						if (animationState == AnimationState.ATTACK && activeAttackIdleCrossfade == 0f)
						{
							if (IsAttackInAir() && Owner.IsFallAvailable())
							{
								isAir = true;
								StartAnimationState(AnimationState.FALL_FINISH);
							}
							else
							{
								isAir = false;
								StartAnimationState(AnimationState.WALK_FINISH);
							}
						}
						StartNextLocomotionState();
					}
				}
			}
			else
			{
				// SNAP has no per-frame work here.
				if (state != State.ATTACK_MOVE)
				{
					return;
				}
				isAir = IsAttackInAir();
				Owner.UpdateMovementWalk(time, canMoveTowards: true);
				if (IsAttackInterrupted(attackCount))
				{
					return;
				}
				if (Owner.IsDeathState())
				{
					switch (animationState)
					{
					case AnimationState.ATTACK:
						if (Owner.IsOverLandHeight() && Owner.IsFallAvailable())
						{
							StartAnimationState(AnimationState.FALL_INTERRUPT);
						}
						else
						{
							StartAnimationState(AnimationState.WALK_INTERRUPT);
						}
						break;
					}
					Owner.InterruptActiveAttack();
					StartNextLocomotionState();
					return;
				}
				// Unlike the ATTACK branch, no land animation starts here; only the air flag is
				// cleared.
				if (isAir && Owner.IsUnderLandHeight() && Owner.Velocity.y <= 0f)
				{
					isAir = false;
				}
				Owner.UpdateFightStateEvent(time);
				if (!IsAttackInterrupted(attackCount) && Owner.UpdateFightStateAttackFinished(time))
				{
					Owner.UpdateFightStateEventAfterFinish(time);
					if (!IsAttackInterrupted(attackCount))
					{
						// Finishing an ATTACK_MOVE goes straight to walk, bypassing
						// StartNextLocomotionState.
						Owner.StartLocomotionStateWalk(10);
					}
				}
			}
		}

		/// <summary>
		/// time is scaled by attack speed; normalTime is the raw fixed step.
		/// </summary>
		protected void FixedRunState(float time, float normalTime)
		{
			switch (state)
			{
			case State.SNAP:
			{
				snapTime += time;
				// The snap ends when UpdateFightStateSnap returns false or snapTime passes 1. At
				// scaled steps of 0.02, that is after roughly 50 steps at most.
				if (!Owner.UpdateFightStateSnap(time) || snapTime > 1f)
				{
					StartState(State.ATTACK);
				}
				break;
			}
			case State.ATTACK:
			{
				float immovableValue = Owner.UpdateFightStateAttack(time, normalTime, ignoreAttackMove, ignoreAttackMoveUp, ignoreCollisionAttackMove);
				// Only ATTACK applies the returned immovable value; ATTACK_MOVE discards it.
				Owner.SetAsImmovableDuringFight(immovableValue);
				Owner.FixedUpdateFightStateEvent(time);
				break;
			}
			case State.ATTACK_MOVE:
				Owner.FixedUpdateMovementWalk(time);
				Owner.UpdateFightStateAttack(time, normalTime, ignoreAttackMove, ignoreAttackMoveUp, ignoreCollisionAttackMove);
				Owner.FixedUpdateFightStateEvent(time);
				break;
			}
		}

		/// <summary>
		/// Maps the last animation phase to the next locomotion state and the value passed to it.
		/// Fall phases fall back to walk when StartLocomotionStateFall returns false. It always
		/// returns true.
		/// </summary>
		protected bool StartNextLocomotionState()
		{
			switch (animationState)
			{
			case AnimationState.SNAP:
				Owner.StopFreezePosition();
				Owner.StartLocomotionStateWalk(-10);
				break;
			case AnimationState.ATTACK:
				Owner.StartFreezePositionX();
				Owner.StartLocomotionStateWalk(-10);
				break;
			case AnimationState.LAND:
				Owner.StartLocomotionStateWalk(50);
				break;
			case AnimationState.FALL:
				if (!Owner.StartLocomotionStateFall(10))
				{
					Owner.StartLocomotionStateWalk(-10);
				}
				break;
			case AnimationState.WALK:
				Owner.StartLocomotionStateWalk(0);
				break;
			case AnimationState.FALL_FINISH:
				if (!Owner.StartLocomotionStateFall(10))
				{
					Owner.StartLocomotionStateWalk(10);
				}
				break;
			case AnimationState.WALK_FINISH:
				Owner.StartLocomotionStateWalk(0);
				break;
			case AnimationState.FALL_INTERRUPT:
				if (!Owner.StartLocomotionStateFall(10))
				{
					Owner.StartLocomotionStateWalk(10);
				}
				break;
			case AnimationState.WALK_INTERRUPT:
				Owner.StartLocomotionStateWalk(10);
				break;
			}
			return true;
		}

		private void DebugLog(string text)
		{
			float mood = (float)Owner.Mood;
		}

		/// <summary>
		/// Bumping AttackCount makes any RunState pass from an earlier entry see itself as
		/// interrupted.
		/// </summary>
		public override void OnEnter()
		{
			isAir = IsAttackInAir();
			AttackCount++;
			Owner.ResetActiveGameMoveAnimation();
			Owner.StartHitEmptyAnimation(0f, 0f);
		}

		public override void OnExit()
		{
			Owner.IgnoreGravity(ignore: false);
			Owner.StopFreezePosition();
			Owner.StopAttack();
		}

		/// <summary>
		/// The multiplier scales both standard parameters and attack logic; for example, 1.5 with a
		/// frame time of 0.02 advances by 0.03.
		/// </summary>
		public override void OnUpdate(float time)
		{
			float attackSpeed = Owner.AttackSpeedMultiplier();
			UpdateStandardParameters(attackSpeed * time);
			RunState(attackSpeed * time);
		}

		public override bool Air()
		{
			return isAir;
		}

		public override void OnFixedUpdate(float time)
		{
			float attackSpeed = Owner.AttackSpeedMultiplier();
			FixedUpdateStandardParameters(attackSpeed * time);
			FixedRunState(attackSpeed * time, time);
			Owner.FixedUpdateFightState(attackSpeed * time);
		}

		public override bool CanResetWalkLerp()
		{
			return true;
		}

		/// <summary>
		/// Snap is used only if IsSnapAvailable is set and the active attack asks for it. The
		/// attack itself is started after the phase is chosen.
		/// </summary>
		public override void StartAttack(int _attackId, float _attackAngle, bool continuedAttack)
		{
			Owner.SetActiveAttack(_attackId, _attackAngle);
			if (IsSnapAvailable && Owner.CheckActiveAttackStartSnap())
			{
				StartState(State.SNAP);
			}
			else
			{
				StartState(State.ATTACK);
			}
			Owner.ForceRotationEnd();
			Owner.StartActiveAttack(continuedAttack);
		}

		/// <summary>
		/// Releasing guard does nothing. Holding guard cancels the attack only when the character
		/// is not stagger-moving, the attack allows guarding and the character is not above land
		/// height.
		/// </summary>
		public override bool GuardHold(bool on)
		{
			if (!on)
			{
				return false;
			}
			if (Owner.IsStaggerMove())
			{
				return false;
			}
			if (Owner.CanStartAttackGuard())
			{
				if (Owner.IsOverLandHeight())
				{
					return false;
				}
				Owner.InterruptActiveAttack();
				StartNextLocomotionState();
				return true;
			}
			return false;
		}

		public override bool StartKnockdown(bool Coop = false)
		{
			// Knockdown, evade and the heavy and parry actions below defer to the base or owner
			// checks. Only on success do they interrupt the attack, and knockdown and evades also
			// hide the collider.
			if (base.StartKnockdown(Coop))
			{
				Owner.InterruptActiveAttack();
				Owner.HideCharacterCollider();
				return true;
			}
			return false;
		}

		public override bool CanInterruptOnHit()
		{
			return true;
		}

		public override bool InterruptOnHit()
		{
			Owner.InterruptActiveAttack();
			StartNextLocomotionState();
			return true;
		}

		public override bool CanStartEvadeState()
		{
			if (base.CanStartEvadeState())
			{
				return Owner.CanStartAttackEvade();
			}
			return false;
		}

		public override bool StartEvadeState(Vector3 _gameMoveVector)
		{
			if (base.StartEvadeState(_gameMoveVector))
			{
				Owner.InterruptActiveAttack();
				Owner.HideCharacterCollider();
				return true;
			}
			return false;
		}

		public override bool StartEvadeStateToPositionWithSpeed(Vector3 targetPosition, float speed)
		{
			if (base.StartEvadeStateToPositionWithSpeed(targetPosition, speed))
			{
				Owner.InterruptActiveAttack();
				Owner.HideCharacterCollider();
				return true;
			}
			return false;
		}

		/// <summary>
		/// When the attack allows a jump, the attack is always interrupted. The jump state starts
		/// only when the character is not above land height and is over jump velocity, and true is
		/// returned either way.
		/// </summary>
		public override bool StartJumping()
		{
			if (Owner.IsStagger())
			{
				return false;
			}
			if (Owner.CanStartAttackJump())
			{
				if (!Owner.IsOverLandHeight() && Owner.IsOverJumpVelocity())
				{
					Owner.InterruptActiveAttack();
					Owner.StartLocomotionStateJump();
				}
				else
				{
					Owner.InterruptActiveAttack();
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Parry finishers and heavy attacks share the guard-cancel rule: the character must not be
		/// stagger-moving and CanStartAttackGuard must hold.
		/// </summary>
		public override bool CanStartParryFinisher()
		{
			if (Owner.IsStaggerMove())
			{
				return false;
			}
			if (!Owner.CanStartAttackGuard())
			{
				return false;
			}
			return true;
		}

		public override bool StartParryFinisher()
		{
			if (base.StartParryFinisher())
			{
				Owner.InterruptActiveAttack();
				return true;
			}
			return false;
		}

		public override bool CanStartHeavyAttack()
		{
			if (Owner.IsStaggerMove())
			{
				return false;
			}
			if (!Owner.CanStartAttackGuard())
			{
				return false;
			}
			return true;
		}

		public override bool StartHeavyAttack()
		{
			if (base.StartHeavyAttack())
			{
				Owner.InterruptActiveAttack();
				return true;
			}
			return false;
		}

		public override bool Fight()
		{
			return true;
		}

		public override bool CanStartParryStandardStagger()
		{
			return !Owner.IgnoreParryStandardStagger();
		}

		public override bool StartParryStandardStagger(IWeaponHitboxOwner DamageDealer)
		{
			if (Owner.StartLocomotionStateParryStandardStagger())
			{
				Owner.InterruptActiveAttack();
				return true;
			}
			return false;
		}

		public override bool CanStartParryFinisherStagger()
		{
			return !Owner.IgnoreParryFinisherStagger();
		}

		public override bool CanStartForceParryFinisherStagger()
		{
			return !Owner.IgnoreParryFinisherStagger();
		}

		public override bool StartParryFinisherStagger(IWeaponHitboxOwner DamageDealer)
		{
			if (Owner.StartLocomotionStateParryFinisherStagger())
			{
				Owner.InterruptActiveAttack();
				return true;
			}
			return false;
		}

		/// <summary>
		/// A synchronized interrupt ends the attack without choosing a next locomotion state.
		/// </summary>
		public override void SynchronizeInterruptState()
		{
			Owner.InterruptActiveAttack();
		}
	}
}
