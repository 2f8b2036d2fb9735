/*
 * Objective completed when a player's rage rises to its maximum. While the objective is running,
 * it subscribes ActionSetRage on the score of each of up to four player inputs. DoStartState,
 * DoOnEnable and DoOnDisable keep that subscription in step with the objective's state and the
 * component's enabled state. The completion flag is cleared on RUNNING and NONE, and kept as it is
 * on SUCCESS, FAILURE and CANCELED.
 */
using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Objective_FillRageBar : ObjectiveCompletion
    {
        protected override void DoStartState()
        {
            switch (state)
            {
                case State.RUNNING:
                    // Subscribes before clearing the flag, so a rage change handled after this
                    // point marks completion.
                    RegisterEvents();
                    SetComplete(false);
                    break;
                case State.NONE:
                    // Returning to NONE drops the subscription and clears completion, leaving the
                    // objective as if unstarted.
                    UnregisterEvents();
                    SetComplete(false);
                    break;
                case State.SUCCESS:
                    // In end states the handler is removed but the completion flag is left as it
                    // was.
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
            // Uses Instance here but InstanceOnDisable when unsubscribing. A null manager means
            // nothing is subscribed.
            GameInputManager gameInputManager = GameInputManager.Instance;
            if (gameInputManager != null)
            {
                GameInputManager.PlayerInput playerInput;
                // Player slots 0 through 3 are checked, and empty slots are skipped.
                for (int i = 0; i < 4; i++)
                {
                    playerInput = gameInputManager.GetPlayerInput(i);
                    if (playerInput != null)
                    {
                        playerInput.gamePlayerScore.RegisterActionSetRage(ActionSetRage);
                    }
                }
            }
        }

        private void UnregisterEvents()
        {
            // InstanceOnDisable is used so unsubscribing can still reach the manager while objects
            // are being disabled.
            GameInputManager gameInputManager = GameInputManager.InstanceOnDisable;
            if (gameInputManager != null)
            {
                GameInputManager.PlayerInput playerInput;
                for (int i = 0; i < 4; i++)
                {
                    playerInput = gameInputManager.GetPlayerInput(i);
                    if (playerInput != null)
                    {
                        playerInput.gamePlayerScore.UnregisterActionSetRage(ActionSetRage);
                    }
                }
            }
        }

        public void ActionSetRage(float previousRage, float rage, float rageMax)
        {
            // Both conditions must hold: rage must have changed and now be at or above max. For
            // example, 80 to 100 with max 100 completes, while 100 to 100 does not.
            if ((previousRage != rage) && (rage >= rageMax))
            {
                SetComplete(true);
            }
        }

        protected override void DoOnEnable()
        {
            // Re-subscribes on enable only while running, so a finished or unstarted objective
            // stays unsubscribed.
            if (IsRunning())
            {
                RegisterEvents();
            }
        }

        protected override void DoOnDisable()
        {
            // Unsubscribes on every disable, whatever the state.
            UnregisterEvents();
        }
    }
}
