using UnityEngine;
using Mirror;

/// <summary>
/// Network wrapper for this enemy type; behaviour comes from NetworkGameEnemy.
/// </summary>
[RequireComponent(typeof(GameEnemyOniBrute))]
public class NetworkGameEnemyOniBrute : NetworkGameEnemy
{
    void MirrorProcessed() { }
}
