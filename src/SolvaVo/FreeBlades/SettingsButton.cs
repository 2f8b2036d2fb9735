/*
 * Settings field acting as a button; every click reports a finished change.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class SettingsButton : SettingsField
	{
		public override void OnClick()
		{
			OnValueChanged?.Invoke(this, true);
		}

		public override void ValueSwitch(int id)
		{
			OnClick();
		}
	}
}
