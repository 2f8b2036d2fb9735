/*
 * Scores when a friendly character parries an attack whose weapon owner carries a GameEnemyFencer
 * or GameEnemyFinalFencer. Parries by other moods, and owners without a GameCharacter, are
 * ignored.
 */
namespace SolvaVo.FreeBlades
{
    public class DuelistGroupStyleListener : GroupStyleListener
    {

        public override void OnParryAttack(GameCharacter gameCharacter, int parryType, IWeaponHitboxOwner weaponOwner)
        {
            if (gameCharacter.Mood != GameCharacter.PlayerMood.Friendly)
                return;

            var owner = weaponOwner.buffComponent.GetComponent<GameCharacter>();
            if (owner == null)
                return;
            if (owner is GameEnemyFinalFencer || owner is GameEnemyFencer)
            {
                Success();
            }
        }
    }

}
