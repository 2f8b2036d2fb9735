/*
 * Completion objective that fails if any KinEater enemy enters its Rage state while the objective
 * runs. It listens to the static KinEater state-change event. Nothing in this class completes it;
 * it can only fail. Subscription follows the objective state and the component's enable and
 * disable.
 */
using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Objective_KinEaterNoRage : ObjectiveCompletion
    {
        protected override void DoStartState()
        {
            switch (state)
            {
                case State.RUNNING:
                    RegisterEvents();
                    // Completion is cleared on start and on NONE. End states only unsubscribe.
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
            GameEnemyKinEater.RegisterActionStartState(ActionStartState);
        }

        private void UnregisterEvents()
        {
            GameEnemyKinEater.UnregisterActionStartState(ActionStartState);
        }

        /// <summary>
        /// The parameter named state hides the objective's own state field, so the check below
        /// tests the KinEater's new state. Any KinEater entering Rage fails the objective.
        /// </summary>
        private void ActionStartState(GameEnemyKinEater kinEater, GameEnemyKinEater.State state)
        {
            if (state == GameEnemyKinEater.State.Rage)
            {
                FailObjective();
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
    }
}
