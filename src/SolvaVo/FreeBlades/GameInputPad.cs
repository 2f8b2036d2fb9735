using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades
{
	/// <summary>
	/// Game input of a player on a pad. Each frame the pad module fills the cache below for the
	/// player number PadId, and the character is driven from it.
	/// </summary>
	public class GameInputPad : GameInput
	{
		[NonSerialized]
		public float leftStickXCache, leftStickYCache, rightStickXCache, rightStickYCache;

		[NonSerialized]
		public bool buttonJumpHoldCache, buttonJumpPressedCache, buttonJumpReleasedCache, buttonDashPressedCache,
			buttonSpecial1PressedCache, buttonSpecial2PressedCache, buttonSpecial3PressedCache,
			buttonShoulder1PressedCache, buttonShoulder2PressedCache, buttonOptionsPressedCache, buttonHoldDirectionHoldCache,
			buttonSwitch1PressedCache, buttonSwitch2PressedCache, buttonSwitch3PressedCache, buttonSwitch4PressedCache,
			buttonProvocationPressedCache, buttonRagePressedCache, buttonGuardHoldCache,
			buttonAttack1HoldCache, buttonAttack1DownCache, buttonAttack2HoldCache, buttonAttack2DownCache,
			buttonUsePressedCache, buttonUseHoldCache;

		const float STICK_DEAD_ZONE = 0.2f;
		const float SPIN_STICK_MIN = 0.5f;

		readonly List<ComboConfig.ComboAttack> comboBuffer = new List<ComboConfig.ComboAttack>();
		float spinAngle;
		float previousStickAngle;
		bool previousGuardHold;

		/// <summary>
		/// The cache is cleared first, so a player whose device is gone reads no input.
		/// </summary>
		protected override void RunInput(float _time)
		{
			leftStickXCache = leftStickYCache = rightStickXCache = rightStickYCache = 0f;
			buttonJumpHoldCache = buttonJumpPressedCache = buttonJumpReleasedCache = buttonDashPressedCache =
				buttonSpecial1PressedCache = buttonSpecial2PressedCache = buttonSpecial3PressedCache =
				buttonShoulder1PressedCache = buttonShoulder2PressedCache = buttonOptionsPressedCache = buttonHoldDirectionHoldCache =
				buttonSwitch1PressedCache = buttonSwitch2PressedCache = buttonSwitch3PressedCache = buttonSwitch4PressedCache =
				buttonProvocationPressedCache = buttonRagePressedCache = buttonGuardHoldCache =
				buttonAttack1HoldCache = buttonAttack1DownCache = buttonAttack2HoldCache = buttonAttack2DownCache =
				buttonUsePressedCache = buttonUseHoldCache = false;

			UpdateInputCache();
			ControlPlayer();
		}

		protected virtual void UpdateInputCache()
		{
			InputModuleManager.UpdateInputCache(this);
		}

		/// <summary>
		/// Horizontal means toward the side the character faces.
		/// </summary>
		public override bool IsActionInput(ActionInput actionInput)
		{
			float facingX = Player != null && Player.IsFacingLeft() ? -leftStickXCache : leftStickXCache;
			switch (actionInput)
			{
				case ActionInput.Use: return buttonUsePressedCache;
				case ActionInput.UseHold: return buttonUseHoldCache;
				case ActionInput.Up: return leftStickYCache > 0.5f;
				case ActionInput.Down: return leftStickYCache < -0.5f;
				case ActionInput.Horizontal: return facingX > 0.5f;
				case ActionInput.HorizontalInverted: return facingX < -0.5f;
				default: return false;
			}
		}

		public override Vector2 LeftStick(int PlayerId)
		{
			return new Vector2(leftStickXCache, leftStickYCache);
		}

		public override bool ButtonJumpHold() { return buttonJumpHoldCache; }
		public override bool ButtonJumpPressed() { return buttonJumpPressedCache; }
		public override bool ButtonJumpReleased() { return buttonJumpReleasedCache; }
		public override bool IsEvadeKeyPressed() { return buttonDashPressedCache; }
		public override bool IsSpecial1ButtonPressed() { return buttonSpecial1PressedCache; }
		public override bool IsSpecial2ButtonPressed() { return buttonSpecial2PressedCache; }
		public override bool IsSpecial3ButtonPressed() { return buttonSpecial3PressedCache; }
		public override bool IsShoulder1ButtonPressed() { return buttonShoulder1PressedCache; }
		public override bool IsShoulder2ButtonPressed() { return buttonShoulder2PressedCache; }
		public override bool WasOptionsButtonPressed() { return buttonOptionsPressedCache; }
		public override bool IsLockDirectionButtonHolding() { return buttonHoldDirectionHoldCache; }
		public override bool IsProvocationButtonPressed() { return buttonProvocationPressedCache; }
		public override bool IsRageKeyPressed() { return buttonRagePressedCache; }

		public override int SlotGameCharacterButtonPressed()
		{
			if (buttonSwitch1PressedCache) return 0;
			if (buttonSwitch2PressedCache) return 1;
			if (buttonSwitch3PressedCache) return 2;
			if (buttonSwitch4PressedCache) return 3;
			return -1;
		}

		protected override void UseComboConfigButton(int comboConfigButtonId)
		{
			StartComboAttack(comboConfigButtonId);
		}

		protected override void UseComboConfigSpin(bool clockwise)
		{
			bool air = Player != null && RefreshComboState(Player).Air;
			StartComboAttack(air ? ComboConfig.BUTTON_ID_AIR_SPINNING : ComboConfig.BUTTON_ID_SPINNING);
		}

		/// <summary>
		/// Drives the controlled character from this frame's cache: slot switch, external actions,
		/// movement, jump, evade, guard, taunt, rage and attacks. The right stick aims the attacks
		/// (the left one when it rests) and a full turn of it is a spin attack.
		/// </summary>
		void ControlPlayer()
		{
			GameCharacter character = Player;
			if (character == null || !character.IsControlEnabled || !GameConfig.IsGlobalGameInputEnabled())
			{
				return;
			}

			GameInputManager.PlayerInput playerInput = GameInputManager.GetPlayerInputForGameCharacter(character);
			int slot = SlotGameCharacterButtonPressed();
			if (slot >= 0 && playerInput != null)
			{
				GameInputManager.ChangeGameCharacterToSlot(playerInput.id, slot, true);
				return;
			}

			if (!character.CanBeControlled() || character.ControlExternalActionUsingInput(this))
			{
				return;
			}

			Vector2 move = LeftStick(PadId);
			if (move.magnitude < STICK_DEAD_ZONE)
			{
				move = Vector2.zero;
			}

			if (character.CanBeMovedByController())
			{
				character.SetMoveDirectionLocked(IsLockDirectionButtonHolding());
				character.SetInputMoveVelocity(move, Mathf.Clamp01(move.magnitude));
			}

			if (ButtonJumpPressed())
			{
				character.StartJumping();
			}
			else if (ButtonJumpHold())
			{
				character.HoldJumping();
			}
			if (ButtonJumpReleased())
			{
				character.StopJumping();
			}

			if (IsEvadeKeyPressed())
			{
				character.StartEvade(GameCharacter.GetGameMoveVector(move));
			}

			if (buttonGuardHoldCache != previousGuardHold)
			{
				previousGuardHold = buttonGuardHoldCache;
				character.GuardHold(buttonGuardHoldCache);
			}

			if (IsProvocationButtonPressed())
			{
				character.StartProvocation();
			}

			if (IsRageKeyPressed() && playerInput != null && playerInput.gamePlayerScore.IsRaged() && character.StartRage())
			{
				playerInput.gamePlayerScore.ResetRage();
			}

			Vector2 attackStick = new Vector2(rightStickXCache, rightStickYCache);
			if (attackStick.sqrMagnitude < STICK_DEAD_ZONE * STICK_DEAD_ZONE)
			{
				attackStick = move;
			}

			if (buttonAttack1DownCache)
			{
				UseComboConfigButton(GetAttackButtonId(attackStick, RefreshComboState(character).Air));
			}
			if (buttonAttack2DownCache)
			{
				UseComboConfigButton(attackStick.y > 0.5f ? ComboConfig.BUTTON_ID_HEAVY_ATTACK_VERTICAL_UP : attackStick.y < -0.5f ? ComboConfig.BUTTON_ID_HEAVY_ATTACK_DOWN : ComboConfig.BUTTON_ID_HEAVY_ATTACK_HORIZONTAL_DIRECTION);
			}
			if (IsSpecial1ButtonPressed()) UseComboConfigButton(ComboConfig.BUTTON_ID_SPECIAL_1);
			if (IsSpecial2ButtonPressed()) UseComboConfigButton(ComboConfig.BUTTON_ID_SPECIAL_2);
			if (IsSpecial3ButtonPressed()) UseComboConfigButton(ComboConfig.BUTTON_ID_SPECIAL_3);
			if (IsShoulder1ButtonPressed()) UseComboConfigButton(ComboConfig.BUTTON_ID_SHOULDER_L);
			if (IsShoulder2ButtonPressed()) UseComboConfigButton(ComboConfig.BUTTON_ID_SHOULDER_R);

			UpdateSpin(attackStick);
		}

		/// <summary>
		/// Up, diagonal up, diagonal down or sideways by the stick direction; the air variants are 5
		/// ids further, and straight down in the air is its own attack.
		/// </summary>
		static int GetAttackButtonId(Vector2 stick, bool air)
		{
			if (air && stick.y < -0.5f && Mathf.Abs(stick.x) < 0.5f)
			{
				return ComboConfig.BUTTON_ID_AIR_DOWN;
			}

			int buttonId = ComboConfig.BUTTON_ID_HORIZONTAL_DIRECTION;
			if (stick.y > 0.5f)
			{
				buttonId = Mathf.Abs(stick.x) < 0.5f ? ComboConfig.BUTTON_ID_VERTICAL_UP : ComboConfig.BUTTON_ID_DIAGONAL_UP;
			}
			else if (stick.y < -0.5f)
			{
				buttonId = ComboConfig.BUTTON_ID_DIAGONAL_DOWN;
			}

			return air ? buttonId + ComboConfig.BUTTON_ID_AIR_HORIZONTAL_DIRECTION : buttonId;
		}

		/// <summary>
		/// A full turn of the attack stick, held past half way, is a spin.
		/// </summary>
		void UpdateSpin(Vector2 stick)
		{
			if (stick.magnitude < SPIN_STICK_MIN)
			{
				spinAngle = 0f;
				return;
			}

			float angle = Mathf.Atan2(stick.y, stick.x) * Mathf.Rad2Deg;
			if (spinAngle != 0f || previousStickAngle != 0f)
			{
				spinAngle += Mathf.DeltaAngle(previousStickAngle, angle);
			}
			previousStickAngle = angle;

			if (Mathf.Abs(spinAngle) >= 360f)
			{
				UseComboConfigSpin(spinAngle < 0f);
				spinAngle = 0f;
			}
		}

		/// <summary>
		/// The character's combo state refreshed as the AI refreshes it before it picks an attack.
		/// </summary>
		static ComboConfig.ComboType RefreshComboState(GameCharacter character)
		{
			if (character.IsAttackActive()) character.RefreshPlayerComboStateAttack();
			else character.RefreshPlayerComboStateReset();
			return character.GetPlayerComboState();
		}

		/// <summary>
		/// Starts the attack that the character's combo config gives for the button: the next step
		/// of the running combo once its combo window is open, or a first attack once no attack is running.
		/// </summary>
		void StartComboAttack(int comboConfigButtonId)
		{
			GameCharacter character = Player;
			if (character == null || character.ComboKonfig == null)
			{
				return;
			}

			if (!character.IsAttackActive())
			{
				comboBuffer.Clear();
			}
			else if (!character.CanStartNextComboHit())
			{
				return;
			}

			ComboConfig.ComboType comboState = RefreshComboState(character);
			int sequence = character.ComboKonfig.NextIsCombo(comboBuffer, comboConfigButtonId, comboState);
			int attackId = character.ComboKonfig.GetNextCombo(comboBuffer, comboConfigButtonId, comboState, sequence);
			if (sequence < 0)
			{
				comboBuffer.Clear();
			}

			Vector2 stick = LeftStick(PadId);
			float angle = stick.sqrMagnitude > STICK_DEAD_ZONE * STICK_DEAD_ZONE ? Mathf.Atan2(stick.y, Mathf.Abs(stick.x)) * Mathf.Rad2Deg : 0f;
			if (character.BeginBuferedAttack(attackId, angle, false, comboBuffer.Count > 0))
			{
				comboBuffer.Add(new ComboConfig.ComboAttack { Id = attackId, ButtonId = comboConfigButtonId });
			}
		}
	}
}
