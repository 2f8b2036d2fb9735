/*
 * Runs party matchmaking on Steam lobbies for the online layer. Each request either calls Steam
 * and answers at once with a success or error message, or passes a Steam call handle to a
 * CallResult whose handler answers later. The lobby field holds the one lobby this machine is in:
 * create and join leave it first, and only OnLobbyCreated and OnLobbyEntered set it to a lobby.
 * Party fields travel as lobby data strings, written by the host through SetLobbyData and read
 * back by ReadLobby. Initialize must run before any create, find or join request, since it creates
 * the CallResults those requests use.
 */
using System.Collections.Generic;
using SolvaVo.FreeBlades;
using Steamworks;

namespace SolvaVo.Networking.Internal
{
    /// <summary>
    /// Online backend on Steam lobbies. A party is a lobby whose data publishes the host's name,
    /// version, type, status, level and its Telepathy address; clients join the lobby and connect
    /// to that address. Requests answer on the same message types as NoOnlineNetworkManager's.
    /// </summary>
    public class SteamOnlineNetworkManager : OnlineNetworkManager
    {
        /// <summary>
        /// Lobby data keys. The host writes these strings and ReadLobby reads the same ones, so
        /// changing one side alone leaves that field empty for peers.
        /// </summary>
        private const string NameKey = "name";
        private const string VersionKey = "version";
        private const string PartyTypeKey = "party_type";
        private const string CrossplayKey = "crossplay";
        private const string StatusKey = "status";
        private const string LevelKey = "level_id";
        private const string IpKey = "ip";
        private const string PortKey = "port";

        /// <summary>
        /// CSteamID.Nil has id 0, which InLobby and _IsJoinPartyInviteNotification read as "none".
        /// </summary>
        private CSteamID lobby = CSteamID.Nil;
        private CSteamID invitedLobby = CSteamID.Nil;
        /// <summary>
        /// Shared by create and join. A cancel sets it, and the handler then leaves the lobby Steam
        /// made or entered instead of keeping it. Each new create or join clears it.
        /// </summary>
        private bool requestCanceled;
        /// <summary>
        /// Kept from the request because OnLobbyCreated, which publishes these values, runs later
        /// and gets only Steam's result.
        /// </summary>
        private MassPartyManager.PartyType createPartyType;
        private int createCrossplay;
        /// <summary>
        /// Each is created once in Initialize and reused for every request of its kind.
        /// </summary>
        private CallResult<LobbyCreated_t> lobbyCreated;
        private CallResult<LobbyEnter_t> lobbyEntered;
        private CallResult<LobbyMatchList_t> lobbyMatchList;
        private Callback<GameLobbyJoinRequested_t> lobbyJoinRequested;

        public override void Initialize()
        {
            SetInstance(this);
            // The ?? keeps a second Initialize from creating another handler for the same result.
            lobbyCreated = lobbyCreated ?? CallResult<LobbyCreated_t>.Create(OnLobbyCreated);
            lobbyEntered = lobbyEntered ?? CallResult<LobbyEnter_t>.Create(OnLobbyEntered);
            lobbyMatchList = lobbyMatchList ?? CallResult<LobbyMatchList_t>.Create(OnLobbyMatchList);
            lobbyJoinRequested = lobbyJoinRequested ?? Callback<GameLobbyJoinRequested_t>.Create(OnLobbyJoinRequested);
            // peers reach the host at the address its lobby publishes
            MirrorNetworkManager.SetTransportType(MirrorNetworkManager.TransportType.TelepathyTransport);
        }

        public override void Shutdown()
        {
            LeaveLobby();
            RemoveInstance(this);
        }

        private bool InLobby()
        {
            // A held lobby is any nonzero id.
            return lobby.m_SteamID != 0;
        }

        private void LeaveLobby()
        {
            if (InLobby())
            {
                SteamMatchmaking.LeaveLobby(lobby);
                // Cleared at once, so later requests see no lobby without waiting for Steam.
                lobby = CSteamID.Nil;
            }
        }

