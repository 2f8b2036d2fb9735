/*
 * Adds each enemy-faction target hit by a GameEnemyPmzDeckHand to the inherited targets set,
 * pruning null entries first. Calls with a null attacker or target are ignored.
 */
namespace SolvaVo.FreeBlades
{

    public class BombJuggleStarterGroupStyleListener : JuggleStarterGroupStyleListener
    {

        public override void OnGameCharacterHitTarget(GameCharacter attacker, IWeaponHitboxOwner target, GameCharacter defender, float damage)
        {
            if (attacker == null || target == null) return;
            if (attacker is GameEnemyPmzDeckHand && target.Faction() == GameCharacter.PlayerMood.Enemy)
            {

                targets.RemoveWhere(x => x == null);
                targets.Add(target);
            }

        }

    }


}
