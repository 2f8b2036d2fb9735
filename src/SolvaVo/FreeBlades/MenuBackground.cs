/*
 * Keeps a static reference to the first enabled background and loads and shows the background
 * prefab through MainMenuCanvas only when none is enabled.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class MenuBackground : StandardMenuView
	{
		public static MenuBackground Instance;

		public static void ShowIfHidden()
		{
			if (Instance == null)
			{
				MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.MenuBackgroundAsset, (GameObject _menuPrefab) =>
				{
					MainMenuCanvas.ShowMenu(_menuPrefab, null, false, null);
				});
			}
		}

		private void OnEnable()
		{
			if (Instance == null)
			{
				Instance = this;
			}
		}

		private void OnDisable()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

	}
}
