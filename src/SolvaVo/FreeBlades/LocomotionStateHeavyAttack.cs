/*
 * Handles a heavy attack that runs for a fixed time. On entry it picks a random heavy attack
 * config and copies its timings, starts the start animation, sets stagger-attack and
 * IgnoreTakeHit, and starts a buff. Updates only rotate the character and advance a timer scaled
 * by StopFrameMultiply. Once the timer passes timerMax, or on death, the end animation plays and
 * the state hands off to walk. Parries are refused throughout, ParryFinisher reports the chosen
 * attack id, and the input buffer time comes from the config.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class LocomotionStateHeavyAttack : GameCharacterLocomotionState
	{
		private int heavyAttackId;

		public int heavyAttackConfigNumber;

		protected float timer;

		private float timerMax;

		private float timerStartMax;

		private float staggerAttack;

		private float toStartCrossfade;

		private float toEndCrossfade;

		private float inputBufferTime;

		public override int ParryFinisher()
		{
			return heavyAttackId;
		}

		public override bool Move()
		{
			return false;
		}

		public override bool CanResetWalkLerp()
		{
			return true;
		}

		public override void OnEnter()
		{
			heavyAttackConfigNumber = Owner.RandomHeavyAttack();
			GameCharacter.ParryFinisherConfig heavyAttack = Owner.GetHeavyAttack(heavyAttackConfigNumber);
			// If no config is found, the fields keep their values from the previous entry, or
			// their defaults on the first entry.
			if (heavyAttack != null)
			{
				heavyAttackId = heavyAttack.id;
				timerMax = heavyAttack.time;
				staggerAttack = heavyAttack.staggerAttack;
				toStartCrossfade = heavyAttack.toStartCrossfade;
				toEndCrossfade = heavyAttack.toEndCrossfade;
				inputBufferTime = heavyAttack.inputBufferTime;
			}
			timer = 0f;
			Owner.ResetActiveGameMove();
			Owner.ResetCharacterCollider();
			Owner.StartHeavyAttackStartAnimation(heavyAttackConfigNumber, toStartCrossfade, 0f);
			Owner.SetStaggerAttack(staggerAttack);
			Owner.IgnoreTakeHit = true;
			Owner.ActionStartHeavyAttack();
			BuffElement buffElement = Owner.buffComponent.AddBuffCached(129);
			// A buff element that AddBuffCached returns has its timer reset to 0 and is started on
			// the owner.
			if (buffElement != null)
			{
				buffElement.SetTimer(0f);
				buffElement.DoStart(Owner);
			}
		}

		/// <summary>
		/// Undoes the hit immunity set on entry, whichever way the state ends.
		/// </summary>
		public override void OnExit()
		{
			Owner.IgnoreTakeHit = false;
			Owner.ActionStopHeavyAttack();
		}

		public override float GetAttackBufferTime(float attackBufferTime)
		{
			return inputBufferTime;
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

		private bool IsFinished()
		{
			// The comparison is strict: with timerMax 1.2, a timer of exactly 1.2 keeps running
			// for one more frame.
			if (!(timer > timerMax))
			{
				return Owner.IsDeathState();
			}
			return true;
		}

		private void StartNextState()
		{
			Owner.StartHeavyAttackEndAnimation(heavyAttackConfigNumber, toEndCrossfade, 0f);
			Owner.StartLocomotionStateWalk(90);
		}

		public override bool CanParryHit(WeaponHitbox LastDamageHitbox)
		{
			return false;
		}

		public override bool CanStartParryStandard()
		{
			return false;
		}

		public override bool CanStartParryFinisher()
		{
			return false;
		}

		public override bool StartParryStandard()
		{
			return false;
		}

		public override bool StartParryFinisher()
		{
			return false;
		}
	}
}
