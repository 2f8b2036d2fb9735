/*
 * Network object for a Projectile, one per GameObject, reporting false from IsAlwaysInteractable.
 */
using UnityEngine;
using Mirror;
using SolvaVo.Networking;
using SolvaVo.FreeBlades;

[DisallowMultipleComponent]
[RequireComponent(typeof(Projectile))]
public class NetworkProjectile : NetworkObject
{
    public override bool IsAlwaysInteractable() { return false; }

    void MirrorProcessed() { }
}
