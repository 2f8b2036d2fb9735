/*
 * A single server list row. SetData stores the server and the owning client menu, resets the row's
 * local position and scale, and fills the name, player and level labels. Connect asks that menu to
 * start a client for the stored server with an empty password.
 */
using UnityEngine;
using UnityEngine.UI;

using SolvaVo.Networking;


namespace SolvaVo.FreeBlades
{
    public class OnlineServerListElement : MonoBehaviour
    {
        public Text ServerNameText;
        public Text ServerPlayersText;
        public Text LevelNameText;
        ServerData serverData;
        OnlineMatchClientMenu parent;
        public void SetData(ServerData _serverData, OnlineMatchClientMenu _parent)
        {
            parent = _parent;
            serverData = _serverData;
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
            ServerNameText.text = serverData.ServerName();
            ServerPlayersText.text = serverData.ServerPlayers();
            LevelNameText.text = serverData.LevelName();
        }

        public void Connect()
        {
            string connectPassword = "";

            parent.StartClient(serverData, connectPassword);
        }
    }
}
