/*
 * Scores each time a GameEnemyOniBrute is knocked down; knockdowns of any other character are
 * ignored.
 */
namespace SolvaVo.FreeBlades
{
    public class BruteKnockdownGroupStyleListener : GroupStyleListener
    {
        public override void OnKnockdown(GameCharacter gameCharacter)
        {
            if (gameCharacter is GameEnemyOniBrute)
            {
                Success();
            }
        }
    }
}
