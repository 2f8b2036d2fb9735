/*
 * Completion objective that requires a heavy-attack hit while the player stays in a heavy-attack
 * state. A positive-damage hit made in the HeavyAttack attack type completes it. Each Update while
 * running, if no player's character is in that attack type, has a heavy attack active, or is
 * raged, the objective fails.
 */
using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Objective_HitWithHeavyAttack : ObjectiveCompletion
    {
        protected override void DoStartState()
        {
            switch (state)
            {
                case State.RUNNING:
                    RegisterEvents();
                    // Subscribes and clears completion on start. NONE also clears, and the end
                    // states only unsubscribe.
                    SetComplete(false);
                    break;
                case State.NONE:
                    UnregisterEvents();
                    SetComplete(false);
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
            if (gameCharacter != null)
            {
                // Any positive-damage hit made in HeavyAttack completes the objective, whatever
                // the target.
                if ((damage > 0f) && gameCharacter.IsAttackType(AttackType.HeavyAttack))
                {
                    CompleteObjective();
                }
            }
        }

        protected override void DoOnEnable()
        {
            // Re-subscribes on enable only while running.
            if (IsRunning())
            {
                RegisterEvents();
            }
        }

        protected override void DoOnDisable()
        {
            // Unsubscribes on every disable.
            UnregisterEvents();
        }

        /// <summary>
        /// Checks player slots 0 to 3 and returns as soon as one controlled character qualifies.
        /// Otherwise, including with no manager or no characters, FailObjective is called in that
        /// frame.
        /// </summary>
        private void UpdateFocus()
        {
            GameInputManager gameInputManager = GameInputManager.InstanceOnDisable;
            if (gameInputManager != null)
            {
                GameInputManager.PlayerInput playerInput;
                GameCharacter gameCharacter;
                for (int i = 0; i < 4; i++)
                {
                    playerInput = gameInputManager.GetPlayerInput(i);
                    if (playerInput != null)
                    {
                        gameCharacter = playerInput.controlledCharacter;
                        if (gameCharacter != null)
                        {
                            // Qualifies if the character is in the HeavyAttack attack type, has a
                            // heavy attack active, or the player's score is raged.
                            if (gameCharacter.IsAttackType(AttackType.HeavyAttack) ||
                                gameCharacter.IsHeavyAttackActive() ||
                                playerInput.gamePlayerScore.IsRaged())
                            {
                                return;
                            }
                        }
                    }
                }
            }
            FailObjective();
        }

        private void Update()
        {
            // Runs only while the objective is running, so the per-frame failure check stops once
            // it has ended.
            if (IsRunning())
            {
                UpdateFocus();
            }
        }
    }
}
