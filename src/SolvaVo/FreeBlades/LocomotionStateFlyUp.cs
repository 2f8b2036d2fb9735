/*
 * Handles the airborne phase after a jump. Each frame applies walk input and movement, then
 * switches to fall once above land height and falling, or to land (with walk as fallback) once
 * jump force is spent and the character is not above land height. Fixed updates keep moving with
 * jump force while UpdateJumpForce returns true.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class LocomotionStateFlyUp : GameCharacterLocomotionState
	{
		public override void OnUpdate(float time)
		{
			UpdateStandardParameters(time);
			UpdateMovement(time);
			UpdateJump(time);
		}

		public override void OnFixedUpdate(float time)
		{
			FixedUpdateStandardParameters(time);
			FixedUpdateJump(time);
			Owner.SetAsImmovableDuringPhysicsMove();
		}

		protected void UpdateMovement(float time)
		{
			Owner.UpdateMovementWalkInput(time, canMoveTowards: true);
			Owner.UpdateMovementWalk(time, canMoveTowards: true);
		}

		protected void UpdateJump(float time)
		{
			if (Owner.IsOverLandHeight() && Owner.IsFallingVelocity())
			{
				if (!Owner.StartLocomotionStateFall(0))
				{
					Owner.StartLocomotionStateWalk(-10);
				}
			}
			else if (!Owner.IsJumpForce() && !Owner.IsOverLandHeight() && !Owner.StartLocomotionStateLand())
			{
				Owner.StartLocomotionStateWalk(-10);
			}
		}

		protected void FixedUpdateJump(float time)
		{
			// Physics steps use Owner.GetUpdateTime's adjusted time, while MoveWithJumpForce also
			// receives the raw time.
			float updateTime = Owner.GetUpdateTime(time);
			Owner.FixedUpdateMovementWalk(updateTime);
			if (Owner.UpdateJumpForce(updateTime))
			{
				Owner.MoveWithJumpForce(updateTime, time);
			}
		}

		public override bool Air()
		{
			return true;
		}

		/// <summary>
		/// A ground-layer contact of collision type 10 cancels the remaining jump force, letting
		/// UpdateJump end the state.
		/// </summary>
		public override void DoCollisionStay(Collision collisionInfo)
		{
			int groundLayer = LayerMask.NameToLayer("Ground");
			if (collisionInfo.gameObject.layer == groundLayer && Owner.GetCollisionType(collisionInfo) == 10)
			{
				Owner.SetJumpForce(0f);
			}
		}
	}
}
