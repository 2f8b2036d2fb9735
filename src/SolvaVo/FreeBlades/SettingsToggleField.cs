/*
 * Binds a single Unity Toggle: a click flips it, left forces it off and right forces it on, and
 * left/right play a click only when the state actually changes. isOn and boolValue both read and
 * write toggle.isOn under _isChanging, and without a toggle they fall back to the base results.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades
{
	public class SettingsToggleField : SettingsField
	{
		[Header("Toggle")]
		public Toggle toggle;

		public override void OnClick()
		{
			if (toggle)
			{
				// A click always plays the sound, since it always changes the state.
				MenuSounds.PlaySound("ButtonClick");
				toggle.isOn = !toggle.isOn;
			}
		}

		public override void MoveLeft()
		{
			if (toggle)
			{
				if (toggle.isOn)
				{
					MenuSounds.PlaySound("ButtonClick");
				}
				toggle.isOn = false;
			}
		}

		public override void MoveRight()
		{
			if (toggle)
			{
				if(!toggle.isOn)
				{
					MenuSounds.PlaySound("ButtonClick");
				}
				toggle.isOn = true;
			}
		}

		public override bool isOn
		{
			get
			{
				if (toggle)
				{
					return toggle.isOn;
				}
				return base.isOn;
			}
			set
			{
				// Unlike boolValue, this setter does not refresh the preview.
				_isChanging = true;
				if (toggle)
				{
					toggle.isOn = value;
				}
				_isChanging = false;
			}
		}

		public override bool boolValue
		{
			get
			{
				if (toggle)
				{
					return toggle.isOn;
				}
				return base.boolValue;
			}
			protected set
			{
				_isChanging = true;
				if (toggle)
				{
					toggle.isOn = value;
				}
				UpdatePreview();
				_isChanging = false;
			}
		}

		public override bool interactable
		{
			get
			{
				if (toggle)
				{
					return toggle.interactable;
				}
				return base.interactable;
			}
			set
			{
				if (toggle)
				{
					toggle.interactable = value;
				}
			}
		}
	}
}
