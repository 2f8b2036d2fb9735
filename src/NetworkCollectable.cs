/*
 * Network object for a Collectable, one per GameObject, adding no behaviour.
 */
using UnityEngine;
using Mirror;
using SolvaVo.Networking;
using SolvaVo.FreeBlades;

[DisallowMultipleComponent]
[RequireComponent(typeof(Collectable))]
public class NetworkCollectable : NetworkObject
{
    void MirrorProcessed() { }
}
