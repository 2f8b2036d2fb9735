/*
 * Counts heavy attacks that hit the same target and succeeds once that target's count reaches the
 * repeatRequirement set by a subclass. OnHitTarget counts at most one hit per heavy attack per
 * attacker. OnStartAttack lifts that lock when a new non-continued heavy attack begins, and
 * OnUpdate clears the counts after timeLimit seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolvaVo.FreeBlades
{
    public abstract class HeavyComboGroupStyleListener : GroupStyleListener
    {
        public float timeLimit = 1f;
        /// <summary>
        /// Counts per target. The first hit stores 0, so a requirement of 4 is met on the fifth
        /// heavy attack that hits the target: 0, 1, 2, 3, 4.
        /// </summary>
        private Dictionary<IWeaponHitboxOwner, int> hittedEnemyList = new Dictionary<IWeaponHitboxOwner, int>();
        /// <summary>
        /// Attackers whose current heavy attack has already been counted.
        /// </summary>
        private List<GameCharacter> waitingList = new List<GameCharacter>();
        private bool timerActive;
        private float timer = 0f;
        protected abstract int repeatRequirement { get; }

        public override void OnHitTarget(GameCharacter attacker, IWeaponHitboxOwner target, GameCharacter defender, float damage)
        {
            if (attacker.IsCurrentAttackType(AttackType.HeavyAttack))
            {
                if (waitingList.Contains(attacker))
                {
                    return;
                }
                // The attacker is locked before the target check, so one heavy attack that hits
                // two targets counts only the first.
                waitingList.Add(attacker);

                if (hittedEnemyList.ContainsKey(target))
                {
                    hittedEnemyList[target]++;

                    if (hittedEnemyList[target] >= repeatRequirement)
                    {
                        Success();
                        timerActive = false;
                        timer = 0f;
                        hittedEnemyList.Clear();
                    }
                }
                else
                {
                    hittedEnemyList.Add(target, 0);
                    // Any newly seen target restarts the shared timer at zero.
                    timerActive = true;
                    timer = 0f;
                }
            }
        }

        public override void OnStartAttack(GameCharacter gameCharacter, int attackId, float attackAngle, bool continuedAttack)
        {
            if (continuedAttack || !gameCharacter.IsCurrentAttackType(AttackType.HeavyAttack))
            {
                return;
            }

            if (waitingList.Contains(gameCharacter))
            {
                waitingList.Remove(gameCharacter);
            }
        }

        public override void OnUpdate(float time)
        {
            base.OnUpdate(time);

            if (timerActive)
            {
                timer += time;
                if (timer > timeLimit)
                {
                    // timerActive stays true here, so the counts keep being cleared every
                    // timeLimit seconds until a success turns the timer off.
                    hittedEnemyList.Clear();
                    waitingList.Clear();
                    timer = 0f;
                }
            }
        }
    }
}
