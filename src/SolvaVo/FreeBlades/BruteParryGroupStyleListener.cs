/*
 * Scores each time a parry is reported whose weapon owner argument is a GameEnemyOniBrute.
 */
namespace SolvaVo.FreeBlades
{
    public class BruteParryGroupStyleListener : GroupStyleListener
    {
        public override void OnParry(int parryType, IWeaponHitboxOwner gameCharacter, bool a)
        {
            if (gameCharacter is GameEnemyOniBrute)
            {
                Success();
            }
        }
    }
}
