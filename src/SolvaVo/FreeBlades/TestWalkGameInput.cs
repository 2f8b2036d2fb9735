/*
 * Input source that reports no input at all. Every button query returns false, the stick is zero
 * and the slot query returns -1. RunInput and the combo hooks do nothing. A character driven by it
 * receives no commands.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class TestWalkGameInput : GameInput
	{
		protected override void RunInput(float _time)
		{
		}

		public override bool IsActionInput(ActionInput actionInput)
		{
			return false;
		}

		public override Vector2 LeftStick(int PlayerId)
		{
			return Vector2.zero;
		}

		public override bool ButtonJumpHold()
		{
			return false;
		}

		public override bool ButtonJumpPressed()
		{
			return false;
		}

		public override bool ButtonJumpReleased()
		{
			return false;
		}

		public override bool IsEvadeKeyPressed()
		{
			return false;
		}

		public override bool IsSpecial1ButtonPressed()
		{
			return false;
		}

		public override bool IsSpecial2ButtonPressed()
		{
			return false;
		}

		public override bool IsSpecial3ButtonPressed()
		{
			return false;
		}

		public override bool IsShoulder1ButtonPressed()
		{
			return false;
		}

		public override bool IsShoulder2ButtonPressed()
		{
			return false;
		}

		public override bool WasOptionsButtonPressed()
		{
			return false;
		}

		public override bool IsLockDirectionButtonHolding()
		{
			return false;
		}

		protected override void UseComboConfigButton(int comboConfigButtonId)
		{
		}

		protected override void UseComboConfigSpin(bool clockwise)
		{
		}

		public override int SlotGameCharacterButtonPressed()
		{
			// The only non-false answer in this input: -1 rather than a slot index.
			return -1;
		}

		public override bool IsProvocationButtonPressed()
		{
			return false;
		}

		public override bool IsRageKeyPressed()
		{
			return false;
		}
	}
}
