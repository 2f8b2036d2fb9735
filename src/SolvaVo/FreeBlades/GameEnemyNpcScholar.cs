using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// The scholar variant of the NPC enemy. It has no behaviour of its own.
    /// </summary>
    public class GameEnemyNpcScholar : GameEnemyNpc
    {
    }
}
