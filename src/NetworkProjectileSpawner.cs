/*
 * Network object for a ProjectileSpawner, one per GameObject, adding no behaviour.
 */
using UnityEngine;
using Mirror;
using SolvaVo.Networking;
using SolvaVo.FreeBlades;

[DisallowMultipleComponent]
[RequireComponent(typeof(ProjectileSpawner))]
public class NetworkProjectileSpawner : NetworkObject
{
    void MirrorProcessed() { }
}
