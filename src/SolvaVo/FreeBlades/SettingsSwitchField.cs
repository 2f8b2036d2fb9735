/*
 * Drives a row of toggles with at most one on, using that toggle's index as intValue. Left/right
 * step through the indices without wrapping. ValueSwitch plays a click when the index changes,
 * applies it and always reports a finished change. With a null or empty toggle array the toggles
 * are left alone and intValue falls back to -1.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades
{
	public class SettingsSwitchField : SettingsField
	{
		[Header("Switch")]
		public Toggle[] toggleSwitch;

		private bool HasToggles
		{
			get { return toggleSwitch != null && toggleSwitch.Length > 0; }
		}

		public override void OnClick()
		{
			if (HasToggles)
			{
			}
		}

		public override void OnExit()
		{
		}

		public override void OnChangeEnd()
		{
			if (HasToggles)
			{
				ValueChanged(true);
			}
		}

		public override void MoveLeft()
		{
			if (HasToggles)
			{
				int CurrentValue = intValue;
				if (CurrentValue > 0)
				{
					MenuSounds.PlaySound("ButtonClick");
					CurrentValue--;
					ValueSwitch(CurrentValue);
				}
			}
		}

		public override void MoveRight()
		{
			if (HasToggles)
			{
				int CurrentValue = intValue;
				if (CurrentValue < toggleSwitch.Length - 1)
				{
					MenuSounds.PlaySound("ButtonClick");
					CurrentValue++;
					ValueSwitch(CurrentValue);
				}
			}
		}

		public override void ValueSwitch(int id)
		{
			if (_isChanging)
			{
				return;
			}
			// LastIntValue still holds the old index here; it starts at -1, so the first switch
			// always plays a click.
			if (LastIntValue != id)
			{
				MenuSounds.PlaySound("ButtonClick");
			}
			if (HasToggles)
			{
				intValue = id;
			}
			UpdatePreview();
			OnValueChanged?.Invoke(this, true);
		}

		public override int intValue
		{
			get
			{
				if (HasToggles)
				{
					return LastIntValue;
				}
				return base.intValue;
			}
			protected set
			{
				// Any ValueSwitch call made while the isOn flags are being rewritten returns early
				// because of this flag.
				_isChanging = true;
				if (HasToggles)
				{
					for (int i = 0; i < toggleSwitch.Length; i++)
					{
						toggleSwitch[i].isOn = i == value;
					}
					LastIntValue = value;
				}
				UpdatePreview();
				_isChanging = false;
			}
		}
	}
}
