/*
 * Lists parties the player can join, filtered by party type (friends only, invite only or public)
 * and by an all/lobby/playing filter, and rebuilds pooled buttons from the network manager's
 * cached results. Tab changes, filter changes and refreshes all go through StartRefreshFindParty,
 * which clears the buttons and lets StartFindParty choose, from findPartyState, between starting a
 * search coroutine and marking the running request for restart. The coroutine disables submit,
 * refresh and filter, waits until no network action queue is busy, and then sends the search. Its
 * callbacks rebuild the list or show an error, re-enable the buttons, and then either restart or
 * end the cycle. Enabling the menu resets it and starts a fresh search, and Back cancels the
 * search and leaves the multiplayer area.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EventSystems = UnityEngine.EventSystems;

using SolvaVo.Collections;
using SolvaVo.Networking;
using SolvaVo.Networking.Internal;

namespace SolvaVo.FreeBlades
{
	public class FindPartyMenu : StandardMenuView
    {
        public GameObject submitButton;
        /// <summary>
        /// The three availability flags are changed only together with a RefreshButtons call, which
        /// copies them into the active state of the matching button objects.
        /// </summary>
        bool isSubmitAvailable;

        public GameObject refreshButton;
        bool isRefreshAvailable;

        public GameObject changeFilterButton;
        bool isChangeFilterAvailable;

        public ButtonsGroup TopUi;

        /// <summary>
        /// These ids are compared with TopUi.CurrentId and passed to TopUi.SetSelection, so they
        /// must match the tab group's ids. Public is 2 and invite only is 1, which is not their
        /// order here.
        /// </summary>
        const int FRIENDS_ONLY_BUTTON_ID = 0;
        const int PUBLIC_BUTTON_ID = 2;
        const int INVITE_ONLY_BUTTON_ID = 1;

        /// <summary>
        /// Starts as friends only and isn't reset on enable, so reopening the menu selects the tab
        /// used last.
        /// </summary>
        MassPartyManager.PartyType currentPartyType = MassPartyManager.PartyType.FRIENDS_ONLY;

        /// <summary>
        /// Keeps the enum's default value until ChangeFilter sets it.
        /// </summary>
        MassPartyManager.PartyFilter currentPartyFilter;

        [Tooltip("Prefab dla buttona select party")]
        public GameObject selectPartyButtonPrefab;

        [Tooltip("Scroll dla listy party")]
        public ScrollRect partyListScrollRect;

        [Tooltip("grupa buttonów dla wyboru party")]
        public ButtonsGroup selectPartyButtonGroup;

        /// <summary>
        /// Holds the buttons spawned for the current list. ClearPartyButtons returns them all to
        /// the pool and empties this list, and the list's count decides whether submit is offered.
        /// </summary>
        List<SelectPartyButton> selectPartyButtons = new List<SelectPartyButton>();

        [Tooltip("Ten view pokazuje się jak jest loading")]
        public GameObject loadingView;

        [Tooltip("Ten view pokazuje się jak jest error")]
        public GameObject findErrorView;

        [Tooltip("Tekst dla errora")]
        public TextMeshProWithOutline findErrorText;

        [Tooltip("Tekst dla party filter")]
        public TextMeshProWithOutline partyFilterText;

        /// <summary>
        /// Search cycle states: INVALID before the first search, WAIT_FOR_QUEUE_END while the
        /// coroutine waits for idle queues, STARTED_QUEUE while a request is out, ENDED_QUEUE after
        /// a result, and RESTART_QUEUE when a new search was asked for during a request.
        /// </summary>
        const int FIND_PARTY_STATE_INVALID = -1;
        const int FIND_PARTY_STATE_WAIT_FOR_QUEUE_END = 10;
        const int FIND_PARTY_STATE_STARTED_QUEUE = 20;
        const int FIND_PARTY_STATE_ENDED_QUEUE = 30;
        const int FIND_PARTY_STATE_RESTART_QUEUE = 40;

        int findPartyState = FIND_PARTY_STATE_INVALID;

        const int FindPartySizeMax = 10;

	    /// <summary>
	    /// At most one action runs per frame: Cancel, Options (refresh) and Settings (filter) each
	    /// return at once, and the page buttons are checked last.
	    /// </summary>
	    void Update()
	    {
			if (!AllowUpdate())
			    return;

		    if (EventSystems.InputModuleManager.ButtonPressed("Cancel"))
		    {
				Back();
                return;
            }
            if (EventSystems.InputModuleManager.ButtonPressed("Options"))
            {
                Refresh();
                return;
            }
            if (EventSystems.InputModuleManager.ButtonPressed("Settings"))
            {
                ChangeFilter();
                return;
            }

            if (EventSystems.InputModuleManager.ButtonPressed("Next Page"))
            {
                // The list type changes and a search starts only when the tab group reports that
                // it moved.
                if (TopUi.MoveNext())
                {
                    switch (TopUi.CurrentId)
                    {
                        case FRIENDS_ONLY_BUTTON_ID:
                            {
                                SetCurrentPartyListType(MassPartyManager.PartyType.FRIENDS_ONLY);
                                break;
                            }
                        case PUBLIC_BUTTON_ID:
                            {
                                SetCurrentPartyListType(MassPartyManager.PartyType.PUBLIC);
                                break;
                            }
                        case INVITE_ONLY_BUTTON_ID:
                            {
                                SetCurrentPartyListType(MassPartyManager.PartyType.INVITE_ONLY);
                                break;
                            }
                    }

                    // Unlike Refresh, this path doesn't check refresh availability, so changing
                    // tabs during a running request reaches StartFindParty, which then marks a
                    // restart.
                    StartRefreshFindParty();
                }
            }
            else if (EventSystems.InputModuleManager.ButtonPressed("Previous Page"))
            {
                if (TopUi.MovePrevious())
                {
                    switch (TopUi.CurrentId)
                    {
                        case FRIENDS_ONLY_BUTTON_ID:
                            {
                                SetCurrentPartyListType(MassPartyManager.PartyType.FRIENDS_ONLY);
                                break;
                            }
                        case PUBLIC_BUTTON_ID:
                            {
                                SetCurrentPartyListType(MassPartyManager.PartyType.PUBLIC);
                                break;
                            }
                        case INVITE_ONLY_BUTTON_ID:
                            {
                                SetCurrentPartyListType(MassPartyManager.PartyType.INVITE_ONLY);
                                break;
                            }
                    }

                    StartRefreshFindParty();
                }
            }
        }

        void RefreshButtons()
        {
            MassUtils.SetActive(submitButton, IsSubmitAvailable());
            MassUtils.SetActive(refreshButton, IsRefreshAvailable());
            MassUtils.SetActive(changeFilterButton, IsChangeFilterAvailable());
        }

        public bool IsSubmitAvailable()
        {
            return isSubmitAvailable;
        }

        public bool IsRefreshAvailable()
        {
            return isRefreshAvailable;
        }

        public bool IsChangeFilterAvailable()
        {
            return isChangeFilterAvailable;
        }

        /// <summary>
        /// Has no effect while a search is loading, because isRefreshAvailable stays false from the
        /// coroutine's start until one of its callbacks runs.
        /// </summary>
        public void Refresh()
        {
            if (!AllowUpdate() || !IsRefreshAvailable())
                return;

            StartRefreshFindParty();
        }

        /// <summary>
        /// Cycles ALL to LOBBY_ONLY to PLAYING_ONLY and back to ALL. For example, two presses
        /// starting from ALL land on PLAYING_ONLY. A value outside these three cases stays
        /// unchanged, but the label refresh and a new search still run.
        /// </summary>
        public void ChangeFilter()
        {
            if (!AllowUpdate() || !IsChangeFilterAvailable())
                return;

            switch(GetCurrentPartyListFilter())
            {
                case MassPartyManager.PartyFilter.ALL:
                    {
                        SetCurrentPartyListFilter(MassPartyManager.PartyFilter.LOBBY_ONLY);
                        break;
                    }
                case MassPartyManager.PartyFilter.LOBBY_ONLY:
                    {
                        SetCurrentPartyListFilter(MassPartyManager.PartyFilter.PLAYING_ONLY);
                        break;
                    }
                case MassPartyManager.PartyFilter.PLAYING_ONLY:
                    {
                        SetCurrentPartyListFilter(MassPartyManager.PartyFilter.ALL);
                        break;
                    }
            }

            RefreshCurrentPartyFilter();
            StartRefreshFindParty();
        }

        /// <summary>
        /// Only sets the filter label; a value outside the three cases leaves the previous text.
        /// </summary>
        void RefreshCurrentPartyFilter()
        {
            switch (GetCurrentPartyListFilter())
            {
                case MassPartyManager.PartyFilter.ALL:
                    {
                        partyFilterText.SetText(MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_FILTER_ALL));
                        break;
                    }
                case MassPartyManager.PartyFilter.LOBBY_ONLY:
                    {
                        partyFilterText.SetText(MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_FILTER_LOBBY_ONLY));
                        break;
                    }
                case MassPartyManager.PartyFilter.PLAYING_ONLY:
                    {
                        partyFilterText.SetText(MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_FILTER_PLAYING_ONLY));
                        break;
                    }
            }
        }

        /// <summary>
        /// Clearing first removes old results at once, before the search state decides whether the
        /// new request starts now or after the running one.
        /// </summary>
        void StartRefreshFindParty()
        {
            ClearPartyButtons();
            StartFindParty();
        }

	    public void Back()
	    {
			if (!AllowUpdate())
				return;

            // The search is cancelled before the menu hides and the player leaves the multiplayer
            // area.
            MassPartyManager.CancelFindParty();

            MenuSounds.PlaySound("ButtonBack");
            MainMenuCanvas.HideMenu(this);
            OnlineNetworkManager.ExitMultiplayerArea();
        }

        void OnEnable()
        {
            // A disable stops the waiting coroutine, so its wait state cannot finish on its own.
            if (findPartyState == FIND_PARTY_STATE_WAIT_FOR_QUEUE_END)
                StartFindPartyState(FIND_PARTY_STATE_INVALID);

            // Every enable starts from a cleared list and a new search, so results from an earlier
            // opening are never shown.
            RefreshMenuOnStart();
        }

        /// <summary>
        /// The buttons are hidden and loading is stopped first, so nothing can be pressed until a
        /// search callback re-enables them. Then the tab is synced to the stored party type and the
        /// label to the stored filter.
        /// </summary>
        void RefreshMenuOnStart()
        {
            isSubmitAvailable = false;
            isRefreshAvailable = false;
            isChangeFilterAvailable = false;

            RefreshButtons();

            HideLoading();

            switch (GetCurrentPartyListType())
            {
                case MassPartyManager.PartyType.FRIENDS_ONLY:
                    {
                        TopUi.SetSelection(FRIENDS_ONLY_BUTTON_ID);
                        break;
                    }
                case MassPartyManager.PartyType.PUBLIC:
                    {
                        TopUi.SetSelection(PUBLIC_BUTTON_ID);
                        break;
                    }
                case MassPartyManager.PartyType.INVITE_ONLY:
                    {
                        TopUi.SetSelection(INVITE_ONLY_BUTTON_ID);
                        break;
                    }
            }
            
            RefreshCurrentPartyFilter();
            StartRefreshFindParty();
        }

        /// <summary>
        /// Plays the next-page sound when the target id is equal to or higher than the source id,
        /// for example 0 to 2, and the previous-page sound otherwise, for example 2 to 1.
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
        }

        void SetCurrentPartyListType(MassPartyManager.PartyType partyType)
        {
            currentPartyType = partyType;
        }

        /// <summary>
        /// These public setters start a search without the AllowUpdate or availability checks that
        /// Refresh and ChangeFilter apply.
        /// </summary>
        public void SetCurrentPartyListTypePublic()
        {
            SetCurrentPartyListType(MassPartyManager.PartyType.PUBLIC);
            StartRefreshFindParty();
        }

        public void SetCurrentPartyListTypeFriendsOnly()
        {
            SetCurrentPartyListType(MassPartyManager.PartyType.FRIENDS_ONLY);
            StartRefreshFindParty();
        }

        public void SetCurrentPartyListTypeInviteOnly()
        {
            SetCurrentPartyListType(MassPartyManager.PartyType.INVITE_ONLY);
            StartRefreshFindParty();
        }

        MassPartyManager.PartyType GetCurrentPartyListType()
        {
            return currentPartyType;
        }

        void SetCurrentPartyListFilter(MassPartyManager.PartyFilter partyFilter)
        {
            currentPartyFilter = partyFilter;
        }

        MassPartyManager.PartyFilter GetCurrentPartyListFilter()
        {
            return currentPartyFilter;
        }

        /// <summary>
        /// The group gets an empty array before the buttons go back to the pool, so it holds no
        /// references to despawned buttons. Null entries are skipped.
        /// </summary>
        void ClearPartyButtons()
        {
            selectPartyButtonGroup.Buttons = new EnchancedButton[0];
            
            for (int i = selectPartyButtons.Count - 1; i >= 0; i--)
            {
                if (selectPartyButtons[i] != null)
                    PoolManager.DestroyObject(selectPartyButtons[i].gameObject);
            }

            selectPartyButtons.Clear();
        }

        /// <summary>
        /// Reads only the cached list for the selected type. Its length sizes the group's array,
        /// and each spawned button fills slot i and gets entry i of that list.
        /// </summary>
        void RecreatePartyButtons()
        {
            ClearPartyButtons();

            OnlineNetworkManager.FindPartyListCache findPartyListCache = OnlineNetworkManager.GetFindPartyListCache();
            MassPartyManager.PartyType selectedPartyType = GetCurrentPartyListType();

            int length = 0;
            switch(selectedPartyType)
            {
                case MassPartyManager.PartyType.PUBLIC:
                {
                    length = findPartyListCache.publicPartyList.Length;
                    break;
                }
                case MassPartyManager.PartyType.FRIENDS_ONLY:
                {
                    length = findPartyListCache.friendsPartyList.Length;
                    break;
                }
                case MassPartyManager.PartyType.INVITE_ONLY:
                {
                    length = findPartyListCache.invitePartyList.Length;
                    break;
                }
            }
            
            RectTransform content = partyListScrollRect.content;
            selectPartyButtonGroup.Buttons = new EnchancedButton[length];
            for (int i = 0; i < length; i++)
            {
                GameObject gameObjectPartySelect = PoolManager.SpawnObject(selectPartyButtonPrefab);
                // If spawning returns null or the object has no SelectPartyButton, slot i in the
                // group stays null and the button list comes out shorter than length. Submit
                // availability therefore follows the buttons actually built.
                if (gameObjectPartySelect != null)
                {
                    SelectPartyButton selectPartyButton = gameObjectPartySelect.GetComponent<SelectPartyButton>();
                    if (selectPartyButton != null)
                    {
                        selectPartyButtonGroup.Buttons[i] = selectPartyButton.EnchancedButton;

                        selectPartyButton.SetParty(content, selectPartyButtonGroup, this);
                        switch(selectedPartyType)
                        {
                            case MassPartyManager.PartyType.PUBLIC:
                            {
                                selectPartyButton.SetPartyData(findPartyListCache.publicPartyList[i]);
                                break;
                            }
                            case MassPartyManager.PartyType.FRIENDS_ONLY:
                            {
                                selectPartyButton.SetPartyData(findPartyListCache.friendsPartyList[i]);
                                break;
                            }
                            case MassPartyManager.PartyType.INVITE_ONLY:
                            {
                                selectPartyButton.SetPartyData(findPartyListCache.invitePartyList[i]);
                                break;
                            }
                        }

                        selectPartyButtons.Add(selectPartyButton);
                    }
                }
            }

            // With no parties the error view shows the no-party message; otherwise the group is
            // reset through Defaults.
            if(length > 0)
            {
                selectPartyButtonGroup.Defaults();
            }
            else
            {
                ShowFindErrorText(MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_NO_PARTY_FOUND));
            }
        }

        /// <summary>
        /// Hides the error view so earlier error or no-party text doesn't stay visible while
        /// loading.
        /// </summary>
        void ShowLoading()
        {
            ClearPartyButtons();

            MassUtils.SetActive(loadingView, true);
            MassUtils.SetActive(findErrorView, false);

            MainMenuCanvas.StartLoading();
        }

        /// <summary>
        /// Also hides the error view, so error or no-party text has to be shown after this call, as
        /// both search callbacks do.
        /// </summary>
        void HideLoading()
        {
            MassUtils.SetActive(loadingView, false);
            MassUtils.SetActive(findErrorView, false);

            MainMenuCanvas.StopLoading();
        }

        void ShowFindErrorText(string text)
        {
            MassUtils.SetActive(findErrorView, true);
            findErrorText.SetText(text);
        }

        void ShowError(int errorCode)
        {
            // The main canvas turns the code into text using the find-party error type.
            ShowFindErrorText(MainMenuCanvas.GetErrorCodeText(MainMenuCanvas.ErrorPopupType.FindParty, errorCode));
        }

        void StartFindParty()
        {
            // WAIT_FOR_QUEUE_END and RESTART_QUEUE fall through with no action. A waiting
            // coroutine reads the current type and filter only when it sends the request, and a
            // pending restart will already start another search.
            switch(findPartyState)
            {
                case FIND_PARTY_STATE_INVALID:
                {
                    StartCoroutine(StartFindPartyCoroutine());
                    break;
                }
                case FIND_PARTY_STATE_STARTED_QUEUE:
                {
                    // A request is already out, so instead of sending a second one, its callback
                    // is told to start a new search when it finishes.
                    StartFindPartyState(FIND_PARTY_STATE_RESTART_QUEUE);
                    break;
                }
                case FIND_PARTY_STATE_ENDED_QUEUE:
                {
                    StartCoroutine(StartFindPartyCoroutine());
                    break;
                }
            }
        }

        void StartFindPartyState(int _state)
        {
            findPartyState = _state;
        }

        IEnumerator StartFindPartyCoroutine()
        {
            // The wait state is set first, so StartFindParty calls made during the wait are
            // ignored.
            StartFindPartyState(FIND_PARTY_STATE_WAIT_FOR_QUEUE_END);

            isSubmitAvailable = false;
            isRefreshAvailable = false;
            isChangeFilterAvailable = false;

            RefreshButtons();
            ShowLoading();

            // Skips two frames, then yields one frame at a time while any network action queue
            // reports busy.
            yield return null;
            yield return null;

            while (MassNetworkManager.IsAnyActionQueueBusy())
            {
                yield return null;
            }

            // From here on, a new search request only marks a restart.
            StartFindPartyState(FIND_PARTY_STATE_STARTED_QUEUE);
            // Both callbacks end the same way. If a restart was requested during the request they
            // run the coroutine again; otherwise they set ENDED_QUEUE so the next StartFindParty
            // starts a fresh coroutine.
            MassPartyManager.FindParty(10, GetCurrentPartyListType(), GameConfig.GetCrossplay(), GetCurrentPartyListFilter(), () => {  
                HideLoading();

                RecreatePartyButtons();

                // Submit is offered only when at least one button was built. For example, three
                // cached public parties give three buttons and enable submit, while an empty list
                // disables it and shows the no-party text.
                isSubmitAvailable = selectPartyButtons.Count > 0;
                isRefreshAvailable = true;
                isChangeFilterAvailable = true;

                RefreshButtons();

                if (findPartyState == FIND_PARTY_STATE_RESTART_QUEUE)
                {
                    StartCoroutine(StartFindPartyCoroutine());
                }
                else
                {
                    StartFindPartyState(FIND_PARTY_STATE_ENDED_QUEUE);
                }
            }, (int errorCode)=> {
                // On failure, refresh and filter stay usable so the player can retry, but submit
                // stays off.
                isSubmitAvailable = false;
                isRefreshAvailable = true;
                isChangeFilterAvailable = true;

                RefreshButtons();

                HideLoading();

                // Error code -10 shows no error text, so the list area stays empty: it was cleared
                // when loading started, and HideLoading has just hidden the error view.
                if (errorCode != -10)
                {
                    ShowError(errorCode);
                }

                if (findPartyState == FIND_PARTY_STATE_RESTART_QUEUE)
                {
                    StartCoroutine(StartFindPartyCoroutine());
                }
                else
                {
                    StartFindPartyState(FIND_PARTY_STATE_ENDED_QUEUE);
                }
            });
        }

    }
}
