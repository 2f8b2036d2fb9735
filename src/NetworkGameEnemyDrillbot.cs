using UnityEngine;
using Mirror;

/// <summary>
/// Network wrapper for this enemy type; behaviour comes from NetworkGameEnemy.
/// </summary>
[RequireComponent(typeof(GameEnemyDrillbot))]
public class NetworkGameEnemyDrillbot : NetworkGameEnemy
{
    void MirrorProcessed() { }
}
