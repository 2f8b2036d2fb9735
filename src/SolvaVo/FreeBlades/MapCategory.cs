/*
 * Drives the level-select map: a row of category tabs in BtnGrp, each paired with a
 * MapCategoryPage whose ButtonsGroup holds MapLevel markers, and keeps the chosen category and
 * level in step with a network session. OnEnable picks the starting tab and level from the last
 * game mode and saved level key, selects them and moves the camera. It then subscribes to the
 * static server-data callback and both publishes and requests the selection through
 * FreeBladesNetworkPlayer. Update polls MassPartyManager every frame to switch between Offline,
 * Server and Client. A client locks every button and re-requests data twice a second, while local
 * moves publish each new selection. The static serverCategory and serverLevelButton keep the last
 * received pair, so an instance enabled later can apply it at once.
 */
using SolvaVo.Networking;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    public class MapCategory : MonoBehaviour
    {
        /// <summary>
        /// Last category received through ActionSetServerData. It is static, so every instance
        /// shares it, and -1 marks "nothing received", which RefreshMapData ignores.
        /// </summary>
        public static int serverCategory = -1;
        public static int serverLevelButton = -1;

        public MapCamera Cam;
        public ButtonsGroup BtnGrp;
        public MapCategoryPage[] Pages;

        /// <summary>
        /// Static multicast delegate fired by ActionSetServerData. Each enabled instance adds
        /// MapActionSetServerData in OnEnable and removes it in OnDisable.
        /// </summary>
        private static System.Action<int, int> actionSetServerData_;

        public enum OnlineState
        {
            Offline,  // jest skonfigurowany jako single player i ustawienia mapy są tylko ustawiane ale nie przekazywane do multiplayera
            Server,   // jest to serwer a ustawienia mapy są przekazywane na clienty, clienty mają gui mapy zablokowane
            Client    // gracz podłączony do serwera i wszystkie ustawienia mapy pochodzą z serwera z którym jest połączony się gracz
        }

        /// <summary>
        /// Starts as Offline, so the StartOnlineState(Offline) call at the end of the first
        /// OnEnable returns early without touching the buttons. Update then moves the state to
        /// Server or Client as needed.
        /// </summary>
        private OnlineState onlineState = OnlineState.Offline;

        /// <summary>
        /// Unscaled seconds since the last client poll. It is reset to zero each time it passes
        /// 0.5.
        /// </summary>
        private float clientRefreshTime;

        /// <summary>
        /// Stores the pair before notifying listeners, so an instance that is disabled now still
        /// applies it from the static fields in its next OnEnable.
        /// </summary>
        public static void ActionSetServerData(int category, int levelButton)
        {
            serverCategory = category;
            serverLevelButton = levelButton;
            actionSetServerData_?.Invoke(category, levelButton);
        }

        private static void RegisterActionSetServerData(System.Action<int, int> _event)
        {
            // Removing first means a handler is never subscribed twice when OnEnable runs again.
            // Removing a handler that is absent does nothing.
            actionSetServerData_ -= _event;
            actionSetServerData_ += _event;
        }

        private static void UnregisterActionSetServerData(System.Action<int, int> _event)
        {
            actionSetServerData_ -= _event;
        }

        private void MapActionSetServerData(int category, int levelButton)
        {
            RefreshMapData(category, levelButton);
        }

        private void RefreshMapData(int category, int levelButton)
        {
            // Server data is applied only when MassPartyManager.IsClientOnly() holds. Otherwise
            // the local selection stays as it is.
            if (!MassPartyManager.IsClientOnly())
            {
                return;
            }

            // Negative values are the unset marker held by the static fields, so nothing changes
            // until real data has arrived.
            if (category < 0 || levelButton < 0)
            {
                return;
            }

            if (category < 0 || category >= Pages.Length)
            {
                category = 0;
            }

            // The tab is switched only when that page is not already active. The level button
            // below is applied in either case, with the same steps OnEnable uses.
            if (!Pages[category].Active)
            {
                Set(category);

                // Zamknij grupy buttonów dla pozostałych kategorii
                for (int a = 0; a < Pages.Length; a++)
                {
                    if (a != category)
                    {
                        Pages[a].Active = false;
                        Pages[a].SetGroupActive(false);
                    }
                }

                Pages[category].Active = true;
                Pages[category].SetGroupActive(true);
                BtnGrp.Buttons[category].animator.SetBool("Selected", Pages[category].Active);
            }

            // levelButton indexes CurrentButtons, which follows BtnGrp.CurrentId as set by Set
            // above, so it must be a valid index on that page.
            SetSelection(levelButton);
        }
        
        private void OnEnable()
        {
            // Game mode chooses the page. Story, Survival and TimeAttack map to 0, Challenge to 1
            // and Lore to 2. Any other mode keeps page 0 with an empty levelKey, which selects
            // button 0.
            int category = 0;
            string levelKey = "";
            GameMode gameMode = GameConfig.GetLastGameMode();
            switch (gameMode)
            {
                case GameMode.Story:
                    category = 0;
                    levelKey = StoryData.GetLastStoryLevel();
                    break;

                case GameMode.Lore:
                    category = 2;
                    levelKey = StoryData.GetLastStoryExtraLevel();
                    break;

                case GameMode.Challenge:
                    category = 1;
                    levelKey = StoryData.GetLastStoryExtraLevel();
                    break;

                case GameMode.Survival:
                    category = 0;
                    levelKey = StoryData.GetLastStoryExtraLevel();
                    break;

                case GameMode.TimeAttack:
                    category = 0;
                    levelKey = StoryData.GetLastStoryExtraLevel();
                    break;
            }

            // Falls back to page 0 if the mode's page does not exist. For example, Lore (2) with
            // only two pages gives 0.
            if (category < 0 || category >= Pages.Length)
            {
                category = 0;
            }

            // Set must run before SetSelection, because CurrentButtons reads BtnGrp.CurrentId.
            Set(category);

            // Zamknij grupy buttonów dla pozostałych kategorii
            for (int a = 0; a < Pages.Length; a++)
            {
                if (a != category)
                {
                    Pages[a].Active = false;
                    Pages[a].SetGroupActive(false);
                }
            }

            Pages[category].Active = true;
            Pages[category].SetGroupActive(true);
            BtnGrp.Buttons[category].animator.SetBool("Selected", Pages[category].Active);

            int levelButton = 0;
            if (!string.IsNullOrEmpty(levelKey))
            {
                // Counts every slot, null ones included, so buttonNumber stays equal to the array
                // index.
                int buttonNumber = 0;
                foreach (EnchancedButton enchancedButton in CurrentButtons.Buttons)
                {
                    if (enchancedButton != null)
                    {
                        MapLevel mapLevel = enchancedButton.GetComponent<MapLevel>();
                        if (mapLevel != null && mapLevel.LevelKey == levelKey)
                        {
                            // If the saved level's marker is hidden, the search stops and
                            // levelButton stays 0.
                            if (!enchancedButton.gameObject.activeSelf)
                            {
                                // Nie zmieniaj aktualnie wybranego buttona
                                break;
                            }
                            levelButton = buttonNumber;
                            break;
                        }
                    }
                    buttonNumber++;
                }
            }

            SetSelection(levelButton);

            // force moves the camera even when the selected marker is hidden.
            SetCameraTarget(true);

            // Mapa może być odpalona w kilku miejsach (nie tylko jako odpalenie menu głównego).

            // MapCategory jeżeli jest serwerem to server daje to wszystkim clientom (safe)
            // Jeżeli MapCategory jest clientem to załatwi sobie dane u serwera z którym jest połączony (unsafe)

            RegisterActionSetServerData(MapActionSetServerData);
            // Applies any pair that arrived before this instance was enabled. For non-clients, or
            // while the pair is still unset, it returns early.
            RefreshMapData(serverCategory, serverLevelButton);

            // Publishes the local choice with FromServerOnly and asks for the server's choice with
            // FromLocalPlayer. Local moves later publish again through the same method.
            RefreshServerMapData(category, levelButton);
            GetMapDataFromServer();
            StartOnlineState(OnlineState.Offline);
        }

        /// <summary>
        /// Returns the index of the first page whose Active flag is set, or -1 when none is set.
        /// </summary>
        private int GetActiveCategory()
        {
            // Znajdujemy aktualną kategorię z aktywizowanym categoriami 
            for (int a = 0; a < Pages.Length; a++)
            {
                if (Pages[a].Active)
                {
                    return a;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns -1 for an out-of-range category, so a -1 from GetActiveCategory passes straight
        /// through.
        /// </summary>
        private int GetActiveCategoryButton(int activeCategory)
        {
            if (activeCategory < 0 || activeCategory >= Pages.Length)
            {
                return -1;
            }

            return Pages[activeCategory].Buttons.CurrentId;
        }

        private void RefreshServerMapData(int category, int levelButton)
        {
            FreeBladesNetworkPlayer.MapCategorySetServerData(SynchronizationType.FromServerOnly, category, levelButton);
        }

        private void GetMapDataFromServer()
        {
            FreeBladesNetworkPlayer.MapCategoryGetServerData(SynchronizationType.FromLocalPlayer);
        }

        private void OnDisable()
        {
            // Unsubscribes so a disabled map is no longer refreshed by the static callback.
            UnregisterActionSetServerData(MapActionSetServerData);
        }

        private void StartOnlineState(OnlineState onlineState)
        {
            // Returning on an unchanged state keeps Update from resetting the buttons every frame.
            if (this.onlineState == onlineState)
            {
                return;
            }

            this.onlineState = onlineState;
            switch (onlineState)
            {
                case OnlineState.Offline:
                    {
                        SetAllMapButtonsInteractable(true);
                        break;
                    }

                case OnlineState.Server:
                    {
                        // On becoming server, the buttons are unlocked and the current selection
                        // is published at once so clients can match it.
                        SetAllMapButtonsInteractable(true);
                        int activeCategory = GetActiveCategory();
                        RefreshServerMapData(activeCategory, GetActiveCategoryButton(activeCategory));
                        break;
                    }

                case OnlineState.Client:
                    {
                        // A client locks every tab and level button, then requests the server's
                        // selection.
                        SetAllMapButtonsInteractable(false);
                        GetMapDataFromServer();
                        break;
                    }
            }
        }

        private void SetAllMapButtonsInteractable(bool interactable)
        {
            for (int a = 0; a < Pages.Length; a++)
            {
                foreach (EnchancedButton enchancedButton in Pages[a].Buttons.Buttons)
                {
                    enchancedButton.interactable = interactable;
                }
            }

            foreach (EnchancedButton enchancedButton in BtnGrp.Buttons)
            {
                enchancedButton.interactable = interactable;
            }
        }

        /// <summary>
        /// Serializable, so each page's group and buttons are set in the inspector.
        /// </summary>
        [System.Serializable]
        public class MapCategoryPage
        {
            public bool Active;
            public CanvasGroup Grp;
            public ButtonsGroup Buttons;

            private float lerp;

            /// <summary>
            /// Fades at 6 alpha per second. At 60 fps (deltaTime about 0.0167) alpha moves about
            /// 0.1 per frame, so a full fade takes about 10 frames. Clicks are enabled only once
            /// alpha reaches 1; fading out turns them off at once and deactivates the object at 0.
            /// </summary>
            public void Update(float deltaTime)
            {
                if (Active)
                {
                    if (Grp.alpha < 1f)
                    {
                        // Reactivates a hidden group before fading in. SetGroupActive(true) also
                        // re-runs Init on every marker.
                        if (!Grp.gameObject.activeSelf)
                        {
                            SetGroupActive(true);
                        }
                        Grp.alpha = Mathf.Clamp01(Grp.alpha + deltaTime * 6f);
                        Grp.interactable = Grp.alpha >= 1f;
                    }
                }
                else
                {
                    if (Grp.alpha > 0f)
                    {
                        Grp.alpha = Mathf.Clamp01(Grp.alpha - deltaTime * 6f);
                        Grp.interactable = false;
                        if (Grp.alpha <= 0f)
                            SetGroupActive(false);
                    }
                }
            }

            /// <summary>
            /// Turning the group on calls Init on every button's MapLevel, so each button in the
            /// group needs that component.
            /// </summary>
            public void SetGroupActive(bool on)
            {
                Grp.gameObject.SetActive(on);
                if (on)
                {
                    for (int a = 0; a < Buttons.Buttons.Length; a++)
                    {
                        Buttons.Buttons[a].GetComponent<MapLevel>().Init();
                    }
                }
            }
        }

        private void Update()
        {
            // The server check comes first, so it takes precedence over the client check.
            if (MassPartyManager.IsServer())
            {
                if (onlineState != OnlineState.Server)
                {
                    StartOnlineState(OnlineState.Server);
                }
            }
            else if (MassPartyManager.IsClient())
            {
                if (onlineState != OnlineState.Client)
                {
                    StartOnlineState(OnlineState.Client);
                }
                else
                {
                    // Unscaled time keeps client polling going while Time.timeScale is 0.
                    clientRefreshTime += Time.unscaledDeltaTime;
                    if (clientRefreshTime > 0.5f)
                    {
                        clientRefreshTime = 0.0f;
                        GetMapDataFromServer();
                    }
                }
            }
            else
            if (onlineState != OnlineState.Offline)
            {
                StartOnlineState(OnlineState.Offline);
            }

            for (int a = 0; a < Pages.Length; a++)
            {
                // Every page is faded each frame using unscaled time, whichever online state is
                // active.
                Pages[a].Update(Time.unscaledDeltaTime);
            }
        }

        public void MoveNext()
        {
            // Clients cannot navigate; their selection comes only from server data.
            if (onlineState == OnlineState.Client)
            {
                return;
            }

            BtnGrp.MoveNext();
        }

        public void MovePrevious()
        {
            if (onlineState == OnlineState.Client)
            {
                return;
            }

            BtnGrp.MovePrevious();
        }

        public void MoveLeft()
        {
            if (onlineState == OnlineState.Client)
            {
                return;
            }

            // Walks left from the current marker to the nearest visible one and publishes it. For
            // example, with CurrentId 3, button 2 hidden and button 1 visible, it selects 1. At
            // the left end nothing changes.
            for (int a = CurrentButtons.CurrentId - 1; a >= 0; a--)
            {
                if (CurrentButtons.Buttons[a].gameObject.activeSelf)
                {
                    SetSelection(a);
                    RefreshServerMapData(GetActiveCategory(), a);
                    break;
                }
            }
        }

        public void MoveRight()
        {
            if (onlineState == OnlineState.Client)
            {
                return;
            }

            // Mirror of MoveLeft: walks right to the next visible marker, or does nothing at the
            // end of the page.
            for (int a = CurrentButtons.CurrentId + 1; a < CurrentButtons.Buttons.Length; a++)
            {
                if (CurrentButtons.Buttons[a].gameObject.activeSelf)
                {
                    SetSelection(a);
                    RefreshServerMapData(GetActiveCategory(), a);
                    break;
                }
            }
        }

        /// <summary>
        /// Clears the old marker's highlight before selecting the new one. i must be a valid index
        /// into CurrentButtons.Buttons.
        /// </summary>
        public void SetSelection(int i)
        {
            if (i != CurrentButtons.CurrentId)
            {
                MapLevel mapLevel = CurrentButtons.Buttons[CurrentButtons.CurrentId].GetComponent<MapLevel>();
                mapLevel.SetSelected(false);
            }

            CurrentButtons.SetSelection(i);
            SetCameraTarget();
            MapLevel newMapLevel = CurrentButtons.Buttons[i].GetComponent<MapLevel>();
            newMapLevel.SetSelected(true);
        }

        /// <summary>
        /// Re-applies the highlight to every visible marker without changing CurrentId, then
        /// re-aims the camera.
        /// </summary>
        public void RefreshSelection()
        {
            for (int a = 0; a < CurrentButtons.Buttons.Length; a++)
            {
                if (CurrentButtons.Buttons[a].gameObject.activeSelf)
                    CurrentButtons.Buttons[a].GetComponent<MapLevel>().SetSelected(a == CurrentButtons.CurrentId);
            }
            SetCameraTarget();
        }

        /// <summary>
        /// Without force, the camera stays put when the selected marker is hidden. Its target is
        /// the local position of the marker Pivot's parent.
        /// </summary>
        private void SetCameraTarget(bool force = false)
        {
            // Aby w niektórych sytuacjach nie zmieniał pozycji kamery
            if (!force && !CurrentButtons.Buttons[CurrentButtons.CurrentId].gameObject.activeSelf)
            {
                return;
            }
            Cam.SetTarget(CurrentButtons.Buttons[CurrentButtons.CurrentId].GetComponent<MapLevel>().Pivot.parent.localPosition, force);
        }

        /// <summary>
        /// Buttons of the page matching the selected tab, so BtnGrp.CurrentId must be a valid index
        /// into Pages.
        /// </summary>
        public ButtonsGroup CurrentButtons
        {
            get { return Pages[BtnGrp.CurrentId].Buttons; }
        }

        public ButtonsGroup StoryButtons
        {
            get { return Pages[0].Buttons; }
        }

        public void Set(int id)
        {
            BtnGrp.SetSelection(id);
        }

        public void OnClick(int id)
        {

        }

        /// <summary>
        /// Moves from tab id to tab id2. The old page's selected marker is cleared, Active is
        /// dropped so Update fades it out, and OnExit runs on each of its markers.
        /// </summary>
        public void OnButtonSwitch(int id, int id2)
        {
            if (onlineState == OnlineState.Client)
            {
                return;
            }

            if (id >= id2)
            {
                MenuSounds.PlaySound("CharacterHighlight");
            }
            else
            {
                MenuSounds.PlaySound("CharacterHighlight");
            }

            MapLevel mapLevel = null;
            if (id >= 0 && id < Pages.Length)
            {
                if (Pages[id].Buttons.CurrentId >= 0 && Pages[id].Buttons.CurrentId < Pages[id].Buttons.Buttons.Length)
                {
                    mapLevel = Pages[id].Buttons.Buttons[Pages[id].Buttons.CurrentId].GetComponent<MapLevel>();
                    mapLevel.SetSelected(false);
                }
                Pages[id].Active = false;
                for (int i = 0; i < Pages[id].Buttons.Buttons.Length; i++)
                    Pages[id].Buttons.Buttons[i].GetComponent<MapLevel>().OnExit();
            }

            if (id2 >= 0 && id2 < Pages.Length)
            {
                Pages[id2].Active = true;
                int index = -1;
                // If the old page had a selected marker, a marker with the same Pivot parent keeps
                // the new page's current selection. Otherwise the nearest visible marker is chosen
                // by squared pivot distance: from (0,0,0), a candidate at (1,1,0) (2) beats one at
                // (3,4,0) (25).
                if (mapLevel != null)
                {
                    MapLevel buttonMapLevel = Pages[id2].Buttons.Buttons[Pages[id2].Buttons.CurrentId].GetComponent<MapLevel>();
                    if (mapLevel.Pivot.parent != buttonMapLevel.Pivot.parent)
                    {
                        Vector3 pivotPosition = mapLevel.Pivot.position;
                        float shortestDistance = 10000000f;
                        for (int i = 0; i < Pages[id2].Buttons.Buttons.Length; i++)
                        {
                            if (Pages[id2].Buttons.Buttons[i].gameObject.activeSelf)
                            {
                                MapLevel mapLevel3 = Pages[id2].Buttons.Buttons[i].GetComponent<MapLevel>();
                                float distance = (mapLevel3.Pivot.position - pivotPosition).sqrMagnitude;
                                // index < 0 lets the first visible marker win regardless of the
                                // large starting distance.
                                if (distance < shortestDistance || index < 0)
                                {
                                    index = i;
                                    shortestDistance = distance;
                                }
                            }
                        }
                    }
                    else
                    {
                        index = Pages[id2].Buttons.CurrentId;
                    }
                }
                // Falls back to 0 when the old page had no selected marker or the new page has no
                // visible one.
                if (index < 0)
                {
                    index = 0;
                }
                Pages[id2].SetGroupActive(true);
                // SetSelection indexes CurrentButtons, which reads BtnGrp.CurrentId, so index
                // lands on page id2 only when BtnGrp already points there.
                SetSelection(index);
                SetCameraTarget();
                RefreshServerMapData(GetActiveCategory(), index);
            }
        }

        private void ActivateGroup()
        {

        }
    }
}
