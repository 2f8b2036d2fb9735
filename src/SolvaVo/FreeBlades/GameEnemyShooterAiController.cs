using UnityEngine;
using UnityEngine.AI;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Ai stające w jednym miejscu i strzelające do gracza.
    /// </summary>
    public class GameEnemyShooterAiController : GameEnemyAiController
    {
    }
}
