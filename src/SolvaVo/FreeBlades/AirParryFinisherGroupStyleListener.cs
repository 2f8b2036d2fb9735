/*
 * Scores when a finisher hits a defender who is airborne or above land height. Each hit target
 * counts at most once per finisher, and the list of already hit targets is renewed when a new,
 * non-continued finisher starts.
 */
using System.Collections.Generic;

namespace SolvaVo.FreeBlades
{
    public class AirParryFinisherGroupStyleListener : GroupStyleListener
    {
        List<IWeaponHitboxOwner> targets = new List<IWeaponHitboxOwner>();

        public override void OnHitTarget(GameCharacter attacker, IWeaponHitboxOwner target, GameCharacter defender, float damage)
        {
            if (defender == null || !attacker.IsAttackType(AttackType.Finisher) || targets.Contains(target))
                return;
            // The target is recorded before the airborne check. A first hit on the ground
            // therefore keeps that target from scoring later in the same finisher.
            targets.Add(target);
            if (GroupStyleCharacterState.Air.CompareWith(defender) || defender.IsOverLandHeight())
            {
                Success();
            }
        }

        public override void OnStartAttack(GameCharacter gameCharacter, int attackId, float attackAngle, bool continuedAttack)
        {
            if (continuedAttack)
                return;
            if (!gameCharacter.IsCurrentAttackType(AttackType.Finisher))
                return;
            targets = new List<IWeaponHitboxOwner>();
        }
    }

}
