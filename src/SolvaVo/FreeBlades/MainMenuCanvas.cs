/*
 * Drives the game's menu layer by loading menu prefabs from asset references, showing and hiding
 * them through their cutscene callbacks, and keeping every live menu in a static list sorted by
 * orderInLayer. Each menu in that list is parented onto the matching entry of menuCanvas, and the
 * last entry is the top menu that gates input. Start loads four menu assets one after another
 * before StartAfterLoad registers network, scene, input and party listeners and opens the start
 * menu. Every level or scene change runs through a loading menu that is given a start action
 * (leave the level, begin loading, swap scenes) and a stop action (end loading, show the next
 * menu). Coroutines wait out scene loads to report missing controllers or party members, retry
 * busy cloud writes, and watch video playback through the static videoIsPlaying flag.
 */
namespace SolvaVo.FreeBlades {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using BrataDor;
    using BrataDor.InputControl;
    using BrataDor.Utils;
    using SolvaVo.AssetsManager;
    using SolvaVo.Collections;
    using SolvaVo.Networking;
    using SolvaVo.Networking.Internal;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.SceneManagement;

    /// <summary>
    /// The static entry points forward to Instance or InstanceOnDisable. The InstanceOnDisable ones
    /// return quietly when it is null. The Instance ones assume the singleton exists, as do all the
    /// asset getters further down.
    /// </summary>
    public class MainMenuCanvas : SingletonDestroyable<MainMenuCanvas> {
        /// <summary>
        /// Passed as both the load list and the keep list to LoadLevel when exiting to the start
        /// menu. AllGameLevelsExceptGameplay skips scenes containing the same text, but it has that
        /// text written as its own literal, so changing this field does not change that filter.
        /// </summary>
        public static string MAIN_MENU_SCENE_NAME = "multiplayer_menu";

        /// <summary>
        /// Serializable so that the array of these pairs can be edited in the Inspector.
        /// </summary>
        [System.Serializable]
        public class MenuPrefabConfig {
            [Tooltip("Prefab menu")]
            public GameObject menuPrefab;
            [Tooltip("Nazwa menu")]
            public string name;
        }
        /// <summary>
        /// Starts as an empty array instead of null, so code that loops over it works before
        /// anything is assigned.
        /// </summary>
        public MenuPrefabConfig[] menuConfigs = new MenuPrefabConfig[0];

        /// <summary>
        /// When set, StartAfterLoad neither joins from an invite notification nor shows the start
        /// menu. Everything else it registers is still set up.
        /// </summary>
        [Tooltip("Ustaw w CoreGameplay jak chce się zobaczyć menu")]
        public bool startWithGameHud;
        public RectTransform disabledCanvas;

        /// <summary>
        /// Gate for cloud writes: _RefreshIcloud refuses any write until this is true. It is set by
        /// a read that ends in the same-progress case, in the default case, or by either button of
        /// the overwrite popup. A read in the less-progress case leaves it false.
        /// </summary>
        private bool readIcloudDoneAtLeastOnce = false;
        /// <summary>
        /// True while IcloudWritBusyCoroutine is running, so a busy cloud reports at most one retry
        /// coroutine at a time.
        /// </summary>
        private bool isIcloudWriteBusy = false;

        /// <summary>
        /// Counts scenes whose unload has started but not finished. The unloaded handler clamps it
        /// at zero. CheckIfNoControllersCoroutine waits while this or scenesLoading is above zero.
        /// </summary>
        private int scenesUnloading = 0;
        private int scenesLoading = 0;
        /// <summary>
        /// Guard so only one CheckIfNoControllersCoroutine runs at a time. It is cleared by the
        /// popup's update action, by the coroutine's early exits, or when the popup disappears.
        /// </summary>
        private bool showingNoControllersMenu = false;

        /// <summary>
        /// Last message received by InviteReceivedSuccess. Callers read it with GetInviteMessage
        /// and clear it with DeleteInviteMessage.
        /// </summary>
        private InviteReceivedEngineMessage inviteMessage;

        /// <summary>
        /// Static because the key is saved by _InviteJoinParty and read later by the static stop
        /// action GoToMenuActionStopInviteJoinParty. That action runs after the loading menu
        /// finishes and has no other way to receive the key.
        /// </summary>
        private static string InviteJoinPartyKeyId = "";

        /// <summary>
        /// Token for the in-game loading indicator. Non-null means BeginLoading has been called and
        /// FinishLoading has not yet been called for it.
        /// </summary>
        private static IngameLoadingMenu.LoadingAction LoadingAction = null;

        private static System.Action<bool> SetLevelGameplayActiveAction; //Set gameplay to active while menu on is off

        /// <summary>
        /// Passed as the parent to CustomMenu.CreateMenu for every menu that ShowMenu creates.
        /// </summary>
        public GameObject MenuPivot;
        /// <summary>
        /// One canvas per stacking slot: ReparentMenus puts sorted menu i under canvas i. Menus
        /// past the number of canvases are not reparented by it.
        /// </summary>
        public Canvas[] menuCanvas;

        /// <summary>
        /// Static, so every caller shares one stack. It is kept ascending by orderInLayer, and the
        /// last element is the top menu.
        /// </summary>
        static private List<CustomMenu> sortedMenuList = new List<CustomMenu>();
        /// <summary>
        /// Cached last element of sortedMenuList, kept up to date by ReparentMenus. ActiveMenu,
        /// AllowMenuInput, HasMenus and IsMenuOnTop all read it.
        /// </summary>
        static private CustomMenu sortedTopMenu = null;

        /// <summary>
        /// Presizes the shared list to the canvas count and hides every canvas. ReparentMenus later
        /// turns on only the canvases that hold a menu.
        /// </summary>
        private void InitMenuList() {
            sortedMenuList.Capacity = menuCanvas.Length;
            for (int i = 0; i < menuCanvas.Length; i++) {
                MassUtils.SetActive(menuCanvas[i].gameObject, false);
            }
        }

        public static int MenuCount() {
            return sortedMenuList.Count;
        }

        /// <summary>
        /// Returns null when the array is missing or id is at or past its end, so callers must
        /// handle a null canvas.
        /// </summary>
        public GameObject GetMenuCanvas(int id) {
            if (menuCanvas == null || id >= menuCanvas.Length) {
                return null;
            }
            return menuCanvas[id].gameObject;
        }

        public GameObject GetFirstMenuCanvas() {
            return GetMenuCanvas(0);
        }

        /// <summary>
        /// Picks the first canvas with no child objects and makes it active. For example, with
        /// child counts 1, 0, 2 it activates and returns canvas 1. When every canvas has children
        /// it falls back to canvas 0 without activating it.
        /// </summary>
        public GameObject GetNextCanvas() {
            for (int i = 0; i < menuCanvas.Length; i++) {
                if (menuCanvas[i].transform.childCount == 0) {
                    menuCanvas[i].gameObject.SetActive(true);
                    return menuCanvas[i].gameObject;
                }
            }
            return GetFirstMenuCanvas();
        }

        /// <summary>
        /// Selects whichever active Button FindObjectOfType returns. With several menus open, which
        /// button gets focus does not follow menu order.
        /// </summary>
        public static void InitMenuButtons() {

            UnityEngine.UI.Button button = MonoBehaviour.FindObjectOfType<UnityEngine.UI.Button>();
            if (button != null) {
                button.Select();
            }
        }

        /// <summary>
        /// Acts only on a non-interactable EnchancedButton that belongs to a ButtonsGroup and is
        /// that group's current button. In that case the group moves to its next button, so focus
        /// does not stay on a disabled entry. Every other selectable is left untouched.
        /// </summary>
        public static void FixSelectableEnhancedButtonDisabled(UnityEngine.UI.Selectable selectable) {
            if (selectable.interactable) {
                return;
            }
            // The pattern match both tests the type and binds currentButton for the group checks
            // that follow.
            if (!(selectable is UnityEngine.UI.EnchancedButton currentButton)) {
                return;
            }
            UnityEngine.UI.ButtonsGroup buttonsGroup = currentButton.ButtonsGrp;
            if (buttonsGroup == null) {
                return;
            }
            if (currentButton != buttonsGroup.CurrentButton) {
                return;
            }
            buttonsGroup.MoveNext();
        }

        /// <summary>
        /// A second copy destroys its own GameObject and returns before base.Awake, so it never
        /// replaces the existing instance. The surviving instance runs MassPack.Initialization
        /// before hiding its canvases.
        /// </summary>
        public override void Awake() {
            if (Instance && Instance != this) {
                GameObject.Destroy(gameObject);
                return;
            }
            base.Awake();

            MassPack.Initialization();

            InitMenuList();
        }

        /// <summary>
        /// Unloads the match and lobby menus first, then asks Unity to unload unused assets and
        /// forces a collection. Those later steps can then pick up whatever the two menus were
        /// holding.
        /// </summary>
        public static void UnloadMapAndLobbyMenu() {
            MatchMenu.UnloadMenu(null);
            MatchLobbyMenu.UnloadMenu(null);
            Resources.UnloadUnusedAssets();
            GarbageCollectorManager.CollectGarbage();
        }

        /// <summary>
        /// Registered with GameFlowFsm in AddSceneListeners. It shows the start-game loading menu
        /// only when no LoadingBackground menu exists yet, so repeated loading starts do not stack
        /// loading screens.
        /// </summary>
        private void ActionLoadingStarted() {
            if (LoadingBackground.LoadingBackgroundMenu() == null) {
                LoadMenuPrefab(
                    StartGameLoadingAsset,
                    (GameObject _menuPrefab) => {
                        ShowMenu(
                            _menuPrefab
                        );
                    }
                );
            }
        }

        /// <summary>
        /// Registered with ZalteVio. Only an async-capable flush pushes a cloud write (read false,
        /// write true). That write is still refused until a first read has finished.
        /// </summary>
        private void InternalFlushAction(bool useAsyncIfAvailable) {
            if (useAsyncIfAvailable) {
                RefreshIcloud(false, true);
            }
        }

        /// <summary>
        /// The discards below force the InputModuleManager and InputKeys singletons into existence.
        /// The submit and cancel swap from settings is applied before any menu is shown. The nested
        /// loads then run HUD, game HUD, match and match lobby strictly in sequence, so
        /// StartAfterLoad runs only once all four callbacks have fired.
        /// </summary>
        private void Start() {

            _ = InputModuleManager.Instance;
            InputModuleManager.ReverseSubmitCancel(Settings.Values.Controls_SwapXO);
            _ = SolvaVo.FreeBlades.UI.InputKeys.Instance;

            HudMenuAsset.LoadAsync(
                (GameObject _gameObject) => {
                    GameHudMenuAsset.LoadAsync(
                        (GameObject _gameObject2) => {
                            // MatchMenuAsset LoadAsync is required first, if not: Lobby Invitations does not work
                            MatchMenuAsset.LoadAsync(
                                (GameObject _gameObject3) => {
                                    MatchLobbyMenuAsset.LoadAsync(
                                        (GameObject _gameObject4) => {
                                            StartAfterLoad();
                                        }
                                    );
                                }
                            );
                        }
                    );
                }
            );
        }

        /// <summary>
        /// Static entry for a cloud read. It does nothing when there is no InstanceOnDisable.
        /// </summary>
        public static void StartReadIcloud() {
            SingletonDestroyable<MainMenuCanvas>.InstanceOnDisable?._StartReadIcloud();
        }

        private void _StartReadIcloud() {
            _RefreshIcloud(true, false);
        }

        /// <summary>
        /// Static wrapper. The boolean result of _RefreshIcloud is dropped here; only
        /// IcloudWritBusyCoroutine uses it.
        /// </summary>
        public static void RefreshIcloud(bool read, bool write) {
            SingletonDestroyable<MainMenuCanvas>.InstanceOnDisable?._RefreshIcloud(read, write);
        }

