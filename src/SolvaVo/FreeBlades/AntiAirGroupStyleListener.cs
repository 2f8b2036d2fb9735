/*
 * Scores when one attack tagged with parryHeavyUpId hits enough distinct GameEnemyTengu defenders
 * that are not knocked down. Each attacker keeps its own list, which is opened at the start of
 * each non-continued tagged attack.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{


    public class AntiAirGroupStyleListener : GroupStyleListener
    {
        [SerializeField]
        int tenguHitCountRequirement = 2;

        int parryHeavyUpId = 23;

        Dictionary<GameCharacter, List<GameCharacter>> activeCharacters = new Dictionary<GameCharacter, List<GameCharacter>>();

        public override void OnHitTarget(GameCharacter attacker, IWeaponHitboxOwner target, GameCharacter defender, float damage)
        {
            if (attacker.IsCurrentAttackWithTag(parryHeavyUpId)
                && activeCharacters.ContainsKey(attacker)
                && activeCharacters[attacker] != null
                && defender != null)
            {
                if (!activeCharacters[attacker].Contains(defender) && defender is GameEnemyTengu && !GroupStyleCharacterState.Knockdown.CompareWith(defender))
                {
                    activeCharacters[attacker].Add(defender);
                    // Example with the default requirement of 2: hitting tengu A, then A again
                    // (ignored as a duplicate), then tengu B brings the count to 2 and scores.
                    if (activeCharacters[attacker].Count >= tenguHitCountRequirement)
                    {
                        Success();
                        // A null list marks the attack as spent, so the null check skips further
                        // hits until OnStartAttack gives the attacker a fresh list.
                        activeCharacters[attacker] = null;
                    }
                }
            }

        }

        public override void OnStartAttack(GameCharacter gameCharacter, int attackId, float attackAngle, bool continuedAttack)
        {
            if (continuedAttack)
                return;
            if (gameCharacter.IsCurrentAttackWithTag(parryHeavyUpId))
            {
                if (!activeCharacters.ContainsKey(gameCharacter))
                {
                    activeCharacters.Add(gameCharacter, new List<GameCharacter>());
                }
                else
                {
                    activeCharacters[gameCharacter] = new List<GameCharacter>();
                }
            }

        }
    }
}
