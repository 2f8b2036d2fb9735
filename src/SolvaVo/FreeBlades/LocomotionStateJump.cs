/*
 * Handles the rising part of a jump. Fixed updates raise JumpLerp by the adjusted time and set
 * jump force along a two-part ramp, from JumpSpeed to JumpSpeedMid up to JumpMin, then to
 * JumpSpeedEnd up to JumpMax. The frame update hands off to fly-up once the minimum rise is done
 * and the jump button is released or the maximum is reached.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class LocomotionStateJump : GameCharacterLocomotionState
	{
		private float JumpLerp;

		private bool JumpHolding;

		public override void OnEnter()
		{
			JumpLerp = 0f;
			JumpHolding = true;
			Owner.StartJumpAnimation(Owner.ToJumpCrossfade, 0f);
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
			// With JumpMin 0.1 and JumpMax 0.3, releasing at 0.05 still rises until JumpLerp
			// exceeds 0.1, while holding the button rises until it exceeds 0.3.
			if (!(JumpLerp <= Owner.JumpMin) && (!(JumpLerp <= Owner.JumpMax) || !JumpHolding))
			{
				Owner.StartLocomotionStateFlyUp();
			}
		}

		protected void FixedUpdateJump(float time)
		{
			float updateTime = Owner.GetUpdateTime(time);
			Owner.FixedUpdateMovementWalk(updateTime);
			JumpLerp += updateTime;
			// Example: JumpSpeed 10, JumpSpeedMid 6 and JumpMin 0.1 give a force of 8 at JumpLerp
			// 0.05.
			if (JumpLerp <= Owner.JumpMin)
			{
				Owner.SetJumpForce(Mathf.Lerp(Owner.JumpSpeed, Owner.JumpSpeedMid, JumpLerp / Owner.JumpMin));
				UpdateJumpForce(updateTime, time);
			}
			else if (JumpLerp <= Owner.JumpMax)
			{
				Owner.SetJumpForce(Mathf.Lerp(Owner.JumpSpeedMid, Owner.JumpSpeedEnd, (JumpLerp - Owner.JumpMin) / (Owner.JumpMax - Owner.JumpMin)));
				UpdateJumpForce(updateTime, time);
			}
			else
			{
				// Past JumpMax, the force holds at JumpSpeedEnd until the next frame update
				// switches to fly-up.
				Owner.SetJumpForce(Owner.JumpSpeedEnd);
				UpdateJumpForce(updateTime, time);
			}
		}

		protected void UpdateJumpForce(float _updateTime, float time)
		{
			Owner.MoveWithJumpForce(_updateTime, time);
		}

		public override bool HoldJumping()
		{
			return false;
		}

		/// <summary>
		/// Releasing the button only clears the hold flag; UpdateJump acts on it once JumpMin has
		/// passed.
		/// </summary>
		public override bool StopJumping()
		{
			JumpHolding = false;
			return true;
		}

		public override bool CanInterruptOnHit()
		{
			return true;
		}

		/// <summary>
		/// A hit cancels jump force and moves on to fly-up instead of ending the airborne phase.
		/// </summary>
		public override bool InterruptOnHit()
		{
			Owner.SetJumpForce(0f);
			Owner.StartLocomotionStateFlyUp();
			return true;
		}

		public override bool Air()
		{
			return true;
		}

		/// <summary>
		/// A ground-layer contact of collision type 10 ends the rise at once, without waiting for
		/// JumpMin.
		/// </summary>
		public override void DoCollisionStay(Collision collisionInfo)
		{
			int groundLayer = LayerMask.NameToLayer("Ground");
			if (collisionInfo.gameObject.layer == groundLayer && Owner.GetCollisionType(collisionInfo) == 10)
			{
				Owner.SetJumpForce(0f);
				Owner.StartLocomotionStateFlyUp();
			}
		}
	}
}
