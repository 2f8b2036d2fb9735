/*
 * Network enemy wrapper for GameEnemyFinalFencer, adding no behaviour of its own.
 */
using UnityEngine;
using Mirror;
using SolvaVo.FreeBlades;

[RequireComponent(typeof(GameEnemyFinalFencer))]
public class NetworkGameEnemyFinalFencer : NetworkGameEnemy
{
    void MirrorProcessed() { }
}
