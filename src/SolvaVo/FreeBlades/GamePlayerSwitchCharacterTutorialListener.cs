/*
 * Runs a tutorial cutscene about switching characters when a controlled character dies and no
 * active player characters remain. Until the tutorial is completed it plays at once, moving
 * WAITING to RUNNING. After completion, stored as a cloud bool, later runs go from WAITING_GAME
 * through WAITING_FOR_RUN_GAME and start after a 5 s delay counted in Update. Switching player
 * during a run or delay marks it completed, while removing a player with others still active, or a
 * level change, cancels it back to its waiting state.
 */
using SolvaVo.Collections;
using BrataDor.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class GamePlayerSwitchCharacterTutorialListener : MonoBehaviour
    {
        /// <summary>
        /// FINISHED and FINISHED_GAME are transient: StartState moves both straight on to
        /// WAITING_GAME.
        /// </summary>
        public enum State
        {
            NONE,
            WAITING,
            RUNNING,
            FINISHED,
            WAITING_GAME,
            WAITING_FOR_RUN_GAME,
            RUNNING_GAME,
            FINISHED_GAME
        }
        /// <summary>
        /// Kept across disable and enable, which lets OnEnable cancel a run that disabling
        /// interrupted.
        /// </summary>
        private State state;

        public const string GamePlayerSwitchTutorialCompleted = "GamePlayerSwitchTutorialCompleted";

        /// <summary>
        /// Seconds since the last StartState; only WAITING_FOR_RUN_GAME advances it.
        /// </summary>
        private float stateTimer;
        private const float WaitStateTimer = 5f;

        [Tooltip("Start Cutscene")]
        public CutsceneBase startCutscene;
        [Tooltip("Stop Cutscene")]
        public CutsceneBase stopCutscene;

        private void StartState(State state)
        {
            this.state = state;
            stateTimer = 0f;
            switch (state)
            {
                case State.RUNNING:
                    StartTutorial();
                    break;
                case State.FINISHED:
                    // Recursive call, so the state ends up WAITING_GAME with a zero timer.
                    StartState(State.WAITING_GAME);
                    break;

                case State.RUNNING_GAME:
                    StartTutorial();
                    break;
                case State.FINISHED_GAME:
                    StartState(State.WAITING_GAME);
                    break;
                default:
                    break;
            }
        }

        public bool IsTutorialCompleted()
        {
            // Reads the completion flag, taken as false when absent.
            return ZalteVio.GetCloudBoolWithoutInit(GamePlayerSwitchTutorialCompleted, false);
        }

        public void SetTutorialCompleted()
        {
            ZalteVio.SetCloudBool(GamePlayerSwitchTutorialCompleted, true);
        }

        private void OnEnable()
        {
            // A completed tutorial lands in WAITING_GAME, which the switch below leaves alone.
            if (IsTutorialCompleted())
                StartState(State.FINISHED);

            // A fresh component starts waiting; an interrupted run is stopped and returns to its
            // waiting state, and a pending delay is cancelled.
            switch (state)
            {
                case State.NONE:
                    StartState(State.WAITING);
                    break;
                case State.RUNNING:
                    StopTutorial();
                    StartState(State.WAITING);
                    break;
                case State.WAITING_FOR_RUN_GAME:
                    StartState(State.WAITING_GAME);
                    break;
                case State.RUNNING_GAME:
                    StopTutorial();
                    StartState(State.WAITING_GAME);
                    break;
                case State.FINISHED_GAME:
                    break;
            }
            ResetActions();
            AddListeners();
        }
        private void Update()
        {
            switch (state)
            {
                default:
                    return;
                case State.NONE:
                    break;
                case State.WAITING:
                    break;
                case State.RUNNING:
                    break;
                case State.FINISHED:
                    break;
                case State.WAITING_GAME:
                    break;
                case State.WAITING_FOR_RUN_GAME:
                    stateTimer += Time.deltaTime;
                    // A qualifying death at time t starts the cutscene at about t + 5, unless a
                    // switch, removal or level change comes first.
                    if (stateTimer >= WaitStateTimer)
                        StartState(State.RUNNING_GAME);
                    break;
                case State.RUNNING_GAME:
                    break;
                case State.FINISHED_GAME:
                    break;
            }
        }
        private void OnDisable()
        {
            RemoveListeners();
        }

        private void AddListeners()
        {
            GameCharacter.RegisterActionDeath(ActionDeath);
            GameInputManager.RegisterEventSwitchPlayer(EventSwitchPlayer);
            GameInputManager.RegisterEventRemovePlayer(EventRemovePlayer);
            GameFlowFsm.RegisterActionStartMenu(ActionStartMenu);
            GameFlowFsm.RegisterActionLoadGame(ActionLoadGame);
        }

        private void RemoveListeners()
        {
            // When GameInputManager is gone this returns early, so nothing is unregistered and a
            // running tutorial is not stopped here.
            if (GameInputManager.InstanceOnDisable == null)
                return;
            GameCharacter.UnregisterActionDeath(ActionDeath);
            GameInputManager.UnregisterEventSwitchPlayer(EventSwitchPlayer);
            GameInputManager.UnregisterEventRemovePlayer(EventRemovePlayer);
            GameFlowFsm.UnregisterActionStartMenu(ActionStartMenu);
            GameFlowFsm.UnregisterActionLoadGame(ActionLoadGame);

            // Disabling mid-run plays the stop cutscene; OnEnable later returns the state to
            // waiting.
            if (state == State.RUNNING || state == State.RUNNING_GAME)
            {
                ResetActions();
                StopTutorial();
            }
        }

        private void ActionStartMenu()
        {
            ActionOnLevelChange();
        }
        private void ActionLoadGame(bool restart)
        {
            ActionOnLevelChange();
        }

        private void ActionOnLevelChange()
        {
            if (state != State.RUNNING && state != State.RUNNING_GAME && state != State.WAITING_FOR_RUN_GAME)
                return;
            // A pending delay is cancelled without cutscene changes; FINISHED then moves on to
            // WAITING_GAME.
            if (state == State.WAITING_FOR_RUN_GAME)
            {
                StartState(State.FINISHED);
            }
            else
            if (state == State.RUNNING_GAME)
            {
                StopTutorial();
                ResetActions();
                StartState(State.WAITING_GAME);
            }
            else
            {
                StopTutorial();
                ResetActions();
                StartState(State.WAITING);
            }
        }

        private void ResetActions()
        {
        }

        private bool IsValid(GameCharacter gameCharacter)
        {
            // Needs both cutscenes, a controller for the dead character and the tutorials gameplay
            // setting turned on.
            return startCutscene != null && stopCutscene != null && gameCharacter != null && GameInputManager.GetGameCharacterController(gameCharacter) != null && Settings.Values.Gameplay_Tutorials;
        }

        private void ActionDeath(GameCharacter gameCharacter)
        {
            // In WAITING_FOR_RUN_GAME neither branch below applies, so a second death does not
            // restart the delay.
            if (state != State.WAITING && state != State.WAITING_GAME && state != State.WAITING_FOR_RUN_GAME)
                return;

            if (!IsValid(gameCharacter))
                return;
            if (!IsAnyPlayerCharacterAlive() && CanSwitchToOtherPlayerCharacter())
            {
                if (state == State.WAITING)
                {
                    StartState(State.RUNNING);
                }
                else
                if (state == State.WAITING_GAME)
                {
                    StartState(State.WAITING_FOR_RUN_GAME);
                }
            }
        }
        private bool CanSwitchToOtherPlayerCharacter()
        {
            return true;
        }

        private bool IsAnyPlayerCharacterAlive()
        {
            return GameManager.GetActivePlayerCharacters().Count > 0;
        }

        private void EventSwitchPlayer(GameInputManager.PlayerInput playerInput)
        {
            // Switching player is what the tutorial waits for: it stops the cutscenes, stores
            // completion in the cloud and moves to WAITING_GAME through FINISHED.
            if (state != State.RUNNING && state != State.RUNNING_GAME && state != State.WAITING_FOR_RUN_GAME)
                return;

            StopTutorial();
            SetTutorialCompleted();

            StartState(State.FINISHED);
        }

        private void EventRemovePlayer(GameInputManager.PlayerInput playerInput)
        {
            if (state != State.RUNNING && state != State.RUNNING_GAME && state != State.WAITING_FOR_RUN_GAME)
                return;

            // Removal cancels only while some active player character remains; otherwise the run
            // continues.
            if (!IsAnyPlayerCharacterAlive())
                return;
            if (state == State.WAITING_FOR_RUN_GAME)
            {
                StartState(State.FINISHED);
            }
            else
            if (state == State.RUNNING_GAME)
            {
                StopTutorial();
                ResetActions();
                StartState(State.WAITING_GAME);
            }
            else
            {
                StopTutorial();
                ResetActions();
                StartState(State.WAITING);
            }
        }

        /// <summary>
        /// The cutscenes run on this listener's own object, not on a character.
        /// </summary>
        private void StartTutorial()
        {
            CutsceneBase.StartCutscene(startCutscene, gameObject);
        }
        private void StopTutorial()
        {
            CutsceneBase.StopCutscene(startCutscene);
            CutsceneBase.StartCutscene(stopCutscene, gameObject);
        }
    }
}
