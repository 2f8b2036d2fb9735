/*
 * A short grace state after leaving the ground. Walk movement continues and jump force is still
 * applied, and a jump press goes straight to the jump state. Once Owner.GhostJumpDuration of
 * adjusted time has passed, it becomes a fall, with walk as fallback.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class LocomotionStateGhostJump : GameCharacterLocomotionState
	{
		private const float GhostJumpDuration = 0.1f;

		private float timer;

		public override void OnEnter()
		{
			timer = 0f;
		}

		public override void OnUpdate(float time)
		{
			UpdateStandardParameters(time);
			UpdateMovement(time);
			UpdateJump(time);
		}

		public override void OnFixedUpdate(float time)
		{
			FixedUpdateStandardParameters(time);
			Owner.FixedUpdateMovementWalk(time);
			Owner.SetAsImmovableDuringPhysicsMove();
		}

		protected void UpdateMovement(float time)
		{
			Owner.UpdateMovementWalkInput(time, canMoveTowards: true);
			Owner.UpdateMovementWalk(time, canMoveTowards: true);
		}

		protected void UpdateJump(float time)
		{
			float updateTime = Owner.GetUpdateTime(time);
			timer += updateTime;
			if (Owner.UpdateJumpForce(updateTime))
			{
				Owner.MoveWithJumpForce(updateTime, time);
			}
			// The landing check takes priority over the timer. Spent jump force while not above
			// land height lands the character even before the grace time ends.
			if (!Owner.IsJumpForce() && !Owner.IsOverLandHeight())
			{
				if (!Owner.StartLocomotionStateLand())
				{
					Owner.StartLocomotionStateWalk(-10);
				}
			}
			else if (timer >= Owner.GhostJumpDuration && !Owner.StartLocomotionStateFall(0))
			{
				Owner.StartLocomotionStateWalk(-10);
			}
		}

		public override bool Air()
		{
			return true;
		}

		public override bool StartJumping()
		{
			Owner.StartLocomotionStateJump();
			return true;
		}
	}
}
