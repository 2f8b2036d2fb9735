/*
 * Network enemy wrapper for GameEnemyRooter, adding no behaviour of its own.
 */
using UnityEngine;
using Mirror;
using SolvaVo.FreeBlades;

[RequireComponent(typeof(GameEnemyRooter))]
public class NetworkGameEnemyRooter : NetworkGameEnemy
{
    void MirrorProcessed() { }
}
