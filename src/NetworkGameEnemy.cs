/*
 * Network character base requiring GameEnemy; the enemy-specific network classes derive from it.
 */
using UnityEngine;
using Mirror;
using SolvaVo.FreeBlades;

[RequireComponent(typeof(GameEnemy))]
public class NetworkGameEnemy : NetworkGameCharacter
{
    void MirrorProcessed() { }
}
