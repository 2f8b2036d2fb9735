/*
 * Menu view providing StartLobby and Back hooks with no behaviour.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class OfflineMatchMenu : StandardMenuView
	{
		public void StartLobby()
		{
		}

		public void Back()
		{
		}
	}
}