        /// <summary>
        /// Maps party type to Steam visibility; any type other than PUBLIC and FRIENDS_ONLY becomes
        /// a private lobby.
        /// </summary>
        private static ELobbyType LobbyType(MassPartyManager.PartyType partyType)
        {
            switch (partyType)
            {
                case MassPartyManager.PartyType.PUBLIC:
                    return ELobbyType.k_ELobbyTypePublic;
                case MassPartyManager.PartyType.FRIENDS_ONLY:
                    return ELobbyType.k_ELobbyTypeFriendsOnly;
                default:
                    return ELobbyType.k_ELobbyTypePrivate;
            }
        }

        /// <summary>
        /// Writes keysAndValues as pairs, with the key at an even index and its value next, and
        /// sends exactly one reply. The loop stops at the first pair Steam refuses, and it fails at
        /// once when no lobby is held. With five strings it runs for i = 0 and 2, then stops at 4
        /// because 4 + 1 is not below 5, so an odd trailing key is ignored. Pairs set before a
        /// refusal stay set.
        /// </summary>
        private void SetLobbyData(short successMsgType, short errorMsgType, params string[] keysAndValues)
        {
            bool set = InLobby();
            for (int i = 0; set && i + 1 < keysAndValues.Length; i += 2)
            {
                set = SteamMatchmaking.SetLobbyData(lobby, keysAndValues[i], keysAndValues[i + 1]);
            }
            if (set)
            {
                SendMessage(successMsgType, new EmptyEngineMessage());
            }
            else
            {
                SendMessage(errorMsgType, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_CONNECTION_FAILURE));
            }
        }

        /// <summary>
        /// Steam asks to join a lobby when an invite is accepted; the menu joins it from the
        /// notification.
        /// </summary>
        private void OnLobbyJoinRequested(GameLobbyJoinRequested_t request)
        {
            // Only one invite is kept; a later request replaces an unconsumed one.
            invitedLobby = request.m_steamIDLobby;
            SendMessage(15, new InviteReceivedEngineMessage());
            JoinPartyNotificationAction();
        }

        public override bool _IsJoinPartyInviteNotification()
        {
            // True while an invite is stored and not yet taken by _JoinPartyFromNotification.
            return invitedLobby.m_SteamID != 0;
        }

        public override void _JoinPartyFromNotification()
        {
            // The id is read as a decimal string before the field is cleared, so each invite is
            // taken once. That is the same form _MatchmakerJoinParty parses with ulong.TryParse.
            string key_id = invitedLobby.ToString();
            invitedLobby = CSteamID.Nil;
            MainMenuCanvas.InviteJoinParty(key_id);
        }

        protected override void _MatchmakerCreateParty(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            // Leaving first keeps at most one lobby held, and any cancel flag from an earlier
            // request is reset.
            LeaveLobby();
            requestCanceled = false;
            createPartyType = partyType;
            createCrossplay = crossplay;
            // Steam returns a call handle; the new lobby's id arrives later in OnLobbyCreated.
            lobbyCreated.Set(SteamMatchmaking.CreateLobby(LobbyType(partyType), Party.PARTY_MEMBER_NUMBER_MAX));
        }

