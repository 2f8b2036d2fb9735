using UnityEngine;
using Mirror;

/// <summary>
/// Network wrapper for this enemy type; behaviour comes from NetworkGameEnemy.
/// </summary>
[RequireComponent(typeof(GameEnemyFinalFencer))]
public class NetworkGameEnemyFinalFencer : NetworkGameEnemy
{
    void MirrorProcessed() { }
}
