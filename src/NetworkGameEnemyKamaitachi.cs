using UnityEngine;
using Mirror;

/// <summary>
/// Network wrapper for this enemy type; behaviour comes from NetworkGameEnemy.
/// </summary>
[RequireComponent(typeof(GameEnemyKamaitachi))]
public class NetworkGameEnemyKamaitachi : NetworkGameEnemy
{
    void MirrorProcessed() { }
}
