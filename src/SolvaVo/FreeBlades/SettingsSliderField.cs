/*
 * Binds a Unity Slider to SettingsField. intValue is the raw slider value, while floatValue is its
 * position normalized to 0..1 across minValue..maxValue. Left/right step by one whole unit, end
 * the change and play a click. Setters hold _isChanging, so the slider changing under code control
 * does not count as a user edit.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades
{
	public class SettingsSliderField : SettingsField
	{
		[Header("Slider")]
		public Slider slider;

		public override void OnChangeEnd()
		{
			if (slider)
			{
				ValueChanged(true);
			}
		}

		public override void MoveLeft()
		{
			if (slider)
			{
				if (slider.value > slider.minValue)
				{
					// Rounds after stepping, so a fractional value such as 3.6 becomes 3.
					slider.value = Mathf.RoundToInt(slider.value - 1);
					OnChangeEnd();
					MenuSounds.PlaySound("ButtonClick");
				}
			}
		}

		public override void MoveRight()
		{
			if (slider)
			{
				if (slider.value < slider.maxValue)
				{
					slider.value = Mathf.RoundToInt(slider.value + 1);
					OnChangeEnd();
					MenuSounds.PlaySound("ButtonClick");
				}
			}
		}

		public override int intValue
		{
			get
			{
				if (slider)
				{
					// Casting truncates toward zero, so 2.9 reads as 2.
					return (int)slider.value;
				}
				return base.intValue;
			}
			protected set
			{
				_isChanging = true;
				if (slider)
				{
					slider.value = value;
				}
				UpdatePreview();
				_isChanging = false;
			}
		}

		public override float floatValue
		{
			get
			{
				if (slider)
				{
					// With min 0, max 200 and value 50 this gives 0.25.
					return (slider.value - slider.minValue) / (slider.maxValue - slider.minValue);
				}
				return base.floatValue;
			}
			protected set
			{
				_isChanging = true;
				if (slider)
				{
					// Scales by the range, so it is the inverse of the getter.
					slider.value = slider.minValue + Mathf.RoundToInt(value * (slider.maxValue - slider.minValue));
				}
				UpdatePreview();
				_isChanging = false;
			}
		}

		public override bool interactable
		{
			get
			{
				if (slider)
				{
					return slider.interactable;
				}
				return base.interactable;
			}
			set
			{
				if (slider)
				{
					slider.interactable = value;
				}
			}
		}
	}
}
