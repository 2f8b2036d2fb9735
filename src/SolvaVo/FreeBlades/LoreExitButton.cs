/*
 * Lets the player leave lore by calling Press or, with input other than keyboard and mouse, by
 * pressing Cancel. Both paths act only when lore input is active, the peer is not client-only and
 * at least one LoreButton is registered. Leaving opens the party popup, whose server and offline
 * handlers set the lore exit quest action.
 */
using UnityEngine;
using SolvaVo.Networking;
using UnityEngine.EventSystems;
using BrataDor.InputControl;

namespace SolvaVo.FreeBlades
{
	public class LoreExitButton : MonoBehaviour
	{
        public void Press()
        {
            if (!LoreButtonManager.IsInputActivated() || MassPartyManager.IsClientOnly()) return;
            if (LoreButtonManager.GetButtonsCount() > 0)
            {
                StartQuitLore();
            }
        }

        #region Lore

        private void Update()
        {
            if (!LoreButtonManager.IsInputActivated() || MassPartyManager.IsClientOnly()) return;
            if (LoreButtonManager.GetButtonsCount() > 0)
            {
                // Cancel is polled only for input modules other than keyboard and mouse.
                if (InputModuleManager.GetInputModuleType() != InputModuleType.KeyboardAndMouse)
                {
                    if (InputModuleManager.ButtonPressed("Cancel"))
                    {
                        StartQuitLore();
                    }
                }
            }
        }

        private void ExitLore()
        {
        }

        #endregion

        #region Main

        /// <summary>
        /// The popup picks a handler by network role; the server and offline paths both call
        /// QuitToStoryStartCutscene.
        /// </summary>
        private void StartQuitLore()
        {
            ShowPartyMenu.PartyActionPopup(
                StartQuitLoreActionOnlineServer,
                StartQuitLoreActionOnlineClient,
                StartQuitLoreActionOffline
                );
        }

        private void StartQuitLoreActionOnlineServer()
        {
            LoreButtonManager.QuitToStoryStartCutscene();
        }

        private void StartQuitLoreActionOnlineClient()
        {

        }

        private void StartQuitLoreActionOffline()
        {
            LoreButtonManager.QuitToStoryStartCutscene();
        }

        #endregion Main
    }
}
