/*
 * Kicks on enemy-faction targets register those targets for the base juggle count. The base runs
 * first, so the kick that registers a target is not itself counted.
 */
namespace SolvaVo.FreeBlades
{ 
    public class KickJuggleStarterGroupStyleListener : JuggleStarterGroupStyleListener
    {
        public override void OnHitTarget(GameCharacter attacker, IWeaponHitboxOwner target, GameCharacter defender, float damage)
        {
            base.OnHitTarget(attacker, target, defender, damage);

            if (attacker.IsCurrentAttackType(AttackType.Kick) && target.Faction() == GameCharacter.PlayerMood.Enemy)
            {
                targets.RemoveWhere(x => x == null);
                targets.Add(target);
            }
        }
    }
}
