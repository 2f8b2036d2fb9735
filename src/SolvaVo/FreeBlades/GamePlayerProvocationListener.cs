/*
 * Counts provocations by any controllable character and destroys a static HUD element once the
 * count reaches counterMax. A handler is attached to each non-null character in GameInputManager's
 * controllableCharacters on enable and detached on disable unless the manager is gone.
 */
using SolvaVo.Collections;
using SolvaVo.Networking;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class GamePlayerProvocationListener : MonoBehaviour
    {
        [Tooltip("ile tauntów wykonać")]
        public int counterMax;
        /// <summary>
        /// Provocations counted since the last enable; ResetActions zeroes it.
        /// </summary>
        private int counter;

        [Tooltip("Id statycznego elementu, który odpalić po przekroczeniu counterMax")]
        public int staticHudElementId;

        private void OnEnable()
        {
            ResetActions();
            AddListeners();
        }

        private void OnDisable()
        {
            RemoveListeners();
        }

        private void AddListeners()
        {
            GameCharacter[] gameCharacters = SingletonDestroyable<GameInputManager>.Instance.controllableCharacters;
            for (int i = gameCharacters.Length - 1; i >= 0; i--)
            {
                if (gameCharacters[i] != null)
                {
                    gameCharacters[i].RegisterActionProvocation(ActionProvocation);
                }
            }
        }

        private void RemoveListeners()
        {
            if (GameInputManager.InstanceOnDisable == null)
                return;

            GameCharacter[] gameCharacters = SingletonDestroyable<GameInputManager>.InstanceOnDisable.controllableCharacters;
            for (int i = gameCharacters.Length - 1; i >= 0; i--)
            {
                if (gameCharacters[i] != null)
                {
                    gameCharacters[i].UnregisterActionProvocation(ActionProvocation);
                }
            }
        }

        private bool IsValid()
        {
            return Hud.GetStaticHudElement(staticHudElementId) != null;
        }

        private void ResetActions()
        {
            counter = 0;
        }

        /// <summary>
        /// Each event adds one whatever addedCount and addedCountUnique carry, so an event
        /// reporting two provocations still counts once.
        /// </summary>
        private void ActionProvocation(int addedCount, int addedCountUnique)
        {
            AddAction();
        }

        private void AddAction()
        {
            // Only counted while the HUD element exists; with counterMax 5 the fifth counted
            // provocation destroys it, and a counterMax of 0 or less destroys it on the first.
            if (IsValid())
            {
                counter++;
                if (counter >= counterMax)
                {
                    Hud.DestroyStaticHudElement(staticHudElementId);
                }
            }
        }
    }
}
