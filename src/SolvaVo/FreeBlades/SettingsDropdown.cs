/*
 * Dropdown list built at runtime. SetOptions spawns one button per option under SpawnPivot, each
 * placed 28 units below the one before, and hands them to a ButtonsGroup that tracks the
 * selection. Show and Hide switch this list and its input Blocker and record the open list in
 * Settings.CurrentDropdown. The value setter updates the group selection, the selected mark and
 * the label, and Focus scrolls the ScrollRect to keep the current button in view. Submit closes
 * the list, takes the group's current id as the value and fires OnClick.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

namespace SolvaVo.FreeBlades
{
	public class SettingsDropdown : MonoBehaviour
	{
		public GameObject Blocker;
		public GameObject ButtonPrefab;
		public ButtonsGroup Grp;
		public ScrollRect sRect;
		public RectTransform SpawnPivot;
		public TextMeshProUGUI Label;
		public int MinHeight;
		public int MaxHeight;
		public UnityEvent OnClick;

		List<GameObject> GeneratedButtons = new List<GameObject>();
		public bool interactable = true;

		int _value = 0;
		string[] options;

		void OnDisable()
		{
			// Closing on disable keeps Settings.CurrentDropdown from still pointing at this list
			// once it goes inactive.
			if (IsExpanded)
			{
				Hide();
			}
		}

		public void Show()
		{
			Blocker.SetActive(true);
			gameObject.SetActive(true);
			Settings.CurrentDropdown = this;
			Grp.SetSelection(value);
		}

		public void Hide()
		{
			Blocker.SetActive(false);
			gameObject.SetActive(false);
			Settings.CurrentDropdown = null;
		}

		public bool IsExpanded
		{
			get
			{
				return gameObject.activeSelf;
			}
		}

		public int value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
				Grp.SetSelection(_value);
				UpdateSelected();
				// Out-of-range indexes, including -1, show "-" instead of an option.
				if (_value >= 0 && _value < options.Length)
				{
					Label.text = options[_value];
				}
				else
				{
					Label.text = "-";
				}
			}
		}

		public void SetOptions(string[] Values)
		{
			options = Values;

			// The group stays disabled while its Buttons array is replaced and is enabled again
			// once the array is filled.
			Grp.enabled = false;

			Clear();

			Grp.Buttons = new EnchancedButton[options.Length];

			for (int i = 0; i < options.Length; i++)
			{
				GameObject GO = Instantiate(ButtonPrefab, SpawnPivot);
				GeneratedButtons.Add(GO);
				Grp.Buttons[i] = GO.GetComponent<EnchancedButton>();
				Grp.Buttons[i].ButtonsGrp = Grp;
				// AdditionalGraphics[0] must hold the option's TextMeshPro label; index 1 is the
				// selected mark that UpdateSelected toggles.
				Grp.Buttons[i].AdditionalGraphics[0].TargetGraphics.GetComponent<TextMeshProUGUI>().text = options[i];
				Grp.Buttons[i].GetComponent<RectTransform>().anchoredPosition = Vector2.down * i * 28;
				GO.SetActive(true);
			}

			SpawnPivot.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, options.Length * 28);

			// Visible height is clamped to MinHeight..MaxHeight: 20 options give 560, cut to
			// MaxHeight if that is smaller, while the content keeps the full 560 and scrolls.
			int newHeight = options.Length * 28;
			if (newHeight < MinHeight)
			{
				newHeight = MinHeight;
			}
			else if (newHeight > MaxHeight)
			{
				newHeight = MaxHeight;
			}
			GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newHeight);

			Grp.enabled = true;

			// Clamps the stored index into the new list: 5 with three options becomes 2, and with
			// no options it becomes -1.
			if (_value < 0)
			{
				_value = 0;
			}
			else if (_value >= options.Length)
			{
				_value = options.Length - 1;
			}

			Grp.SetSelection(_value);
			Focus();
			if (_value >= options.Length)
			{
				value = options.Length - 1;
			}
		}

		void UpdateSelected()
		{
			for (int i = 0; i < Grp.Buttons.Length; i++)
			{
				Grp.Buttons[i].AdditionalGraphics[1].TargetGraphics.gameObject.SetActive(i == _value);
			}
			Focus();
		}

		void Clear()
		{
			foreach (var GO in GeneratedButtons)
			{
				Destroy(GO);
			}
			GeneratedButtons.Clear();
		}

		public void MovePrevious()
		{
			Grp.MovePrevious();
			Focus();
		}

		public void MoveNext()
		{
			Grp.MoveNext();
			Focus();
		}

		void Focus()
		{
			// Content y is the distance scrolled from the top, and a button's top is
			// -anchoredPosition.y, so both use the same top-down axis. Example: Pivot 0,
			// ScrollHeight 140, content 280 and a button bottom at 168 give offset 28 and a
			// normalized position of 1 - 28/140 = 0.8.
			float Pivot = sRect.content.anchoredPosition.y;
			float ScrollHeight = (sRect.GetComponent<RectTransform>().sizeDelta.y + sRect.viewport.sizeDelta.y);
			float TopBoundary = Pivot + ScrollHeight;
			RectTransform btnRt = Grp.CurrentButton.GetComponent<RectTransform>();

			float btnTop = -btnRt.anchoredPosition.y;
			float btnBottom = btnTop + btnRt.sizeDelta.y;

			if (btnBottom > TopBoundary)
			{
				float offset = Pivot + (btnBottom - TopBoundary);
				// Scrolls only when the content is taller than the view; otherwise the divisor
				// would be zero or negative.
				if (sRect.content.sizeDelta.y > ScrollHeight)
				{
					float NPos = 1f - offset / (sRect.content.sizeDelta.y - ScrollHeight);
					sRect.verticalNormalizedPosition = NPos;
				}
			}
			else if (btnTop < Pivot)
			{
				float offset = Pivot + (btnTop - Pivot);
				if (sRect.content.sizeDelta.y > ScrollHeight)
				{
					float NPos = 1f - offset / (sRect.content.sizeDelta.y - ScrollHeight);
					sRect.verticalNormalizedPosition = NPos;
				}
			}

		}

		public void Submit()
		{
			if (IsExpanded)
			{
				Hide();
				value = Grp.CurrentId;
				OnClick.Invoke();
			}
		}
	}
}
