/*
 * Each frame, checks whether the quest action named actionName is set while the configured player
 * is alive and has a player input. The start cutscene plays when both become true, and the stop
 * cutscene when either stops holding. The player is looked up by name and cached, and a two-value
 * integer state keeps the cutscenes from restarting each frame; Update alone drives the changes.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class GamePlayerSetActionActiveListener : MonoBehaviour
    {
        public string actionName;

        [Tooltip("Start Cutscene")]
        public CutsceneBase startCutscene;
        [Tooltip("Stop Cutscene")]
        public CutsceneBase stopCutscene;

        [Tooltip("Player name for set action")]
        public GamePlayer.PlayerName playerName;
        private GamePlayer gamePlayer;

        /// <summary>
        /// Holds STATE_NONE or STATE_RUNNING; its default of zero is STATE_NONE.
        /// </summary>
        private int state;
        private const int STATE_NONE = 0;
        private const int STATE_RUNNING = 10;

        private void OnEnable()
        {
            AddListeners();
        }

        private void OnDisable()
        {
            RemoveListeners();
        }

        private void AddListeners()
        {
        }

        private void RemoveListeners()
        {
        }

        private void StartState(int state)
        {
            // The state is stored before the IsValid check, so with a cutscene unset the
            // transition still happens, just without cutscenes.
            this.state = state;

            switch (state)
            {
                case STATE_NONE:
                    if (!IsValid())
                        return;
                    // Leaving RUNNING ends the start cutscene and plays the stop one on the
                    // player's object.
                    CutsceneBase.StopCutscene(startCutscene);
                    CutsceneBase.StartCutscene(stopCutscene, gamePlayer.gameObject);
                    break;
                case STATE_RUNNING:
                    if (!IsValid())
                        return;
                    CutsceneBase.StartCutscene(startCutscene, gamePlayer.gameObject);
                    break;
            }
        }

        private void Update()
        {
            // The lookup is retried every frame until the player is found.
            if (gamePlayer == null)
            {
                gamePlayer = GamePlayer.FindPlayerByName(playerName);
            }

            if (gamePlayer != null)
            {
                switch (state)
                {
                    case STATE_NONE:
                        {
                            if(IsPlayerActive() && QuestManager.GetAction(actionName))
                            {
                                StartState(STATE_RUNNING);
                            }
                        }
                        break;
                    case STATE_RUNNING:
                        {
                            // Running ends when the player dies or loses its input, or when the
                            // action is cleared.
                            if (IsPlayerActive())
                            {
                                if(!QuestManager.GetAction(actionName))
                                {
                                    StartState(STATE_NONE);
                                }
                            }
                            else
                            {
                                StartState(STATE_NONE);
                            }
                        }
                        break;
                }
            }
        }

        private bool IsPlayerActive()
        {
            // Active means alive and bound to a player input from GameInputManager.
            return gamePlayer.IsAlive() && GameInputManager.GetPlayerInputForGameCharacter(gamePlayer) != null;
        }

        private bool IsValid()
        {
            return startCutscene != null && stopCutscene != null && gamePlayer != null;
        }
    }
}
