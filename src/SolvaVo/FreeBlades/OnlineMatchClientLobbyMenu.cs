/*
 * Lobby view for online match clients, exposing StartLevel and Back hooks that contain no logic.
 */
using ProjectBrataDor.Utils;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades
{
	public class OnlineMatchClientLobbyMenu : StandardMenuView
	{
		public void StartLevel()
		{
		}

		public void Back()
		{
		}
	}
}
