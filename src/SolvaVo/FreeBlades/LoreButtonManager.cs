/*
 * Keeps every registered LoreButton in one static list and tracks the selected one by its index,
 * Current, which is sent to other peers through FreeBladesNetworkPlayer. The static entry points
 * forward to whichever instance is enabled, so calls made while none is enabled do nothing. Each
 * frame, Update copies the input module's selected object into Current and re-sends the index when
 * it changes; registering or removing a button sets a flag that forces a full resync once input is
 * active. Selecting a button when every button's lore action is done masters the story extra
 * level. Quit helpers route through a party popup to server, client or offline handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SolvaVo.Networking;
using SolvaVo.Collections;
using BrataDor.InputControl;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class LoreButtonManager : ExternalAction
    {
        public GameObject UnlockSplashScreen;
        public const string LORE_EXIT_TO_GAME_ACTION = "LoreExitToGameAction";

        public class DistanceField
        {
            public int quater;
            public float distance;
        }

        private DistanceField[] distanceField = new DistanceField[0];
        private Vector3[] positions = new Vector3[0];

        /// <summary>
        /// Set by OnEnable and cleared by OnDisable; with more than one instance, the last one
        /// enabled wins and disabling any of them clears it.
        /// </summary>
        private static LoreButtonManager InstanceOnDisable;
        /// <summary>
        /// Shared by all instances; a button's position here is the index held in Current and sent
        /// over the network, so removing a button shifts the meaning of later indices.
        /// </summary>
        private static List<LoreButton> buttons = new List<LoreButton>();

        /// <summary>
        /// Raised by registration changes and by every frame in which input is inactive; Update
        /// consumes it on the next frame with active input.
        /// </summary>
        private static bool refresh = false;
        private int Current = 0;
        public static void ForceRefresh()
        {
            refresh = true;
        }
        public static int GetButtonsCount()
        {
            return buttons.Count;
        }
        public static void RegisterButton(LoreButton button)
        {
            // The name uses the count before the add, giving "LoreButton 0", "LoreButton 1" and so
            // on; after a removal, a new button can repeat an existing name, e.g. three buttons,
            // remove one, and the next is named "LoreButton 2" again.
            button.name = "LoreButton " + buttons.Count;
            buttons.Add(button);
            refresh = true;
        }
        public static void UnregisterButton(LoreButton button)
        {
            // Current is not adjusted here, so it may point at a different button, or past the
            // end, until the refresh resync runs.
            buttons.Remove(button);
            refresh = true;
        }
        public static LoreButton GetButton(string loreId)
        {
            // A null or empty id returns null without scanning; otherwise the first button whose
            // loreId matches exactly, compared case-sensitively by ordinal, is returned.
            if (string.IsNullOrEmpty(loreId)) return null;
            foreach (LoreButton button in buttons)
            {
                if (string.CompareOrdinal(loreId, button.loreId) == 0)
                {
                    return button;
                }
            }
            return null;
        }
        private void OnEnable()
        {
            InstanceOnDisable = this;
        }


        private void OnDisable()
        {
            InstanceOnDisable = null;
        }

        public void UpdateGraphics(bool UpdateCurrent = true, bool UpdateOthers = true)
        {
        }

        private void SetCurrentButton(GameObject selectedGameObject)
        {
            // Scans from the end, so the highest matching index wins; if nothing matches, Current
            // keeps its old value and is still sent below.
            for (int i = buttons.Count - 1; i >= 0; i--)
            {
                if (buttons[i].button.gameObject == selectedGameObject)
                {
                    Current = i;
                    break;
                }
            }
            FreeBladesNetworkPlayer.LoreButtonManagerRefreshCurrentButton(SynchronizationType.FromServerOnly, Current);
        }
        private void UpdateCurrentButton()
        {
            if (!IsInputActivated()) return;
            // The bounds check covers a Current left stale by UnregisterButton; a button whose
            // navigation mode is None is never given the selection.
            if (Current >= 0 && Current < buttons.Count)
            {
                if (buttons[Current].button.navigation.mode != Navigation.Mode.None)
                {
                    InputModuleManager.SelectButton(buttons[Current].button.gameObject);
                }
            }
        }

        public static void SelectButton(GameObject selectedGameObject)
        {
            if (InstanceOnDisable != null) { InstanceOnDisable._SelectButton(selectedGameObject); }
        }
        private void _SelectButton(GameObject selectedGameObject)
        {
            // Stays true only if every button's loreIdUsed action is set; with no buttons
            // registered the loop never runs and it stays true.
            bool Finish = true;
            foreach (LoreButton button in buttons)
            {
                if (!QuestManager.GetAction(button.loreIdUsed))
                {
                    Finish = false;
                    break;
                }
            }

            if (Finish)
            {
                string loreId = StoryData.GetStoryExtraLevel();
                // The achievement unlock runs on every completed selection, but the splash screen
                // opens only when MasterLore reports the first time.
                bool firstTime = StoryData.MasterLore(loreId);
                AchievementsManager.UnlockAchievementLoreLevelMastered(loreId);

                if (firstTime)
                {
                    GameHudMenu.StartInGameMenuAction(UnlockSplashScreen);
                }
            }

            // The selection sync runs whether or not the lore was mastered, and unlike
            // highlighting it does not check IsInputActivated.
            SetCurrentButton(selectedGameObject);
            UpdateCurrentButton();
            UpdateGraphics();
        }
        public static void HighlightButton(GameObject selectedGameObject)
        {
            if (InstanceOnDisable != null) { InstanceOnDisable._HighlightButton(selectedGameObject); }
        }
        
        private void _HighlightButton(GameObject selectedGameObject)
        {
            // Highlighting is ignored while input is inactive, so Current does not move during
            // pauses or while game input is off.
            if (!IsInputActivated()) return;
            SetCurrentButton(selectedGameObject);
            UpdateCurrentButton();
            UpdateGraphics();
        }

        public static void RefreshCurrentButton(int current)
        {
            if (InstanceOnDisable != null) { InstanceOnDisable._RefreshCurrentButton(current); }
        }
        /// <summary>
        /// Only the button at index current stays interactable; an out-of-range value such as -1
        /// disables all of them, and UpdateCurrentButton then selects nothing.
        /// </summary>
        private void _RefreshCurrentButton(int current)
        {
            for (int i = buttons.Count - 1; i >= 0; i--)
            {
                buttons[i].button.interactable = i == current;
            }

            Current = current;
            UpdateCurrentButton();
            UpdateGraphics();
        }
        
        public static void GetRefreshCurrentButton()
        {
            if (InstanceOnDisable != null) { InstanceOnDisable._GetRefreshCurrentButton(); }
        }
        private void _GetRefreshCurrentButton()
        {
            FreeBladesNetworkPlayer.LoreButtonManagerRefreshCurrentButton(SynchronizationType.FromServerOnly, Current);
        }

        protected override void OnEnableAction()
        {
            // Handlers are added only if the input module manager exists when the action is
            // enabled.
            if (SingletonDestroyable<InputModuleManager>.Instance != null)
            {
                InputModuleManager.Instance.RegisterActionHitTarget(AxisEvent);
                InputModuleManager.RegisterActionPlayerInputChange(ActionPlayerInputChange);
            }
        }

        protected override void OnDisableAction()
        {
            // Removal goes through InputModuleManager.InstanceOnDisable and is skipped when that
            // reference is null.
            if (InputModuleManager.InstanceOnDisable != null)
            {
                InputModuleManager.InstanceOnDisable.UnregisterActionHitTarget(AxisEvent);
                InputModuleManager.UnregisterActionPlayerInputChange(ActionPlayerInputChange);
            }
        }

        public static bool IsInputActivated()
        {
            // A time scale of 0, as when the game is paused, counts as inactive even during game
            // input.
            return MainMenuCanvas.IsGameInput() && Time.timeScale > 0;
        }

        private void AxisEvent(AxisEventData axisEventData)
        {
            // Client-only peers ignore axis navigation; a null event or selection still re-applies
            // the existing Current.
            if (!IsInputActivated()  || MassPartyManager.IsClientOnly()) return;
            if (axisEventData != null && axisEventData.selectedObject != null) SetCurrentButton(axisEventData.selectedObject);
            UpdateCurrentButton();
            UpdateGraphics();
        }

        private void ActionPlayerInputChange(int playerNumber, InputModuleType inputModuleType)
        {
            UpdateCurrentButton();
            UpdateGraphics();
        }

        public override bool StartExternalActionUsingInput(GameInput gameInput, ExternalActionUser externalActionUser)
        {
            // A null gameInput returns false; otherwise the result is WasInput for the pad id.
            if (gameInput == null) return false;
            int padId = gameInput.PadId;
            if (WasInput(padId))
            {
                return true;
            }
            return false;
        }

        private bool WasInput(int inputId)
        {
            return false;
        }


        private void Update()
        {
            // Setting refresh on every inactive frame guarantees a full resync on the first frame
            // input becomes active again.
            if (!IsInputActivated())
            {
                refresh = true;
                return;
            }
            if (refresh)
            {
                refresh = false;
                UpdateGraphics();
                UpdateCurrentButton();
                // The index is sent from the server side; a client-only peer also asks for the
                // current index from the local player side.
                FreeBladesNetworkPlayer.LoreButtonManagerRefreshCurrentButton(SynchronizationType.FromServerOnly, Current);
                if (MassPartyManager.IsClientOnly()) FreeBladesNetworkPlayer.LoreButtonManagerGetRefreshCurrentButton(SynchronizationType.FromLocalPlayer);
            }



            if (buttons.Count > 0)
            {
                // While nothing is selected, Current is reselected and sent again on every frame
                // until a selection exists.
                GameObject selectedButton = InputModuleManager.GetSelectedButton();
                if (selectedButton == null)
                {
                    UpdateCurrentButton();
                    UpdateGraphics();
                    FreeBladesNetworkPlayer.LoreButtonManagerRefreshCurrentButton(SynchronizationType.FromServerOnly, Current);
                }
                else
                {
                    // temp starts at Current, so a selection outside the list changes nothing;
                    // e.g. Current 0 with list item 2 selected sets Current to 2 and sends it
                    // once.
                    int temp = Current;
                    for (int i = buttons.Count - 1; i >= 0; i--)
                    {
                        if (buttons[i].button.gameObject == selectedButton)
                        {
                            temp = i;
                            break;
                        }
                    }
                    if (temp != Current)
                    {
                        Current = temp;
                        UpdateCurrentButton();
                        UpdateGraphics();
                        FreeBladesNetworkPlayer.LoreButtonManagerRefreshCurrentButton(SynchronizationType.FromServerOnly, Current);
                    }
                }
            }
        }
        public static void QuitToStoryStartCutscene()
        {
            // Only sets the quest action named by LORE_EXIT_TO_GAME_ACTION to true.
            QuestManager.SetAction(LORE_EXIT_TO_GAME_ACTION, true);
        }

        public static void QuitToStoryAction()
        {
            // The popup receives the server, client and offline handlers in that order.
            ShowPartyMenu.PartyActionPopup(
                QuitToStoryActionOnlineServer,
                QuitToStoryActionOnlineClient,
                QuitToStoryActionOffline
                );
        }
        private static void QuitToStoryActionOnlineServer()
        {
            // Story mode and other modes pass different argument pairs to the server
            // synchronization.
            if (GameConfig.IsActiveGameModeStory())
            {
                BasicNetworkManager.ServerGameSynchronization(5, 7);
            }
            else
            {
                BasicNetworkManager.ServerGameSynchronization(1, 0);
            }
        }
        private static void QuitToStoryActionOnlineClient()
        {

        }
        private static void QuitToStoryActionOffline()
        {
            // In story mode the extra level is set with an empty id and false before the level
            // restarts; other modes exit to the menu.
            if (GameConfig.IsActiveGameModeStory())
            {
                StoryData.SetStoryExtraLevel("", false);
                MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay();
            }
            else
            {
                MainMenuCanvas.StartLoadingMenuExitFromGameplayToMenu();
            }
        }

        public static void QuitToMenuAction()
        {
            ShowPartyMenu.PartyActionPopup(
                QuitToMenuActionOnlineServer,
                QuitToMenuActionOnlineClient,
                QuitToMenuActionOffline
                );
        }
        private static void QuitToMenuActionOnlineServer()
        {

        }
        private static void QuitToMenuActionOnlineClient()
        {

        }
        private static void QuitToMenuActionOffline()
        {
            MainMenuCanvas.StartLoadingMenuExitFromGameplayToMenu();
        }
    }
}
