/*
 * Counts hits per defender while it is airborne, meaning it is in the AirKnockdown state or is
 * above land height and in Knockdown(), and succeeds when one defender takes repeat such hits.
 * Finisher attacks are not counted. A defender's count is dropped when it lands or dies.
 */
using System.Collections.Generic;
using UnityEngine;
using static SolvaVo.FreeBlades.GameCharacter;

namespace SolvaVo.FreeBlades
{
    public class JugglerComboGroupStyleListener : GroupStyleListener
    {
        private Dictionary<GameCharacter, int> repeatDict = new Dictionary<GameCharacter, int>();
        public int repeat;

        public override void OnHitTarget(GameCharacter attacker, IWeaponHitboxOwner target, GameCharacter defender, float damage)
        {
            if (attacker.IsCurrentAttackType(AttackType.Finisher)) return;
            if (defender == null) return;

            if (GroupStyleCharacterState.AirKnockdown.CompareWith(defender) || (defender.IsOverLandHeight() && defender.Knockdown()))
            {
                // A new defender starts at 1 without a check, so repeat 3 succeeds on the third
                // hit, but a repeat of 1 or less still needs a second hit.
                if (repeatDict.ContainsKey(defender))
                {
                    repeatDict[defender]++;
                    if (repeatDict[defender] >= repeat)
                    {
                        Success();
                        // Removing the defender after a success means its next airborne hit starts
                        // a fresh count at 1.
                        repeatDict.Remove(defender);
                    }
                }
                else { repeatDict.Add(defender, 1); }
            }
        }

        public override void OnKnockdownLand(GameCharacter gameCharacter)
        {
            Stop(gameCharacter);
        }

        public override void OnKill(GameCharacter gameCharacter)
        {
            Stop(gameCharacter);
        }

        public void Stop(GameCharacter gameCharacter)
        {
            if (repeatDict.ContainsKey(gameCharacter))
            {
                repeatDict.Remove(gameCharacter);
            }

            return;
        }
    }
}
