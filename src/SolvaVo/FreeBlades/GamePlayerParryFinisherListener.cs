/*
 * Plays a start cutscene when a parry finisher begins for the player character with the configured
 * name, and swaps it for a stop cutscene when that finisher ends. Handlers go on GameCharacter's
 * static parry-finisher events while enabled. listenerGameCharacter remembers the character whose
 * finisher is in progress, so disabling mid-finisher still runs the stop path.
 */
using SolvaVo.Collections;
using SolvaVo.Networking;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class GamePlayerParryFinisherListener : MonoBehaviour
    {
        /// <summary>
        /// Character whose finisher started the start cutscene; null when none is in progress.
        /// </summary>
        private GameCharacter listenerGameCharacter;

        [Tooltip("Start Cutscene")]
        public CutsceneBase startCutscene;
        [Tooltip("Stop Cutscene")]
        public CutsceneBase stopCutscene;

        [Tooltip("Player name for parry finisher")]
        public GamePlayer.PlayerName playerName;

        private void OnEnable()
        {
            ResetActions();
            AddListeners();
        }
        private void OnDisable()
        {
            if (listenerGameCharacter != null)
            {
                // Runs the stop path for an unfinished finisher, so the stop cutscene plays on
                // disable.
                ActionStopParryFinisher(listenerGameCharacter);
            }
            RemoveListeners();
        }
        private void AddListeners()
        {
            GameCharacter.RegisterActionStartParryFinisher(ActionStartParryFinisher);
            GameCharacter.RegisterActionStopParryFinisher(ActionStopParryFinisher);
        }
        private void RemoveListeners()
        {
            listenerGameCharacter = null;

            if (GameInputManager.InstanceOnDisable == null)
                return;
            GameCharacter.UnregisterActionStartParryFinisher(ActionStartParryFinisher);
            GameCharacter.UnregisterActionStopParryFinisher(ActionStopParryFinisher);
        }

        private bool IsGamePlayerWithName(GameCharacter gameCharacter)
        {
            GamePlayer gamePlayer = gameCharacter as GamePlayer;

            if (gamePlayer != null && gamePlayer.playerName == playerName)
                return true;
            return false;
        }

        private void ResetActions()
        {
        }
        private bool IsValid(GameCharacter gameCharacter)
        {
            // Both cutscenes must be set and the character must be a GamePlayer whose playerName
            // equals the configured one.
            return startCutscene != null && stopCutscene != null && gameCharacter != null && IsGamePlayerWithName(gameCharacter);
        }

        private void ActionStartParryFinisher(GameCharacter gameCharacter)
        {
            if (!IsValid(gameCharacter))
                return;
            // Only a character that GameInputManager reports a controller for starts the cutscene.
            if (GameInputManager.GetGameCharacterController(gameCharacter) == null)
                return;

            listenerGameCharacter = gameCharacter;

            // The stop cutscene is stopped first so the previous finisher's ending does not
            // overlap the new start.
            CutsceneBase.StopCutscene(stopCutscene);
            CutsceneBase.StartCutscene(startCutscene, gameCharacter.gameObject);
        }

        private void ActionStopParryFinisher(GameCharacter gameCharacter)
        {
            if (!IsValid(gameCharacter))
                return;

            // Only the character that owns the running start cutscene can end it; finisher ends
            // from other characters are ignored.
            if(startCutscene.owner == gameCharacter.gameObject)
            {
                listenerGameCharacter = null;

                CutsceneBase.StopCutscene(startCutscene);
                CutsceneBase.StartCutscene(stopCutscene, gameCharacter.gameObject);
            }
        }
    }
}
