/*
 * Idle-style state: on entry clears move input and the active move, updates only standard
 * parameters, and reports no position synchronization.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class LocomotionStateNone : GameCharacterLocomotionState
	{
		public override void OnEnter()
		{
			base.OnEnter();
			Owner.ResetMoveInputValue();
			Owner.ResetActiveGameMove();
		}

		public override void OnUpdate(float time)
		{
			UpdateStandardParameters(time);
		}

		public override void OnFixedUpdate(float time)
		{
			FixedUpdateStandardParameters(time);
		}

		/// <summary>
		/// Both sync queries answer false for as long as this state is active.
		/// </summary>
		public override bool CanSynchronizePosition()
		{
			return false;
		}

		public override bool CanFixSynchronizePosition()
		{
			return false;
		}
	}
}
