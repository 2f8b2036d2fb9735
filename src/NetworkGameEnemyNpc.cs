/*
 * Network enemy wrapper for GameEnemyNpc; NetworkGameEnemyNpcScholar derives from it.
 */
using UnityEngine;
using Mirror;
using SolvaVo.FreeBlades;

[RequireComponent(typeof(GameEnemyNpc))]
public class NetworkGameEnemyNpc : NetworkGameEnemy
{
    void MirrorProcessed() { }
}
