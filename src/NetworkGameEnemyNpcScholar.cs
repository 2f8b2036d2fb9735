/*
 * Network NPC wrapper for GameEnemyNpcScholar, adding no behaviour of its own.
 */
using UnityEngine;
using Mirror;
using SolvaVo.FreeBlades;

[RequireComponent(typeof(GameEnemyNpcScholar))]
public class NetworkGameEnemyNpcScholar : NetworkGameEnemyNpc
{
    void MirrorProcessed() { }
}
