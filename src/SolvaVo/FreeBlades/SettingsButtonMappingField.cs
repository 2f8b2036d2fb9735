/*
 * Shows a row of column toggles for one key-mapping entry, with at most one toggle on, and keeps
 * the chosen column in step with the static column that all settings fields share. Left/right
 * moves and pointer hover go through ValueSwitch, which writes intValue and the shared column. The
 * intValue setter redraws the toggles while holding _isChanging, so a ValueSwitch call made during
 * that redraw returns early. On enable and on every column change the row re-reads the shared
 * column, so all enabled mapping rows point at the same column.
 */
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
	public class SettingsButtonMappingField : SettingsField
	{
		public string InputType;
		public bool Keyboard = false;
		public UI.InputKeyImage MainKey;
		public UI.InputKeyImage AltKey;
		public Toggle[] toggleSwitch;
		public CanvasGroup[] ColumnHighlights;

		public override void OnClick()
		{
			OnValueChanged?.Invoke(this, true);
		}

		public override void OnExit()
		{

		}

		public override void OnChangeEnd()
		{
			ValueChanged(true);
		}

		public override void MoveLeft()
		{
			int CurrentValue = intValue;
			if (CurrentValue > 0)
			{
				CurrentValue--;
				ValueSwitch(CurrentValue);
			}
			// The shared column is written even when already at 0, which still notifies every
			// enabled field through OnColumnChanged.
			column = CurrentValue;
		}

		public override void MoveRight()
		{
			int CurrentValue = intValue;
			if (CurrentValue < toggleSwitch.Length - 1)
			{
				CurrentValue++;
				ValueSwitch(CurrentValue);
			}
		}

		public override void ValueSwitch(int id)
		{
			if (_isChanging)
			{
				return;
			}
			intValue = id;
			column = id;
			UpdatePreview();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			intValue = column;
		}

		public override int intValue
		{
			get
			{
				return LastIntValue;
			}
			protected set
			{
				// While this flag is set, any ValueSwitch call made as the toggles change returns
				// at once instead of re-entering this setter.
				_isChanging = true;
				for (int i = 0; i < toggleSwitch.Length; i++)
				{
					toggleSwitch[i].isOn = i == value;
				}
				LastIntValue = value;
				UpdatePreview();
				_isChanging = false;
			}
		}

		public override void OnColumnChanged()
		{
			intValue = column;
		}

		public void OnStateChanged(EnchancedButton btn, EnchancedButton.ForcedSelectionState state, bool on)
		{
			// Column highlights show only in the HighlightSelected or SelectedOnly states; every
			// other state hides them.
			if (state == EnchancedButton.ForcedSelectionState.HighlightSelected
			  || state == EnchancedButton.ForcedSelectionState.SelectedOnly)
			{
				for (int i = 0; i < ColumnHighlights.Length; i++)
				{
					ColumnHighlights[i].alpha = 1;
				}
			}
			else
			{
				for (int i = 0; i < ColumnHighlights.Length; i++)
				{
					ColumnHighlights[i].alpha = 0;
				}
			}
		}

		public void PointerEnterToggle(int id)
		{
			// Hovering the column that is already chosen does nothing, avoiding a needless
			// broadcast to every field.
			if (column == id) { return; }
			ValueSwitch(id);
		}

		public void SetPlayer(PartyMember Player)
		{
			MainKey.SetInputModuleType(BrataDor.InputControl.InputModuleType.None, Player.controllerId);
			AltKey.SetInputModuleType(BrataDor.InputControl.InputModuleType.None, Player.controllerId);
		}
	}
}
