/*
 * Drives a spawn manager's active state from an integer state. StartState records the value and,
 * for the four known constants, shows or hides this GameObject through
 * FreeBladesNetworkPlayer.ActivateGameObjectSynchronized with server-only synchronization. Reset
 * means RUNNING, finish means FINISHED, and IsFinished checks for FINISHED. Game-flow events for
 * the start menu, game loading and loading start hide the object locally without changing state.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [RequireComponent(typeof(PlayMakerFSM))]
    public class SpawnManagerFsm : SpawnManagerFsmBase
    {
        [HideInInspector]
        public int state;
        public const int NOT_INITIALIZED = -10;
        public const int INITIALIZED = 0;
        public const int RUNNING = 10;
        public const int FINISHED = -100;
        /// <summary>
        /// Handlers are registered while enabled and removed in OnDisable with the same delegates.
        /// </summary>
        private void OnEnable()
        {
            GameFlowFsm.RegisterActionStartMenu(ActionStartMenu);
            GameFlowFsm.RegisterActionLoadGame(ActionLoadGame);
            GameFlowFsm.RegisterActionLoadingStarted(ActionLoadingStarted);
        }
        private void OnDisable()
        {
            GameFlowFsm.UnregisterActionStartMenu(ActionStartMenu);
            GameFlowFsm.UnregisterActionLoadGame(ActionLoadGame);
            GameFlowFsm.UnregisterActionLoadingStarted(ActionLoadingStarted);
        }
        private void ActionStartMenu()
        {
            MassUtils.SetActive(gameObject, false);
        }
        /// <summary>
        /// The restart flag is ignored; every load hides the object.
        /// </summary>
        private void ActionLoadGame(bool restart)
        {
            MassUtils.SetActive(gameObject, false);
        }
        private void ActionLoadingStarted()
        {
            ActionLoadGame(false);
        }
        public void StartState(int _state)
        {
            state = _state;
            // Only RUNNING activates the object. An unknown value is stored but changes nothing.
            switch (state)
            {
                case NOT_INITIALIZED:
                    FreeBladesNetworkPlayer.ActivateGameObjectSynchronized(SynchronizationType.FromServerOnly, gameObject, false);
                    break;
                case INITIALIZED:
                    FreeBladesNetworkPlayer.ActivateGameObjectSynchronized(SynchronizationType.FromServerOnly, gameObject, false);
                    break;
                case RUNNING:
                    FreeBladesNetworkPlayer.ActivateGameObjectSynchronized(SynchronizationType.FromServerOnly, gameObject, true);
                    break;
                case FINISHED:
                    FreeBladesNetworkPlayer.ActivateGameObjectSynchronized(SynchronizationType.FromServerOnly, gameObject, false);
                    break;
                default:
                    break;
            }
        }

        public override void FinishSpawnManager()
        {
            StartState(FINISHED);
        }
        public override bool IsFinished()
        {
            return state == FINISHED;
        }
        public override void ResetSpawnManager()
        {
            StartState(RUNNING);
        }
    }
}
