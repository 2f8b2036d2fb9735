/*
 * Shows Steam's gamepad text input overlay for a TMP_InputField and copies the entered text back.
 * Show stores the field and enables the component only when the overlay opened; while enabled,
 * Update mirrors the overlay text into the field each frame and, once Steam stops returning text,
 * invokes onEndEdit and closes. Closing also happens when the overlay-changed event reports it
 * hidden or the field goes inactive; _Hide reads the final text, unregisters that event and
 * disables the component.
 */
using UnityEngine;
using TMPro;
using BrataDor;
using BrataDor.SteamPlatform;
using SolvaVo.Collections;
using Steamworks;

// Check steam if enabled and show overlay keyboard
// https://partner.steamgames.com/doc/features/inventory/screenshots#keyboard

namespace BrataDor
{
	public class VirtualKeyboard : Singleton<VirtualKeyboard>
	{
		TMP_InputField inputField;

		public static bool Show( string text, TMP_InputField inputField, InputControl.InputModuleType inputModuleType )
		{
			// Keyboard and mouse, or no input module, returns false without touching the
			// singleton.
			if ( inputModuleType == InputControl.InputModuleType.KeyboardAndMouse || inputModuleType == InputControl.InputModuleType.None )
			{
				return false;
			}

			return Instance._Show( text, inputField, inputModuleType );
		}

		public static void Hide()
		{
			// Hide acts only when InstanceOnDisable yields an object.
			if ( InstanceOnDisable )
			{
				InstanceOnDisable._Hide();
			}
		}

		//

		bool _Show( string text, TMP_InputField inputField, InputControl.InputModuleType inputModuleType )
		{
			if ( inputField == null )
			{
				enabled = false;
				return false;
			}

			this.inputField = inputField;

			if ( SteamManager.IsAuthenticated() && SteamUtils.IsOverlayEnabled() )
			{
				EGamepadTextInputMode inputMode = ( inputField.inputType == TMP_InputField.InputType.Password ) ? EGamepadTextInputMode.k_EGamepadTextInputModePassword : EGamepadTextInputMode.k_EGamepadTextInputModeNormal;
				EGamepadTextInputLineMode lineInputMode = ( inputField.lineType == TMP_InputField.LineType.SingleLine ) ? EGamepadTextInputLineMode.k_EGamepadTextInputLineModeSingleLine : EGamepadTextInputLineMode.k_EGamepadTextInputLineModeMultipleLines;
				string existingText = "";

				// inputField.text is passed as the overlay's starting text and characterLimit as
				// its maximum length; if Steam refuses to open it, the component stays disabled.
				if ( SteamUtils.ShowGamepadTextInput( inputMode, lineInputMode, existingText, (uint)inputField.characterLimit, inputField.text ) )
				{
					SteamManager.RegisterEventSteamOverlayChanged( EventSteamOverlayChanged );
					enabled = true;
					return true;
				}
			}

			enabled = false;

			return false;
		}

		void EventSteamOverlayChanged( bool isShowing )
		{
			if ( !isShowing && inputField != null && inputField.gameObject.activeInHierarchy )
			{
				_Hide();
			}
		}

		void _Hide()
		{
			uint existingTextLength = SteamUtils.GetEnteredGamepadTextLength();
			string enteredText;
			if ( SteamUtils.GetEnteredGamepadTextInput( out enteredText, existingTextLength ) )
			{
				// The field is written only when the text differs, so an unchanged overlay leaves
				// it untouched.
				if ( inputField != null && enteredText.CompareTo( inputField.text ) != 0 )
				{
					// Read text and assign it as input text
					inputField.text = enteredText;

					// No OnEndEdit is invoked automatically with value change here
				}
			}

			SteamManager.UnregisterEventSteamOverlayChanged( EventSteamOverlayChanged );

			enabled = false;
		}

		//

		void Update()
		{
			if ( inputField == null || !inputField.gameObject.activeInHierarchy )
			{
				_Hide();
				return;
			}

			uint existingTextLength = SteamUtils.GetEnteredGamepadTextLength();
			string enteredText;
			if ( SteamUtils.GetEnteredGamepadTextInput( out enteredText, existingTextLength ) )
			{
				if ( enteredText.CompareTo( inputField.text ) != 0 )
				{
					// Read text and assign it as input text
					inputField.text = enteredText;

					// No OnEndEdit is invoked automatically with value change here
				}
			}
			else
			{
				// A failed read is taken as the overlay having finished, so the edit is committed
				// through onEndEdit before hiding.
				inputField.onEndEdit?.Invoke( inputField.text );
				_Hide();
			}
		}
		//
	}
}
