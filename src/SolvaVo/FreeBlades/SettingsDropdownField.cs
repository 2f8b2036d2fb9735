/*
 * Adapts a SettingsDropdown to the SettingsField interface. A click toggles the list open or shut,
 * right opens it and left closes it, and intValue and floatValue read and write the dropdown's
 * index. Every input action returns early when no dropdown is assigned or it is not interactable.
 * Value writes and option rebuilds hold _isChanging, so ValueChanged treats them as coming from
 * code and ignores them.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades
{
	public class SettingsDropdownField : SettingsField
	{
		[Header("Dropdown")]
		public SettingsDropdown dropdown;

		#region SettingsField
		public override void OnClick()
		{
			if (!dropdown || !dropdown.interactable)
			{
				return;
			}
			if (dropdown.IsExpanded)
			{
				dropdown.Hide();
				InputModuleManager.SelectButton(null);
				MenuSounds.PlaySound("ButtonClick");
			}
			else
			{
				dropdown.Show();
				MenuSounds.PlaySound("ButtonClick");
			}
		}

		public override void MoveLeft()
		{
			if (!dropdown || !dropdown.interactable)
			{
				return;
			}
			if (dropdown.IsExpanded)
			{
				dropdown.Hide();
				InputModuleManager.SelectButton(null);
				MenuSounds.PlaySound("ButtonClick");
			}
		}

		public override void MoveRight()
		{
			if (!dropdown || !dropdown.interactable)
			{
				return;
			}
			if (!dropdown.IsExpanded)
			{
				dropdown.Show();
				MenuSounds.PlaySound("ButtonClick");
			}
		}

		public override void SetOptions(string[] options)
		{
			// Marks the whole option rebuild as a change made by code.
			_isChanging = true;

			if (dropdown)
			{
				dropdown.SetOptions(options);
			}

			_isChanging = false;
		}

		public override int intValue
		{
			get
			{
				if (dropdown)
				{
					return dropdown.value;
				}
				return base.intValue;
			}
			protected set
			{
				_isChanging = true;
				if (dropdown)
				{
					dropdown.value = value;
				}
				_isChanging = false;
			}
		}

		public override float floatValue
		{
			get
			{
				if (dropdown)
				{
					// Reports the raw index, not a 0..1 fraction as the slider field does.
					return dropdown.value;
				}
				return base.floatValue;
			}
			protected set
			{
				base.floatValue = value;
			}
		}

		public override bool interactable
		{
			get
			{
				if (dropdown)
				{
					return dropdown.interactable;
				}
				return base.interactable;
			}
			set
			{
				if (dropdown)
				{
					dropdown.interactable = value;
				}

				// Copies the flag onto this object's EnchancedButton, if there is one, so the
				// row's button state matches the dropdown.
				EnchancedButton btn = GetComponent<EnchancedButton>();
				if (btn)
				{
					btn.interactable = value;
				}
			}
		}
		#endregion SettingsField
	}
}
