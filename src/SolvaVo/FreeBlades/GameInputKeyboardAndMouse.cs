using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades
{
	/// <summary>
	/// Game input of the player who owns the keyboard: the same cache as a pad, filled by the
	/// keyboard module.
	/// </summary>
	public class GameInputKeyboardAndMouse : GameInputPad
	{
		protected override void UpdateInputCache()
		{
			InputModuleManager.UpdateInputCache(this);
		}
	}
}
