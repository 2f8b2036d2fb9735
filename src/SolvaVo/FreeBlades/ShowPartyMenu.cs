/*
 * Drives the party panel of a menu: one slot per party member, the Join and Leave prompts, and the
 * create, join, manage and invite buttons, chosen from the MassPartyManager state. OnEnable
 * refreshes everything and registers for input-device changes and party updates, each of which
 * refreshes again; OnDisable unregisters, so these handlers fire only while the panel is enabled.
 * When the menu accepts input, Update polls join presses from inactive controllers each frame,
 * then Options, Settings and a timed Leave hold for each local member. Static helpers wrap leaving
 * a party in confirm, loading and cancel popups, for this panel and for other callers.
 */
using BrataDor.InputControl;
using SolvaVo.Collections;
using SolvaVo.FreeBlades.UI;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades
{
    public class ShowPartyMenu : MonoBehaviour
    {
        /// <summary>
        /// One display per slot. RefreshParty uses the same index into party.members, so the party
        /// must have at least this many members.
        /// </summary>
        public ShowPartyMember[] partyMembers;
        public GameObject Join;
        public GameObject Leave;

        private CustomMenu parentMenu_;
        /// <summary>
        /// GetComponentsInParent lists this object first and then its ancestors, so the last entry
        /// is the outermost CustomMenu. The result is cached and cleared in OnDisable, so it is
        /// looked up again after the panel is re-enabled.
        /// </summary>
        public CustomMenu parentMenu
        {
            get
            {
                if (parentMenu_ == null)
                {
                    var customMenu = GetComponentsInParent<CustomMenu>();
                    if (customMenu != null &&
                        customMenu.Length > 0)
                    {
                        parentMenu_ = customMenu[customMenu.Length - 1];
                    }
                }
                return parentMenu_;
            }
        }

        public GameObject multiplayerMenu;
        public GameObject createPartyButton;
        public GameObject joinPartyButton;

        /// <summary>
        /// ShowPartyMember on the Leave object, fetched once in OnEnable and used for the
        /// hold-to-leave fill.
        /// </summary>
        private ShowPartyMember leavePartyButtonMember;

        public GameObject managePartyButton;
        public GameObject inviteFriendsButton;

        /// <summary>
        /// Seconds that Leave must be held; removeTimer accumulates unscaled time toward this
        /// value.
        /// </summary>
        private float removeTimerMax = 1.0f; // max podciągania opuszczenia party
        private float removeTimer = 0.0f;

        /// <summary>
        /// Hides the whole multiplayerMenu when no action applies; the single buttons are updated
        /// only while it is shown. With no party this shows create and join; as host it shows
        /// manage and invite; as client it shows invite only. Invite also needs a free slot. The
        /// leave fill is updated only while its member is active and enabled.
        /// </summary>
        private void RefreshButtons()
        {
            var canCreateParty = CanCreateParty();
            var canJoinParty = CanJoinParty();
            var canManageParty = CanManageParty();
            var canInviteFriendsToParty = CanInviteFriendsToParty();
            var canShow = canCreateParty || canJoinParty || canManageParty || canInviteFriendsToParty;

            MassUtils.SetActive(multiplayerMenu, canShow);
            if (canShow)
            {
                MassUtils.SetActive(createPartyButton, canCreateParty);
                MassUtils.SetActive(joinPartyButton, canJoinParty);
                MassUtils.SetActive(managePartyButton, canManageParty);
                MassUtils.SetActive(inviteFriendsButton, canInviteFriendsToParty);
            }

            if (leavePartyButtonMember != null && leavePartyButtonMember.isActiveAndEnabled)
            {
                leavePartyButtonMember.RefreshFill(removeTimer / removeTimerMax);
            }
        }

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

        private bool CanCreateParty()
        {
            return IsPartyNone();
        }

        public void CreateParty()
        {
            MainMenuCanvas.LoadMenuPrefab(
                MainMenuCanvas.CreatePartyMenuAsset,
                _menuPrefab =>
                {
                    MainMenuCanvas.ShowMenu(_menuPrefab);
                });
        }

        private bool CanJoinParty()
        {
            return IsPartyNone();
        }

        public void JoinParty()
        {
            MainMenuCanvas.LoadMenuPrefab(
                MainMenuCanvas.FindPartyMenuAsset,
                _menuPrefab =>
                {
                    MainMenuCanvas.ShowMenu(_menuPrefab);
                });
        }

        private bool CanManageParty()
        {
            return IsPartyHost();
        }

        public void ManageParty()
        {
            MainMenuCanvas.LoadMenuPrefab(
                MainMenuCanvas.ManagePartyMenuAsset,
                _menuPrefab =>
                {
                    MainMenuCanvas.ShowMenu(_menuPrefab);
                });
        }

        private bool CanInviteFriendsToParty()
        {
            return (IsPartyHost() || IsPartyClient()) &&
                IsPartySlotAvailable();
        }

        /// <summary>
        /// The slot check goes through GetLocalPartyOnDisable; when that returns no party, a slot
        /// counts as available.
        /// </summary>
        private bool IsPartySlotAvailable()
        {
            Party party = MassPartyManager.GetLocalPartyOnDisable();
            if (party != null)
            {
                return party.CanAddLocalController();
            }
            return true;
        }

        /// <summary>
        /// The popup has no buttons, so the invite can't be cancelled; its callback starts loading
        /// and sends the request.
        /// </summary>
        public void InviteFriendsToParty()
        {
            MainMenuCanvas.StartPopupWithNoButton(
                MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_MANAGE_PARTY),
                MassText.Text(MassTextCache.SYSTEM_PACK_ID, MassTextCache.SYSTEM_CONNECTING_PROGRESS),
                popupMenu => {
                    MainMenuCanvas.StartLoading();
                    StartInviteFriendsToParty(popupMenu);
                });
        }

        /// <summary>
        /// Success, failure and a request that did not start (false return) all end the same way:
        /// loading stops and the popup closes, with no error shown.
        /// </summary>
        private void StartInviteFriendsToParty(
            PopupMenu popupMenu)
        {
            if (!MassPartyManager.InviteFriendsToParty(
                () =>
                {
                    MainMenuCanvas.StopLoading();
                    popupMenu.CloseMenu();
                },
                errorCode =>
                {
                    MainMenuCanvas.StopLoading();
                    popupMenu.CloseMenu();
                }))
            {
                MainMenuCanvas.StopLoading();
                popupMenu.CloseMenu();
            }
        }

        /// <summary>
        /// Options creates a party when none exists, or manages it as host; as client it does
        /// nothing.
        /// </summary>
        public void MapOptionsAction()
        {
            if (CanCreateParty())
            {
                MenuSounds.PlaySound("ButtonClick");
                CreateParty();
            }
            else if (CanManageParty())
            {
                MenuSounds.PlaySound("ButtonClick");
                ManageParty();
            }
        }

        /// <summary>
        /// Settings joins a party when none exists; otherwise it invites friends if the role and a
        /// free slot allow it.
        /// </summary>
        public void MapSettingsAction()
        {
            if (CanJoinParty())
            {
                MenuSounds.PlaySound("ButtonClick");
                JoinParty();
            }
            else if (CanInviteFriendsToParty())
            {
                MenuSounds.PlaySound("ButtonClick");
                InviteFriendsToParty();
            }
        }

        /// <summary>
        /// The Leave member must be fetched before Refresh runs, because Refresh sets its fill.
        /// </summary>
        private void OnEnable()
        {
            if (Leave != null &&
                leavePartyButtonMember == null)
            {
                leavePartyButtonMember = Leave.GetComponent<ShowPartyMember>();
            }

            Refresh();
            AddListeners();
        }

        /// <summary>
        /// Unregisters the same delegates AddListeners registered, so party and input changes stop
        /// refreshing a disabled panel.
        /// </summary>
        private void OnDisable()
        {
            RemoveListeners();

            parentMenu_ = null;
        }

        private void AddListeners()
        {
            InputModuleManager.RegisterActionPlayerInputChange(ActionPlayerInputChange);
            Party.RegisterUpdateAction(PartyUpdateAction);
        }

        private void RemoveListeners()
        {
            InputModuleManager.UnregisterActionPlayerInputChange(ActionPlayerInputChange);
            Party.UnregisterUpdateAction(PartyUpdateAction);
        }

        private void ActionPlayerInputChange(int playerPadId, InputModuleType inputModuleType)
        {
            Refresh();
        }

        private void PartyUpdateAction(Party party)
        {
            Refresh();
        }

        /// <summary>
        /// Buttons are refreshed first, then the slots and prompts; OnEnable and both listeners all
        /// go through here.
        /// </summary>
        public void Refresh()
        {
            RefreshButtons();
            RefreshParty();
        }

        /// <summary>
        /// Per slot: a local member enables the Leave prompt; an empty slot asks for the nth
        /// inactive input module, where n counts the empty slots seen so far; any other member is
        /// shown with its platform. A returned type of 0 means no free controller for that slot.
        /// E.g. with members local, empty, empty and one idle pad, slot 1 gets
        /// GetInactiveModuleType(0), a nonzero type, so Join is enabled; slot 2 gets
        /// GetInactiveModuleType(1), which is 0, and gets the plain Refresh.
        /// </summary>
        private void RefreshParty()
        {
            var party = MassPartyManager.GetLocalParty();
            var padsForNext = 0;
            var canJoin = false;
            var canLeave = false;
            var inputModuleTypeJoin = InputModuleType.GamePadUnknown;
            var inputModuleTypeLeave = InputModuleType.GamePadUnknown;

            for (int i = 0; i < partyMembers.Length; i++)
            {
                if (party.members[i].IsControllerTypeLocal())
                {
                    // The Leave key type comes from the no-argument GetInputModuleType, not from
                    // the member's own controller.
                    canLeave = true;
                    inputModuleTypeLeave = InputModuleManager.GetInputModuleType();
                }

                if (party.members[i].IsControllerTypeNone())
                {
                    InputModuleType inputModuleType = InputModuleManager.GetInactiveModuleType(padsForNext);
                    padsForNext++;

                    if (inputModuleType != 0)
                    {
                        partyMembers[i].Refresh(inputModuleType);
                        canJoin = true;
                        inputModuleTypeJoin = inputModuleType;
                    }
                    else
                    {
                        partyMembers[i].Refresh();
                    }
                }
                else
                {
                    partyMembers[i].Refresh(party, i);
                }
            }

            // Join shows the type of the last empty slot that found a controller.
            MassUtils.SetActive(Join, canJoin);
            if (canJoin)
            {
                var showPartyMember = Join.GetComponent<ShowPartyMember>();
                if (showPartyMember != null)
                {
                    showPartyMember.RefreshJoin(inputModuleTypeJoin);
                }
            }

            MassUtils.SetActive(Leave, canLeave);
            if (canLeave)
            {
                var showPartyMember = Leave.GetComponent<ShowPartyMember>();
                if (showPartyMember != null)
                {
                    showPartyMember.RefreshLeave(inputModuleTypeLeave);
                }
            }

            if (leavePartyButtonMember != null)
            {
                leavePartyButtonMember.RefreshFill(removeTimer / removeTimerMax);
            }
        }

        /// <summary>
        /// Input is taken only when MainMenuCanvas allows menu input and the parent menu, if there
        /// is one, has finished animating and is on top. Without a parent menu only the first check
        /// applies.
        /// </summary>
        public bool AllowInput()
        {
            if (!MainMenuCanvas.AllowMenuInput)
            {
                return false;
            }

            var pMenu = parentMenu;
            if (pMenu != null)
            {
                return !pMenu.IsAnimating && pMenu.isTopMenu();
            }
            return true;
        }

        /// <summary>
        /// Blocked input returns before the reset at the end, so a partial Leave hold keeps its
        /// time until input is allowed again.
        /// </summary>
        private void Update()
        {
            if (!AllowInput())
            {
                return;
            }

            RefreshButtons();

            // At most one join is handled per frame; the return skips the party checks for that
            // frame.
            for (int playerNumber = 0; playerNumber < SingletonDestroyable<InputModuleManager>.Instance.playerNumberMax; playerNumber++)
            {
                if (InputModuleManager.InactivedButtonPressed("Join", playerNumber, out bool isKeyboard))
                {
                    MenuSounds.PlaySound("Join");
                    MassPartyManager.AddLocalPartyMemberFromController(playerNumber, isKeyboard);
                    return;
                }
            }

            var party = MassPartyManager.GetLocalParty();
            // Members are checked in order and the first matching press wins; for each member,
            // Options is checked before Settings and Leave.
            for (int partyPlayerNumber = 0; partyPlayerNumber < party.members.Length; partyPlayerNumber++)
            {
                if (party.members[partyPlayerNumber].IsControllerTypeLocal())
                {
                    if (InputModuleManager.ButtonPressed("Options", party.members[partyPlayerNumber].controllerId))
                    {
                        MapOptionsAction();
                        return;
                    }
                    if (InputModuleManager.ButtonPressed("Settings", party.members[partyPlayerNumber].controllerId))
                    {
                        MapSettingsAction();
                        return;
                    }
                    // removeTimer is shared by all local members. Unscaled time keeps the hold
                    // working when the time scale is 0; at 60 frames per second, about 60 frames
                    // reach 1.0. Each early return skips the reset below, so the timer grows only
                    // while a hold continues.
                    if (InputModuleManager.ButtonHoldWithoutActivation("Leave", party.members[partyPlayerNumber].controllerId))
                    {
                        removeTimer += Time.unscaledDeltaTime;
                        if (removeTimer < removeTimerMax)
                        {
                            return;
                        }
                        // The timer is reset before the removal, so the next hold starts from
                        // zero.
                        removeTimer = 0;

                        // The second argument is true when the controller's input module type is
                        // None.
                        RemoveLocalPartyMemberFromOnline(
                            party.members[partyPlayerNumber].controllerId,
                            InputModuleManager.GetInputModuleType(party.members[partyPlayerNumber].controllerId) == InputModuleType.None);
                        return;
                    }
                }
            }

            // czyści timer jak puzcimy przycisk
            removeTimer = 0;
        }

        /// <summary>
        /// In client or host state the member leaves the public party through the leave popup; in
        /// any other state the member is removed locally right away.
        /// </summary>
        private void RemoveLocalPartyMemberFromOnline(int controllerId, bool controllerRemoved)
        {
            if (MassPartyManager.IsStateClient())
            {
                LeaveParty(controllerId, MassPartyManager.PartyType.PUBLIC);
            }
            else if (MassPartyManager.IsStateHost())
            {
                LeaveParty(controllerId, MassPartyManager.PartyType.PUBLIC);
            }
            else
            {
                MassPartyManager.RemoveLocalPartyMemberFromController(controllerId);
            }
        }

        /// <summary>
        /// Leave for one controller: shows a cancellable loading popup whose open callback sends
        /// the request and whose cancel callback calls CancelLeavePartyController.
        /// </summary>
        public static void LeaveParty(int controllerId, MassPartyManager.PartyType partyType)
        {
            MainMenuCanvas.StartLoadingPopupMenuCancel(
                popupMenu =>
                {
                    MainMenuCanvas.StartLoading();
                    StartLeaveParty(controllerId, partyType, popupMenu);
                },
                MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_DISBAND_PARTY),
                MassText.Text(MassTextCache.SYSTEM_PACK_ID, MassTextCache.SYSTEM_CONNECTING_PROGRESS),
                popupMenu =>
                {
                    MenuSounds.PlaySound("ButtonBack");
                    MassPartyManager.CancelLeavePartyController();
                });
        }

        /// <summary>
        /// Sends the leave request with the crossplay setting. On success this method removes the
        /// local member only when more than one local player remains. On failure, or when the
        /// request did not start, only loading and the popup end.
        /// </summary>
        public static void StartLeaveParty(int controllerId, MassPartyManager.PartyType partyType, PopupMenu popupMenu)
        {
            if (!MassPartyManager.LeavePartyController(
                controllerId,
                partyType,
                GameConfig.GetCrossplay(),
                () =>
                {
                    MainMenuCanvas.StopLoading();
                    popupMenu.CloseMenu();
                    if (MassPartyManager.GetLocalParty().GetLocalPlayerCount() > 1)
                    {
                        MassPartyManager.RemoveLocalPartyMemberFromController(controllerId);
                    }
                },
                errorCode =>
                {
                    MainMenuCanvas.StopLoading();
                    popupMenu.CloseMenu();
                }))
            {
                MainMenuCanvas.StopLoading();
                popupMenu.CloseMenu();
            }
        }

        /// <summary>
        /// Chooses by network role. As server, a null onlineServerAction brings up a disband
        /// confirmation that leaves the public party and then runs offlineAction. As client, a null
        /// onlineClientAction does the same with the leave texts. A non-null action runs instead,
        /// with no popup. With neither role, offlineAction runs directly if it is set.
        /// </summary>
        public static void PartyActionPopup(
            System.Action onlineServerAction,
            System.Action onlineClientAction,
            System.Action offlineAction)
        {
            var partyType = MassPartyManager.PartyType.PUBLIC;
            if (MassPartyManager.IsServer())
            {
                if (onlineServerAction == null)
                {
                    MainMenuCanvas.StartPopupMenuOkCancel(
                        MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_DISBAND_PARTY_ACTION),
                        MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_DISBAND_PARTY_ACTION_POPUP),
                        _popupMenu =>
                        {
                            _popupMenu.CloseMenu();
                            LeaveParty(partyType, offlineAction);
                        },
                        _popupMenu =>
                        {
                            _popupMenu.CloseMenu();
                        });
                }
                else
                {
                    onlineServerAction();
                }
            }
            else if (MassPartyManager.IsClient())
            {
                if (onlineClientAction == null)
                {
                    MainMenuCanvas.StartPopupMenuOkCancel(
                        MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_LEAVE_PARTY_ACTION),
                        MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_LEAVE_PARTY_ACTION_POPUP),
                        _popupMenu =>
                        {
                            _popupMenu.CloseMenu();
                            LeaveParty(partyType, offlineAction);
                        },
                        _popupMenu =>
                        {
                            _popupMenu.CloseMenu();
                        });
                }
                else
                {
                    onlineClientAction();
                }
            }
            else
            {
                offlineAction?.Invoke();
            }
        }

        /// <summary>
        /// Runs successAction unless the flag for the current role is set; with neither server nor
        /// client role it always runs.
        /// </summary>
        public static void EnabledForPartyAction(bool disabledForServer, bool disabledForClient, System.Action successAction)
        {
            if (MassPartyManager.IsServer())
            {
                if (disabledForServer)
                {
                    return;
                }
            }
            else if (MassPartyManager.IsClient())
            {
                if (disabledForClient)
                {
                    return;
                }
            }

            successAction?.Invoke();
        }

        /// <summary>
        /// The defaults allow the server and block the client, so a bare call returns false only
        /// for a client; with neither role it returns true.
        /// </summary>
        public static bool IsEnabledForPartyAction(bool enabledForServer = true, bool enabledForClient = false)
        {
            if (MassPartyManager.IsServer())
            {
                if (!enabledForServer)
                {
                    return false;
                }
            }
            else if (MassPartyManager.IsClient())
            {
                if (!enabledForClient)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Asks for confirmation first: OK closes the popup and starts LeaveParty, and Cancel only
        /// closes it.
        /// </summary>
        public static void LeavePartyPopup(MassPartyManager.PartyType partyType, System.Action successAction)
        {
            MainMenuCanvas.StartPopupMenuOkCancel(
                MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_DISBAND_PARTY),
                MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_DISBAND_PARTY_POPUP),
                _popupMenu =>
                {
                    _popupMenu.CloseMenu();
                    LeaveParty(partyType, successAction);
                },
                _popupMenu =>
                {
                    _popupMenu.CloseMenu();
                });
        }

        /// <summary>
        /// Leave not tied to a controller: a cancellable loading popup whose cancel callback calls
        /// CancelLeaveParty.
        /// </summary>
        public static void LeaveParty(MassPartyManager.PartyType partyType, System.Action successAction)
        {
            MainMenuCanvas.StartLoadingPopupMenuCancel(
                popupMenu =>
                {
                    MainMenuCanvas.StartLoading();
                    StartLeaveParty(partyType, popupMenu, successAction);
                },
                MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_DISBAND_PARTY),
                MassText.Text(MassTextCache.SYSTEM_PACK_ID, MassTextCache.SYSTEM_CONNECTING_PROGRESS),
                popupMenu =>
                {
                    MenuSounds.PlaySound("ButtonBack");
                    MassPartyManager.CancelLeaveParty();
                });
        }

        /// <summary>
        /// successAction runs only after a successful leave, once the popup has closed. Failure, or
        /// a request that did not start (false return), only stops loading and closes the popup.
        /// </summary>
        public static void StartLeaveParty(MassPartyManager.PartyType partyType, PopupMenu popupMenu, System.Action successAction)
        {
            if (!MassPartyManager.LeaveParty(
                partyType,
                GameConfig.GetCrossplay(),
                () =>
                {
                    MainMenuCanvas.StopLoading();
                    popupMenu.CloseMenu();

                    successAction?.Invoke();
                },
                errorCode =>
                {
                    MainMenuCanvas.StopLoading();
                    popupMenu.CloseMenu();
                }))
            {
                MainMenuCanvas.StopLoading();
                popupMenu.CloseMenu();
            }
        }
    }
}
