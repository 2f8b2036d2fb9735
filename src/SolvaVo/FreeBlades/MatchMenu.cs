/*
 * Drives the map screen of the main menu, a set of tabs (map, leaderboards, settings) switched
 * through TopUi, by reading buttons and the stick each frame in Update and axis moves in AxisEvent
 * and routing them to whichever tab object is active. OnEnable registers the input and map-level
 * callbacks, resets the view to the map tab and starts menu synchronization, and OnDisable undoes
 * each registration, so the two must stay paired. Selecting an active level presses its button.
 * Starting a match runs the network layer's game synchronization when this side is the server, and
 * loads the lobby or the loading screen locally when there is no party. RefreshButtonsNavigation
 * rebuilds the directional links between level buttons from their rectangles whenever a map level
 * changes its active state.
 */
using BrataDor.InputControl;
using SolvaVo.FreeBlades.UI;
using SolvaVo.Networking;
using Mirror;
using ProjectBrataDor.Utils;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// One instance is reachable through the static Instance while it exists, so static helpers
    /// such as UnloadMenu and ReturnFromMission can reach it.
    /// </summary>
    public class MatchMenu : StandardMenuView
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so the last MatchMenu to wake owns it and static
        /// callers see null once it is destroyed.
        /// </summary>
        private static MatchMenu _Instance;
        public static MatchMenu Instance
        {
            get { return _Instance; }
        }

        public GameObject MissionDesc;
		public ShowPartyMenu showPartyMenu;
		public MapCategory MapCategoryUi;
        public Settings SettingsUi;

        public ButtonsGroup TopUi;
        /// <summary>
        /// Indexed by the SUB_MENU_* constants and by TopUi's ids; MapActive, LeaderboardsActive
        /// and SettingsActive read activeSelf of these entries.
        /// </summary>
        public Submenu[] Submenus;
        /// <summary>
        /// Slides in from below for every tab except index 0 (the map) and is hidden on the map.
        /// </summary>
        public Submenu Background;
        public LeaderboardsMenu Leaderboards;

        /// <summary>
        /// Share of a straddling button's width that must fall on the minor side of a diagonal for
        /// that second direction to be linked as well; see RefreshButtonsNavigation.
        /// </summary>
        private const float OptionalPercentage = 0.25f;
        /// <summary>
        /// Flattened levelCount-by-levelCount table where entry a + b * levelCount describes button
        /// b as seen from button a. The three arrays only grow and are reused between rebuilds.
        /// </summary>
        private DistanceField[] distanceField = new DistanceField[0];
        private Vector3[] positions = new Vector3[0];
        private Vector3[] sizes = new Vector3[0];

        /// <summary>
        /// One ordered pair of level buttons: the squared gap between their rectangles and which of
        /// the four directions the second lies in from the first. quater is never read in this
        /// class.
        /// </summary>
        public class DistanceField
        {
            public int     quater;
            public bool    quaterLeft;
            public bool    quaterRight;
            public bool    quaterUp;
            public bool    quaterDown;
            public float   distance;
        }

        private const int SUB_MENU_MAP = 0;
        private const int SUB_MENU_LEADERBOARDS = 1;
        private const int SUB_MENU_SETTINGS = 2;

        /// <summary>
        /// Auto-repeat state for holding left or right on the settings tab: which side is held, how
        /// many repeats have fired, and the seconds left until the next one (see DoStep).
        /// </summary>
        private bool    HoldButtonLeft;
        private bool    HoldButtonRight;
        private int     HoldButtonStep;
        private float   holdButtonTime;

		public GameObject selectLevelButton;
        public GameObject suggestLevelButton;
        public GameObject createPartyButton;
        public GameObject joinPartyButton;
        public GameObject managePartyButton;
        public GameObject inviteFriendsButton;
        public GameObject leavePartyButton;

        private void Awake()
        {
            _Instance = this;
        }

        private void OnDestroy()
        {
            _Instance = null;
        }

        /// <summary>
        /// With no menu loaded the callback runs at once; otherwise the menu is destroyed first and
        /// the callback goes to the asset unload.
        /// </summary>
        public static void UnloadMenu(Action actionOnUnload)
        {
            if (_Instance == null)
            {
                if (actionOnUnload != null)
                {
                    actionOnUnload();
                }

                return;
            }

            _Instance.DestroyMenu();
            MainMenuCanvas.MatchMenuAsset.UnloadAsync(actionOnUnload);
        }

        /// <summary>
        /// Runs on every OnEnable, so each re-enable restarts the menu music, returns to the map
        /// tab and sets the network state back to the menu map.
        /// </summary>
        private void RefreshMenuOnStart()
		{
            const int defaultSubmenu = SUB_MENU_MAP;

            SFX.MusicManager.ForceStopMusicStatic();
            //init music in case nothing's playing
            MenuSounds.StartMusic(false);

			StoryData.UnlockFirstLevel();
            RefreshMapActionButtons();
            // TopUi is set before the loop because the loop shows the tab whose index equals
            // TopUi.CurrentId and force-hides the others without animation.
            TopUi.SetSelection(defaultSubmenu);
            Background.ForceHide();
            for (int i = 0; i < Submenus.Length; ++i)
            {
                if (i == TopUi.CurrentId)
                {
                    Submenus[i].ForceShow();
                }
                else
                {
                    Submenus[i].ForceHide();
                }
            }

			showPartyMenu.Refresh();

            // Both the current and the target network state are set to the menu map before waiting
            // for game synchronization.
            FreeBladesNetworkManager.SetCurrentStateMenuMap();
            FreeBladesNetworkManager.SetTargetStateMenuMap();
            Mirror.BasicNetworkManager.WaitForSupportedGameSynchronization();
        }

        /// <summary>
        /// Animates from the tab at from to the tab at id. Moving to a higher index slides the old
        /// tab out to the left and brings the new one in from the right; a lower index does the
        /// reverse. When id equals from no slide runs but the next-page sound still plays. In every
        /// case all other tabs are force-hidden.
        /// </summary>
        public void SwitchSubmenu(int from, int id)
        {
            if (id >= from)
            {
                MenuSounds.PlaySound("NextPage");
            }
            else
            {
                MenuSounds.PlaySound("PreviousPage");
            }
            
            //left direction
            if (id > from)
            {
                Submenus[from].Hide(Submenu.Direction.Left);
                Submenus[id].Show(Submenu.Direction.Right);
            }
            //right direction
            else if (id < from)
            {
                Submenus[id].Show(Submenu.Direction.Left);
                Submenus[from].Hide(Submenu.Direction.Right);
            }

            for (int i = 0; i < Submenus.Length; ++i)
            {
                if (i != id && i != from)
                {
                    Submenus[i].ForceHide();
                }
            }

            // Going to leaderboards (1) or settings (2) shows the background, and returning to the
            // map (0) hides it.
            if (id > 0)
            {
                Background.Show(Submenu.Direction.Down);
            }
            else
            {
                Background.Hide(Submenu.Direction.Down);
            }
        }

        /// <summary>
        /// A click on a different level moves the selection with a highlight sound. Then, if the
        /// level now selected is active, the mission description opens, so a single click on an
        /// active level both selects and opens it.
        /// </summary>
        public void SelectMapLocation(int id)
        {
            if (!AllowUpdate())
            {
                return;
            }

            if (Buttons.CurrentId != id)
            {
                MenuSounds.PlaySound("ButtonHighlight1");
                Buttons.SetSelection(id);
            }

            if (IsCurrentMapLevelActive())
            {
                MenuSounds.PlaySound("ButtonClick");
                MainMenuCanvas.ShowMenu(MissionDesc, null, false, null);
            }
        }
		
		/// <summary>
		/// Both indexes are ignored; the category UI re-reads its own selection.
		/// </summary>
		public void SwitchMapLocation(int from, int to)
		{
            MapCategoryUi.RefreshSelection();
        }

        /// <summary>
        /// Does nothing when no MatchMenu exists, and only notifies the levels of the category
        /// currently shown. Every button there must carry a MapLevel component.
        /// </summary>
        public static void ReturnFromMission()
        {
            if (Instance == null)
            {
                return;
            }

            for (int i = 0; i < Instance.MapCategoryUi.CurrentButtons.Buttons.Length; ++i)
            {
                Instance.MapCategoryUi.CurrentButtons.Buttons[i].GetComponent<MapLevel>().OnReturn();
            }
        }
        
        /// <summary>
        /// Axis moves are dropped unless this is the top menu and no tab is mid-slide. They are
        /// then routed by the first active tab in the order map, settings, leaderboards.
        /// </summary>
        private void AxisEvent(AxisEventData axisEventData)
        {
            if (isTopMenu() && !AreSubmenusAnimating())
            {
                if (MapActive)
                {
                    if (axisEventData.moveDir == MoveDirection.Left)
                    {
                        MapCategoryUi.MoveLeft();
                    }
                    else if (axisEventData.moveDir == MoveDirection.Right)
                    {
                        MapCategoryUi.MoveRight();
                    }
                    else if (axisEventData.moveDir == MoveDirection.Up)
                    {
                        MapCategoryUi.MovePrevious();
                    }
                    else if (axisEventData.moveDir == MoveDirection.Down)
                    {
                        MapCategoryUi.MoveNext();
                    }
                }
                else if (SettingsActive)
                {
                    // Only the party member that owns the settings screen may navigate it, and
                    // only when that member gave the latest input.
                    if (Settings.player == null || Party.GetPlayerMemberWithLastInput() != Settings.player)
                    {
                        return;
                    }

                    if (SettingsUi.IsMappingInputWait())
                    {
                        return;
                    }

                    if (axisEventData.moveDir == MoveDirection.Left || axisEventData.moveDir == MoveDirection.Right)
                    {
                        //ignore joys movement as they are used for settings
                        return;
                    }
                    else if (axisEventData.moveDir == MoveDirection.Up)
                    {
                        SettingsUi.MovePrevious();
                    }
                    else if (axisEventData.moveDir == MoveDirection.Down)
                    {
                        SettingsUi.MoveNext();
                    }
                }
                else if (LeaderboardsActive)
                {
                    if (axisEventData.moveDir == MoveDirection.Left)
                    {
                        Leaderboards.MoveLeft();
                    }
                    else if (axisEventData.moveDir == MoveDirection.Right)
                    {
                        Leaderboards.MoveRight();
                    }
                }
            }
        }

        /// <summary>
        /// These read activeSelf of the tab objects, so the checks in this class follow which tab
        /// objects are enabled rather than TopUi.CurrentId.
        /// </summary>
        private bool MapActive
        {
            get { return Submenus[SUB_MENU_MAP].gameObject.activeSelf; }
        }
        private bool LeaderboardsActive
        {
            get { return Submenus[SUB_MENU_LEADERBOARDS].gameObject.activeSelf; }
        }
        private bool SettingsActive
        {
            get { return Submenus[SUB_MENU_SETTINGS].gameObject.activeSelf; }
        }

		/// <summary>
		/// Returns early only when updates aren't allowed and no tab is animating, so input is
		/// still read during a slide.
		/// </summary>
		private void Update()
		{
            if (!AllowUpdate() && !AreSubmenusAnimating())
			{
				return;
			}

            // On settings, input is read only from the owning player's controller, and left/right
            // are handled here with auto-repeat. Every other tab reacts to Submit, Cancel,
            // Settings and page buttons from any controller.
            if (SettingsActive)
            {
                // Without an owning player the settings tab can't be driven, so unless settings
                // has focus the menu jumps back to the map.
                if (Settings.player == null)
                {
                    if (!Settings.IsInFocus())
                    {
                        TopUi.MoveTo(SUB_MENU_MAP);
                    }
                    return;
                }

                if (SettingsUi.IsMappingInputWait())
                {
                    return;
                }
                
                // A held Move Left button or a stick pushed past -0.5 counts as holding left.
                if (InputModuleManager.ButtonHold("Move Left") || InputModuleManager.GetLeftStickX() < -0.5f)
                {
                    // A fresh press, or a switch over from right, resets the repeat so the first
                    // move fires at once (holdButtonTime 0).
                    if (!HoldButtonLeft || HoldButtonRight)
                    {
                        HoldButtonStep = 0;
                        holdButtonTime = 0;
                        HoldButtonRight = false;
                    }

                    HoldButtonLeft = true;
                    // Unscaled time keeps the repeat rate independent of Time.timeScale.
                    if (DoStep(Time.unscaledDeltaTime))
                    {
                        SettingsUi.MoveLeft();
                    }
                }
                else if (HoldButtonLeft)
                {
                    HoldButtonLeft = false;
                    HoldButtonStep = 0;
                    holdButtonTime = 0;
                }

                // Mirror of the left case, with the stick past +0.5.
                if (InputModuleManager.ButtonHold("Move Right") || InputModuleManager.GetLeftStickX() > 0.5f)
                {
                    if (!HoldButtonRight || HoldButtonLeft)
                    {
                        HoldButtonStep = 0;
                        holdButtonTime = 0;
                        HoldButtonLeft = false;
                    }

                    HoldButtonRight = true;
                    if (DoStep(Time.unscaledDeltaTime))
                    {
                        SettingsUi.MoveRight();
                    }
                }
                else if (HoldButtonRight)
                {
                    HoldButtonRight = false;
                    HoldButtonStep = 0;
                    holdButtonTime = 0;
                }
                
                int controllerId = Settings.player.controllerId;
                // The button checks below use only the owning player's controller.
                if (InputModuleManager.ButtonPressed("Submit", controllerId))
                {
                    SettingsUi.Submit();
                }
                else if (InputModuleManager.ButtonPressed("Cancel", controllerId))
                {
                    // Cancel leaves settings for the map only when settings itself doesn't have
                    // focus.
                    if (!Settings.IsInFocus())
                    {
                        if (TopUi.MoveTo(SUB_MENU_MAP))
                        {
                        }
                    }
                }
                else if (InputModuleManager.ButtonPressed("Next Page", controllerId))
                {
                    if (TopUi.MoveNext())
                    {
                    }
                }
                else if (InputModuleManager.ButtonPressed("Previous Page", controllerId))
                {
                    if (TopUi.MovePrevious())
                    {
                    }
                }
                else if (InputModuleManager.ButtonPressed("Switch Previous", controllerId))
                {
                    SettingsUi.PreviousPage();
                }
                else if (InputModuleManager.ButtonPressed("Switch Next", controllerId))
                {
                    SettingsUi.NextPage();
                }
            }
            else
            {
                // The action chain and the page chain are separate if/else chains, so Submit and
                // Next Page pressed in the same frame both act.
                if (InputModuleManager.ButtonPressed("Submit"))
                {
                    ButtonPressed_Select_Execute();
                }
                else if (InputModuleManager.ButtonPressed("Cancel"))
                {
                    ButtonPressed_Back_Execute();
                }
                else if (InputModuleManager.ButtonPressed("Settings"))
                {
                    ButtonPressed_Settings_Execute();
                }

                if (InputModuleManager.ButtonPressed("Next Page"))
                {
                    if (TopUi.MoveNext())
                    {
                    }
                }
                else if (InputModuleManager.ButtonPressed("Previous Page"))
                {
                    if (TopUi.MovePrevious())
                    {
                    }
                }
                else if (InputModuleManager.ButtonPressed("Switch Previous"))
                {
                    // The switch buttons only act on the leaderboards tab, and the click sound
                    // plays only when a switch actually happened.
                    if (LeaderboardsActive && Leaderboards.SwitchPrevious())
                    {
                        MenuSounds.PlaySound("ButtonClick");
                    }
                }
                else if (InputModuleManager.ButtonPressed("Switch Next"))
                {
                    if (LeaderboardsActive && Leaderboards.SwitchNext())
                    {
                        MenuSounds.PlaySound("ButtonClick");
                    }
                }
            }

            // Refreshed every frame while the map is shown, because the select button depends on
            // the party state and on whether the selected level is active.
            if (MapActive)
            {
                RefreshMapActionButtons();
            }
        }

        /// <summary>
        /// Click handlers use the same gate as Update. They then accept the click only from
        /// keyboard-and-mouse input that belongs to the party's main local member.
        /// </summary>
        public void ButtonPressed_Select(EnchancedButton btn, BaseInputModule currentInputModule)
        {
            if (!AllowUpdate() && !AreSubmenusAnimating())
            {
                return;
            }

            if (!AllowInputFromButtonClick(currentInputModule))
            {
                return;
            }

			ButtonPressed_Select_Execute();
        }

        /// <summary>
        /// Only the map tab reacts to select.
        /// </summary>
        public void ButtonPressed_Select_Execute()
        {
            if (MapActive)
            {
                MapSelectAction();
                return;
            }
        }

        public void ButtonPressed_Back(EnchancedButton btn, BaseInputModule currentInputModule)
        {
            if (!AllowUpdate() && !AreSubmenusAnimating())
            {
                return;
            }

            if (!AllowInputFromButtonClick(currentInputModule))
			{
                return;
            }

            ButtonPressed_Back_Execute();
        }

        /// <summary>
        /// On the map, back leads to the start menu through Back. On any other tab it returns to
        /// the map unless settings has focus.
        /// </summary>
        private void ButtonPressed_Back_Execute()
        {
            if (MapActive)
            {
                Back();
                return;
            }

            if (!Settings.IsInFocus())
            {
                TopUi.MoveTo(SUB_MENU_MAP);
            }
        }

        public void ButtonPressed_Settings(EnchancedButton btn, BaseInputModule currentInputModule)
        {
            if (!AllowUpdate() && !AreSubmenusAnimating())
            {
                return;
            }

            if (!AllowInputFromButtonClick(currentInputModule))
            {
                return;
            }

            ButtonPressed_Settings_Execute();
        }

        /// <summary>
        /// Only the leaderboards tab uses the settings button, where it switches the filter.
        /// </summary>
        public void ButtonPressed_Settings_Execute()
        {
            if (LeaderboardsActive)
            {
                Leaderboards.SwitchFilter();
            }
        }

        /// <summary>
        /// Any module other than KeyboardAndMouseInputModule is rejected. For keyboard and mouse,
        /// the party member bound to that input must be local and, while allowOnlyMainControler is
        /// true, must be member 0. For example, with the flag true and the keyboard bound to member
        /// 1, the click is refused.
        /// </summary>
        public static bool AllowInputFromButtonClick(BaseInputModule currentInputModule, bool allowOnlyMainControler = true)
        {
            if (currentInputModule is KeyboardAndMouseInputModule)
			{
                Party party = MassPartyManager.GetLocalParty();
                int partyMemberId = party.GetLocalPartyMemberIdFromInput(InputModuleType.KeyboardAndMouse);

                if (((allowOnlyMainControler && partyMemberId != 0) || !party.members[partyMemberId].IsControllerTypeLocal()))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Counts down the repeat timer and returns true when a move should fire, then schedules
        /// the next move sooner. The interval is Lerp(0.5, 0.03, (step/10)^0.4545): step 0 gives
        /// 0.5 s, step 1 about 0.335 s, and step 10 and above 0.03 s, because Lerp clamps its t to
        /// 1. Since a new press resets holdButtonTime to 0, the first call after it always fires.
        /// </summary>
        private bool DoStep(float deltaTime)
        {
            holdButtonTime -= deltaTime;
            if (holdButtonTime <= 0)
            {
                holdButtonTime = Mathf.Lerp(0.5f, 0.03f, Mathf.Pow(HoldButtonStep / 10f, 0.4545f));
                HoldButtonStep++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// True while any tab is sliding. The input paths use it to drop moves during a transition,
        /// and the update gate uses it to keep running.
        /// </summary>
        private bool AreSubmenusAnimating()
        {
            for (int i = 0; i < Submenus.Length; ++i)
            {
                if (Submenus[i].Animating)
                {
                    return true;
                }
            }
            return false;
        }
		
		/// <summary>
		/// Thin wrappers over MassPartyManager's party state; CanSelectLevel uses IsPartyClient.
		/// </summary>
		public bool IsPartyNone()
		{
			return MassPartyManager.IsStateNone();
		}
		
		public bool IsPartyHost()
		{
			return MassPartyManager.IsStateHost();
		}
		
		public bool IsPartyClient()
		{
			return MassPartyManager.IsStateClient();
		}

		/// <summary>
		/// The select button is visible only when the player isn't a party client and the selected
		/// level is active.
		/// </summary>
		public void RefreshMapActionButtons()
		{
			MassUtils.SetActive(selectLevelButton, CanSelectLevel());
			MassUtils.SetActive(suggestLevelButton, CanSuggestLevel());
		}
		
		/// <summary>
		/// Selecting takes priority over suggesting.
		/// </summary>
		public void MapSelectAction()
		{
			if (CanSelectLevel())
			{
				SelectLevel();
			}
			else if (CanSuggestLevel())
			{
				SuggestLevel();
			}
		}

		/// <summary>
		/// A party client can't start a level; a host or a player with no party can, if the
		/// selected level is active.
		/// </summary>
		private bool CanSelectLevel()
		{
			return !IsPartyClient() && IsCurrentMapLevelActive();
		}

		/// <summary>
		/// Presses the selected level button of the current category.
		/// </summary>
		public void SelectLevel()
		{
			Buttons.Press();
		}

		private bool CanSuggestLevel()
		{
			return false;
		}

		public void SuggestLevel()
		{

		}
        
        /// <summary>
        /// As server, the network manager's game synchronization is started. As client, nothing
        /// happens here. With no party, the lobby prefab is loaded and replaces this menu locally.
        /// </summary>
        public void StartMatchLobby()
        {
            if (MassPartyManager.IsServer())
            {
                Mirror.BasicNetworkManager.ServerGameSynchronization(2, 0);
            }
            else if (!MassPartyManager.IsClient())
            {
                // Loads the background only if none is enabled, before the lobby transition
                // starts.
                MenuBackground.ShowIfHidden();
                MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.MatchLobbyMenuAsset, (GameObject _menuPrefab) =>
                {
                    MainMenuCanvas.TransitBetweenMenus(this, _menuPrefab, null, null, null);
                });
            }
        }

        /// <summary>
        /// Music stops and the start sound plays in every case, but only the server and the
        /// no-party cases go on to start the level.
        /// </summary>
        public void StartMatchLevel()
        {
            MenuSounds.StopMusic();
            MenuSounds.PlaySound("GameStart");
            if (MassPartyManager.IsServer())
            {
                Mirror.BasicNetworkManager.ServerGameSynchronization(5, 1);
            }
            else if (!MassPartyManager.IsClient())
            {
                DesyncStartLevel();
            }
        }

        public void DesyncStartLevel()
        {
            BeginStartAnimation();
        }

        /// <summary>
        /// Kept in a field so StartOfflineLevelSuccess and StartOfflineLevelError finish the same
        /// loading action that BeginStartAnimation began.
        /// </summary>
        private IngameLoadingMenu.LoadingAction BeginStartAction;
        private void BeginStartAnimation()
        {
            BeginStartAction = new IngameLoadingMenu.LoadingAction(0f);
            IngameLoadingMenu.BeginLoading(BeginStartAction);

            // The loading-screen prefab is shown with StartGameLoadingFinished as its callback,
            // which starts the offline level.
            MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.StartGameLoadingAsset, (GameObject _menuPrefab) =>
            {
                MainMenuCanvas.ShowMenu(_menuPrefab, StartGameLoadingFinished, false, null);
            });
        }

        private void StartGameLoadingFinished(CustomMenu _menu)
        {
            // Menu synchronization is stopped before the offline level starts.
            RemoveMultiplayerListeners();
            MassNetworkManager.StartOfflineGameLevel(false, StartOfflineLevelSuccess, StartOfflineLevelError);
        }

        private void StartOfflineLevelSuccess()
        {
            // Hides the open menus behind the loading background and shows the HUD, then swaps
            // this menu for the game HUD prefab and finishes the loading action once that prefab
            // has loaded.
            MainMenuCanvas.HideAllActiveMenus(this, LoadingBackground.LoadingBackgroundMenu(), null, false);
            MainMenuCanvas.ShowHudMenu();
            MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.GameHudMenuAsset, (GameObject _menuPrefab) =>
            {
                MainMenuCanvas.TransitBetweenMenus(this, _menuPrefab, () =>
                {
                    //unload map and lobby only after new scene loads
                    MainMenuCanvas.UnloadMapAndLobbyMenu();
                }, null, null);
                
                IngameLoadingMenu.FinishLoading(BeginStartAction);
            });
        }

        private void StartOfflineLevelError(int errorCode)
        {
            // The loading action is still finished on failure, and errorCode is ignored.
            IngameLoadingMenu.FinishLoading(BeginStartAction);
        }

        public void StartOnlineMatch()
        {
        }

        public void FindOnlineMatch()
        {
        }

        public void JoinOnlineMatch()
        {
        }

        private void AddStartClientLevelListeners()
        {
        }

        private void RemoveStartClientLevelListeners()
        {
        }

        /// <summary>
        /// Logs, swaps this menu for the game HUD and removes the client-level listeners once the
        /// HUD prefab has loaded.
        /// </summary>
        private void StartClientLevelSuccess(EngineMessage msg)
        {
            DeveloperLog.LogWarning("StartClientLevelSuccess");

            // change UI
            MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.GameHudMenuAsset, (GameObject _menuPrefab) =>
            {
                MainMenuCanvas.TransitBetweenMenus(this, _menuPrefab, () =>
                {
                    //unload map and lobby only after new scene loads
                    MainMenuCanvas.UnloadMapAndLobbyMenu();
                }, null, null);

                RemoveStartClientLevelListeners();
            });
        }

        /// <summary>
        /// Reads the message as ErrorEngineMessage, logs its code and text, then removes the
        /// client-level listeners.
        /// </summary>
        private void StartClientLevelError(EngineMessage msg)
        {
            ErrorEngineMessage errorMsg = msg as ErrorEngineMessage;
            int errorCode = errorMsg.errorCode;
            string errorText = errorMsg.errorText;
            DeveloperLog.LogError("StartClientLevelError errorCode: " + errorCode + " errorText: " + errorText);

            RemoveStartClientLevelListeners();
        }

        /// <summary>
        /// Every enable registers the map-level and axis callbacks, resets the menu and starts menu
        /// synchronization; OnDisable removes each of them again.
        /// </summary>
        private void OnEnable()
        {
            MapLevel.RegisterSetActiveAction(SetActiveAction);
            InputModuleManager.Instance.RegisterActionHitTarget(AxisEvent);

            RefreshMenuOnStart();
            AddMultiplayerListeners();

        }

        private void OnDisable()
        {
            MapLevel.UnregisterSetActiveAction(SetActiveAction);
            RemoveStartClientLevelListeners();
            InputModuleManager.Instance.UnregisterActionHitTarget(AxisEvent);
            RemoveMultiplayerListeners();
        }

        /// <summary>
        /// Any level turning active or inactive changes which buttons can be linked, so navigation
        /// is rebuilt; both arguments are unused.
        /// </summary>
        private void SetActiveAction(MapLevel mapLevel, bool active)
        {
            RefreshButtonsNavigation();
        }

        private void AddMultiplayerListeners()
        {
            FreeBladesSynchronization.StartSynchronizationMatchMenu(this);
        }

        private void RemoveMultiplayerListeners()
        {
            FreeBladesSynchronization.StopSynchronizationMatchMenu(this);
        }

        /// <summary>
        /// Ignored while updates aren't allowed. Otherwise the party popup runs first, and the
        /// start menu loads only from the popup's callback.
        /// </summary>
        public void Back()
        {
            if (!AllowUpdate())
			{
				return;
			}

            MenuSounds.PlaySound("ButtonBack");

            ShowPartyMenu.PartyActionPopup(null, null, () =>
            {
                BackShowMenu();
            });
        }

        public void BackShowMenu()
        {
            MainMenuCanvas.StartLoadingMenuExitFromMenuToStartMenu(this);
        }

        /// <summary>
        /// The current category's button group; it changes whenever the category changes.
        /// </summary>
        public ButtonsGroup Buttons
        {
            get { return MapCategoryUi.CurrentButtons; }
        }

        public ButtonsGroup StoryButtons
        {
            get { return MapCategoryUi.StoryButtons; }
        }

        /// <summary>
        /// Reads the MapLevel of the selected button, so that button must carry one.
        /// </summary>
        public bool IsCurrentMapLevelActive()
        {
            return Buttons.CurrentButton.GetComponent<MapLevel>().IsActive;
        }

        /// <summary>
        /// Sets each level button's up, down, left and right navigation to the nearest active
        /// button in that direction. Pass one measures the rectangle gap for each pair and
        /// classifies the direction using the two 45-degree diagonals through the first button's
        /// center. Pass two picks, for each button and direction, the flagged candidate with the
        /// smallest gap. With no buttons, nothing changes.
        /// </summary>
        private void RefreshButtonsNavigation()
        {
            int levelCount = Buttons.Buttons.Length;
            EnchancedButton btn;

            if (levelCount > 0)
            {
                float farthest = 0;

                // Entry count of the flattened pair table.
                int length = levelCount * levelCount;
                bool left, right, fleft, fright, fup, fdown, optionalLeftRight, optionalUpDown;
                int distanceI;
                int distanceRI, selectOnRight;
                int distanceLI, selectOnLeft;
                int selectOnUp;
                int selectOnDown;
                float distanceSquare;
                float minDistanceX, maxDistanceX, sizeX, distanceX, minDistanceY, maxDistanceY, sizeY, distanceY;
                float diagonalUp, diagonalDown;
                float upperRight, upperLeft, lowerRight, lowerLeft;
                float nearestLeft, nearestRight, nearestUp, nearestDown;
                RectTransform rectTransform;
                Vector3 leftTop, sizeDelta, otherLeftTop, otherSizeDelta;
                Vector3 center = default(Vector3);
                int levelA, levelB;

                // Grown but never shrunk, and reused across rebuilds.
                if (positions.Length < levelCount)
                {
                    positions = new Vector3[levelCount];
                    sizes = new Vector3[levelCount];
                }

                for (levelA = 0; levelA < levelCount; ++levelA)
                {
                    // Also points each button back at the current group.
                    Buttons.Buttons[levelA].ButtonsGrp = Buttons;

                    rectTransform = Buttons.Buttons[levelA].GetComponent<RectTransform>();
                    // Without a RectTransform the local position is used with zero size, so the
                    // button counts as a point.
                    if (rectTransform != null)
                    {
                        positions[levelA] = rectTransform.anchoredPosition;
                        sizes[levelA] = rectTransform.sizeDelta;
                    }
                    else
                    {
                        positions[levelA] = Buttons.Buttons[levelA].transform.localPosition;
                        sizes[levelA] = Vector3.zero;
                    }
                }

                if (distanceField.Length < length)
                {
                    distanceField = new DistanceField[length];
                    for (distanceI = 0; distanceI < length; ++distanceI)
                    {
                        distanceField[distanceI] = new DistanceField();
                    }
                }

                // Pass one visits each unordered pair once and writes both ordered entries.
                for (levelA = 0; levelA < levelCount; ++levelA)
                {
                    leftTop = positions[levelA];
                    sizeDelta = sizes[levelA];

                    // The center is the stored position plus half the size, where positions and
                    // sizes come from anchoredPosition and sizeDelta.
                    center.x = leftTop.x + sizeDelta.x * 0.5f;
                    center.y = leftTop.y + sizeDelta.y * 0.5f;

                    // Here left and right hold whether buttons A and B are active; they aren't
                    // directions.
                    left = Buttons.Buttons[levelA].gameObject.activeSelf;

                    for (levelB = levelA + 1; levelB < levelCount; ++levelB)
                    {
                        right = Buttons.Buttons[levelB].gameObject.activeSelf;

                        // distanceLI is B as seen from A and distanceRI is A as seen from B; pass
                        // two reads the first form.
                        distanceLI = levelA + levelB * levelCount;
                        distanceRI = levelB + levelA * levelCount;
                        otherLeftTop = positions[levelB];
                        otherSizeDelta = sizes[levelB];

                        // The gap on each axis is the distance between the two positions minus the
                        // size of the button with the lower coordinate, clamped at 0. For example,
                        // A at x 0 with width 100 and B at x 150 with width 100 give distanceX =
                        // 150 - 0 - 100 = 50, while overlapping spans give 0.
                        if (leftTop.x > otherLeftTop.x)
                        {
                            minDistanceX = otherLeftTop.x;
                            sizeX = otherSizeDelta.x;
                            maxDistanceX = leftTop.x;
                        }
                        else
                        {
                            minDistanceX = leftTop.x;
                            sizeX = sizeDelta.x;
                            maxDistanceX = otherLeftTop.x;
                        }

                        if (leftTop.y > otherLeftTop.y)
                        {
                            minDistanceY = otherLeftTop.y;
                            sizeY = otherSizeDelta.y;
                            maxDistanceY = leftTop.y;
                        }
                        else
                        {
                            minDistanceY = leftTop.y;
                            sizeY = sizeDelta.y;
                            maxDistanceY = otherLeftTop.y;
                        }

                        distanceX = Mathf.Max(0f, maxDistanceX - minDistanceX - sizeX);
                        distanceY = Mathf.Max(0f, maxDistanceY - minDistanceY - sizeY);

                        // The squared Euclidean gap is stored in both ordered entries.
                        distanceSquare = distanceX * distanceX + distanceY * distanceY;
                        distanceField[distanceLI].distance = distanceSquare;
                        distanceField[distanceRI].distance = distanceSquare;
                        // Each time a gap exceeds farthest, farthest becomes that gap plus 1; pass
                        // two starts each nearest search from this value.
                        if (farthest < distanceSquare)
                        {
                            farthest = distanceSquare + 1;
                        }

                        // The flags stay false unless both buttons are active, so an inactive
                        // button is never linked and its old flags are cleared.
                        fright = false;
                        fleft = false;
                        fup = false;
                        fdown = false;

                        if (left && right)
                        {
                            // From here otherLeftTop holds B's center.
                            otherLeftTop.x += otherSizeDelta.x * 0.5f;
                            otherLeftTop.y += otherSizeDelta.y * 0.5f;

                            // diagonalUp is the x where the slope -1 line through A's center meets
                            // B's center height, and diagonalDown is the same for the slope +1
                            // line. upperRight and lowerRight measure the width of B left of their
                            // line, and upperLeft and lowerLeft the width right of it. A value of
                            // 0 means B lies wholly on the other side, and 1 marks the whole side.
                            diagonalUp = -otherLeftTop.y + center.x + center.y;
                            diagonalDown = otherLeftTop.y + center.x - center.y;
                            if (diagonalUp >= otherLeftTop.x + otherSizeDelta.x * 0.5f)
                            {
                                upperRight = 1;
                                upperLeft = 0;
                            }
                            else if (diagonalUp <= otherLeftTop.x - otherSizeDelta.x * 0.5f)
                            {
                                upperRight = 0;
                                upperLeft = 1;
                            }
                            else
                            {
                                upperRight = diagonalUp - otherLeftTop.x + otherSizeDelta.x * 0.5f;
                                upperLeft = otherLeftTop.x + otherSizeDelta.x * 0.5f - diagonalUp;
                            }

                            if (diagonalDown >= otherLeftTop.x + otherSizeDelta.x * 0.5f)
                            {
                                lowerRight = 1;
                                lowerLeft = 0;
                            }
                            else if (diagonalDown <= otherLeftTop.x - otherSizeDelta.x * 0.5f)
                            {
                                lowerRight = 0;
                                lowerLeft = 1;
                            }
                            else
                            {
                                lowerRight = diagonalDown - otherLeftTop.x + otherSizeDelta.x * 0.5f;
                                lowerLeft = otherLeftTop.x + otherSizeDelta.x * 0.5f - diagonalDown;
                            }

                            // B wholly right of the slope -1 line lies to the right if it is also
                            // right of the +1 line, and above if it is left of it (y grows
                            // upward). When B straddles the +1 line, the side holding more of its
                            // width gives the main direction, and the other direction is added if
                            // its share is at least OptionalPercentage. For example, lowerLeft 70
                            // and lowerRight 30 set right, and because 30 / 100 = 0.3 >= 0.25, up
                            // as well.
                            if (upperRight == 0)
                            {
                                if (lowerRight == 0)
                                {
                                    fright = true;
                                }
                                else if (lowerLeft == 0)
                                {
                                    fup = true;
                                }
                                else if (lowerLeft >= lowerRight)
                                {
                                    fright = true;
                                    optionalUpDown = lowerRight / (lowerRight + lowerLeft) >= OptionalPercentage;
                                    if (optionalUpDown) { fup = true; }
                                }
                                else
                                {
                                    fup = true;
                                    optionalLeftRight = lowerLeft / (lowerRight + lowerLeft) >= OptionalPercentage;
                                    if (optionalLeftRight) { fright = true; }
                                }

                            }
                            else if (upperLeft == 0)
                            {
                                if (lowerRight == 0)
                                {
                                    fdown = true;
                                }
                                else if (lowerLeft == 0)
                                {
                                    fleft = true;
                                }
                                else if (lowerLeft >= lowerRight)
                                {
                                    fdown = true;
                                    optionalLeftRight = lowerRight / (lowerRight + lowerLeft) >= OptionalPercentage;
                                    if (optionalLeftRight) { fleft = true; }
                                }
                                else
                                {
                                    fleft = true;
                                    optionalUpDown = lowerLeft / (lowerRight + lowerLeft) >= OptionalPercentage;
                                    if (optionalUpDown) { fdown = true; }
                                }
                            }
                            else
                            {
                                if (upperLeft >= upperRight)
                                {
                                    if (lowerRight == 0)
                                    {
                                        fright = true;
                                        optionalUpDown = upperRight / (upperRight + upperLeft) >= OptionalPercentage;
                                        if (optionalUpDown) { fdown = true; }
                                    }
                                    else if (lowerLeft == 0)
                                    {
                                        fup = true;
                                        optionalLeftRight = upperRight / (upperRight + upperLeft) >= OptionalPercentage;
                                        if (optionalLeftRight) { fleft = true; }
                                    }
                                    else
                                    {
                                        fup = true;
                                    }
                                }
                                else
                                {
                                    if (lowerRight == 0)
                                    {
                                        fdown = true;
                                        optionalLeftRight = upperLeft / (upperRight + upperLeft) >= OptionalPercentage;
                                        if (optionalLeftRight) { fright = true; }
                                    }
                                    else if (lowerLeft == 0)
                                    {
                                        fleft = true;
                                        optionalUpDown = upperLeft / (upperRight + upperLeft) >= OptionalPercentage;
                                        if (optionalUpDown) { fup = true; }

                                    }
                                    else
                                    {
                                        fdown = true;
                                    }
                                }
                            }
                        }

                        // Each flag for B seen from A is written as the opposite flag for A seen
                        // from B, so both ordered entries agree.
                        distanceField[distanceLI].quaterLeft = fleft;
                        distanceField[distanceRI].quaterRight = fleft;

                        distanceField[distanceLI].quaterRight = fright;
                        distanceField[distanceRI].quaterLeft = fright;

                        distanceField[distanceLI].quaterUp = fup;
                        distanceField[distanceRI].quaterDown = fup;

                        distanceField[distanceLI].quaterDown = fdown;
                        distanceField[distanceRI].quaterUp = fdown;
                    }
                }

                //for each button select where to hop in 4 quaters
                for (levelA = 0; levelA < levelCount; ++levelA)
                {
                    btn = Buttons.Buttons[levelA];

                    Navigation navigation = btn.navigation;
                    selectOnRight = -1;
                    selectOnLeft = -1;
                    selectOnUp = -1;
                    selectOnDown = -1;
                    // Each search starts at farthest. Because the test is a strict >, the
                    // lower-index candidate keeps a tie.
                    nearestLeft = nearestRight = nearestUp = nearestDown = farthest;
                    for (levelB = 0; levelB < levelCount; ++levelB)
                    {
                        if (levelA != levelB)
                        {
                            distanceI = levelA + levelB * levelCount;
                            if (distanceField[distanceI].quaterLeft && nearestLeft > distanceField[distanceI].distance)
                            {
                                nearestLeft = distanceField[distanceI].distance;
                                selectOnLeft = levelB;
                            }
                            if (distanceField[distanceI].quaterRight && nearestRight > distanceField[distanceI].distance)
                            {
                                nearestRight = distanceField[distanceI].distance;
                                selectOnRight = levelB;
                            }
                            if (distanceField[distanceI].quaterUp && nearestUp > distanceField[distanceI].distance)
                            {
                                nearestUp = distanceField[distanceI].distance;
                                selectOnUp = levelB;
                            }
                            if (distanceField[distanceI].quaterDown && nearestDown > distanceField[distanceI].distance)
                            {
                                nearestDown = distanceField[distanceI].distance;
                                selectOnDown = levelB;
                            }
                        }
                    }

                    //horizontal dir
                    if (selectOnLeft >= 0)
                    {
                        navigation.selectOnLeft = Buttons.Buttons[selectOnLeft];
                    }
                    else
                    {
                        navigation.selectOnLeft = null;
                    }

                    if (selectOnRight >= 0)
                    {
                        navigation.selectOnRight = Buttons.Buttons[selectOnRight];
                    }
                    else
                    {
                        navigation.selectOnRight = null;
                    }

                    //vertical dir
                    if (selectOnUp >= 0)
                    {
                        navigation.selectOnUp = Buttons.Buttons[selectOnUp];
                    }
                    else
                    {
                        navigation.selectOnUp = null;
                    }

                    if (selectOnDown >= 0)
                    {
                        navigation.selectOnDown = Buttons.Buttons[selectOnDown];
                    }
                    else
                    {
                        navigation.selectOnDown = null;
                    }

                    // Navigation is a struct, so the edited copy must be assigned back to take
                    // effect.
                    btn.navigation = navigation;
                }
            }
        }
    }
}
