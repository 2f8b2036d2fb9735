/*
 * Fills one entry of a party list with a party's name, status, player count, ping and platform
 * icons, and joins that party when pressed. SetParty places the entry under a parent and links it
 * to a button group and to the menu that owns it. One of the SetPartyData overloads then stores
 * the party's key_id, which JoinParty later sends. Joining opens a cancellable loading popup and
 * issues the request through MassPartyManager. On success it hides the owning menu and enters the
 * multiplayer area.
 */
using SolvaVo.Networking;
using SolvaVo.Networking.Internal;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SolvaVo.FreeBlades.ShowPartyMenu;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// RequireComponent makes Unity add an EnchancedButton when this component is added, so the
    /// lazy lookup in the EnchancedButton property has a component to find.
    /// </summary>
    [RequireComponent(typeof(EnchancedButton))]
    public class SelectPartyButton : MonoBehaviour
    {
        private EnchancedButton enchancedButton_;
        private RectTransform rectTransform_;
        /// <summary>
        /// Menu hidden after a successful join. SetParty sets it and OnDisable clears it, so a
        /// disabled entry holds no reference to the menu.
        /// </summary>
        private CustomMenu customMenu;

        public CrossplayIcon partyCrossplayIcon;
        public PlatformNameIcon partyPlatformNameIcon;
        /// <summary>
        /// Ping indicator objects, indexed by the int value of the ping connection type; see
        /// SetPartyPing.
        /// </summary>
        public GameObject[] partyPingConnection = new GameObject[] { };
        public TextMeshProWithOutline partyName;
        public TextMeshProWithOutline partyStatus;
        public TextMeshProWithOutline partyCounter;
        public TextMeshProWithOutline partyPing;

        /// <summary>
        /// Key of the shown party, written by SetPartyData and sent by JoinParty or
        /// InviteJoinParty; it stays null until SetPartyData runs.
        /// </summary>
        private string key_id;

        /// <summary>
        /// Looks the button up on first access and caches it in enchancedButton_; RectTransform
        /// below works the same way.
        /// </summary>
        public EnchancedButton EnchancedButton
        {
            get
            {
                if (enchancedButton_ == null)
                {
                    enchancedButton_ = GetComponent<EnchancedButton>();
                }
                return enchancedButton_;
            }
        }

        public RectTransform RectTransform
        {
            get
            {
                if (rectTransform_ == null)
                {
                    rectTransform_ = GetComponent<RectTransform>();
                }
                return rectTransform_;
            }
        }

        private void OnDisable()
        {
            customMenu = null;
        }

        /// <summary>
        /// Call this before the entry is used. worldPositionStays false keeps the entry's local
        /// layout values under the new parent instead of its world position, and the stored menu is
        /// the one StartJoinParty hides.
        /// </summary>
        public void SetParty(RectTransform parentRectTransform, ButtonsGroup buttonGroup, CustomMenu customMenu)
        {
            transform.SetParent(parentRectTransform, false);
            EnchancedButton.ButtonsGrp = buttonGroup;
            this.customMenu = customMenu;
        }

        /// <summary>
        /// The public, friends and invite overloads run the same steps, each on its own list
        /// element type.
        /// </summary>
        public void SetPartyData(OnlineNetworkManager.PublicPartyListElement element)
        {
            key_id = element.key_id;

            partyCrossplayIcon.SetCrossplay(element.crossplay);
            partyPlatformNameIcon.SetPlatformType(element.platform_type);

            partyStatus.SetText(GetPartyStatusText(element.status, element.level_id));
            partyCounter.SetText($"{element.size}/{element.size_max}");
            SetPartyPing(element.ping);

            // A version that differs from the local one shows the name in red with the version
            // appended, e.g. name Alpha at version 2 becomes "Alpha [2]".
            if (element.version == OnlineNetworkManager.Version())
            {
                partyName.SetColor(Color.white);
                partyName.SetText(element.name);
            }
            else
            {
                partyName.SetColor(Color.red);
                partyName.SetText($"{element.name} [{element.version}]");
            }
        }

        public void SetPartyData(OnlineNetworkManager.FriendsPartyListElement element)
        {
            key_id = element.key_id;

            partyCrossplayIcon.SetCrossplay(element.crossplay);
            partyPlatformNameIcon.SetPlatformType(element.platform_type);

            partyStatus.SetText(GetPartyStatusText(element.status, element.level_id));
            partyCounter.SetText($"{element.size}/{element.size_max}");
            SetPartyPing(element.ping);

            if (element.version == OnlineNetworkManager.Version())
            {
                partyName.SetColor(Color.white);
                partyName.SetText(element.name);
            }
            else
            {
                partyName.SetColor(Color.red);
                partyName.SetText($"{element.name} [{element.version}]");
            }
        }

        public void SetPartyData(OnlineNetworkManager.InvitePartyListElement element)
        {
            key_id = element.key_id;

            partyCrossplayIcon.SetCrossplay(element.crossplay);
            partyPlatformNameIcon.SetPlatformType(element.platform_type);

            partyStatus.SetText(GetPartyStatusText(element.status, element.level_id));
            partyCounter.SetText($"{element.size}/{element.size_max}");
            SetPartyPing(element.ping);

            if (element.version == OnlineNetworkManager.Version())
            {
                partyName.SetColor(Color.white);
                partyName.SetText(element.name);
            }
            else
            {
                partyName.SetColor(Color.red);
                partyName.SetText($"{element.name} [{element.version}]");
            }
        }

        /// <summary>
        /// Enables only the indicator whose index equals the int value of the connection type, e.g.
        /// a type that casts to 1 turns on element 1 and turns the rest off; a value outside the
        /// array leaves all of them off. A negative ping clears the text, while 45 prints as
        /// "45ms".
        /// </summary>
        private void SetPartyPing(int ping)
        {
            int partyPingConnectionType = (int)OnlineNetworkManager.GetPingConnectionType(ping);
            for (int i = 0, iMax = partyPingConnection.Length; i < iMax; ++i)
            {
                MassUtils.SetActive(partyPingConnection[i], i == partyPingConnectionType);
            }

            if (ping < 0)
            {
                partyPing.SetText("");
            }
            else
            {
                partyPing.SetText($"{ping}ms");
            }
        }

        /// <summary>
        /// Created, Finished and any other status give empty text. Only a lobby shows the localized
        /// in-lobby text, and only a started level shows its map name.
        /// </summary>
        private string GetPartyStatusText(OnlineNetworkManager.PartyStatus status, string level_id)
        {
            switch (status)
            {
                case OnlineNetworkManager.PartyStatus.Created:
                    return "";
                case OnlineNetworkManager.PartyStatus.LobbyStarted:
                    return MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_STATUS_IN_LOBBY);
                case OnlineNetworkManager.PartyStatus.LevelStarted:
                    return GetLevelNameFromId(level_id);
                case OnlineNetworkManager.PartyStatus.Finished:
                default:
                    return "";
            }
        }

        /// <summary>
        /// Resolves a level key through GameConfigManager to its map name. A null or empty key,
        /// missing config data or a missing level config each give an empty string instead of
        /// failing.
        /// </summary>
        public static string GetLevelNameFromId(string LevelKey)
        {
            if (string.IsNullOrEmpty(LevelKey))
            {
                return "";
            }

            var configData = GameConfigManager.GetConfigData(LevelKey);
            if (configData == null)
            {
                return "";
            }
            var config = GameConfigManager.GetLevelConfig(configData);
            if (config == null)
            {
                return "";
            }
            return config.mapName;
        }

        /// <summary>
        /// Inside the match menu or the match lobby menu the join runs here with a popup; elsewhere
        /// key_id goes to MainMenuCanvas.InviteJoinParty instead.
        /// </summary>
        public void JoinParty()
        {
            if (FreeBladesSynchronization.IsMatchMenuActive() ||
                FreeBladesSynchronization.IsMatchLobbyMenuActive())
            {
                _JoinParty();
            }
            else
            {
                MainMenuCanvas.InviteJoinParty(key_id);
            }
        }

        /// <summary>
        /// The first callback starts loading and sends the request, and the cancel callback plays
        /// the back sound and cancels the pending join.
        /// </summary>
        private void _JoinParty()
        {
            MainMenuCanvas.StartLoadingPopupMenuCancel(
                _popupMenu =>
                {
                    MainMenuCanvas.StartLoading();
                    StartJoinParty(_popupMenu);
                },
                MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_JOIN_PARTY),
                MassText.Text(MassTextCache.SYSTEM_PACK_ID, MassTextCache.SYSTEM_CONNECTING_PROGRESS),
                popupMenu =>
                {
                    MenuSounds.PlaySound("ButtonBack");
                    MassPartyManager.CancelJoinParty();
                });
        }

        /// <summary>
        /// A false return from JoinParty means the request did not start and no callback will come,
        /// so loading and the popup end right away. Success hides customMenu and enters the
        /// multiplayer area. Failure shows a join error popup that carries errorCode and is closed
        /// by its back button.
        /// </summary>
        private void StartJoinParty(PopupMenu popupMenu)
        {
            if (!MassPartyManager.JoinParty(
                key_id,
                () =>
                {
                    MainMenuCanvas.StopLoading();
                    popupMenu.CloseMenu();

                    MainMenuCanvas.HideMenu(customMenu);

                    OnlineNetworkManager.EnterMultiplayerArea();
                },
                errorCode =>
                {
                    MainMenuCanvas.StopLoading();
                    popupMenu.CloseMenu();

                    MainMenuCanvas.ShowErrorPopup(
                        MainMenuCanvas.ErrorPopupType.JoinParty,
                        errorCode,
                        MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_JOIN_PARTY),
                        _errorPopupMenu =>
                        {
                            MenuSounds.PlaySound("ButtonBack");
                            _errorPopupMenu.CloseMenu();
                        });
                }))
            {
                MainMenuCanvas.StopLoading();
                popupMenu.CloseMenu();
            }
        }
    }
}
