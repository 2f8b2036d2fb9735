/*
 * Host lobby view whose listeners are re-registered each time it is enabled and removed when it is
 * disabled.
 */
using ProjectBrataDor.Utils;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades
{
	public class OnlineMatchHostLobbyMenu : StandardMenuView
	{
		public void StartLevel()
		{
		}

		public void Back()
		{
		}

		private void OnEnable()
		{
			// Removing before adding keeps a single registration if the view is enabled again.
			RemoveListeners();
			AddListeners();
		}

		private void OnDisable()
		{
			RemoveListeners();
		}

		private void AddListeners()
		{
		}

		private void RemoveListeners()
		{
		}
	}
}
