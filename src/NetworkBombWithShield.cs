/*
 * Network hazard wrapper for a BombWithShield component, adding no behaviour.
 */
using UnityEngine;
using Mirror;
using SolvaVo.Networking;
using SolvaVo.FreeBlades;

[RequireComponent(typeof(BombWithShield))]
public class NetworkBombWithShield : NetworkHazard
{
    void MirrorProcessed() { }
}
