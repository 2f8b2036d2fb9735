/*
 * Declares an enemy type that adds nothing to GameEnemy.
 */
namespace SolvaVo.FreeBlades
{
    public class GameEnemyPmzPawn : GameEnemy
    {

    }
}
