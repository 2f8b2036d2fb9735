/*
 * Unity component that holds one public Name string and has no behaviour of its own.
 */
using Mirror;
using SolvaVo.Networking;
using UnityEngine;
using TMPro;

namespace SolvaVo.FreeBlades{
    public class FreeBladesNetworkLobbyPlayer : MonoBehaviour{

        public string Name;

    }

}
