/*
 * Heavy attacks register their targets to start a juggle, and every other attack goes to the base
 * count of hits on registered airborne targets.
 */
namespace SolvaVo.FreeBlades
{
    public class HeavyJuggleStarterGroupStyleListener : JuggleStarterGroupStyleListener
    {
        public override void OnHitTarget(GameCharacter attacker, IWeaponHitboxOwner target, GameCharacter defender, float damage)
        {
            if (attacker.IsCurrentAttackType(AttackType.HeavyAttack))
            {
                if (!targets.Contains(target))
                {
                    targets.Add(target);
                }
            }
            else
            {
                base.OnHitTarget(attacker, target, defender, damage);
            }
        }
    }
}
