/*
 * Completion objective that requires a finisher hit while the player keeps a finisher-related
 * state. The first positive-damage hit made in the Finisher attack type completes it. Meanwhile
 * Update checks every frame that at least one player's character is in a finisher attack, an
 * active parry, or rage, and fails the objective in any frame where none is.
 */
using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Objective_HitWithFinisher : ObjectiveCompletion
    {
        protected override void DoStartState()
        {
            switch (state)
            {
                case State.RUNNING:
                    RegisterEvents();
                    // Subscribes and clears completion on start. NONE clears too, and the end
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
                // The first qualifying hit completes the objective; the target is not checked.
                if ((damage > 0f) && gameCharacter.IsAttackType(AttackType.Finisher))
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
        /// Scans player slots 0 to 3 and returns early as soon as one controlled character meets
        /// any condition. If none does, including when the manager is null or no slot has a
        /// character, execution reaches FailObjective.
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
                            // Any one condition is enough: Finisher attack type, standard parry
                            // active, finisher parry active, or that player's score being raged.
                            if (gameCharacter.IsAttackType(AttackType.Finisher) ||
                                gameCharacter.IsParryStandardActive() ||
                                gameCharacter.IsParryFinisherActive() ||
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
            // The check runs only while running, so once the objective has succeeded or failed,
            // FailObjective is no longer reached from here.
            if (IsRunning())
            {
                UpdateFocus();
            }
        }
    }
}
