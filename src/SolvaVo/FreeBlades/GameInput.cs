using UnityEngine;

namespace SolvaVo.FreeBlades
{
	/// <summary>
	/// One source of game input for one player, run by GameInputSystem every frame. Subclasses
	/// answer the input queries and drive the controlled character from them.
	/// </summary>
	public abstract class GameInput : MonoBehaviour
	{
		public enum ActionInput
		{
			Use,
			UseHold,
			Up,
			Down,
			Horizontal,
			HorizontalInverted,
		}

		/// <summary>
		/// InputModuleManager player number whose devices feed this input.
		/// </summary>
		public int PadId;

		/// <summary>
		/// The character this input controls; GameInputManager sets it.
		/// </summary>
		public GameCharacter Player;

		protected virtual void OnEnable()
		{
			GameInputSystem.Register(this);
		}

		protected virtual void OnDisable()
		{
			GameInputSystem.Unregister(this);
		}

		public void OnUpdate(float time)
		{
			RunInput(time);
		}

		protected abstract void RunInput(float _time);

		public abstract bool IsActionInput(ActionInput actionInput);
		public abstract Vector2 LeftStick(int PlayerId);
		public abstract bool ButtonJumpHold();
		public abstract bool ButtonJumpPressed();
		public abstract bool ButtonJumpReleased();
		public abstract bool IsEvadeKeyPressed();
		public abstract bool IsSpecial1ButtonPressed();
		public abstract bool IsSpecial2ButtonPressed();
		public abstract bool IsSpecial3ButtonPressed();
		public abstract bool IsShoulder1ButtonPressed();
		public abstract bool IsShoulder2ButtonPressed();
		public abstract bool WasOptionsButtonPressed();
		public abstract bool IsLockDirectionButtonHolding();
		protected abstract void UseComboConfigButton(int comboConfigButtonId);
		protected abstract void UseComboConfigSpin(bool clockwise);
		/// <summary>
		/// The character slot asked for this frame, or -1.
		/// </summary>
		public abstract int SlotGameCharacterButtonPressed();
		public abstract bool IsProvocationButtonPressed();
		public abstract bool IsRageKeyPressed();
	}
}
