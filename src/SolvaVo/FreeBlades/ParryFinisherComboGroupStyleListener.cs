/*
 * Succeeds when an attacker lands hits with enemiesRequirement separate finisher attacks before
 * its timer runs out. OnStartAttack opens a timeLimit countdown on the first non-continued
 * finisher and unlocks the attacker. OnHitTarget counts one hit per finisher, and OnUpdate counts
 * the timers down and drops expired attackers together with their hit counts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class ParryFinisherComboGroupStyleListener : GroupStyleListener
    {
        [SerializeField]
        private float timeLimit = 1f;
        [SerializeField]
        private float enemiesRequirement = 2f;

        /// <summary>
        /// Attackers whose current finisher has already scored, so one finisher that hits several
        /// enemies counts once.
        /// </summary>
        private List<GameCharacter> waitingList = new List<GameCharacter>();
        private Dictionary<GameCharacter, int> playersHits =  new Dictionary<GameCharacter, int>();
        private Dictionary<GameCharacter, float> playerTimers = new Dictionary<GameCharacter, float>();

        public override void OnHitTarget(GameCharacter attacker, IWeaponHitboxOwner target, GameCharacter defender, float damage)
        {
            if (waitingList.Contains(attacker) || !attacker.IsCurrentAttackType(AttackType.Finisher))
            {
                return;
            }

            // Hits count only while a timer exists, so an attacker must have started a finisher
            // since its last success or expiry.
            if (!playerTimers.ContainsKey(attacker))
            {
                return;
            }

            waitingList.Add(attacker);

            if (playersHits.ContainsKey(attacker))
            {
                playersHits[attacker]++;

                // With the default of 2, the first finisher hit stores 1, and a second finisher
                // landing within timeLimit seconds reaches 2 and succeeds.
                if (playersHits[attacker] >= enemiesRequirement)
                {
                    Success();
                    playerTimers.Remove(attacker);
                    playersHits.Remove(attacker);
                }
            }

            else
            {
                playersHits.Add(attacker, 1);
            }
        }

        public override void OnStartAttack(GameCharacter gameCharacter, int attackId, float attackAngle, bool continuedAttack)
        {
            if (continuedAttack || !gameCharacter.IsCurrentAttackType(AttackType.Finisher))
                return;

            // An existing timer is kept, so later finishers do not extend the window opened by the
            // first.
            if (!playerTimers.ContainsKey(gameCharacter))
            {
                // The timer starts at timeLimit.
                playerTimers.Add(gameCharacter, timeLimit);
            }

            if (waitingList.Contains(gameCharacter))
            {
                waitingList.Remove(gameCharacter);
            }
        }

        public override void OnUpdate(float time)
        {
            base.OnUpdate(time);

            // The loop runs down to index 0, so every entry is decremented and removed on expiry.
            for(int i = playerTimers.Count-1; i >= 0; --i)
            {
                var playerTimer = playerTimers.ElementAt(i);
                GameCharacter player = playerTimer.Key;

                playerTimers[player] -= time;

                // playerTimer is a copy taken before the decrement, so this check sees the
                // previous value, and an entry is removed one update after it reaches zero.
                if(playerTimer.Value <= 0f)
                {
                    playerTimers.Remove(player);
                    playersHits.Remove(player);
                }

            }


        }
    }
}
