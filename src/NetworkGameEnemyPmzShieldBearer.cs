using UnityEngine;
using Mirror;

/// <summary>
/// Network wrapper for this enemy type; behaviour comes from NetworkGameEnemy.
/// </summary>
[RequireComponent(typeof(GameEnemyPmzShieldBearer))]
public class NetworkGameEnemyPmzShieldBearer : NetworkGameEnemy
{
    void MirrorProcessed() { }
}
