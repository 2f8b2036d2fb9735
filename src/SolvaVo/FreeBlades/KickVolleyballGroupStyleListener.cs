/*
 * Only kick hits are handled: they are counted by the base and, on enemy-faction targets, register
 * the target, so both starting and continuing the juggle need kicks.
 */
namespace SolvaVo.FreeBlades
{
    public class KickVolleyballGroupStyleListener : JuggleStarterGroupStyleListener
    {
        public override void OnHitTarget(GameCharacter attacker, IWeaponHitboxOwner target, GameCharacter defender, float damage)
        {

            if (attacker.IsCurrentAttackType(AttackType.Kick))
            {
                base.OnHitTarget(attacker, target, defender, damage);

                if(target.Faction() == GameCharacter.PlayerMood.Enemy)
                {
                    targets.RemoveWhere(x => x == null);
                    targets.Add(target);
                }
            }

        }
    }
}
