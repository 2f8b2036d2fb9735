using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Marks non-combat enemy NPCs. It adds nothing to GameEnemy.
    /// </summary>
    public class GameEnemyNpc : GameEnemy
    {
    }
}
