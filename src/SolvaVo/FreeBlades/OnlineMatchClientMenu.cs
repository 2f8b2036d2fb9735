/*
 * Menu view holding a server list container, an element prefab and a log text, with entry points
 * to find matches, refresh servers, join a server with a password, start the lobby and go back.
 */
using SolvaVo.Networking;
using ProjectBrataDor.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
	public class OnlineMatchClientMenu : StandardMenuView
	{
		public RectTransform ServerListRectTransform;

		public GameObject ServerListElementPrefab;

		public Text LogText;

		public void FindMatches()
		{
		}

		public void RefreshServers()
		{
		}

		public void StartLobby()
		{
		}

		public void StartClient(ServerData _serverData, string password)
		{
		}

		public void Back()
		{
		}
	}
}
