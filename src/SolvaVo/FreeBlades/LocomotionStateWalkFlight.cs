/*
 * Keeps the walk locomotion for a flying enemy: gravity is switched off while the state is active
 * and back on when it exits. Each frame, a small state machine moves between idle, walking,
 * running and a run-stop brake, and then applies movement. The choice between turning in place and
 * walking is made the same way in the frame update and the fixed physics step. An extra ascend
 * animation step runs when the owner is a GameEnemyTengu.
 */
using UnityEngine;
using UnityEngine.AI;

namespace SolvaVo.FreeBlades
{
	public class LocomotionStateWalkFlight : LocomotionStateWalk
	{
		/// <summary>
		/// Filled in on the first OnEnter by casting Owner; it stays null for owners of any other
		/// type, and then the ascend animation step is skipped.
		/// </summary>
		private GameEnemyTengu OwnerFlyer;

		public LocomotionStateWalkFlight(bool _isRunStopAvailable, bool _isGuardAvailable, bool _isIdleWaitAvailable, bool _isIdleTurnAvailable) : base(_isRunStopAvailable, _isGuardAvailable, _isIdleWaitAvailable, _isIdleTurnAvailable) {
		}

		public override void OnEnter() {
			base.OnEnter();

			if (OwnerFlyer == null) OwnerFlyer = Owner as GameEnemyTengu;

			Owner.IgnoreGravity(true);
		}

		public override void OnExit() {
			base.OnExit();
			Owner.IgnoreGravity(false);
		}

		public override void OnUpdate(float time) {
			// Captured before the input and parameter updates run, so TryBreakRunStop compares
			// against the previous frame's move value.
			var lastValue = Owner.MoveValue;

			UpdateStandardParameters(time);
			UpdateGuard(time);

			UpdateMovementInput(time);

			UpdateIdleWaitState(time);
			UpdateIdleTurnState(time);

			switch (state) {
				case State.IDLE: {
						walkCounter++;
						if (!Owner.IsIdle()) StartState(State.WALKING);
						else timer += time;

						break;
					}

				case State.WALKING: {
						if (Owner.IsIdle()) {
							StartState(State.IDLE);
						}
						else if (Owner.IsRunning()) {
							StartState(State.RUNNING);
						}

						break;
					}

				case State.RUNNING: {
						timer += time;

						if (IsRunStopAvailable) UpdateDirectionLerp();

						// The run stop needs two qualifying frames (runStopCounter 0→1→2), and the
						// return to walking needs two frames without running. Both counters clear
						// only on a frame where the owner keeps running with no stop condition.
						if (IsRunStopAvailable && Owner.CanStartRunningStop(time) && timer >= Owner.RunStop_MinRunTime) {
							runStopCounter++;

							if (runStopCounter >= 2) StartState(State.RUNNING_STOP);
						} else {
							if (!Owner.IsRunning()) {
								walkCounter++;

								if (walkCounter >= 2) StartState(State.WALKING);
							} else {
								runStopCounter = 0;
								walkCounter = 0;
							}
						}
						break;
					}

				case State.RUNNING_STOP: {
						timer += time;

						// Here walkCounter acts as a once-only flag. The idle direction is forced
						// the first time the timer reaches WalkToRunStopCrossfade while the
						// counter is still zero.
						if ((timer >= Owner.WalkToRunStopCrossfade) && walkCounter == 0) {
							walkCounter = 1;

							Owner.ForceSetIdleAnimationDirection();
						}

						// Fresh input can cut the brake short and go straight back to a walk
						// animation. Otherwise the brake ends after RunStop_Time.
						if (TryBreakRunStop(lastValue)) {
							Owner.StartWalkAnimation(Owner.RunStopToWalkCrossfade, 0);
							Owner.ForceActiveGameMoveForTarget();
							StartState(State.IDLE);
						} else if (timer >= Owner.RunStop_Time) StartState(State.IDLE);

						break;
					}

				case State.FORCED_IDLE: {
						break;
					}
			}

			UpdateMovement(time);
		}

		public override void OnFixedUpdate(float time) {
			FixedUpdateStandardParameters(time);

			// The same condition as in UpdateMovement, so the physics step only rotates whenever
			// the frame update does.
			if (state == State.RUNNING_STOP || state == State.IDLE || Owner.IsOnSlope()) {
				Owner.FixedUpdateOnlyGameRotationAndForceIdleAnimation(time, state == State.RUNNING_STOP);
			} else {
				Owner.FixedUpdateMovementWalk(time);
			}

			Owner.SetAsImmovableDuringPhysicsMove();
		}

		protected override void UpdateMovement(float time) {
			if ((state == State.RUNNING_STOP) || (state == State.IDLE) || Owner.IsOnSlope()) {
				Owner.UpdateOnlyGameRotationAndForceIdleAnimation(time, state == State.RUNNING_STOP);
			} else {
				Owner.UpdateMovementWalk(time, true);
			}

			if (OwnerFlyer != null) OwnerFlyer.UpdateAnimationAscend(time);

			// Checked last, after movement, so death takes over from this state on the frame it is
			// seen.
			if (Owner.IsDeathState()) Owner.StartLocomotionStateIdleDeath();
		}
	}
}