        private void OnLobbyCreated(LobbyCreated_t result, bool ioFailure)
        {
            // Set before the cancel check, so LeaveLobby can leave the lobby Steam just made. A
            // cancelled create sends no reply.
            lobby = new CSteamID(result.m_ulSteamIDLobby);
            if (requestCanceled)
            {
                LeaveLobby();
                return;
            }
            // On failure the id is dropped and error 20 is sent; 20 is also the error id
            // SetLobbyData uses below, with 21 for success.
            if (ioFailure || result.m_eResult != EResult.k_EResultOK)
            {
                lobby = CSteamID.Nil;
                SendMessage(20, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_CONNECTION_FAILURE));
                return;
            }
            // Publishes the creator's persona name, the build version, the party type and
            // crossplay as decimal ints, and status Created. The ip, port and level are published
            // later by _MatchmakerRefreshServerConnection and _MatchmakerStartPartyLevel.
            SetLobbyData(21, 20,
                NameKey, SteamFriends.GetFriendPersonaName(SteamUser.GetSteamID()),
                VersionKey, Version(),
                PartyTypeKey, ((int)createPartyType).ToString(),
                CrossplayKey, createCrossplay.ToString(),
                StatusKey, ((int)PartyStatus.Created).ToString());
        }

        protected override void _CancelMatchmakerCreateParty(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            // Only marks the request; Steam still creates the lobby, and OnLobbyCreated then
            // leaves it.
            requestCanceled = true;
        }

        protected override void _MatchmakerFindParty(int countMax, int controllerId, MassPartyManager.PartyType partyType, int crossplay, MassPartyManager.PartyFilter partyFilter)
        {
            // A Steam list filter applies to the next RequestLobbyList call, so it is added just
            // before that call.
            SteamMatchmaking.AddRequestLobbyListResultCountFilter(countMax);
            lobbyMatchList.Set(SteamMatchmaking.RequestLobbyList());
        }

        /// <summary>
        /// Sorts the lobbies into the public and friends lists by their party type.
        /// </summary>
        private void OnLobbyMatchList(LobbyMatchList_t result, bool ioFailure)
        {
            // Only an I/O failure counts as an error; zero matches still send success with two
            // empty lists.
            if (ioFailure)
            {
                SendMessage(22, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_CONNECTION_FAILURE));
                return;
            }
            List<PublicPartyListElement> publicParties = new List<PublicPartyListElement>();
            List<FriendsPartyListElement> friendsParties = new List<FriendsPartyListElement>();
            for (int i = 0; i < result.m_nLobbiesMatching; i++)
            {
                // Lobby ids by index are read inside this handler, from the list Steam has just
                // returned.
                CSteamID found = SteamMatchmaking.GetLobbyByIndex(i);
                // A missing or non-numeric type goes to the public list; only FRIENDS_ONLY goes to
                // the friends list.
                if (int.TryParse(SteamMatchmaking.GetLobbyData(found, PartyTypeKey), out int partyType) && partyType == (int)MassPartyManager.PartyType.FRIENDS_ONLY)
                {
                    friendsParties.Add(ReadLobby(new FriendsPartyListElement(), found));
                }
                else
                {
                    publicParties.Add(ReadLobby(new PublicPartyListElement(), found));
                }
            }
            // Both cached arrays are replaced, not merged, before message 23 is sent.
            findPartyListCache.publicPartyList = publicParties.ToArray();
            findPartyListCache.friendsPartyList = friendsParties.ToArray();
            SendMessage(23, new EmptyEngineMessage());
        }

        /// <summary>
        /// Fills a list element from the lobby's data strings. Steam returns an empty string for a
        /// missing key, and TryParse then leaves the number at 0, so a lobby with no port reads
        /// port 0 and its type casts from 0. Size and size_max come from Steam's member count and
        /// limit, not from lobby data, and ping is set to 0.
        /// </summary>
        private static T ReadLobby<T>(T element, CSteamID found) where T : PartyListElement
        {
            element.key_id = found.m_SteamID.ToString();
            element.name = SteamMatchmaking.GetLobbyData(found, NameKey);
            element.version = SteamMatchmaking.GetLobbyData(found, VersionKey);
            int.TryParse(SteamMatchmaking.GetLobbyData(found, PartyTypeKey), out int partyType);
            element.party_type = (MassPartyManager.PartyType)partyType;
            int.TryParse(SteamMatchmaking.GetLobbyData(found, CrossplayKey), out element.crossplay);
            int.TryParse(SteamMatchmaking.GetLobbyData(found, StatusKey), out int status);
            element.status = (PartyStatus)status;
            element.level_id = SteamMatchmaking.GetLobbyData(found, LevelKey);
            element.ip = SteamMatchmaking.GetLobbyData(found, IpKey);
            int.TryParse(SteamMatchmaking.GetLobbyData(found, PortKey), out element.port);
            element.size = SteamMatchmaking.GetNumLobbyMembers(found);
            element.size_max = SteamMatchmaking.GetLobbyMemberLimit(found);
            element.ping = 0;
            return element;
        }

        protected override void _CancelMatchmakerFindParty(int controllerId, MassPartyManager.PartyType partyType, int crossplay, MassPartyManager.PartyFilter partyFilter)
        {
        }

        protected override void _MatchmakerStartPartyLobby(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            // Only the status key is rewritten; the other published fields stay as they are.
            SetLobbyData(25, 24, StatusKey, ((int)PartyStatus.LobbyStarted).ToString());
        }

        protected override void _CancelMatchmakerStartPartyLobby(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
        }

        protected override void _MatchmakerStartPartyLevel(int controllerId, MassPartyManager.PartyType partyType, int crossplay, string levelID)
        {
            // A null level id is written as an empty string. Status is written before level, so if
            // Steam refuses the status, the level is not written.
            SetLobbyData(47, 46, StatusKey, ((int)PartyStatus.LevelStarted).ToString(), LevelKey, levelID ?? "");
        }

        protected override void _CancelMatchmakerStartPartyLevel(int controllerId, MassPartyManager.PartyType partyType, int crossplay, string levelID)
        {
        }

        protected override void _MatchmakerUpdatePartyType(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            // Steam's visibility changes only while a lobby is held; the reply comes from
            // SetLobbyData, which sends the error when there is none.
            if (InLobby())
            {
                SteamMatchmaking.SetLobbyType(lobby, LobbyType(partyType));
            }
            SetLobbyData(27, 26, PartyTypeKey, ((int)partyType).ToString(), CrossplayKey, crossplay.ToString());
        }

        protected override void _CancelMatchmakerUpdatePartyType(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
        }

        protected override void _MatchmakerRefreshPartyState()
        {
            // Reports only whether a lobby is held; nothing is read from Steam.
            if (InLobby())
            {
                SendMessage(45, new EmptyEngineMessage());
            }
            else
            {
                SendMessage(44, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_CONNECTION_FAILURE));
            }
        }

        protected override void _CancelMatchmakerRefreshPartyState()
        {
        }

        protected override void _MatchmakerFinishParty(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            if (InLobby())
            {
                // Finished is written while still a member, before LeaveLobby. Success is sent
                // whether or not a lobby was held.
                SteamMatchmaking.SetLobbyData(lobby, StatusKey, ((int)PartyStatus.Finished).ToString());
            }
            LeaveLobby();
            SendMessage(29, new EmptyEngineMessage());
        }

        protected override void _CancelMatchmakerFinishParty(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
        }

        /// <summary>
        /// Without a key a further local player joins the lobby this machine is in already.
        /// </summary>
        protected override void _MatchmakerJoinParty(int controllerId, string key_id)
        {
            // Clears an earlier cancel so a leftover flag does not drop this join.
            requestCanceled = false;
            if (string.IsNullOrEmpty(key_id))
            {
                // With no key, this answers at once from whether a lobby is held, with no Steam
                // call.
                if (InLobby())
                {
                    SendMessage(31, new EmptyEngineMessage());
                }
                else
                {
                    SendMessage(30, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_CONNECTION_FAILURE));
                }
                return;
            }
            // A key that is not a decimal 64-bit id fails here, and the current lobby is kept.
            if (!ulong.TryParse(key_id, out ulong lobbyId))
            {
                SendMessage(30, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_CONNECTION_FAILURE));
                return;
            }
            LeaveLobby();
            lobbyEntered.Set(SteamMatchmaking.JoinLobby(new CSteamID(lobbyId)));
        }

        private void OnLobbyEntered(LobbyEnter_t result, bool ioFailure)
        {
            CSteamID entered = new CSteamID(result.m_ulSteamIDLobby);
            bool success = !ioFailure && result.m_EChatRoomEnterResponse == (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess;
            // Four cases: a cancelled success leaves the lobby silently, a cancelled failure is
            // dropped silently, an uncancelled failure reports full or connection failure, and
            // success goes on to the version check.
            if (requestCanceled || !success)
            {
                if (success)
                {
                    SteamMatchmaking.LeaveLobby(entered);
                }
                else if (!requestCanceled)
                {
                    bool full = result.m_EChatRoomEnterResponse == (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseFull;
                    SendMessage(30, new ErrorEngineMessage(full ? ServerErrorCode.ERROR_CODE_SERVER_IS_FULL : ServerErrorCode.ERROR_CODE_CONNECTION_FAILURE));
                }
                return;
            }
            // A lobby whose version differs from this build, including one with no version key, is
            // left with a wrong-version error.
            if (SteamMatchmaking.GetLobbyData(entered, VersionKey) != Version())
            {
                SteamMatchmaking.LeaveLobby(entered);
                SendMessage(30, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_WRONG_GAME_VERSION));
                return;
            }
            // lobby is set only after every check passes; the previous lobby was already left in
            // _MatchmakerJoinParty.
            lobby = entered;
            SendMessage(31, new EmptyEngineMessage());
        }

        protected override void _CancelMatchmakerJoinParty(int controllerId, string key_id)
        {
            // Only marks the request; OnLobbyEntered acts on it when Steam answers.
            requestCanceled = true;
        }

        protected override void _MatchmakerLeaveParty(int controllerId)
        {
            // Success is sent even when no lobby was held.
            LeaveLobby();
            SendMessage(43, new EmptyEngineMessage());
        }

        protected override void _CancelMatchmakerLeaveParty(int controllerId)
        {
        }

        /// <summary>
        /// Steam invites go through the overlay's invite dialog for the lobby.
        /// </summary>
        protected override void _MatchmakerInviteFriendsToParty(int controllerId)
        {
            if (InLobby())
            {
                // Success means only that the overlay dialog was opened, not that anyone was
                // invited.
                SteamFriends.ActivateGameOverlayInviteDialog(lobby);
                SendMessage(49, new EmptyEngineMessage());
            }
            else
            {
                SendMessage(48, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_CONNECTION_FAILURE));
            }
        }

        protected override void _CancelMatchmakerInviteFriendsToParty(int controllerId)
        {
        }

        /// <summary>
        /// The host publishes the address it listens on.
        /// </summary>
        protected override void _MatchmakerRefreshServerConnection()
        {
            // The host's local address and listen port are written together. _GetCurrentPartyIp,
            // _GetCurrentPartyPort and ReadLobby read them back.
            SetLobbyData(33, 32, IpKey, MirrorNetworkManager.GetLocalIPAddress(), PortKey, MirrorNetworkManager.ListenPort().ToString());
        }

        protected override void _CancelMatchmakerRefreshServerConnection()
        {
        }

        // Steam lobbies need no NAT traversal of their own.
        protected override void _MatchmakerStartNatTraversal()
        {
            SendMessage(35, new EmptyEngineMessage());
        }

        protected override void _CancelMatchmakerStartNatTraversal()
        {
        }

        protected override void _MatchmakerStopNatTraversal()
        {
            // Like start, stop answers success at once with no Steam call.
            SendMessage(37, new EmptyEngineMessage());
        }

        protected override void _CancelMatchmakerStopNatTraversal()
        {
        }

        protected override void _MatchmakerGetNatTraversalData()
        {
            // Sends a success with no data, and no Steam call is made.
            SendMessage(39, new EmptyEngineMessage());
        }

        protected override void _CancelMatchmakerGetNatTraversalData()
        {
        }

        protected override void _MatchmakerCheckNatTraversalRequired()
        {
            // Answers success at once; nothing is checked.
            SendMessage(41, new EmptyEngineMessage());
        }

        protected override void _CancelMatchmakerCheckNatTraversalRequired()
        {
        }

        protected override string _GetCurrentPartyIp()
        {
            // Null with no lobby; empty if the host has not yet published an ip.
            return InLobby() ? SteamMatchmaking.GetLobbyData(lobby, IpKey) : null;
        }

        protected override int _GetCurrentPartyPort()
        {
            // TryParse of null or empty fails and leaves 0, so 0 means no lobby or no published
            // port.
            int.TryParse(InLobby() ? SteamMatchmaking.GetLobbyData(lobby, PortKey) : null, out int port);
            return port;
        }
    }
}
