/*
 * Succeeds whenever a kick leaves an enemy-mood defender at zero HP or below.
 */
namespace SolvaVo.FreeBlades
{
    public class KickFinisherGroupStyleListener : GroupStyleListener
    {
        public override void OnHitTarget(GameCharacter attacker, IWeaponHitboxOwner target, GameCharacter defender, float damage)
        {
            if (defender == null) return;
            if (attacker.IsCurrentAttackType(AttackType.Kick) && defender.HP <= 0f
                && defender.Mood == GameCharacter.PlayerMood.Enemy)
            {
                Success();
            }
                
        }
    }
}
