/*
 * Network object for a Hazard; NetworkBombWithShield derives from it.
 */
using UnityEngine;
using Mirror;
using SolvaVo.Networking;
using SolvaVo.FreeBlades;

[RequireComponent(typeof(Hazard))]
public class NetworkHazard : NetworkObject
{
    void MirrorProcessed() { }
}
