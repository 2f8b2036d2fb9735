/*
 * A Mirror network behaviour that keeps its game object alive across scene loads and holds a
 * network name and a game character id as public fields; its start callbacks only hand on to the
 * Mirror base class.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class NetworkLobbyCharacter : NetworkBehaviour
    {
        private void Start()
        {
            DontDestroyOnLoad(this.gameObject);
        }

        public string networkName;

        public override void OnStartServer()
        {
            base.OnStartServer();
        }

        public override void OnStartClient()
        {
            base.OnStartClient();
        }

        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
        }

        public int networkGameCharacterId;

        public void ServerLoadGameCharacter()
        {
        }
    }
}