        /// <summary>
        /// Load iCloud with specific read/write
        /// Return true if iCloud about to read/write
        /// </summary>
        private bool _RefreshIcloud(bool read, bool write) {
            // Manual cloud mode skips automatic synchronization completely and reports that
            // nothing is pending.
            if (MassPack.isIcloudManual()) {
                return false;
            }
            // A write requested before any read has completed is dropped. For example, a flush at
            // startup while the overwrite popup is still open returns false and synchronizes
            // nothing.
            if (write && !readIcloudDoneAtLeastOnce) {
                return false;
            }

            // Synchronize compares cloud and local progress with
            // FreeBladesPlayerPrefsCloudComparer. The result alone picks one of the branches
            // below.
            MassPackGameIcloud.SynchronizationResult result = MassPackGameIcloud.Synchronize(new FreeBladesPlayerPrefsCloudComparer());
            switch (result) {
                case MassPackGameIcloud.SynchronizationResult.ICLOUD_NOT_SUPPORTED:
                    return false;

                case MassPackGameIcloud.SynchronizationResult.ICLOUD_DISABLED:
                    return false;

                // Busy is the only case that returns true, which keeps the retry coroutine
                // looping. Only a write starts that coroutine, and only when none is already
                // running; a busy read is not retried here.
                case MassPackGameIcloud.SynchronizationResult.ICLOUD_BUSY:
                    if (write && !isIcloudWriteBusy) {
                        StartCoroutine(IcloudWritBusyCoroutine());
                    }
                    return true;

                // Local prefs are ahead, so the cloud copy is overwritten from them. A read then
                // reapplies the prefs, but readIcloudDoneAtLeastOnce stays unchanged in this case.
                case MassPackGameIcloud.SynchronizationResult.ICLOUD_IS_LESS_PROGRESS_THAN_PLAYER_PREFS:
                    MassPackGameIcloud.ForceIcloudFromPlayerPrefs();
                    if (read) {
                        RefreshCloudSaveAfterLoad();
                    }

                    return false;

                // The cloud is ahead. A read asks the player which copy wins, while a write does
                // nothing here. In both cases false is returned at once, while the popup is still
                // waiting for an answer.
                case MassPackGameIcloud.SynchronizationResult.ICLOUD_IS_MORE_PROGRESS_THAN_PLAYER_PREFS:

                    if (read) {
                        StartPopupMenuOkCancel(
                            MassText.Text(MassTextCache.SYSTEM_PACK_ID, MassTextCache.SYSTEM_CLOUD_SAVE_NAME),
                            MassTextCache.CloudPlatformText(MassText.Text(MassTextCache.SYSTEM_PACK_ID, MassTextCache.SYSTEM_CLOUD_SAVE_SYNCHRONIZATION_ERROR_OVERWRITE)),
                            MassText.Text(MassTextCache.SYSTEM_PACK_ID, MassTextCache.SYSTEM_CLOUD_SAVE_SYNCHRONIZATION_ERROR_OVERWRITE_YES),
                            MassText.Text(MassTextCache.SYSTEM_PACK_ID, MassTextCache.SYSTEM_CLOUD_SAVE_SYNCHRONIZATION_ERROR_OVERWRITE_NO),
                            (PopupMenu popupMenu) => {
                                // The flag is set before the prefs are replaced. Any cloud write
                                // that happens during the following steps is therefore no longer
                                // blocked by the first-read gate.
                                readIcloudDoneAtLeastOnce = true;
                                // Yes branch: the cloud replaces local prefs. Story data is then
                                // reset, the cloud counter bumped and ZalteVio flushed before
                                // RefreshCloudSaveAfterLoad reapplies settings, input, volumes and
                                // story data from the new prefs.
                                MassPackGameIcloud.ForcePlayerPrefsFromIcloud();
                                StoryData.ResetSaveDataAfterReadFromCloud();
                                FreeBladesPlayerPrefsCloudComparer.AddCloudCounter();
                                ZalteVio.Flush();
                                RefreshCloudSaveAfterLoad();
                                popupMenu.CloseMenu();
                            },
                            (PopupMenu popupMenu) => {
                                // No branch: local prefs win and overwrite the cloud. The local
                                // values are reapplied so this branch ends in the same state as
                                // the others.
                                readIcloudDoneAtLeastOnce = true;
                                MassPackGameIcloud.ForceIcloudFromPlayerPrefs();
                                RefreshCloudSaveAfterLoad();
                                popupMenu.CloseMenu();
                            }
                        );
                    }

                    return false;

                // Equal progress needs no copying. A read marks the first read done, reapplies
                // local values and then calls IcloudRefresh.
                case MassPackGameIcloud.SynchronizationResult.ICLOUD_IS_SAME_PROGRESS_AS_PLAYER_PREFS:
                    if (read) {
                        readIcloudDoneAtLeastOnce = true;
                        RefreshCloudSaveAfterLoad();
                        MassPackGameIcloud.IcloudRefresh();
                    }

                    return false;

                // Any other result is treated like a finished read: the gate opens and local
                // values are reapplied. A write gets no further action.
                default:
                    if (read) {
                        readIcloudDoneAtLeastOnce = true;
                        RefreshCloudSaveAfterLoad();
                    }

                    return false;
            }
        }

        /// <summary>
        /// Reapplies everything taken from player prefs, in this order: settings values, languages,
        /// input configuration, sound volumes and story save data.
        /// </summary>
        public void RefreshCloudSaveAfterLoad() {
            Settings.Values.LoadFromPlayerprefs();
            Settings.Values.LoadLanguages();
            InputModuleManager.ReloadInputConfig();
            SFXManager.UpdateVolumes();
            StoryData.ReloadSaveData();
        }

        /// <summary>
        /// The flag is set first, so nested _RefreshIcloud calls that still see busy do not start a
        /// second copy. After two frames the write is retried once per frame while it reports busy.
        /// For example, three more busy frames mean two waits, then four calls with the last
        /// returning false.
        /// </summary>
        private IEnumerator IcloudWritBusyCoroutine() {
            isIcloudWriteBusy = true;

            yield return null;

            yield return null;

            while (_RefreshIcloud(false, true)) {
                yield return null;
            }

            isIcloudWriteBusy = false;

            yield break;
        }

