/*
 * Counts, per attacker, kills made while the attacker is in the NearDeath state, and succeeds once
 * the count reaches reapetRequirement. Collecting an item whose buff component holds the buff in
 * overhealBuffId clears that character's count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class KillAt1HpGroupStyleListener : GroupStyleListener
    {
        [SerializeField]
        private int reapetRequirement = 1;
        private Dictionary<GameCharacter, int> repeatCounter = new Dictionary<GameCharacter, int>();

        public override void OnHitTarget(GameCharacter attacker, IWeaponHitboxOwner target, GameCharacter defender, float damage)
        {
            if (defender == null) return;

            if (GroupStyleCharacterState.NearDeath.CompareWith(attacker) && defender.HP <= 0)
            {
                if (!repeatCounter.ContainsKey(attacker))
                {
                    repeatCounter.Add(attacker, 0);
                }

                repeatCounter[attacker]++;

                // The count is not reset on success, so once the requirement is met every further
                // near-death kill also succeeds. The default of 1 makes the first such kill
                // succeed.
                if (repeatCounter[attacker] >= reapetRequirement)
                {
                    Success();
                }
            }
        }

        public override void OnCollect(GameCharacter gameCharacter, Collectable collectable)
        {
            int overhealBuffId = 149;
            if (collectable.buffComponent.GetBuffCached(overhealBuffId) != null && repeatCounter.ContainsKey(gameCharacter))
            {
                repeatCounter.Remove(gameCharacter);
            }
        }
    }
}
