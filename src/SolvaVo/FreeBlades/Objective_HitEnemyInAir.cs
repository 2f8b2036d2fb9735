/*
 * Integer-counter objective whose value is the largest number of hits landed on one enemy while
 * that enemy stays airborne and alive. Player hit events feed AddHit. UpdateCounter then prunes
 * grounded, dead or null targets and writes the highest remaining count. Update repeats that while
 * running, so the counter can drop without new hits. Subscription follows the objective state and
 * the component's enable and disable.
 */
using SolvaVo.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Objective_HitEnemyInAir : ObjectiveIntCounter
    {
        protected override void DoStartState()
        {
            switch (state)
            {
                case State.RUNNING:
                    RegisterEvents();
                    // Counter is zeroed on start; the hitInAir list itself is not cleared here.
                    SetCounter(0);
                    break;
                case State.NONE:
                    UnregisterEvents();
                    SetCounter(0);
                    break;
                case State.SUCCESS:
                    UnregisterEvents();
                    break;
                case State.FAILURE:
                    UnregisterEvents();
                    break;
                case State.CANCELED:
                    UnregisterEvents();
                    break;
            }
        }

        private void RegisterEvents()
        {
            GamePlayerScore.RegisterGamePlayerActionHitTarget(GamePlayerActionHitTarget);
        }

        private void UnregisterEvents()
        {
            GamePlayerScore.UnregisterGamePlayerActionHitTarget(GamePlayerActionHitTarget);
        }

        private void GamePlayerActionHitTarget(GameCharacter gameCharacter, IWeaponHitboxOwner Target, float damage)
        {
            // A hit counts only with a non-null attacker, a GameCharacter target, positive damage,
            // and a target that is airborne at that moment.
            if (gameCharacter != null)
            {
                GameCharacter targetGameCharacter = Target as GameCharacter;
                if ((targetGameCharacter != null) &&
                    (damage > 0f) &&
                    targetGameCharacter.Air())
                {
                    AddHit(targetGameCharacter);
                    // Recomputed right after the hit, so the new count shows without waiting for
                    // Update.
                    UpdateCounter();
                }
            }
        }

        protected override void DoOnEnable()
        {
            if (IsRunning())
            {
                RegisterEvents();
            }
        }

        protected override void DoOnDisable()
        {
            UnregisterEvents();
        }

        /// <summary>
        /// One entry per airborne target. An entry leaves the list when its target lands or dies,
        /// so a later airborne hit on the same enemy starts again at 1.
        /// </summary>
        List<HitInAir> hitInAir = new List<HitInAir>();
        private class HitInAir
        {
            public GameCharacter gameCharacter;
            public int counter;

            public HitInAir(GameCharacter gameCharacter)
            {
                this.gameCharacter = gameCharacter;
                counter = 1;
            }
        }

        /// <summary>
        /// Searches for an existing entry for this character and increments it. If there is none,
        /// it appends a new entry that starts at 1.
        /// </summary>
        private void AddHit(GameCharacter gameCharacter)
        {
            for (int i = hitInAir.Count - 1; i >= 0; i--)
            {
                if (hitInAir[i].gameCharacter == gameCharacter)
                {
                    hitInAir[i].counter++;
                    return;
                }
            }
            hitInAir.Add(new HitInAir(gameCharacter));
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not skip the next element. Entries whose target is
        /// null, dead or no longer in the air are dropped.
        /// </summary>
        private void RefreshHits()
        {
            for (int i = hitInAir.Count - 1; i >= 0; i--)
            {
                if ((hitInAir[i].gameCharacter == null) || !hitInAir[i].gameCharacter.IsAlive() || !hitInAir[i].gameCharacter.Air())
                {
                    hitInAir.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Returns the highest per-target count, or 0 when the list is empty. Example: A has 3 hits
        /// and B has 1, so the result is 3.
        /// </summary>
        private int GetCurrentCounter()
        {
            int result = 0;
            for (int i = hitInAir.Count - 1; i >= 0; i--)
            {
                result = Mathf.Max(result, hitInAir[i].counter);
            }
            return result;
        }

        /// <summary>
        /// Prunes first, then compares with intCounter. Continuing the example, when A lands only B
        /// remains, and the counter falls from 3 to 1 through SetCounter. SetCounter is called only
        /// when the value actually differs.
        /// </summary>
        private void UpdateCounter()
        {
            int previousCounter = intCounter;
            RefreshHits();
            int currentCounter = GetCurrentCounter();
            if (currentCounter != previousCounter)
            {
                SetCounter(currentCounter);
            }
        }

        private void Update()
        {
            // Re-evaluated on every Update while running, so landings and deaths lower the counter
            // even when no hit events arrive.
            if (IsRunning())
            {
                UpdateCounter();
            }
        }
    }
}