        /// <summary>
        /// Removes every local party member whose controller no longer has an input module (type
        /// None). Members that are not local-controller types are skipped.
        /// </summary>
        private void CheckPlayerInputRemoved() {
            Party party = MassPartyManager.GetLocalParty();
            for (int localMemberIndex = 0; localMemberIndex < party.members.Length; localMemberIndex++) {
                if (party.members[localMemberIndex].IsControllerTypeLocal()) {
                    if (
                        InputModuleManager.GetInputModuleType(
                            party.members[localMemberIndex].controllerId
                        ) == InputModuleType.None
                    ) {
                        MassPartyManager.RemoveLocalPartyMemberFromController(
                            party.members[localMemberIndex].controllerId
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Order: the invite handler and the network manager type are set first, and only then is
        /// the invite notification checked. The developer menu, game-over and summary hooks, scene
        /// counters, an initial controller check, input and party listeners, synchronization and
        /// the join notification hook follow.
        /// </summary>
        private void StartAfterLoad() {

            RegisterInviteReceivedSuccess();
            SetOnlineNetworkManager();
            if (!startWithGameHud) {
                if (OnlineNetworkManager.IsJoinPartyInviteNotification()) {
                    OnlineNetworkManager.JoinPartyFromNotification();
                }
                else {
                    LoadMenuPrefab(
                        StartMenuAsset,
                        (GameObject _menuPrefab) => {
                            ShowMenu(
                                _menuPrefab
                            );
                        }
                    );
                }
            }

            ShowDeveloperMenu();

            GameManager.RegisterActionGameOver(ActionGameOver);
            GameManager.RegisterActionSummary(ActionSummary);

            AddSceneListeners();

            // Runs once right away, so a missing controller or empty party at boot is reported
            // without waiting for an input or party change.
            CheckIfNoControllers(MassPartyManager.GetLocalPartyWithoutInit());

            InputModuleManager.RegisterActionPlayerInputChange(ActionPlayerInputChange);
            Party.RegisterUpdateAction(PartyUpdateAction);

            FreeBladesSynchronization.Initialize();

            OnlineNetworkManager.RegisterJoinPartyNotification(JoinPartyNotification);
        }

        /// <summary>
        /// Selects the Steam online manager type.
        /// </summary>
        private void SetOnlineNetworkManager() {
            MassNetworkManager.InitializeOnlineNetworkManager(
                MassNetworkManager.OnlineNetworkManagerType.Steam
            );
        }

        public static void InviteJoinParty(string key_id) {
            Instance._InviteJoinParty(key_id);
        }

        // Called by OnlineNetworkManager when received a notification to join a lobby
        private void _InviteJoinParty(string key_id) {
            // Stored statically for GoToMenuActionStopInviteJoinParty, which runs only after the
            // loading menu has swapped scenes.
            InviteJoinPartyKeyId = key_id;
            Party tmpParty = MassPartyManager.GetLocalPartyWithoutInit();
            // With no party or no local players, the party and all inputs are reset, and a local
            // party is built for the first player slot that has an active pad (id 0 or above) or
            // an active keyboard. For example, slot 0 idle and slot 1 with pad 2 gives a party for
            // slot 1. If no slot is active, no party is made and the join flow continues anyway.
            if ((tmpParty == null) || (tmpParty.GetLocalPlayerCount() == 0)) {
                MassPartyManager.ResetParty();
                // Try to create Party for first controller that is connected
                InputModuleManager.ResetAllInputs();
                for (int partyMemberIndex = 0; partyMemberIndex < InputModuleManager.Instance.playerNumberMax; partyMemberIndex++) {
                    if (
                        (InputModuleManager.GetActivePadId(partyMemberIndex) >= 0) ||
                        InputModuleManager.GetActiveKeyboard(partyMemberIndex)
                    ) {
                        MassPartyManager.CreateLocalParty(partyMemberIndex);
                        break;
                    }
                }
            }

            // A null ending menu means TransitBetweenMenus just shows the loading menu without
            // hiding anything first.
            GameManager.Init();
            StartLoadingMenuExitFromAnywhereToMatchMenu(null);
        }

        /// <summary>
        /// Fades to black over 0.1 seconds, then opens a loading menu whose start action leaves the
        /// level and whose stop action opens the match menu with the invite popup.
        /// </summary>
        public static void StartLoadingMenuExitFromAnywhereToMatchMenu(CustomMenu _menuEnding) {
            ExitGameFadeOut(0.1f);
            LoadMenuPrefab(
                LoadingMenuAsset,
                (GameObject _menuPrefab) => {
                    StartLoadingMenu(
                        _menuEnding,
                        _menuPrefab,
                        (LoadingMenu loadingMenu) => {
                            GoToMenuActionStart(
                                loadingMenu
                            );
                        },
                        (LoadingMenu loadingMenu) => {
                            GoToMenuActionStopInviteJoinParty(
                                loadingMenu
                            );
                        },
                        true
                    );
                }
            );
        }

        /// <summary>
        /// Same steps as ExitToMenuActionStart. The second list given to LoadLevel is computed from
        /// the scenes loaded at this moment.
        /// </summary>
        public static void GoToMenuActionStart(LoadingMenu loadingMenu) {

            Singleton<GameConfig>.Instance.ActionExitLevel();
            if (SingletonDestroyable<GameFlowFsm>.Instance != null) {
                GameFlowFsm.StartMenu();
            }

            StartLoading();

            GameHudMenu.StartInGameMenuAction(null);

            HideHudMenu();

            loadingMenu.LoadLevel(
                null,
                AllGameLevelsExceptGameplay
            );
        }

        /// <summary>
        /// The match lobby asset is loaded before the match menu prefab, matching the order used in
        /// Start. The invite popup is started right after StartCutsceneBetweenCustomMenus returns,
        /// using the key saved by _InviteJoinParty.
        /// </summary>
        public static void GoToMenuActionStopInviteJoinParty(LoadingMenu loadingMenu) {

            StopLoading();

            MatchLobbyMenuAsset.LoadAsync(
                (GameObject _gameObject4) => {
                    LoadMenuPrefab(
                        MatchMenuAsset,
                        (GameObject _menuPrefab) => {
                            StartCutsceneBetweenCustomMenus(
                                loadingMenu,
                                _menuPrefab
                            );
                            InviteJoinPartyMenu(InviteJoinPartyKeyId);
                        }
                    );
                }
            );
        }

        // Called after cutscene between custom menus
        public static void InviteJoinPartyMenu(string key_id) {
            Instance._InviteJoinPartyMenu(key_id);
        }

        // Called after cutscene between custom menus
        private void _InviteJoinPartyMenu(string key_id) {
            // StartLoadingPopupMenu runs the first callback only after the popup's show cutscene
            // ends, so loading and the join start once the popup is visible. The cancel button
            // plays the back sound and cancels the join.
            StartLoadingPopupMenuCancel(
                (PopupMenu popupMenu) => {
                    StartLoading();

                    StartInviteJoinParty(
                        key_id,
                        popupMenu
                    );
                },
                MassText.Text(
                    MassTextCache.PARTY_PACK_ID,
                    MassTextCache.PARTY_JOIN_PARTY
                ),
                MassText.Text(
                    MassTextCache.SYSTEM_PACK_ID,
                    MassTextCache.SYSTEM_CONNECTING_PROGRESS
                ),
                (PopupMenu popupMenu) => {
                    MenuSounds.PlaySound("ButtonBack");
                    MassPartyManager.CancelJoinParty();
                }
            );
        }

        private void StartInviteJoinParty(string key_id, PopupMenu popupMenu) {
            // Success and failure each stop the loading indicator and close the popup. Failure
            // also leaves the multiplayer area first, then reports errorCode through the JoinParty
            // error popup.
            bool isJoiningLobby = MassPartyManager.JoinParty(
                key_id,
                () => {
                    // SUCCESS
                    StopLoading();
                    popupMenu.CloseMenu();
                    OnlineNetworkManager.EnterMultiplayerArea();
                },
                (int errorCode) => {
                    // FAILED
                    OnlineNetworkManager.ExitMultiplayerArea();
                    StopLoading();
                    popupMenu.CloseMenu();
                    ShowErrorPopup(
                        ErrorPopupType.JoinParty,
                        errorCode,
                        MassText.Text(
                            MassTextCache.PARTY_PACK_ID,
                            MassTextCache.PARTY_JOIN_PARTY
                        ),
                        (PopupMenu errorPopupMenu) => {
                            MenuSounds.PlaySound("ButtonBack");
                            errorPopupMenu.CloseMenu();
                        }
                    );
                }
            );
            // JOINING IN SAME THREAD
            if (!isJoiningLobby) {
                // JoinParty returned false, so the indicator and popup are closed here directly.
                // StopLoading does nothing on a second call, so an extra call is harmless.
                StopLoading();
                popupMenu.CloseMenu();
            }
        }

        /// <summary>
        /// True whenever AllowMenuInput is false. That covers an empty menu stack, an animating top
        /// menu, a playing video or a visible loading background, so the disconnect coroutines wait
        /// until some menu can take input.
        /// </summary>
        private bool IsLoadingLevelOrMenuActive() {
            return !AllowMenuInput;
        }

        /// <summary>
        /// Runs the handling as a coroutine on InstanceOnDisable. With no instance it returns and
        /// nothing is shown.
        /// </summary>
        public static void StartLoadingMenuExitFromGameplayToMatchMenuAfterDisconnectHost(CustomMenu _menuEnding = null) {
            if (InstanceOnDisable == null) {
                return;
            }
            InstanceOnDisable.StartCoroutine(
                InstanceOnDisable.StartLoadingMenuExitFromGameplayToMatchMenuAfterDisconnectHostCoroutine(
                    _menuEnding
                )
            );
        }

        /// <summary>
        /// Every path ends in the disband popup; only the wait before it differs. In gameplay the
        /// in-game menu is opened, the coroutine waits until gameplay input is gone, then three
        /// more frames pass before the popup.
        /// </summary>
        private IEnumerator StartLoadingMenuExitFromGameplayToMatchMenuAfterDisconnectHostCoroutine(CustomMenu _menuEnding) {
            while (IsLoadingLevelOrMenuActive()) {
                yield return null;
            }

            StopLoading();

            if (IsGameInput() || hudMenuShowed) {
                if (IsGameInput()) {
                    MainMenuCanvas.StartInGameMenu();
                    while (IsGameInput()) {
                        yield return null;
                    }

                    yield return null;
                    yield return null;
                    yield return null;
                }

                ShowPartyDisbandPopup();
            }
            else {
                ShowPartyDisbandPopup();
            }

            yield break;
        }

        /// <summary>
        /// Same null guard and coroutine start as the host-disconnect variant, but this one leaves
        /// gameplay through a loading menu.
        /// </summary>
        public static void StartLoadingMenuExitFromGameplayToMatchMenuAfterDisconnect(CustomMenu _menuEnding = null) {
            if (InstanceOnDisable == null) {
                return;
            }
            InstanceOnDisable.StartCoroutine(
                InstanceOnDisable.StartLoadingMenuExitFromGameplayToMatchMenuAfterDisconnectCoroutine(
                    _menuEnding
                )
            );
        }

        /// <summary>
        /// Outside gameplay and with no HUD shown, only the disconnect popup appears. Otherwise the
        /// screen fades and a loading menu goes back to the match menu, whose stop action shows the
        /// same popup.
        /// </summary>
        private IEnumerator StartLoadingMenuExitFromGameplayToMatchMenuAfterDisconnectCoroutine(CustomMenu _menuEnding) {
            while (IsLoadingLevelOrMenuActive()) {
                yield return null;
            }

            StopLoading();

            if (!IsGameInput() && !hudMenuShowed) {
                ShowClientDisconnectPopup();

                yield break;
            }
            ExitGameFadeOut(0.1f);
            LoadMenuPrefab(
                LoadingMenuAsset,
                (GameObject _menuPrefab) => {
                    StartLoadingMenu(
                        _menuEnding,
                        _menuPrefab,
                        (LoadingMenu loadingMenu) => {
                            GoToMenuActionStart(
                                loadingMenu
                            );
                        },
                        (LoadingMenu loadingMenu) => {
                            GoToMenuActionStopPartyDisconnect(
                                loadingMenu
                            );
                        },
                        true
                    );
                }
            );

            yield break;
        }

        /// <summary>
        /// Mirrors GoToMenuActionStopInviteJoinParty, except that the client-disconnect popup is
        /// shown instead of the invite popup.
        /// </summary>
        public static void GoToMenuActionStopPartyDisconnect(LoadingMenu loadingMenu) {

            StopLoading();

            MatchLobbyMenuAsset.LoadAsync(
                (GameObject _gameObject4) => {
                    LoadMenuPrefab(
                        MatchMenuAsset,
                        (GameObject _menuPrefab) => {
                            StartCutsceneBetweenCustomMenus(
                                loadingMenu,
                                _menuPrefab
                            );
                            ShowClientDisconnectPopup();
                        }
                    );
                }
            );
        }

        /// <summary>
        /// Closing the popup checks the connection. When the internet is gone or the network flag
        /// is set, the flag is cleared and a second popup shows code -130, which GetErrorCodeText
        /// turns into the no-connection text. Clearing the flag first stops a later popup from
        /// repeating that check.
        /// </summary>
        public static void ShowClientDisconnectPopup() {
            StartPopupMenuOk(
                MassText.Text(
                    MassTextCache.PARTY_PACK_ID,
                    MassTextCache.PARTY_MANAGE_PARTY
                ),
                MassText.Text(
                    MassTextCache.PARTY_PACK_ID,
                    MassTextCache.PARTY_CLIENT_DISCONNECTED
                ),
                (PopupMenu errorPopupMenu) => {
                    MenuSounds.PlaySound("ButtonBack");
                    errorPopupMenu.CloseMenu();
                    if (!MassPack.IsInternetConnection() || OnlineNetworkManager.IsNetworkDisconnected()) {
                        OnlineNetworkManager.SetNetworkDisconnected(false);
                        ShowErrorPopup(
                            ErrorPopupType.ManageParty,
                            -130,
                            MassText.Text(
                                MassTextCache.PARTY_PACK_ID,
                                MassTextCache.PARTY_MANAGE_PARTY
                            ),
                            (PopupMenu errorPopupMenu2) => {
                                MenuSounds.PlaySound("ButtonBack");
                                errorPopupMenu2.CloseMenu();
                            }
                        );
                    }
                }
            );
        }

        /// <summary>
        /// Same flow as ShowClientDisconnectPopup, with the party-disbanded text in the first
        /// popup.
        /// </summary>
        public static void ShowPartyDisbandPopup() {
            StartPopupMenuOk(
                MassText.Text(
                    MassTextCache.PARTY_PACK_ID,
                    MassTextCache.PARTY_MANAGE_PARTY
                ),
                MassText.Text(
                    MassTextCache.PARTY_PACK_ID,
                    MassTextCache.PARTY_DISBANDED
                ),
                (PopupMenu errorPopupMenu) => {
                    MenuSounds.PlaySound("ButtonBack");
                    errorPopupMenu.CloseMenu();
                    if (!MassPack.IsInternetConnection() || OnlineNetworkManager.IsNetworkDisconnected()) {
                        OnlineNetworkManager.SetNetworkDisconnected(false);
                        ShowErrorPopup(
                            ErrorPopupType.ManageParty,
                            -130,
                            MassText.Text(
                                MassTextCache.PARTY_PACK_ID,
                                MassTextCache.PARTY_MANAGE_PARTY
                            ),
                            (PopupMenu errorPopupMenu2) => {
                                MenuSounds.PlaySound("ButtonBack");
                                errorPopupMenu2.CloseMenu();
                            }
                        );
                    }
                }
            );
        }

        /// <summary>
        /// The SceneManager events are removed before being added, so calling this again does not
        /// subscribe the handlers twice.
        /// </summary>
        private void AddSceneListeners() {
            SceneManager.sceneLoaded -= SceneLoaded;
            SceneManager.sceneUnloaded -= SceneUnloaded;
            SceneManager.sceneLoaded += SceneLoaded;
            SceneManager.sceneUnloaded += SceneUnloaded;
            SceneManagerExtension.RegisterActionSceneStartLoad(SceneStartLoad);
            SceneManagerExtension.RegisterActionSceneStartUnload(SceneStartUnload);
            GameFlowFsm.RegisterActionLoadingStarted(ActionLoadingStarted);
            ZalteVio.RegisterInternalFlushAction(InternalFlushAction);
        }

        /// <summary>
        /// Run from OnDestroy. It also drops the input and party listeners that StartAfterLoad
        /// registered.
        /// </summary>
        private void RemoveSceneListeners() {
            SceneManager.sceneLoaded -= SceneLoaded;
            SceneManager.sceneUnloaded -= SceneUnloaded;
            SceneManagerExtension.UnregisterActionSceneStartLoad(SceneStartLoad);
            SceneManagerExtension.UnregisterActionSceneStartUnload(SceneStartUnload);
            InputModuleManager.UnregisterActionPlayerInputChange(ActionPlayerInputChange);
            Party.UnregisterUpdateAction(PartyUpdateAction);
            GameFlowFsm.UnregisterActionLoadingStarted(ActionLoadingStarted);
            ZalteVio.UnregisterInternalFlushAction(InternalFlushAction);
        }

        /// <summary>
        /// Paired with SceneLoaded. The start count comes from SceneManagerExtension and the finish
        /// count from Unity's sceneLoaded event.
        /// </summary>
        private void SceneStartLoad(string sceneName, LoadSceneMode mode) {
            scenesLoading++;
        }

        private void SceneLoaded(Scene scene, LoadSceneMode mode) {
            // Clamped at zero. Without the clamp, an unmatched loaded event would leave -1, and
            // the next start would only bring it back to 0, so the controller coroutine would not
            // wait for that load.
            scenesLoading--;
            if (scenesLoading < 0) {
                scenesLoading = 0;
            }
        }

        private void SceneStartUnload(Scene scene) {
            scenesUnloading++;
        }

        /// <summary>
        /// Same clamp for unloads, so an unload finishing without a recorded start cannot push the
        /// count negative.
        /// </summary>
        private void SceneUnloaded(Scene scene) {
            scenesUnloading--;
            if (scenesUnloading < 0) {
                scenesUnloading = 0;
            }
        }

        /// <summary>
        /// Party changes, input changes and join notifications all go through the same
        /// CheckIfNoControllers path.
        /// </summary>
        private void PartyUpdateAction(Party party) {
            CheckIfNoControllers(party);
        }

        private void ActionPlayerInputChange(int playerNumber, InputModuleType inputModuleType) {
            CheckIfNoControllers(MassPartyManager.GetLocalPartyWithoutInit());
        }

        private void JoinPartyNotification() {
            CheckIfNoControllers(MassPartyManager.GetLocalPartyWithoutInit());
        }

        /// <summary>
        /// Static re-entry guard. If removing members leads back into CheckIfNoControllers, for
        /// example through the party update action, the nested call returns at once. The outer call
        /// then finishes the check.
        /// </summary>
        static private bool checkPlayerInputRemovedActive = false;
        private void CheckIfNoControllers(Party party) {
            if (checkPlayerInputRemovedActive) {
                return;
            }
            checkPlayerInputRemovedActive = true;
            CheckPlayerInputRemoved();
            checkPlayerInputRemovedActive = false;

            bool noControllerActive = !InputModuleManager.IsAnyInputAvailable();
            // Counts as empty only for a non-null, initialized party with zero local players. A
            // null party is not treated as empty here.
            bool noPartyMember = (party != null) && (party.GetLocalPlayerCount() == 0) && (party.IsInitialized());
            bool joinPartyNotification = OnlineNetworkManager.IsJoinPartyInviteNotification();

            // Any of the three conditions starts the coroutine, but only when none is already
            // running. The flag is set before StartCoroutine, so a call made during the
            // coroutine's first step returns early.
            if ((noControllerActive || noPartyMember || joinPartyNotification) && !showingNoControllersMenu) {
                showingNoControllersMenu = true;
                StartCoroutine(CheckIfNoControllersCoroutine(party));
            }
        }

        /// <summary>
        /// Shows or hides the first dynamic object of the popup. It does nothing for a null popup
        /// or one without dynamic objects.
        /// </summary>
        private void ShowPartyInPopupMenu(PopupMenu _popupMenu, bool show) {
            if (_popupMenu == null) {
                return;
            }
            if ((_popupMenu.dynamicObjects != null) && (_popupMenu.dynamicObjects.Length > 0)) {
                MassUtils.SetActive(_popupMenu.dynamicObjects[0].gameObject, show);
            }
        }

        /// <summary>
        /// Waits until no scene is loading or unloading and no loading background is shown. After
        /// that, a pending invite wins over the controller checks.
        /// </summary>
        private IEnumerator CheckIfNoControllersCoroutine(Party party) {
            while ((scenesLoading > 0) || (scenesUnloading > 0) || (LoadingBackground.LoadingBackgroundMenu() != null)) {
                yield return null;
            }

            // If there's a join party notification and no video is playing, join
            if (OnlineNetworkManager.IsJoinPartyInviteNotification()) {
                // Waits for any video to finish, then joins. The flag is cleared and the check
                // re-run, because joining can change the party.
                while (videoIsPlaying) {
                    yield return null;
                }
                OnlineNetworkManager.JoinPartyFromNotification();
                showingNoControllersMenu = false;
                CheckIfNoControllers(party);
                yield break;
            }

            // Uses unscaled time, so the half-second wait still ends while the menu time scale is
            // 0.
            yield return new WaitForSecondsRealtime(0.5f);

            bool noControllerActive = !InputModuleManager.IsAnyInputAvailable();
            bool noPartyMember = (party != null) && (party.GetLocalPlayerCount() == 0) && (party.IsInitialized());
            // Re-checked after the wait. A controller that reconnected or a member that joined
            // during it ends the coroutine without showing a popup.
            if (!noControllerActive && !noPartyMember) {
                showingNoControllersMenu = false;
                CheckIfNoControllers(party);
                yield break;
            }

            PopupMenu currentPopupMenu = null;
            bool started = false;

            // In gameplay, the menu time scale is set to 0 and the in-game menu opened before the
            // popup appears.
            if (IsGameInput()) {
                TimeScaleManager.SetMenuTimeScale(0.0f);
                StartInGameMenu();
            }

            // A missing controller wins over a missing party member. For example, with no input
            // and an empty party, only the no-controller popup is shown, with its party panel
            // hidden.
            if (noControllerActive) {
                StartPopupWithNoButton(
                    MassText.Text(
                        MassTextCache.POPUP_PACK_ID,
                        MassTextCache.POPUP_NO_CONTROLLER_TITLE_ID
                    ),
                    MassText.Text(
                        MassTextCache.POPUP_PACK_ID,
                        MassTextCache.POPUP_NO_CONTROLLER_DESCRIPTION_ID
                    ),
                    (PopupMenu _popupMenu) => {
                        ShowPartyInPopupMenu(_popupMenu, false);
                        currentPopupMenu = _popupMenu;
                        started = true;
                    },
                    (PopupMenu _popupMenu) => {
                        // Closes when any input becomes available or another menu covers this
                        // popup. The loop below then ends and the final re-check can open a new
                        // popup.
                        if (InputModuleManager.IsAnyInputAvailable() || !IsMenuOnTop(_popupMenu)) {
                            ShowPartyInPopupMenu(_popupMenu, false);
                            _popupMenu.CloseMenu();
                            showingNoControllersMenu = false;
                        }
                    }
                );
            }
            else {
                StartPopupWithNoButton(
                    MassText.Text(
                        MassTextCache.POPUP_PACK_ID,
                        MassTextCache.POPUP_NO_PARTY_MEMBER_TITLE_ID
                    ),
                    MassText.Text(
                        MassTextCache.POPUP_PACK_ID,
                        MassTextCache.POPUP_NO_PARTY_MEMBER_DESCRIPTION_ID
                    ),
                    (PopupMenu _popupMenu) => {
                        currentPopupMenu = _popupMenu;
                        ShowPartyInPopupMenu(_popupMenu, true);
                        started = true;
                    },
                    (PopupMenu _popupMenu) => {
                        // Closes when the party is gone, has a local player, is no longer
                        // initialized, has lost all input (the re-check then shows the
                        // no-controller popup), or is covered by another menu.
                        if ((party == null) || (party.GetLocalPlayerCount() > 0) || (!party.IsInitialized()) || !InputModuleManager.IsAnyInputAvailable() || !IsMenuOnTop(_popupMenu)) {
                            ShowPartyInPopupMenu(_popupMenu, false);
                            _popupMenu.CloseMenu();
                            showingNoControllersMenu = false;
                        }
                    }
                );
            }
            while (!started) yield return null;

            // Exits when the update action clears the flag, or when the popup has been destroyed
            // or disabled by other means. In gameplay it keeps the time scale at 0 and the in-game
            // menu open.
            while (showingNoControllersMenu) {
                if ((currentPopupMenu == null) || (!currentPopupMenu.isActiveAndEnabled)) {
                    showingNoControllersMenu = false;
                    break;
                }
                if (IsGameInput()) {
                    TimeScaleManager.SetMenuTimeScale(0.0f);
                    StartInGameMenu();
                }
                yield return null;
            }

            // Re-checks after the popup is gone, so a problem that still exists opens a fresh
            // popup.
            CheckIfNoControllers(party);

            yield break;
        }

        private void Update() {
            UpdatePingConnection();
        }

        /// <summary>
        /// Round-trip time is converted from seconds to whole milliseconds. For example, 0.2374 s
        /// becomes 237. The indicator is shown only while a network client is active and that ping
        /// rates VeryBad, and it is hidden in every other case.
        /// </summary>
        private void UpdatePingConnection() {
            bool activeInHierarchy = false;
            if (Mirror.NetworkClient.active) {
                activeInHierarchy = OnlineNetworkManager.GetPingConnectionType((int)Math.Round(Mirror.NetworkTime.rtt * 1000)) == OnlineNetworkManager.PingConnectionType.VeryBad;
            }
            MassUtils.SetActive(PingConnection, activeInHierarchy);
        }

        private void RegisterInviteReceivedSuccess() {
            // Registers InviteReceivedSuccess as the handler for message id 21.
            MassNetworkManager.RegisterHandler(21, InviteReceivedSuccess);
        }

        private void InviteReceivedSuccess(EngineMessage msg) {
            // The as cast means a message of another type replaces any stored invite with null.
            inviteMessage = msg as InviteReceivedEngineMessage;
        }

        public InviteReceivedEngineMessage GetInviteMessage() {
            return inviteMessage;
        }

        public void DeleteInviteMessage() {
            inviteMessage = null;
        }

        /// <summary>
        /// Listeners are removed before base.OnDestroy.
        /// </summary>
        public override void OnDestroy() {
            RemoveSceneListeners();
            base.OnDestroy();
        }

#region MENUS

        /// <summary>
        /// Shown only when DisplayDeveloperMenu is set. developerMenuSpawned is assigned in the
        /// load callback, and the menu is not created again while it is non-null.
        /// </summary>
        private void ShowDeveloperMenu() {
            if (!DisplayDeveloperMenu) {
                return;
            }

            if (developerMenuSpawned == null) {
                LoadMenuPrefab(
                    DeveloperMenuAsset,
                    (GameObject _menuPrefab) => {
                        developerMenuSpawned = ShowMenu(
                            _menuPrefab
                        );
                    }
                );
            }
        }

        private void HideDeveloperMenu() {
            if (developerMenuSpawned != null) {
                HideMenu(
                    developerMenuSpawned
                );
            }
        }

        /// <summary>
        /// True when the game HUD is shown or there is no instance at all. With no menu canvas,
        /// callers treat the game as being in gameplay.
        /// </summary>
        public static bool IsGameInput() {
            return GameHudMenu.isShowed || (InstanceOnDisable == null);
        }

        /// <summary>
        /// Set and cleared together with the HUD show and hide calls. The disconnect coroutines
        /// read it to decide whether the player is in a level.
        /// </summary>
        public static bool hudMenuShowed = false;

        /// <summary>
        /// The flag is set before the asynchronous load, so it is already true while the HUD prefab
        /// is still loading.
        /// </summary>
        public static void ShowHudMenu() {
            hudMenuShowed = true;
            Instance._ShowHudMenu();
        }

        private void _ShowHudMenu() {
            // A new HUD is created when none was ever spawned or the spawned one is no longer
            // enabled, so an enabled HUD is not duplicated.
            if ((hudMenuSpawned == null) || (!hudMenuSpawned.IsEnabled)) {
                LoadMenuPrefab(
                    HudMenuAsset,
                    (GameObject _menuPrefab) => {
                        hudMenuSpawned = ShowMenu(
                            _menuPrefab
                        );
                    }
                );
            }
        }

        /// <summary>
        /// Clears the flag and tells the registered handlers that gameplay is inactive before
        /// hiding the HUD.
        /// </summary>
        public static void HideHudMenu() {
            hudMenuShowed = false;
            SetLevelGameplayActive(false);
            Instance._HideHudMenu();
        }

        private void _HideHudMenu() {
            if (hudMenuSpawned != null) {
                HideMenu(
                    hudMenuSpawned
                );
            }
        }

        /// <summary>
        /// Registered with GameManager. It starts game over through FreeBladesNetworkPlayer with
        /// FromServerOnly.
        /// </summary>
        private void ActionGameOver() {
            FreeBladesNetworkPlayer.StartGameOver(
                SynchronizationType.FromServerOnly
            );
        }

        /// <summary>
        /// Clears the in-game menu first. With no menu background, the summary opens directly;
        /// otherwise only the current top menu is hidden here.
        /// </summary>
        private void ActionSummary() {
            GameHudMenu.StartInGameMenuAction(null);
            if (MenuBackground.Instance == null) {
                StartSummaryAfterBackground(null);
                return;
            }
            HideMenu(
                ActiveMenu
            );
        }

        /// <summary>
        /// Story, Lore and Challenge each pause the game and pass their in-game menu prefab to
        /// GameHudMenu. Survival, and any config type not listed, does nothing.
        /// </summary>
        public static void StartInGameMenu() {
            switch (LevelFlowConfig.GetConfigType()) {
                case LevelFlowConfig.ConfigType.Story:
                    GameFlowFsm.PauseGame();
                    LoadMenuPrefab(
                        InGameMenuAsset,
                        (GameObject _menuPrefab) => {
                            GameHudMenu.StartInGameMenuAction(_menuPrefab);
                        }
                    );
                    break;

                case LevelFlowConfig.ConfigType.Lore:
                    GameFlowFsm.PauseGame();
                    LoadMenuPrefab(
                        LoreInGameMenuAsset,
                        (GameObject _menuPrefab) => {
                            GameHudMenu.StartInGameMenuAction(_menuPrefab);
                        }
                    );
                    break;

                case LevelFlowConfig.ConfigType.Challenge:
                    GameFlowFsm.PauseGame();
                    LoadMenuPrefab(
                        ChallengeInGameMenuAsset,
                        (GameObject _menuPrefab) => {
                            GameHudMenu.StartInGameMenuAction(_menuPrefab);
                        }
                    );
                    break;

                case LevelFlowConfig.ConfigType.Survival:
                    break;
            }
        }

        /// <summary>
        /// A summary menu exists only for Story and Challenge; any other config type opens nothing.
        /// </summary>
        private void StartSummaryAfterBackground(CustomMenu _menu) {
            switch (LevelFlowConfig.GetConfigType()) {
                case LevelFlowConfig.ConfigType.Story:
                    LoadMenuPrefab(
                        SummaryMenuAsset,
                        (GameObject _menuPrefab) => {
                            ShowMenu(
                                _menuPrefab
                            );
                        }
                    );
                    break;

                case LevelFlowConfig.ConfigType.Challenge:
                    LoadMenuPrefab(
                        ChallengeSummaryMenuAsset,
                        (GameObject _menuPrefab) => {
                            ShowMenu(
                                _menuPrefab
                            );
                        }
                    );
                    break;
            }
        }

        public static void StartCutsceneBetweenCustomMenus(CustomMenu _menuEnding, GameObject _menuStartingPrefab) {
            Instance._StartCutsceneBetweenCustomMenus(_menuEnding, _menuStartingPrefab);
        }

        /// <summary>
        /// When a menu background is present, it is hidden first, and the old menu is hidden and
        /// the new one shown in its finish callback. Otherwise both menus give a transit, only an
        /// ending menu gives a hide, and only a prefab gives a plain show.
        /// </summary>
        private void _StartCutsceneBetweenCustomMenus(CustomMenu _menuEnding, GameObject _menuStartingPrefab) {
            if (MenuBackground.Instance != null) {
                ForceBackground(
                    false,
                    null,
                    (CustomMenu customMenu) => {
                        HideMenu(_menuEnding);
                        ShowMenu(_menuStartingPrefab);
                    }
                );
                return;
            }
            if ((_menuEnding != null) && (_menuStartingPrefab != null)) {
                TransitBetweenMenus(
                    _menuEnding,
                    _menuStartingPrefab
                );
                return;
            }
            if (_menuEnding != null) {
                HideMenu(_menuEnding);
                return;
            }
            ShowMenu(_menuStartingPrefab);
        }

        public static void StartCutsceneBetweenCustomMenusWithBackground(CustomMenu _menuEnding, GameObject _menuStartingPrefab) {
            Instance._StartCutsceneBetweenCustomMenusWithBackground(_menuEnding, _menuStartingPrefab);
        }

        /// <summary>
        /// The opposite of the variant above: with no background, one is loaded and shown first,
        /// and the menus are swapped in its finish callback. With a background already shown, the
        /// same three cases as above apply.
        /// </summary>
        private void _StartCutsceneBetweenCustomMenusWithBackground(CustomMenu _menuEnding, GameObject _menuStartingPrefab) {
            if (MenuBackground.Instance == null) {
                ForceBackground(
                    true,
                    null,
                    (CustomMenu customMenu) => {
                        HideMenu(_menuEnding);
                        ShowMenu(_menuStartingPrefab);
                    }
                );
                return;
            }
            if ((_menuEnding != null) && (_menuStartingPrefab != null)) {
                TransitBetweenMenus(
                    _menuEnding,
                    _menuStartingPrefab
                );
                return;
            }
            if (_menuEnding != null) {
                HideMenu(_menuEnding);
                return;
            }
            ShowMenu(_menuStartingPrefab);
        }

        /// <summary>
        /// Kept so ShowDeveloperMenu creates the developer menu only once and HideDeveloperMenu can
        /// find it.
        /// </summary>
        private CustomMenu developerMenuSpawned;

        [Header("Prefabs")]

        // FRAME MENU
        public bool DisplayDeveloperMenu;
        public GameObjectAssetReference developerMenuAsset_;
        [SerializeField]
        private GameObjectAssetReference menuBackgroundAsset_;
        [SerializeField]
        private GameObjectAssetReference startMenuAsset_;
        [SerializeField]
        private GameObjectAssetReference matchMenuAsset_;
        [SerializeField]
        private GameObjectAssetReference matchLobbyMenuAsset_;
        [SerializeField]
        private GameObjectAssetReference startGameLoadingAsset_;

        // IN-GAME MENUS
        [SerializeField]
        private GameObjectAssetReference gameHudMenuAsset_;
        /// <summary>
        /// Kept so _ShowHudMenu does not create a second HUD while one is enabled.
        /// </summary>
        private CustomMenu hudMenuSpawned = null;
        [SerializeField]
        private GameObjectAssetReference hudMenuAsset_;
        /// <summary>
        /// Kept so _ShowSettingsMenu reuses an enabled settings menu instead of opening another.
        /// </summary>
        private CustomMenu settingsMenuSpawned = null;
        [SerializeField]
        private GameObjectAssetReference settingsMenuAsset_;
        [SerializeField]
        private GameObjectAssetReference howToPlayMenuAsset_;
        [SerializeField]
        private GameObjectAssetReference inGameMenuAsset_;
        [SerializeField]
        private GameObjectAssetReference gameOverMenuAsset_;
        [SerializeField]
        private GameObjectAssetReference summaryMenuAsset_;
        [SerializeField]
        private GameObjectAssetReference challengeInGameMenuAsset_;
        [SerializeField]
        private GameObjectAssetReference challengeGameOverMenuAsset_;
        [SerializeField]
        private GameObjectAssetReference challengeSummaryMenuAsset_;
        [SerializeField]
        private GameObjectAssetReference loreInGameMenuAsset_;

        // POPUPS
        [SerializeField]
        private GameObjectAssetReference loadingMenuAsset_;
        [SerializeField]
        private GameObjectAssetReference popupMenuWithNoButtonAsset_;
        [SerializeField]
        private GameObjectAssetReference popupMenuWithOneButtonAsset_;
        [SerializeField]
        private GameObjectAssetReference popupMenuWithTwoButtonsAsset_;
        [SerializeField]
        private GameObjectAssetReference popupMenuWithThreeButtonsAsset_;
        [SerializeField]
        private GameObjectAssetReference unlockMenuAsset_;
        [SerializeField]
        private GameObjectAssetReference movieMenuAsset_;

        // PARTY
        [SerializeField]
        private GameObjectAssetReference createPartyMenuAsset_;
        [SerializeField]
        private GameObjectAssetReference managePartyMenuAsset_;
        [SerializeField]
        private GameObjectAssetReference kickPartyMemberMenuAsset_;
        [SerializeField]
        private GameObjectAssetReference findPartyMenuAsset_;

        public GameObject FpsCounter = null;
        /// <summary>
        /// Switched on and off every frame by UpdatePingConnection.
        /// </summary>
        public GameObject PingConnection = null;

        /// <summary>
        /// The top of the sorted stack, or null when no menu is registered.
        /// </summary>
        public static CustomMenu ActiveMenu {
            get {
                return sortedTopMenu;
            }
        }

        public static bool AllowMenuInput {
            get {
                // All four must hold. For example, an open menu still in its show animation, or
                // any playing video, blocks input.
                return (sortedTopMenu != null) && (!sortedTopMenu.IsAnimating) && (!videoIsPlaying) && (LoadingBackground.LoadingBackgroundMenu() == null);
            }
        }

        private bool HasMenus {
            get {
                return sortedTopMenu != null;
            }
        }

        /// <summary>
        /// Requires the singleton; every menu created through ShowMenu is parented under its
        /// MenuPivot.
        /// </summary>
        static private GameObject GetNextParent() {
            return Instance.MenuPivot;
        }

        /// <summary>
        /// The start action runs right after creation and the end action after the show cutscene.
        /// When creation returns null, the start action is skipped but the end action still runs
        /// with null, so chained callbacks continue.
        /// </summary>
        public static CustomMenu ShowMenu(GameObject Prefab, Action<CustomMenu> OnShowEndAction = null, bool Instant = false, Action<CustomMenu> OnShowStartAction = null) {
            CustomMenu _menuStarting = CustomMenu.CreateMenu(Prefab, GetNextParent());
            if (_menuStarting != null) {
                if (OnShowStartAction != null) {
                    OnShowStartAction(
                        _menuStarting
                    );
                }
                _menuStarting.ShowMenuCutscene(
                    () => {
                        if (OnShowEndAction != null) {
                            OnShowEndAction(
                                _menuStarting
                            );
                        }
                    }
                );
            }
            else {
                if (OnShowEndAction != null) {
                    OnShowEndAction(
                        _menuStarting
                    );
                }
            }
            return _menuStarting;
        }

        /// <summary>
        /// A null menu runs the end action at once, so callers can chain on hiding without checking
        /// for null first.
        /// </summary>
        public static void HideMenu(CustomMenu FromMenu, Action OnHideEndAction = null, bool immediately = false) {
            if (FromMenu == null) {
                if (OnHideEndAction != null) {
                    OnHideEndAction();
                }
                return;
            }
            FromMenu.HideMenuCutscene(
                OnHideEndAction
            );
        }

        /// <summary>
        /// Walks from the top of the stack down and hides every menu except the two excluded ones.
        /// The end action runs right after the hides are started, not when their cutscenes finish,
        /// and only if at least one menu was hidden. For example, with A, B, C and B excluded, C
        /// and A are hidden.
        /// </summary>
        public static void HideAllActiveMenus(CustomMenu ExcludedMenu1, CustomMenu ExcludedMenu2, Action OnHideEndAction = null, bool Instant = false) {
            CustomMenu _menu = null;
            int activeMenus = 0;
            for (int i = sortedMenuList.Count - 1; i >= 0; i--) {
                _menu = sortedMenuList[i];
                if (
                    (_menu != ExcludedMenu1) &&
                    (_menu != ExcludedMenu2)
                ) {
                    activeMenus++;
                    _menu.HideMenuCutscene(
                        null
                    );
                }
            }
            if (activeMenus > 0 && (OnHideEndAction != null)) {
                OnHideEndAction();
            }
        }

        /// <summary>
        /// Without a FromMenu, the hide action runs at once and the new menu is shown. Otherwise
        /// everything waits for the hide to finish. A null ToMenu then still calls the begin and
        /// end actions with null, so callers get both callbacks.
        /// </summary>
        public static void TransitBetweenMenus(CustomMenu FromMenu, GameObject ToMenu, Action OnHideEndAction = null, Action<CustomMenu> OnShowEndAction = null, Action<CustomMenu> OnShowBeginAction = null) {
            if (FromMenu == null) {
                if (OnHideEndAction != null) {
                    OnHideEndAction();
                }
                ShowMenu(
                    ToMenu,
                    OnShowEndAction,
                    false,
                    OnShowBeginAction
                );
            }
            else {
                HideMenu(
                    FromMenu,
                    () => {
                        if (OnHideEndAction != null) {
                            OnHideEndAction();
                        }
                        if (ToMenu != null) {
                            ShowMenu(
                                ToMenu,
                                OnShowEndAction,
                                false,
                                OnShowBeginAction
                            );
                        }
                        else {
                            if (OnShowBeginAction != null) {
                                OnShowBeginAction(null);
                            }
                            if (OnShowEndAction != null) {
                                OnShowEndAction(null);
                            }
                        }
                    }
                );
            }
        }

        /// <summary>
        /// The callback runs before UnloadAsync is requested, so a menu created synchronously
        /// inside it already exists when the release starts. Prefabs whose CustomMenu uses the pool
        /// manager, and prefabs with no CustomMenu, are not unloaded.
        /// </summary>
        public static void LoadMenuPrefab(GameObjectAssetReference asset, Action<GameObject> actionAfterLoadMenu) {

            asset.LoadAsync(
                (GameObject _gameObject) => {
                    if (actionAfterLoadMenu != null) {
                        actionAfterLoadMenu(_gameObject);
                    }
                    if (_gameObject != null) {
                        CustomMenu _menu = _gameObject.GetComponent<CustomMenu>();
                        if ((_menu != null) && !_menu.usePoolManager) {
                            asset.UnloadAsync(null);
                        }
                    }
                }
            );
        }

        /// <summary>
        /// Like every asset getter below, this goes through Instance and needs the singleton to
        /// exist.
        /// </summary>
        public static GameObjectAssetReference DeveloperMenuAsset {
            get {
                return Instance.developerMenuAsset_;
            }
        }

        public static GameObjectAssetReference MenuBackgroundAsset {
            get {
                return Instance.menuBackgroundAsset_;
            }
        }

        /// <summary>
        /// Turning the background on when it already exists, or off when it does not, does nothing,
        /// and OnFinishAction is not called. Callers such as _StartCutsceneBetweenCustomMenus check
        /// MenuBackground.Instance first for that reason.
        /// </summary>
        public static void ForceBackground(bool value, CustomMenu FromMenu = null, Action<CustomMenu> OnFinishAction = null) {
            if (value) {
                if (MenuBackground.Instance == null) {
                    LoadMenuPrefab(
                        MenuBackgroundAsset,
                        (GameObject _menuPrefab) => {
                            // With a FromMenu, that menu is swapped for the background. Otherwise
                            // the background is simply shown; in both paths OnFinishAction runs
                            // when the show ends.
                            if (FromMenu) {
                                TransitBetweenMenus(
                                    FromMenu,
                                    _menuPrefab,
                                    null,
                                    OnFinishAction,
                                    null
                                );
                            }
                            else {
                                ShowMenu(
                                    _menuPrefab,
                                    OnFinishAction
                                );
                            }
                        }
                    );
                }
            }
            else {
                if (MenuBackground.Instance) {
                    HideMenu(
                        MenuBackground.Instance,
                        () => {
                            if (OnFinishAction != null) {
                                OnFinishAction(null);
                            }
                        }
                    );
                }
            }
        }

        public static GameObjectAssetReference StartMenuAsset {
            get {
                return Instance.startMenuAsset_;
            }
        }

        public static GameObjectAssetReference MatchMenuAsset {
            get {
                return Instance.matchMenuAsset_;
            }
        }

        public static GameObjectAssetReference MatchLobbyMenuAsset {
            get {
                return Instance.matchLobbyMenuAsset_;
            }
        }

        public static GameObjectAssetReference StartGameLoadingAsset {
            get {
                return Instance.startGameLoadingAsset_;
            }
        }

        public static GameObjectAssetReference GameHudMenuAsset {
            get {
                return Instance.gameHudMenuAsset_;
            }
        }

        public static GameObjectAssetReference HudMenuAsset {
            get {
                return Instance.hudMenuAsset_;
            }
        }

        public static GameObjectAssetReference SettingsMenuAsset {
            get {
                return Instance.settingsMenuAsset_;
            }
        }

        public static GameObjectAssetReference HowToPlayMenuAsset {
            get {
                return Instance.howToPlayMenuAsset_;
            }
        }

        public static GameObjectAssetReference InGameMenuAsset {
            get {
                return Instance.inGameMenuAsset_;
            }
        }

        public static GameObjectAssetReference GameOverMenuAsset {
            get {
                return Instance.gameOverMenuAsset_;
            }
        }

        public static GameObjectAssetReference SummaryMenuAsset {
            get {
                return Instance.summaryMenuAsset_;
            }
        }

        public static GameObjectAssetReference ChallengeInGameMenuAsset {
            get {
                return Instance.challengeInGameMenuAsset_;
            }
        }

        public static GameObjectAssetReference ChallengeGameOverMenuAsset {
            get {
                return Instance.challengeGameOverMenuAsset_;
            }
        }

        public static GameObjectAssetReference ChallengeSummaryMenuAsset {
            get {
                return Instance.challengeSummaryMenuAsset_;
            }
        }

        public static GameObjectAssetReference LoreInGameMenuAsset {
            get {
                return Instance.loreInGameMenuAsset_;
            }
        }

        public static GameObjectAssetReference LoadingMenuAsset {
            get {
                return Instance.loadingMenuAsset_;
            }
        }

        public static GameObjectAssetReference PopupMenuWithNoButtonAsset {
            get {
                return Instance.popupMenuWithNoButtonAsset_;
            }
        }

        public static GameObjectAssetReference PopupMenuWithOneButtonAsset {
            get {
                return Instance.popupMenuWithOneButtonAsset_;
            }
        }

        public static GameObjectAssetReference PopupMenuWithTwoButtonsAsset {
            get {
                return Instance.popupMenuWithTwoButtonsAsset_;
            }
        }

        public static GameObjectAssetReference PopupMenuWithThreeButtonsAsset {
            get {
                return Instance.popupMenuWithThreeButtonsAsset_;
            }
        }

        public static GameObjectAssetReference UnlockMenuAsset {
            get {
                return Instance.unlockMenuAsset_;
            }
        }

        public static GameObjectAssetReference MovieMenuAsset {
            get {
                return Instance.movieMenuAsset_;
            }
        }

        public static GameObjectAssetReference CreatePartyMenuAsset {
            get {
                return Instance.createPartyMenuAsset_;
            }
        }

        public static GameObjectAssetReference ManagePartyMenuAsset {
            get {
                return Instance.managePartyMenuAsset_;
            }
        }

        public static GameObjectAssetReference KickPartyMemberMenuAsset {
            get {
                return Instance.kickPartyMemberMenuAsset_;
            }
        }

        public static GameObjectAssetReference FindPartyMenuAsset {
            get {
                return Instance.findPartyMenuAsset_;
            }
        }

        //EXIT TO MENU

        public static void StartLoadingMenuExitFromGameplayToMenu(CustomMenu _menuEnding = null) {
            // Arcade mode returns to the start menu; every other mode returns to the match menu.
            if (GameConfig.IsArcadeModeEnabled()) {
                StartLoadingMenuExitFromGameplayToStartMenu(_menuEnding);
                return;
            }
            StartLoadingMenuExitFromGameplayToMatchMenu(_menuEnding);
        }

        public static void StartLoadingMenuExitFromGameplayToStartMenu(
            CustomMenu _menuEnding
        ) {
            // Fades to black, then the loading menu leaves the level and lands on the start menu.
            ExitGameFadeOut(0.1f);
            LoadMenuPrefab(
                LoadingMenuAsset,
                (GameObject _menuPrefab) => {
                    StartLoadingMenu(
                        _menuEnding,
                        _menuPrefab,
                        (LoadingMenu loadingMenu) => {
                            ExitToStartMenuFromGameplayActionStart(
                                loadingMenu
                            );
                        },
                        (LoadingMenu loadingMenu) => {
                            ExitToStartMenuActionStop(
                                loadingMenu
                            );
                        },
                        true
                    );
                }
            );
        }

        private static void ExitGameFadeOut(float time = 0.1f) {
            // Fades the camera to black over the given seconds. Every gameplay exit calls this
            // before its loading menu appears.
            CameraFade.FadeOut(time, Color.black);
        }

        public static void StartLoadingMenuExitFromGameplayToMatchMenu(
            CustomMenu _menuEnding
        ) {
            // Fades out, then leaves the level for the match menu through the loading menu.
            ExitGameFadeOut(0.1f);
            LoadMenuPrefab(
                LoadingMenuAsset,
                (GameObject _menuPrefab) => {
                    StartLoadingMenu(
                        _menuEnding,
                        _menuPrefab,
                        (LoadingMenu loadingMenu) => {
                            ExitToMenuActionStart(
                                loadingMenu
                            );
                        },
                        (LoadingMenu loadingMenu) => {
                            ExitToMenuActionStop(
                                loadingMenu
                            );
                        },
                        true
                    );
                }
            );
        }

        public static void StartLoadingMenuExitFromGameplayToMatchLobbyMenu(
            CustomMenu _menuEnding
        ) {
            // Same start action as the match-menu exit, but the stop action opens the match lobby
            // menu.
            ExitGameFadeOut(0.1f);
            LoadMenuPrefab(
                LoadingMenuAsset,
                (GameObject _menuPrefab) => {
                    StartLoadingMenu(
                        _menuEnding,
                        _menuPrefab,
                        (LoadingMenu loadingMenu) => {
                            ExitToMenuActionStart(
                                loadingMenu
                            );
                        },
                        (LoadingMenu loadingMenu) => {
                            ExitToLobbyMenuActionStop(
                                loadingMenu
                            );
                        },
                        true
                    );
                }
            );
        }

        public static void StartLoadingMenuExitFromMenuToStartMenu(
            CustomMenu _menuEnding
        ) {
            // Starts from a menu rather than gameplay, so there is no fade, and the start action
            // is the menu-side start-menu exit.
            LoadMenuPrefab(
                LoadingMenuAsset,
                (GameObject _menuPrefab) => {
                    StartLoadingMenu(
                        _menuEnding,
                        _menuPrefab,
                        (LoadingMenu loadingMenu) => {
                            ExitToStartMenuActionStart(
                                loadingMenu
                            );
                        },
                        (LoadingMenu loadingMenu) => {
                            ExitToStartMenuActionStop(
                                loadingMenu
                            );
                        },
                        true
                    );
                }
            );
        }

        public static void StartLoadingMenuRestartLevelFromMenu(CustomMenu _menuEnding
        ) {
            // Restart from a menu, without the fade used by the gameplay variant.
            LoadMenuPrefab(
                LoadingMenuAsset,
                (GameObject _menuPrefab) => {
                    StartLoadingMenu(
                        _menuEnding,
                        _menuPrefab,
                        (LoadingMenu loadingMenu) => {
                            RestartLevelActionStart(
                                loadingMenu
                            );
                        },
                        (LoadingMenu loadingMenu) => {
                            RestartLevelActionStop(
                                loadingMenu
                            );
                        },
                        true
                    );
                }
            );
        }

        public static void StartLoadingMenuRestartLevelFromGameplay(
            CustomMenu _menuEnding = null
        ) {
            // Fades out, then restarts from the checkpoint through the loading menu.
            ExitGameFadeOut(0.1f);
            LoadMenuPrefab(
                LoadingMenuAsset,
                (GameObject _menuPrefab) => {
                    StartLoadingMenu(
                        _menuEnding,
                        _menuPrefab,
                        (LoadingMenu loadingMenu) => {
                            RestartLevelActionStart(
                                loadingMenu
                            );
                        },
                        (LoadingMenu loadingMenu) => {
                            RestartLevelActionStop(
                                loadingMenu
                            );
                        },
                        true
                    );
                }
            );
        }

        public static void StartLoadingMenuStoryExtraFromGameplay(
            CustomMenu _menuEnding
        ) {
            // Uses the same checkpoint restart start and stop actions as
            // StartLoadingMenuRestartLevelFromGameplay.
            ExitGameFadeOut(0.1f);
            LoadMenuPrefab(
                LoadingMenuAsset,
                (GameObject _menuPrefab) => {
                    StartLoadingMenu(
                        _menuEnding,
                        _menuPrefab,
                        (LoadingMenu loadingMenu) => {
                            RestartLevelActionStart(
                                loadingMenu
                            );
                        },
                        (LoadingMenu loadingMenu) => {
                            RestartLevelActionStop(
                                loadingMenu
                            );
                        },
                        true
                    );
                }
            );
        }

        public static void StartLoadingMenuRestartLevelFromBeginFromGameplay(
            CustomMenu _menuEnding
        ) {
            // Restarts the level from its beginning instead of from the last checkpoint.
            ExitGameFadeOut(0.1f);
            LoadMenuPrefab(
                LoadingMenuAsset,
                (GameObject _menuPrefab) => {
                    StartLoadingMenu(
                        _menuEnding,
                        _menuPrefab,
                        (LoadingMenu loadingMenu) => {
                            RestartLevelFromBeginActionStart(
                                loadingMenu
                            );
                        },
                        (LoadingMenu loadingMenu) => {
                            RestartLevelFromBeginActionStop(
                                loadingMenu
                            );
                        },
                        true
                    );
                }
            );
        }

        static public void StartLoadingMenuLoadLevelFromGameplay(
            CustomMenu _menuEnding
        ) {
            // Fade time 0 makes the switch to black immediate before the level is loaded.
            ExitGameFadeOut(0.0f);
            LoadMenuPrefab(
                LoadingMenuAsset,
                (GameObject _menuPrefab) => {
                    StartLoadingMenu(
                        _menuEnding,
                        _menuPrefab,
                        (LoadingMenu loadingMenu) => {
                            LoadLevelActionStart(
                                loadingMenu
                            );
                        },
                        (LoadingMenu loadingMenu) => {
                            LoadLevelActionStop(
                                loadingMenu
                            );
                        },
                        true
                    );
                }
            );
        }

        public static bool IsQuitToDesktopAvailable() {
            return true;
        }

        /// <summary>
        /// progressLostWarning picks the text warning about lost progress; without it, the text for
        /// quitting with a save is used. Confirm closes the popup and passes
        /// QuitToDesktopActionOffline to ShowPartyMenu.PartyActionPopup.
        /// </summary>
        public static void QuitToDesktop(bool progressLostWarning = false) {
            StartPopupMenuOkCancel(
                MassText.Text(
                    MassTextCache.POPUP_PACK_ID,
                    MassTextCache.POPUP_QUIT_TO_DESKTOP_TITLE_ID
                ),
                MassText.Text(
                    MassTextCache.POPUP_PACK_ID,
                    progressLostWarning ? MassTextCache.POPUP_QUIT_TO_DESKTOP_TEXT_ID : MassTextCache.POPUP_QUIT_TO_DESKTOP_WITH_SAVE_TEXT_ID
                ),
                (PopupMenu popupMenu) => {
                    MenuSounds.PlaySound("ButtonClick");

                    popupMenu.CloseMenu();
                    ShowPartyMenu.PartyActionPopup(
                        null,
                        null,
                        QuitToDesktopActionOffline
                    );
                },
                (PopupMenu popupMenu) => {
                    MenuSounds.PlaySound("ButtonBack");

                    popupMenu.CloseMenu();
                }
            );
        }

        private static void QuitToDesktopActionOffline() {
            // Quits only when IsQuitToDesktopAvailable allows it.
            if (IsQuitToDesktopAvailable()) {
                Application.Quit();
            }
        }

        public static void ShowSettings() {
            Instance._ShowSettingsMenu();
        }

        private void _ShowSettingsMenu() {
            // Opens settings only when none is spawned or the spawned one is disabled, so repeated
            // calls while it is open do nothing.
            if ((settingsMenuSpawned == null) || (!settingsMenuSpawned.IsEnabled)) {
                LoadMenuPrefab(
                    SettingsMenuAsset,
                    (GameObject _menuPrefab) => {
                        settingsMenuSpawned = ShowMenu(
                            _menuPrefab
                        );
                    }
                );
            }
        }

        public static void ShowHowToPlay() {
            Instance._ShowHowToPlayMenu();
        }

        /// <summary>
        /// Unlike settings, no reference is kept, so every call opens another how-to-play menu.
        /// </summary>
        private void _ShowHowToPlayMenu() {

            LoadMenuPrefab(
                HowToPlayMenuAsset,
                (GameObject _menuPrefab) => {
                    ShowMenu(
                        _menuPrefab
                    );
                }
            );
        }

        public static void StartLoadingMenu(CustomMenu _menuEnding, GameObject _loadingMenuPrefab, Action<LoadingMenu> startLoadingAction, Action<LoadingMenu> stopLoadingAction, bool showBackground) {
            Instance._StartLoadingMenu(_menuEnding, _loadingMenuPrefab, startLoadingAction, stopLoadingAction, showBackground);
        }

        /// <summary>
        /// Gameplay is marked inactive first. As the loading menu begins showing, every other menu
        /// except it and the ending menu is hidden. When the show ends, the two loading actions are
        /// handed to it. A shown menu that is not a LoadingMenu never receives them.
        /// </summary>
        private void _StartLoadingMenu(CustomMenu _menuEnding, GameObject _loadingMenuPrefab, Action<LoadingMenu> startLoadingAction, Action<LoadingMenu> stopLoadingAction, bool showBackground) {

            SetLevelGameplayActive(false);

            TransitBetweenMenus(
                _menuEnding,
                _loadingMenuPrefab,
                null,
                (CustomMenu customMenu) => {
                    LoadingMenu _loadingMenu = customMenu as LoadingMenu;
                    if (_loadingMenu != null) {
                        _loadingMenu.SetLoadingActions(
                            startLoadingAction,
                            stopLoadingAction
                        );
                    }
                },
                (CustomMenu customMenu) => {
                    HideAllActiveMenus(
                        customMenu,
                        _menuEnding
                    );
                }
            );
        }

        /// <summary>
        /// Only one indicator is active at a time: a second call before StopLoading does nothing.
        /// </summary>
        public static void StartLoading() {
            if (LoadingAction == null) {
                LoadingAction = new IngameLoadingMenu.LoadingAction(0.0f);
                IngameLoadingMenu.BeginLoading(LoadingAction);
            }
        }

        /// <summary>
        /// Finishing clears the token, so a later StartLoading begins a fresh indicator and
        /// repeated stops are harmless.
        /// </summary>
        public static void StopLoading() {
            if (LoadingAction != null) {
                IngameLoadingMenu.FinishLoading(LoadingAction);
                LoadingAction = null;
            }
        }

        /// <summary>
        /// Loaded along with the unload list on restart when there is no GameFlowFsm instance.
        /// </summary>
        public static string[] AllCoreGameplayLevels = new string[] { MassNetworkManager.GAME_LEVEL_OFFLINE };

        /// <summary>
        /// Rebuilt on every read from the scenes loaded at that moment. Names without Gameplay are
        /// kept, Core_Gameplay is kept despite containing it, and multiplayer_menu is always
        /// dropped. For example, multiplayer_menu, Core_Gameplay, Forest_Gameplay and Forest_Art
        /// give Core_Gameplay and Forest_Art. Contains matches case-sensitively.
        /// </summary>
        static public string[] AllGameLevelsExceptGameplay {
            get {
                List<string> sceneNames = new List<string>();
                for (int sceneIndex = 0, sceneIndexCount = SceneManager.sceneCount; (sceneIndex < sceneIndexCount); ++sceneIndex) {
                    Scene currentScene = SceneManager.GetSceneAt(sceneIndex);
                    string sceneName = currentScene.name;

                    if (
                        (!sceneName.Contains("Gameplay") || sceneName.Contains("Core_Gameplay")) &&
                        (!sceneName.Contains("multiplayer_menu"))
                    ) {
                        sceneNames.Add(sceneName);
                    }
                }
                return sceneNames.ToArray();
            }
        }

        /// <summary>
        /// Exits the level, moves the flow state to the menu, begins loading, clears the in-game
        /// menu and hides the HUD before LoadLevel swaps scenes.
        /// </summary>
        public static void ExitToMenuActionStart(LoadingMenu loadingMenu) {

            Singleton<GameConfig>.Instance.ActionExitLevel();
            if (SingletonDestroyable<GameFlowFsm>.Instance != null) {
                GameFlowFsm.StartMenu();
            }

            StartLoading();

            GameHudMenu.StartInGameMenuAction(
                null
            );

            HideHudMenu();

            loadingMenu.LoadLevel(
                null,
                AllGameLevelsExceptGameplay
            );
        }

        /// <summary>
        /// The lobby asset is loaded before the match menu prefab is shown from the loading menu,
        /// matching the order used in Start.
        /// </summary>
        public static void ExitToMenuActionStop(LoadingMenu loadingMenu) {

            StopLoading();

            MatchLobbyMenuAsset.LoadAsync(
                (GameObject _gameObject4) => {
                    LoadMenuPrefab(
                        MatchMenuAsset,
                        (GameObject _menuPrefab) => {
                            StartCutsceneBetweenCustomMenus(
                                loadingMenu,
                                _menuPrefab
                            );
                        }
                    );
                }
            );
        }

        /// <summary>
        /// Reverses the order of ExitToMenuActionStop and opens the lobby menu with a background
        /// shown.
        /// </summary>
        public static void ExitToLobbyMenuActionStop(LoadingMenu loadingMenu) {

            StopLoading();

            MatchMenuAsset.LoadAsync(
                (GameObject _gameObject4) => {
                    LoadMenuPrefab(
                        MatchLobbyMenuAsset,
                        (GameObject _menuPrefab) => {
                            StartCutsceneBetweenCustomMenusWithBackground(
                                loadingMenu,
                                _menuPrefab
                            );
                        }
                    );
                }
            );
        }

        /// <summary>
        /// Moves the flow state only to the start menu and loads the main menu scene, passing its
        /// name as both lists.
        /// </summary>
        public static void ExitToStartMenuActionStart(LoadingMenu loadingMenu) {

            Singleton<GameConfig>.Instance.ActionExitLevel();
            if (SingletonDestroyable<GameFlowFsm>.Instance != null) {
                GameFlowFsm.StartStartMenu();
            }

            StartLoading();

            GameHudMenu.StartInGameMenuAction(
                null
            );

            HideHudMenu();

            loadingMenu.LoadLevel(
                new string[] { MAIN_MENU_SCENE_NAME },
                new string[] { MAIN_MENU_SCENE_NAME }
            );
        }

        /// <summary>
        /// Sets the flow state to menu and then to start menu, then loads the main menu scene the
        /// same way.
        /// </summary>
        public static void ExitToStartMenuFromGameplayActionStart(LoadingMenu loadingMenu) {

            Singleton<GameConfig>.Instance.ActionExitLevel();
            if (SingletonDestroyable<GameFlowFsm>.Instance != null) {
                GameFlowFsm.StartMenu();
                GameFlowFsm.StartStartMenu();
            }

            StartLoading();

            GameHudMenu.StartInGameMenuAction(
                null
            );

            HideHudMenu();

            loadingMenu.LoadLevel(
                new string[] { MAIN_MENU_SCENE_NAME },
                new string[] { MAIN_MENU_SCENE_NAME }
            );
        }

        public static void ExitToStartMenuActionStop(LoadingMenu loadingMenu) {

            // Hides the background first; a null background just completes. Both match assets are
            // loaded before the start menu is shown on its own. Only when its show ends is the
            // loading menu transited out with no target, so the loading screen stays up until the
            // start menu is visible.
            StopLoading();

            // hide background
            HideMenu(MenuBackground.Instance);
            MatchMenuAsset.LoadAsync(
                (GameObject _gameObject4) => {
                    MatchLobbyMenuAsset.LoadAsync(
                        (GameObject _gameObject5) => {
                            LoadMenuPrefab(
                                StartMenuAsset,
                                (GameObject _menuPrefab) => {
                                    TransitBetweenMenus(
                                        null,
                                        _menuPrefab,
                                        null,
                                        (CustomMenu customMenu) => {
                                            TransitBetweenMenus(
                                                loadingMenu,
                                                null
                                            );
                                        }
                                    );
                                }
                            );
                        }
                    );
                }
            );
        }

        /// <summary>
        /// Restarts from the checkpoint. With a GameFlowFsm, only the unload list is given; without
        /// one, the core gameplay scene is loaded as well.
        /// </summary>
        public static void RestartLevelActionStart(LoadingMenu loadingMenu) {

            Singleton<GameConfig>.Instance.ActionRestartCheckpoint();
            if (SingletonDestroyable<GameFlowFsm>.Instance != null) {
                GameFlowFsm.StartMenu();
            }

            StartLoading();

            GameHudMenu.StartInGameMenuAction(
                null
            );

            HideHudMenu();

            if (SingletonDestroyable<GameFlowFsm>.Instance != null) {
                loadingMenu.LoadLevel(
                    null,
                    AllGameLevelsExceptGameplay
                );
            }
            else {
                loadingMenu.LoadLevel(
                    AllCoreGameplayLevels,
                    AllGameLevelsExceptGameplay
                );
            }
        }

        /// <summary>
        /// The HUD flag is set and the background hidden before the game HUD replaces the loading
        /// menu. Loading is then stopped and, if a GameFlowFsm exists, the game restarted.
        /// </summary>
        public static void RestartLevelActionStop(LoadingMenu loadingMenu) {
            
            ShowHudMenu();

            if (MenuBackground.Instance != null) {
                HideMenu(MenuBackground.Instance);
            }

            LoadMenuPrefab(
                GameHudMenuAsset,
                (GameObject _menuPrefab) => {
                    TransitBetweenMenus(
                        loadingMenu,
                        _menuPrefab,
                        null,
                        null
                    );
                    StopLoading();
                    if (SingletonDestroyable<GameFlowFsm>.Instance != null) {
                        GameFlowFsm.RestartGame();
                    }
                }
            );
        }

        /// <summary>
        /// Differs from the checkpoint restart by using ActionRestartLevel and by resetting story
        /// progress: the current story level's flow is reloaded, its progress reset from 0, and
        /// checkpoint data saved before scenes swap.
        /// </summary>
        public static void RestartLevelFromBeginActionStart(LoadingMenu loadingMenu) {

            Singleton<GameConfig>.Instance.ActionRestartLevel();
            if (SingletonDestroyable<GameFlowFsm>.Instance != null) {
                GameFlowFsm.StartMenu();
            }

            StartLoading();

            GameHudMenu.StartInGameMenuAction(
                null
            );

            HideHudMenu();

            StoryModeConfig storyConfig = GameConfigManager.GetStoryModeConfig();
            if (storyConfig != null) {
                string levelFlow = StoryData.GetStoryLevel();

                storyConfig.LoadLevelFlowConfig(levelFlow);

                LevelFlowConfig levelFlowConfig = LevelFlowConfig.current;
                if (levelFlowConfig != null) {
                    levelFlowConfig.ResetActiveLevelProgress(0);
                }

                StoryData.SaveCheckpointData(StoryData.GetStoryLevel());
                StoryData.SaveCheckpointDataSave();
            }

            if (SingletonDestroyable<GameFlowFsm>.Instance != null) {
                loadingMenu.LoadLevel(
                    null,
                    AllGameLevelsExceptGameplay
                );
            }
            else {
                loadingMenu.LoadLevel(
                    AllCoreGameplayLevels,
                    AllGameLevelsExceptGameplay
                );
            }
        }

        public static void RestartLevelFromBeginActionStop(LoadingMenu loadingMenu) {
            
            ShowHudMenu();

            if (MenuBackground.Instance != null) {
                HideMenu(
                    MenuBackground.Instance
                );
            }

            LoadMenuPrefab(
                GameHudMenuAsset,
                (GameObject _menuPrefab) => {
                    TransitBetweenMenus(
                        loadingMenu,
                        _menuPrefab,
                        null,
                        null
                    );
                    StopLoading();
                    if (SingletonDestroyable<GameFlowFsm>.Instance != null) {
                        GameFlowFsm.RestartGame();
                    }
                }
            );
        }

        /// <summary>
        /// Takes its scene list from the loading menu itself through LoadMenuLevel instead of
        /// computing one here.
        /// </summary>
        public static void LoadLevelActionStart(LoadingMenu loadingMenu) {

            Singleton<GameConfig>.Instance.ActionRestartLevel();
            if (SingletonDestroyable<GameFlowFsm>.Instance != null) {
                GameFlowFsm.StartMenu();
            }

            StartLoading();

            GameHudMenu.StartInGameMenuAction(
                null
            );

            HideHudMenu();

            loadingMenu.LoadMenuLevel();
        }

        /// <summary>
        /// Same sequence as the restart stop actions, ending with GameFlowFsm.LoadGame instead of a
        /// restart.
        /// </summary>
        public static void LoadLevelActionStop(LoadingMenu loadingMenu) {

            ShowHudMenu();

            if (MenuBackground.Instance != null) {
                HideMenu(MenuBackground.Instance);
            }

            LoadMenuPrefab(
                GameHudMenuAsset,
                (GameObject _menuPrefab) => {
                    TransitBetweenMenus(
                        loadingMenu,
                        _menuPrefab,
                        null,
                        null
                    );
                    StopLoading();

                    GameFlowFsm.LoadGame();
                }
            );
        }

        // ----------- POPUPS ---------------

        public static void StartPopupMenu(CustomMenu _menuEnding, GameObject _popupMenuPrefab, string title, string description, string buttonInput1, string buttonText1, Action<PopupMenu> buttonAction1, Action<PopupMenu> startPopup = null) {
            // Text slot 0 gets the title and slot 1 the description, and button 0 is bound. This
            // happens in the show-begin callback, before the show cutscene plays. startPopup runs
            // even when the menu is not a PopupMenu, receiving null.
            TransitBetweenMenus(
                _menuEnding,
                _popupMenuPrefab,
                null,
                null,
                (CustomMenu customMenu) => {
                    PopupMenu _popupMenu = customMenu as PopupMenu;
                    if (_popupMenu != null) {
                        _popupMenu.SetText(0, title);
                        _popupMenu.SetText(1, description);
                        _popupMenu.SetButton(0, buttonInput1, buttonText1, buttonAction1);
                    }
                    if (startPopup != null) {
                        startPopup(_popupMenu);
                    }
                }
            );
        }

        public static void StartPopupMenu(CustomMenu _menuEnding, GameObject _popupMenuPrefab, string title, string description, Action<PopupMenu> startPopup = null, Action<PopupMenu> updateAction = null) {
            // The no-button form: instead of a button, the update action is attached, which can
            // close the popup itself.
            TransitBetweenMenus(
                _menuEnding,
                _popupMenuPrefab,
                null,
                null,
                (CustomMenu customMenu) => {
                    PopupMenu _popupMenu = customMenu as PopupMenu;
                    if (_popupMenu != null) {
                        _popupMenu.SetText(0, title);
                        _popupMenu.SetText(1, description);
                        _popupMenu.SetUpdateAction(updateAction);
                    }
                    if (startPopup != null) {
                        startPopup(_popupMenu);
                    }
                }
            );
        }

        /// <summary>
        /// Loads the no-button prefab and shows it with no menu to hide first.
        /// </summary>
        public static void StartPopupWithNoButton(string title, string description, Action<PopupMenu> startPopup, Action<PopupMenu> updateAction = null) {
            LoadMenuPrefab(
                PopupMenuWithNoButtonAsset,
                (GameObject _menuPrefab) => {
                    StartPopupMenu(
                        null,
                        _menuPrefab,
                        title,
                        description,
                        startPopup,
                        updateAction
                    );
                }
            );
        }

        /// <summary>
        /// One button plus an update action, both set up in the show-begin callback.
        /// </summary>
        public static void StartPopupMenuWithUpdate(CustomMenu _menuEnding, GameObject _popupMenuPrefab, string title, string description, string buttonInput1, string buttonText1, Action<PopupMenu> buttonAction1, Action<PopupMenu> startPopup = null, Action<PopupMenu> updateAction = null) {
            TransitBetweenMenus(
                _menuEnding,
                _popupMenuPrefab,
                null,
                null,
                (CustomMenu customMenu) => {
                    PopupMenu _popupMenu = customMenu as PopupMenu;
                    if (_popupMenu != null) {
                        _popupMenu.SetText(0, title);
                        _popupMenu.SetText(1, description);
                        _popupMenu.SetButton(0, buttonInput1, buttonText1, buttonAction1);
                        _popupMenu.SetUpdateAction(updateAction);
                    }
                    if (startPopup != null) {
                        startPopup(_popupMenu);
                    }
                }
            );
        }

        /// <summary>
        /// Loads the one-button prefab and shows it with no menu to hide first.
        /// </summary>
        public static void StartPopupWithOneButtonAndUpdate(string title, string description, string buttonInput1, string buttonText1, Action<PopupMenu> buttonAction1, Action<PopupMenu> startPopup, Action<PopupMenu> updateAction) {
            LoadMenuPrefab(
                PopupMenuWithOneButtonAsset,
                (GameObject _menuPrefab) => {
                    StartPopupMenuWithUpdate(
                        null,
                        _menuPrefab,
                        title,
                        description,
                        buttonInput1,
                        buttonText1,
                        buttonAction1,
                        startPopup,
                        updateAction
                    );
                }
            );
        }

        public static void StartUnlockMenu(CustomMenu _menuEnding, GameObject _popupMenuPrefab, StoryData.UnlockedElementType unlockElementType, string buttonInput1, Action<PopupMenu> buttonAction1, Action<UnlockMenu> startUnlock = null) {
            // Title, body and button text come from the UnlockMenu itself; the body depends on
            // unlockElementType.
            TransitBetweenMenus(
                _menuEnding,
                _popupMenuPrefab,
                null,
                null,
                (CustomMenu customMenu) => {
                    UnlockMenu _unlockMenu = customMenu as UnlockMenu;
                    if (_unlockMenu != null) {
                        _unlockMenu.SetText(0, _unlockMenu.TilteText());
                        _unlockMenu.SetText(1, _unlockMenu.UnlockText(unlockElementType));
                        _unlockMenu.SetButton(0, buttonInput1, _unlockMenu.ButtonText(), buttonAction1);
                    }
                    if (startUnlock != null) {
                        startUnlock(_unlockMenu);
                    }
                }
            );
        }

        public static void StartLoadingPopupMenu(CustomMenu _menuEnding, GameObject _popupMenuPrefab, Action<PopupMenu> loadingAction, string title, string description, string buttonInput1, string buttonText1, Action<PopupMenu> buttonAction1) {

            // The texts and the button are set in the show-begin callback. loadingAction runs in
            // the show-end callback, after the popup is fully shown, and only if the menu is a
            // PopupMenu.
            TransitBetweenMenus(
                _menuEnding,
                _popupMenuPrefab,
                null,
                (CustomMenu customMenu) => {
                    if (loadingAction != null) {
                        PopupMenu _popupMenu = customMenu as PopupMenu;
                        if (_popupMenu != null) {
                            loadingAction.Invoke(_popupMenu);
                        }
                    }
                },
                (CustomMenu customMenu) => {
                    PopupMenu _popupMenu = customMenu as PopupMenu;
                    if (_popupMenu != null) {
                        _popupMenu.SetText(0, title);
                        _popupMenu.SetText(1, description);
                        _popupMenu.SetButton(0, buttonInput1, buttonText1, buttonAction1);
                    }
                }
            );
        }

        public static void StartLoadingPopupMenuCancel(Action<PopupMenu> loadingAction, string title, string description, Action<PopupMenu> cancelAction) {
            // Binds the single button to the Cancel input with the localized cancel text.
            LoadMenuPrefab(
                PopupMenuWithOneButtonAsset,
                (GameObject _menuPrefab) => {
                    StartLoadingPopupMenu(
                        null,
                        _menuPrefab,
                        loadingAction,
                        title,
                        description,
                        "Cancel",
                        MassText.Text(
                            MassTextCache.MENU_PACK_ID,
                            MassTextCache.MENU_CANCEL_TEXT_ID
                        ),
                        cancelAction
                    );
                }
            );
        }

        /// <summary>
        /// Two buttons: Submit with the localized OK text and Cancel with the localized cancel
        /// text.
        /// </summary>
        public static void StartPopupMenuOkCancel(string title, string description, Action<PopupMenu> okAction, Action<PopupMenu> cancelAction, Action<PopupMenu> startPopup = null) {
            LoadMenuPrefab(
                PopupMenuWithTwoButtonsAsset,
                (GameObject _menuPrefab) => {
                    StartPopupMenu(
                        null,
                        _menuPrefab,
                        title,
                        description,
                        "Submit",
                        MassText.Text(
                            MassTextCache.MENU_PACK_ID,
                            MassTextCache.MENU_OK_TEXT_ID
                        ),
                        okAction,
                        "Cancel",
                        MassText.Text(
                            MassTextCache.MENU_PACK_ID,
                            MassTextCache.MENU_CANCEL_TEXT_ID
                        ),
                        cancelAction,
                        startPopup
                    );
                }
            );
        }

        /// <summary>
        /// Same inputs as the other OK/cancel form, with texts supplied by the caller.
        /// </summary>
        public static void StartPopupMenuOkCancel(string title, string description, string okText, string cancelText, Action<PopupMenu> okAction, Action<PopupMenu> cancelAction, Action<PopupMenu> startPopup = null) {
            LoadMenuPrefab(
                PopupMenuWithTwoButtonsAsset,
                (GameObject _menuPrefab) => {
                    StartPopupMenu(
                        null,
                        _menuPrefab,
                        title,
                        description,
                        "Submit",
                        okText,
                        okAction,
                        "Cancel",
                        cancelText,
                        cancelAction,
                        startPopup
                    );
                }
            );
        }

        public static void StartPopupMenuOk(string title, string description, Action<PopupMenu> okAction) {
            // An empty or null description shows nothing, and okAction is not called.
            if (string.IsNullOrEmpty(description)) {
                return;
            }
            LoadMenuPrefab(
                PopupMenuWithOneButtonAsset,
                (GameObject _menuPrefab) => {
                    StartPopupMenu(
                        null,
                        _menuPrefab,
                        title,
                        description,
                        "Submit",
                        MassText.Text(
                            MassTextCache.MENU_PACK_ID,
                            MassTextCache.MENU_OK_TEXT_ID
                        ),
                        okAction
                    );
                }
            );
        }

        /// <summary>
        /// The single button uses the Cancel input but is bound to okAction.
        /// </summary>
        public static void StartUnlockMenu(StoryData.UnlockedElementType unlockElementType, Action<PopupMenu> okAction) {
            LoadMenuPrefab(
                UnlockMenuAsset,
                (GameObject _menuPrefab) => {
                    StartUnlockMenu(
                        null,
                        _menuPrefab,
                        unlockElementType,
                        "Cancel",
                        okAction
                    );
                }
            );
        }

        /// <summary>
        /// Uses a prefab and an ending menu supplied by the caller instead of loading the
        /// two-button asset.
        /// </summary>
        public static void StartPopupMenuOkCancel(CustomMenu _menuEnding, GameObject _popupMenuPrefab, string title, string description, Action<PopupMenu> okAction, Action<PopupMenu> cancelAction, Action<PopupMenu> startPopup = null) {
            StartPopupMenu(
                _menuEnding,
                _popupMenuPrefab,
                title,
                description,
                "Submit",
                MassText.Text(
                    MassTextCache.MENU_PACK_ID,
                    MassTextCache.MENU_OK_TEXT_ID
                ),
                okAction,
                "Cancel",
                MassText.Text(
                    MassTextCache.MENU_PACK_ID,
                    MassTextCache.MENU_CANCEL_TEXT_ID
                ),
                cancelAction,
                startPopup
            );
        }

        /// <summary>
        /// Sets both texts and two buttons in the show-begin callback, then calls startPopup.
        /// </summary>
        public static void StartPopupMenu(CustomMenu _menuEnding, GameObject _popupMenuPrefab, string title, string description, string buttonInput1, string buttonText1, Action<PopupMenu> buttonAction1, string buttonInput2, string buttonText2, Action<PopupMenu> buttonAction2, Action<PopupMenu> startPopup = null) {
            TransitBetweenMenus(
                _menuEnding,
                _popupMenuPrefab,
                null,
                null,
                (CustomMenu customMenu) => {
                    PopupMenu _popupMenu = customMenu as PopupMenu;
                    if (_popupMenu != null) {
                        _popupMenu.SetText(0, title);
                        _popupMenu.SetText(1, description);
                        _popupMenu.SetButton(0, buttonInput1, buttonText1, buttonAction1);
                        _popupMenu.SetButton(1, buttonInput2, buttonText2, buttonAction2);
                    }
                    if (startPopup != null) {
                        startPopup(_popupMenu);
                    }
                }
            );
        }

        /// <summary>
        /// Three-button form; buttons 0 to 2 are bound in argument order.
        /// </summary>
        public static void StartPopupMenu(CustomMenu _menuEnding, GameObject _popupMenuPrefab, string title, string description, string buttonInput1, string buttonText1, Action<PopupMenu> buttonAction1, string buttonInput2, string buttonText2, Action<PopupMenu> buttonAction2, string buttonInput3, string buttonText3, Action<PopupMenu> buttonAction3, Action<PopupMenu> startPopup = null) {
            TransitBetweenMenus(
                _menuEnding,
                _popupMenuPrefab,
                null,
                null,
                (CustomMenu customMenu) => {
                    PopupMenu _popupMenu = customMenu as PopupMenu;
                    if (_popupMenu != null) {
                        _popupMenu.SetText(0, title);
                        _popupMenu.SetText(1, description);
                        _popupMenu.SetButton(0, buttonInput1, buttonText1, buttonAction1);
                        _popupMenu.SetButton(1, buttonInput2, buttonText2, buttonAction2);
                        _popupMenu.SetButton(2, buttonInput3, buttonText3, buttonAction3);
                    }
                    if (startPopup != null) {
                        startPopup(_popupMenu);
                    }
                }
            );
        }

        /// <summary>
        /// Passed to GetErrorCodeText, where the text is chosen by errorCode alone.
        /// </summary>
        public enum ErrorPopupType {
            CreateParty,
            JoinParty,
            FindParty,
            ManageParty,
        }

        /// <summary>
        /// Goes through StartPopupMenuOk, so an empty error text shows no popup.
        /// </summary>
        public static void ShowErrorPopup(ErrorPopupType errorPopupType, int errorCode, string title, Action<PopupMenu> okAction) {
            StartPopupMenuOk(
                title,
                GetErrorCodeText(errorPopupType, errorCode),
                okAction
            );
        }

        /// <summary>
        /// Each listed code maps to one localized or fixed text. Any other code shows the
        /// no-connection text when the internet is down, and otherwise the default party error. For
        /// example, code 5 while online gives the default party error.
        /// </summary>
        public static string GetErrorCodeText(ErrorPopupType errorPopupType, int errorCode) {
            string errorText = null;

            switch (errorCode) {
                case 1000:
                    errorText = MassTextCache.SocialPlatformText(
                        MassText.Text(
                            MassTextCache.SYSTEM_PACK_ID,
                            MassTextCache.SYSTEM_SOCIAL_PLATFORM_ERROR_NOT_LOGGED_IN
                        )
                    );
                    break;
                case 1010:
                    errorText = MassText.Text(
                        MassTextCache.PARTY_PACK_ID,
                        MassTextCache.PARTY_PLATFORM_CREATE_LOBBY_FAILED
                    );
                    break;
                case 1020:
                    errorText = MassText.Text(
                        MassTextCache.PARTY_PACK_ID,
                        MassTextCache.PARTY_PLATFORM_REQUEST_LOBBY_LIST_FAILED
                    );
                    break;
                case 1030:
                    errorText = MassText.Text(
                        MassTextCache.PARTY_PACK_ID,
                        MassTextCache.PARTY_PLATFORM_JOIN_LOBBY_FAILED
                    );
                    break;
                case -2000:
                    errorText = "Error: NOT_IMPLEMENTED";
                    break;
                case -1000:
                    errorText = "Error: DATA_PARSING_FAILURE";
                    break;
                case -140:
                    errorText = MassText.Text(
                        MassTextCache.SETTINGS_PACK_ID,
                        MassTextCache.PARTY_IS_FULL
                    );
                    break;
                case -130:
                    errorText = MassTextCache.SocialPlatformText(
                        MassText.Text(
                            MassTextCache.SYSTEM_PACK_ID,
                            MassTextCache.SOCIAL_PLATFORM_ERROR_NO_CONNECTION
                        )
                    );
                    break;
                case -125:
                    errorText = MassTextCache.SocialPlatformText(
                        MassText.Text(
                            MassTextCache.SYSTEM_PACK_ID,
                            MassTextCache.SOCIAL_PLATFORM_ERROR_FEATURE_BLOCKED
                        )
                    );
                    break;
                case -120:
                    errorText = MassText.Text(
                        MassTextCache.PARTY_PACK_ID,
                        MassTextCache.PARTY_AUTHENTICATION_FAILED
                    );
                    // Fills the version placeholders with the server's and this client's versions.
                    errorText = errorText.Replace("$host_version$", VersionAuthenticator.serverVersion);
                    errorText = errorText.Replace("$client_version$", OnlineNetworkManager.Version());
                    break;
                case -110:
                    errorText = MassText.Text(
                        MassTextCache.PARTY_PACK_ID,
                        MassTextCache.PARTY_ERROR_USER_ABORTED
                    );
                    break;
                case -10:
                    errorText = MassText.Text(
                        MassTextCache.PARTY_PACK_ID,
                        MassTextCache.PARTY_ERROR_QUEUE_IS_BUSY
                    );
                    break;
                default:
                    bool ageRestriction = false;
                    if (!MassPack.IsInternetConnection()) {
                        errorText = MassTextCache.SocialPlatformText(
                            MassText.Text(
                                MassTextCache.SYSTEM_PACK_ID,
                                MassTextCache.SOCIAL_PLATFORM_ERROR_NO_CONNECTION
                            )
                        );
                    }
                    else if (ageRestriction) {
                        errorText = MassTextCache.SocialPlatformText(
                            MassText.Text(
                                MassTextCache.SYSTEM_PACK_ID,
                                MassTextCache.SYSTEM_SOCIAL_PLATFORM_ERROR_AGE_RESTRICTION
                            )
                        );
                    }
                    else {
                        errorText = MassText.Text(
                            MassTextCache.PARTY_PACK_ID,
                            MassTextCache.PARTY_ERROR_DEFAULT
                        );
                    }
                    break;
            }
            return errorText;
        }

        /// <summary>
        /// The viewport point is turned into a world point by the canvas's worldCamera, then each
        /// axis is divided by the canvas's local scale. For example, a world x of 1.5 with a scale
        /// of 0.01 becomes 150. The canvas needs a worldCamera and no zero scale component.
        /// </summary>
        public static Vector3 GetCanvasPositionFromViewportPosition(Canvas canvas, Vector3 viewportPosition) {
            Vector3 canvasScale = canvas.transform.localScale;
            Vector3 CanvasCharacterNamePosition = canvas.worldCamera.ViewportToWorldPoint(viewportPosition);
            return new Vector3(CanvasCharacterNamePosition.x / canvasScale.x, CanvasCharacterNamePosition.y / canvasScale.y, CanvasCharacterNamePosition.z / canvasScale.z);
        }

        /// <summary>
        /// Written by the video coroutine and RefreshVideoIsPlaying. While it is true,
        /// AllowMenuInput is false and the controller coroutine holds off joining from an invite.
        /// </summary>
        public static bool videoIsPlaying { get; private set; } = false;

        public static void StartVideo(string videoFile, bool skippable = true) {
            Instance._StartVideo(videoFile, skippable);
        }

        private void _StartVideo(string videoFile, bool skippable = true) {
            StartCoroutine(_StartVideoCoroutine(videoFile, skippable));
        }

        public static void RefreshVideoIsPlaying() {
            if (InstanceOnDisable != null) {
                InstanceOnDisable._RefreshVideoIsPlaying();
            }
        }

        /// <summary>
        /// Only the failed and finished states count as stopped; every other state, including ones
        /// before playback starts, counts as playing.
        /// </summary>
        private void _RefreshVideoIsPlaying() {
            if (
                (ElroTro.GetMovieState() == ElroTro.MovieState.INITIALIZATION_FAILED) ||
                (ElroTro.GetMovieState() == ElroTro.MovieState.FINISHED)
            ) {
                videoIsPlaying = false;
            }
            else {
                videoIsPlaying = true;
            }
        }

        /// <summary>
        /// Scaled by the master volume. For example, a master volume of 0.5 gives a movie volume of
        /// 0.1.
        /// </summary>
        public static float MOVIE_VOLUME = 0.2f;
        static public float MovieVolume() {
            return MOVIE_VOLUME * SFXManager.GetMasterVolume();
        }

        private IEnumerator _StartVideoCoroutine(string videoFile, bool skippable = true) {

            // Set before the movie starts, so menu input is blocked from the first frame.
            videoIsPlaying = true;

            ElroTro.StartMovie(
                videoFile,
                ElroTro.VideoAspectRadio.FitInside,
                false,
                MovieVolume()
            );

            // Checked once per frame. Failure or finish stops the movie and leaves the loop.
            while (true) {
                ElroTro.MovieState currentMovieState = ElroTro.GetMovieState();

                if (
                    (currentMovieState == ElroTro.MovieState.INITIALIZATION_FAILED) ||
                    (currentMovieState == ElroTro.MovieState.FINISHED)
                ) {
                    ElroTro.StopMovie();
                    break;
                }
                else if (skippable && InputManager.IsAnyKeyDown()) {
                    // A skip goes through FreeBladesNetworkPlayer with FromLocalPlayer instead of
                    // stopping the movie here. The loop keeps running until the state reports
                    // finished or failed.
                    FreeBladesNetworkPlayer.ElroTroStopMovie(
                        SynchronizationType.FromLocalPlayer
                    );
                }

                yield return null;
            }

            videoIsPlaying = false;

            yield break;
        }

        public static void SetLevelGameplayActive(bool gameplayActive) {
            // With no handler registered this does nothing.
            SetLevelGameplayActiveAction?.Invoke(gameplayActive);
        }

        public static void RegisterSetLevelGameplayActiveAction(System.Action<bool> _event) {
            // Removing before adding keeps a handler subscribed once, however often it is
            // registered.
            SetLevelGameplayActiveAction -= _event;
            SetLevelGameplayActiveAction += _event;
        }

        public static void UnregisterSetLevelGameplayActiveAction(System.Action<bool> _event) {
            SetLevelGameplayActiveAction -= _event;
        }

        /// <summary>
        /// Inserts before the first menu with a higher orderInLayer, so a new menu sits above
        /// others with the same order. For example, orders 0, 5, 5, 10 plus a new 5 give 0, 5, 5,
        /// new 5, 10. A menu with no higher order after it is appended on top.
        /// </summary>
        public void AddMenu(CustomMenu _menu) {
            int sortedMenuListCount = sortedMenuList.Count;
            bool added = false;

            if (sortedMenuListCount == 0) {
                sortedMenuList.Add(_menu);
                added = true;
            }
            else {
                for (int i = 0; i < sortedMenuListCount; i++) {
                    if (sortedMenuList[i].orderInLayer > _menu.orderInLayer) {
                        sortedMenuList.Insert(i, _menu);
                        added = true;
                        break;
                    }
                }
                if (!added) {
                    sortedMenuList.Add(_menu);
                    added = true;
                }
            }

            if (added) {
                ReparentMenus();
            }
        }

        /// <summary>
        /// Null is ignored, and canvases are reparented only when the menu was actually in the
        /// list.
        /// </summary>
        public void RemoveMenu(CustomMenu _menu) {
            if (_menu == null) {
                return;
            }

            if (sortedMenuList.Remove(_menu)) {
                ReparentMenus();
            }
        }

        /// <summary>
        /// With 2 menus and 4 canvases, canvases 0 and 1 are turned on and hold the menus, and
        /// canvases 2 and 3 are turned off. The top menu becomes the last entry;
        /// ChangeTopMenu(true) is called only when that entry changed.
        /// </summary>
        private void ReparentMenus() {
            int sortedMenuListCount = sortedMenuList.Count;

            int index = sortedMenuListCount;
            for (index = 0; index < menuCanvas.Length; index++) {
                if (index >= sortedMenuListCount) {
                    // DEACTIVATE UNUSED CANVAS
                    if (menuCanvas[index].gameObject.activeSelf) {
                        menuCanvas[index].gameObject.SetActive(false);
                    }
                }
                else {
                    // ACTIVATE FIRST SORTED CANVAS
                    if (!menuCanvas[index].gameObject.activeSelf) {
                        menuCanvas[index].gameObject.SetActive(true);
                    }
                    sortedMenuList[index].transform.SetParent(menuCanvas[index].transform, false);
                }
            }

            if (sortedMenuListCount == 0) {
                sortedTopMenu = null;
            }
            else {
                CustomMenu customMenu = sortedMenuList[sortedMenuListCount - 1];
                if (customMenu != sortedTopMenu) {
                    sortedTopMenu = customMenu;
                    sortedTopMenu.ChangeTopMenu(true);
                }
            }
        }

        /// <summary>
        /// With no top menu this returns false, even when null is passed in.
        /// </summary>
        public bool IsMenuOnTop(CustomMenu _menu) {
            if (sortedTopMenu == null) {
                return false;
            }
            return sortedTopMenu == _menu;
        }

        /// <summary>
        /// Every menu except the ignored one is told whether it is on top according to its own
        /// isTopMenu result.
        /// </summary>
        public static void UpdateAllOnTop(CustomMenu ignored) {
            int count = sortedMenuList.Count;
            if (count == 0) {
                return;
            }
            for (int i = 0; i < count; i++) {
                CustomMenu _customMenu = sortedMenuList[i];
                if (_customMenu != ignored) {
                    _customMenu.ChangeTopMenu(_customMenu.isTopMenu());
                }
            }
        }
#endregion
    }
}
