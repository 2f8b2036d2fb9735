/*
 * Runs the summary screen shown at the end of a story-extra level. Enabling it records challenge
 * completion, and after its show animation ends, queued unlock popups appear one at a time.
 * Quit-to-menu, restart and return-to-story each go through ShowPartyMenu.PartyActionPopup, which
 * is handed a networked server action and an offline action; quit-to-menu and restart first ask
 * for confirmation. Listeners registered in OnEnable call RefreshMenuButtons on each party update,
 * so button availability follows the party state, and OnDisable removes them again.
 */
using System.Collections.Generic;
using SolvaVo.Networking;
using Mirror;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    public class StoryExtraSummaryMenu : StandardMenuView
    {
        public MassTextId returnToMenuTitle;
        public MassTextId returnToMenuDescription;

        /// <summary>
        /// Each Selectable here is optional, and RefreshMenuButtons skips any that is left null.
        /// </summary>
        public Selectable restartSelectable;
        public MassTextId restartTitle;
        public MassTextId restartDescription;

        public Selectable returnToStorySelectable;
        public MassTextId returnToStoryTitle;
        public MassTextId returnToStoryDescription;

        public Selectable quitToDesktopSelectable;

        /// <summary>
        /// Confirm-then-act flow. OK closes the popup and lets the party popup pick the server or
        /// offline quit action, while Cancel only closes it; nothing happens at all while
        /// AllowUpdate() is false.
        /// </summary>
        public void QuitToMenu()
        {
            if (!AllowUpdate()) return; // Jak menu biega animacja, to nic nie rób

            returnToMenuTitle.Init();
            returnToMenuDescription.Init();
            MainMenuCanvas.StartPopupMenuOkCancel(returnToMenuTitle.Text(), returnToMenuDescription.Text(),
                delegate (PopupMenu popupMenu)
                        { // OK
                            MenuSounds.PlaySound("ButtonClick");
                            popupMenu.CloseMenu();
                            ShowPartyMenu.PartyActionPopup(
                                QuitToMenuActionOnlineServer,
                                null,
                                QuitToMenuActionOffline
                                );
                        },
                delegate (PopupMenu popupMenu)
                        { // Cancel
                            MenuSounds.PlaySound("ButtonBack");
                            popupMenu.CloseMenu();
                        },
                null
                );
        }

        /// <summary>
        /// The server side of the quit does not load locally: one synchronization call moves the
        /// whole session to the QuitToMenu state with the StateMenu event.
        /// </summary>
        void QuitToMenuActionOnlineServer()
        {
            BasicNetworkManager.ServerGameSynchronization(StateType.QuitToMenu, NetMsgEvents.Event.StateMenu);
        }

        /// <summary>
        /// Offline, the menu itself starts the loading transition from gameplay back to the main
        /// menu.
        /// </summary>
        void QuitToMenuActionOffline()
        {
            MainMenuCanvas.StartLoadingMenuExitFromGameplayToMenu(this);
        }

        /// <summary>
        /// Uses the same confirmation pattern as QuitToMenu, but the confirmed action restarts the
        /// current level.
        /// </summary>
        public void RestartLevel()
        {
            if (!AllowUpdate()) return; // Jak menu biega animacja, to nic nie rób

            restartTitle.Init();
            restartDescription.Init();
            MainMenuCanvas.StartPopupMenuOkCancel(restartTitle.Text(), restartDescription.Text(),
                delegate (PopupMenu popupMenu)
                        { // OK
                            MenuSounds.PlaySound("ButtonClick");
                            popupMenu.CloseMenu();
                            ShowPartyMenu.PartyActionPopup(
                                RestartLevelActionOnlineServer,
                                null,
                                RestartLevelActionOffline
                                );
                        },
                delegate (PopupMenu popupMenu)
                        { // Cancel
                            MenuSounds.PlaySound("ButtonBack");
                            popupMenu.CloseMenu();
                        },
                null
                );
        }

        void RestartLevelActionOnlineServer()
        {
            // A restart keeps the session in gameplay, so the event sent is StateGame rather than
            // the StateMenu used for quitting.
            BasicNetworkManager.ServerGameSynchronization(StateType.RestartLevel, NetMsgEvents.Event.StateGame);
        }

        void RestartLevelActionOffline()
        {
            MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay(this);
        }

        /// <summary>
        /// Unlike quit and restart there is no confirmation popup here: the click sound plays and
        /// the party action popup opens straight away.
        /// </summary>
        public void QuitToStory()
        {
            if (!AllowUpdate()) return; // Jak menu biega animacja, to nic nie rób

            MenuSounds.PlaySound("ButtonClick");
            ShowPartyMenu.PartyActionPopup(
                    QuitToStoryActionOnlineServer,
                    null,
                    QuitToStoryActionOffline
                    );
        }

        void QuitToStoryActionOnlineServer()
        {
            // Online, returning to the story reuses the RestartLevel state and differs from a
            // restart only by the QuitGameplayFromStoryExtra event.
            BasicNetworkManager.ServerGameSynchronization(StateType.RestartLevel, NetMsgEvents.Event.QuitGameplayFromStoryExtra);
        }

        void QuitToStoryActionOffline()
        {
            // Clearing the stored story-extra level first is what separates this from
            // RestartLevelActionOffline, which runs the same loading call without it.
            StoryData.SetStoryExtraLevel(string.Empty);
            MainMenuCanvas.StartLoadingMenuRestartLevelFromGameplay(this);
        }

        public void QuitToDesktop()
        {
            if (!AllowUpdate()) return; // Jak menu biega animacja, to nic nie rób

            // Availability is checked again here, not only in RefreshMenuButtons, so a call that
            // arrives while quitting is unavailable does nothing.
            if (MainMenuCanvas.IsQuitToDesktopAvailable())
                MainMenuCanvas.QuitToDesktop();
        }

        public void ShowSettings()
        {
            if (!AllowUpdate()) return; // Jak menu biega animacja, to nic nie rób

            MainMenuCanvas.ShowSettings();
        }

        public void ShowHowToPlay()
        {
            if (!AllowUpdate()) return; // Jak menu biega animacja, to nic nie rób

            MenuSounds.PlaySound("ButtonClick");
            MainMenuCanvas.ShowHowToPlay();
        }

        /// <summary>
        /// The order matters. Buttons are refreshed and the flow FSM enters the summary menu before
        /// the listeners attach, and completion is recorded last. Because this runs on every
        /// enable, CompleteStoryExtra runs again each time the menu is re-enabled.
        /// </summary>
        void OnEnable()
        {
            RefreshMenuButtons();

            GameFlowFsm.StartSummaryMenu();
            AddMultiplayerListeners();

            CompleteStoryExtra();
        }

        void OnDisable()
        {
            RemoveMultiplayerListeners();
        }

        /// <summary>
        /// Only Challenge levels record completion here; Survival and every other config type pass
        /// through with no effect.
        /// </summary>
        void CompleteStoryExtra()
        {
            switch (LevelFlowConfig.GetConfigType())
            {
                case LevelFlowConfig.ConfigType.Challenge:
                    CompleteChallenge();
                    break;

                case LevelFlowConfig.ConfigType.Survival:
                    break;
            }

        }

        /// <summary>
        /// Drains the queue one element per step. Skin unlocks, and any unlisted type reaching the
        /// default label, open an unlock popup and continue only after its back button hides it.
        /// Lore, Challenge, TimeAttack and Survival are skipped by recursing at once. For example,
        /// with [Lore, SkinAiko, Survival] the Lore entry is skipped, the skin popup waits for
        /// back, Survival is then skipped, and the empty queue ends the chain.
        /// </summary>
        void ShowUnlockMenuQueque(Queue<StoryData.UnlockedElement> unlockElementsQueue)
        {
            if (unlockElementsQueue.Count > 0)
            {
                StoryData.UnlockedElement unlockData = unlockElementsQueue.Dequeue();
                switch (unlockData.type)
                {
                    default:
                    case StoryData.UnlockedElementType.SkinTetsuo:
                    case StoryData.UnlockedElementType.SkinAiko:
                    case StoryData.UnlockedElementType.SkinBichiko:
                    case StoryData.UnlockedElementType.SkinWilhelm:
                        MainMenuCanvas.StartUnlockMenu(unlockData.type, delegate (PopupMenu errorPopupMenu)
                        { // back
                            MenuSounds.PlaySound("ButtonBack");
                            MainMenuCanvas.HideMenu(errorPopupMenu,
                                delegate ()
                                { // hide end

                                    // Recursing from the hide-end callback makes the next popup
                                    // wait until the current one has finished hiding.
                                    ShowUnlockMenuQueque(unlockElementsQueue);
                                });
                        });
                        break;

                    case StoryData.UnlockedElementType.Lore:
                        // Pomiń, nie tym zajmuje się to menu
                        ShowUnlockMenuQueque(unlockElementsQueue);
                        break;

                    case StoryData.UnlockedElementType.Challenge:
                    case StoryData.UnlockedElementType.TimeAttack:
                    case StoryData.UnlockedElementType.Survival:
                        ShowUnlockMenuQueque(unlockElementsQueue);
                        break;
                }
            }
        }

        /// <summary>
        /// Runs after base.ShowMenuEnd(), so the base class completes its own end-of-show handling
        /// before the first unlock popup opens.
        /// </summary>
        public override void ShowMenuEnd()
        {
            base.ShowMenuEnd();

            Queue<StoryData.UnlockedElement> unlockElementsQueue = StoryData.GetUnlockElementsQueue();

            ShowUnlockMenuQueque(unlockElementsQueue);
        }

        void CompleteChallenge()
        {
            // The level id stored in StoryData is used both to mark the challenge mastered and to
            // unlock its completion achievement.
            string levelNameId = StoryData.GetStoryExtraLevel();
            StoryData.MasterChallenge(levelNameId);
            AchievementsManager.UnlockAchievementChallengeLevelCompleted(levelNameId);
        }

        /// <summary>
        /// Return-to-story is shown only in story mode and is clickable only when the party also
        /// allows party actions. Restart depends on the party check alone, and quit-to-desktop is
        /// hidden when unavailable. FixSelectableEnhancedButtonDisabled is called after each
        /// interactable change.
        /// </summary>
        void RefreshMenuButtons()
        {
            if (returnToStorySelectable != null)
            {
                bool isStory = GameConfig.IsActiveGameModeStory();
                MassUtils.SetActive(returnToStorySelectable.gameObject, isStory);
                returnToStorySelectable.interactable = (isStory && ShowPartyMenu.IsEnabledForPartyAction());
                MainMenuCanvas.FixSelectableEnhancedButtonDisabled(returnToStorySelectable);
            }

            if (restartSelectable != null)
            {
                restartSelectable.interactable = ShowPartyMenu.IsEnabledForPartyAction();
                MainMenuCanvas.FixSelectableEnhancedButtonDisabled(restartSelectable);
            }
            if (quitToDesktopSelectable != null)
                MassUtils.SetActive(quitToDesktopSelectable.gameObject, MainMenuCanvas.IsQuitToDesktopAvailable());
        }

        /// <summary>
        /// Pairs with RemoveMultiplayerListeners in OnDisable. Both pass the same method group, so
        /// the PartyUpdateAction registered here is the one unregistered there.
        /// </summary>
        void AddMultiplayerListeners()
        {
            FreeBladesSynchronization.StartSynchronizationStoryExtraSummaryMenu(this);
            Party.RegisterUpdateAction(PartyUpdateAction);
        }

        void RemoveMultiplayerListeners()
        {
            FreeBladesSynchronization.StopSynchronizationStoryExtraSummaryMenu(this);
            Party.UnregisterUpdateAction(PartyUpdateAction);
        }

        /// <summary>
        /// Any party update re-evaluates the buttons, so their state follows the latest party state
        /// while the menu stays open.
        /// </summary>
        void PartyUpdateAction(Party party)
        {
            RefreshMenuButtons();
        }
    }
}
