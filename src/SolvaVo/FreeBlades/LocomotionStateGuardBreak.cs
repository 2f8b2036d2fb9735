/*
 * Handles the stagger after a guard break. On entry it sets stagger-move and stagger-attack for
 * StaggerTime, resets collider and movement, and starts the parry stagger animation. Updates only
 * rotate the character and advance a timer scaled by StopFrameMultiply, and the state ends through
 * the same path when time runs out, on death or on an allowed hit.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class LocomotionStateGuardBreak : GameCharacterLocomotionState
	{
		protected float timer;

		private float timerMax;

		private float animationEndLength;

		private bool CanBeInterruptedByHit;

		/// <summary>
		/// Overridable stagger length, read once per entry.
		/// </summary>
		public virtual float StaggerTime => Owner.GuardStamina_Stagger;

		public LocomotionStateGuardBreak(bool _canBeInterruptedByHit)
		{
			CanBeInterruptedByHit = _canBeInterruptedByHit;
		}

		public override void OnEnter()
		{
			float staggerTime = StaggerTime;
			timer = 0f;
			timerMax = staggerTime;
			animationEndLength = Owner.GuardStamina_StartEndAnim;
			Owner.ParryWindowInactive();
			Owner.ResetCharacterCollider();
			Owner.ResetActiveGameMove();
			Owner.SetStaggerMove(staggerTime);
			Owner.SetStaggerAttack(staggerTime);
			Owner.RefreshStagger();
			Owner.StartHitEmptyAnimation(0f, 0f);
			Owner.StartParryStaggerStartAnimation(Owner.ToParryStaggerCrossfade, 0f);
			Owner.StartFsmStateStagger();
		}

		public override void OnUpdate(float time)
		{
			UpdateStandardParameters(time);
			float scaledTime = time * Owner.StopFrameMultiply;
			timer += scaledTime;
			UpdateMovement(scaledTime);
			if (IsFinished())
			{
				StartNextState();
			}
		}

		public override void OnFixedUpdate(float time)
		{
			FixedUpdateStandardParameters(time);
			float time2 = time * Owner.StopFrameMultiply;
			Owner.FixedUpdateOnlyGameRotation(time2);
			Owner.SetAsImmovableDuringPhysicsMove();
		}

		private void UpdateMovement(float time)
		{
			Owner.UpdateOnlyGameRotation(time);
		}

		/// <summary>
		/// Finishes animationEndLength early so the end animation plays within the stagger. For
		/// example, a stagger of 2 with an end length of 0.5 ends once the timer passes 1.5; death
		/// ends it at once.
		/// </summary>
		private bool IsFinished()
		{
			if (!(timer > timerMax - animationEndLength))
			{
				return Owner.IsDeathState();
			}
			return true;
		}

		/// <summary>
		/// Zeroes force and starts the stagger end animation before handing off to walk.
		/// </summary>
		private void StartNextState()
		{
			Owner.SetForce(0f);
			Owner.StartParryStaggerEndAnimation(Owner.ParryStaggerToParryStaggerEndCrossfade, 0f);
			Owner.StartLocomotionStateWalk(60);
		}

		public override bool CanInterruptOnHit()
		{
			return CanBeInterruptedByHit;
		}

		/// <summary>
		/// Only a state built with true lets a hit cut the stagger short.
		/// </summary>
		public override bool InterruptOnHit()
		{
			if (CanBeInterruptedByHit)
			{
				InterruptState();
				return true;
			}
			return false;
		}

		private void InterruptState()
		{
			StartNextState();
		}
	}
}
