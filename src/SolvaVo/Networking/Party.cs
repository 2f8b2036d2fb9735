/*
 * Keeps a fixed table of four party slots, each holding a PartyMember that is empty, driven by a
 * local controller or driven by a remote connection, together with a per-name skin byte and the
 * pad colour for each slot. Slots are filled or emptied through the add and remove methods, which
 * also assign unique player names, set pad colours and fire two kinds of callbacks: a per-slot
 * PartyMember.UpdateAction and a party-wide UpdateAction for registered listeners. Local members
 * can be queued as copies and sent to the server once a connection id exists. The
 * INetworkSerializable members write, read and track dirtiness for the skin bytes and then each
 * member, always in the same order. SetState switches between offline, host and client modes and
 * drives menu loading and multiplayer-area entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using TMPro;
using UnityEngine.Networking;
using UnityEngine.EventSystems;
using SolvaVo.FreeBlades;

using BrataDor.InputControl;
using static SolvaVo.FreeBlades.GamePlayer;
using SolvaVo.Networking.Internal;

namespace SolvaVo.Networking {
    public class Party : MonoBehaviour, INetworkSerializable {

        /// <summary>
        /// Fixed slot count; every array below is sized by it, and the serialization loops use it
        /// directly rather than members.Length.
        /// </summary>
        public const int PARTY_MEMBER_NUMBER_MAX = 4;

        /// <summary>
        /// Must not hold nulls once Awake has run, because most methods dereference each element
        /// without checking; Clear replaces any null entry with a new PartyMember.
        /// </summary>
        public PartyMember[] members = new PartyMember[PARTY_MEMBER_NUMBER_MAX];
        /// <summary>
        /// Allocated and cleared alongside members in Clear, with one entry per slot.
        /// </summary>
        private PartyMember[] cacheLocalMembers = new PartyMember[PARTY_MEMBER_NUMBER_MAX];
        [Tooltip("Kolory dla padów graczy dla kolejnych numerów")]
        public Color[] playerPadColor = new Color[PARTY_MEMBER_NUMBER_MAX];
        /// <summary>
        /// Its Clear is called from Party.Clear.
        /// </summary>
        public MassPartyManager.OnlineData onlineData;
        public MassPartyManager.State state;

        /// <summary>
        /// Must be assigned before Awake, since Clear calls SetParty on it without a null check.
        /// </summary>
        public NetworkParty networkParty;

        private bool initialized = false;

        /// <summary>
        /// One shared multicast delegate for every Party instance, so listeners hear about changes
        /// to any party and receive that party as the argument.
        /// </summary>
        private static Action<Party> updateActions;

        private bool isSkinsDirty;
        /// <summary>
        /// Indexed by the integer value of PlayerName, not by slot number, so a skin follows a
        /// character name rather than a slot; the enum value must be below PARTY_MEMBER_NUMBER_MAX.
        /// </summary>
        private byte[] partySkinId = new byte[PARTY_MEMBER_NUMBER_MAX];

        public byte GetSkinId(PlayerName playerName) {
            return partySkinId[(int)playerName];
        }
        /// <summary>
        /// Only a real change sets isSkinsDirty and marks networkParty dirty, so setting the same
        /// id twice causes no network traffic.
        /// </summary>
        public void SetSkinId(PlayerName playerName, byte skinId) {
            var curretSkinId = partySkinId[(int)playerName];
            partySkinId[(int)playerName] = skinId;
            if(curretSkinId != skinId) {
                isSkinsDirty = true;
                networkParty.SetNetworkDirty();
                
            }
        }

        /// <summary>
        /// Copies of local members waiting to be sent to the server; filled by
        /// AddMembersToAddOnServer or the per-controller add paths and emptied by
        /// AddLocalControllersToServer.
        /// </summary>
        private List<PartyMember> membersToAddOnServer = new List<PartyMember>();

        /// <summary>
        /// Clear runs first so every slot exists before SetState and any listener reads them; the
        /// prefab callback lets spawn handlers be registered when the network manager asks for
        /// them.
        /// </summary>
        public void Awake() {
            Clear();
            SetState(MassPartyManager.State.NONE);
            BasicNetworkManager.RegisterSetCustomPrefabs(SetCustomPrefabs);
        }

        /// <summary>
        /// Fires the party-wide callback at most once, and only when at least one occupied slot
        /// reports that its local controller was refreshed; each refreshed slot gets its own
        /// per-slot callback first.
        /// </summary>
        private void RefreshPartyData() {
            bool refreshDone = false;
            for(int i = 0; i < members.Length; i++) {
                if(!members[i].IsControllerTypeNone() && members[i].RefreshLocalController()) {
                    PartyMember.UpdateAction(i, members[i]);
                    refreshDone = true;
                }
            }
            if(refreshDone) {
                UpdateAction(this);
            }
        }
        
        /// <summary>
        /// Returns the first occupied slot whose name matches, or -1; empty slots are skipped even
        /// if they still carry that name.
        /// </summary>
        public int GetActivePartyMemberId(PlayerName playerName) {
            for(int i = 0; i < members.Length; i++) {
                if(members[i].playerName == playerName && !members[i].IsControllerTypeNone()) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Local members whose controller maps to InputModuleType.None are skipped, so the result
        /// is the first real module type; None comes back only when no local member has one.
        /// </summary>
        public InputModuleType GetInputModuleTypeFromFirstLocalPartyMember() {
            InputModuleType result = InputModuleType.None;
            for(int i = 0; i < members.Length; i++) {
                if(members[i].IsControllerTypeLocal()) {
                    result = InputModuleManager.GetInputModuleType(members[i].controllerId);
                    if(result != InputModuleType.None) {
                        return result;
                    }
                }
            }
            return result;
        }

        public int GetFirstLocalPartyMemberNumber() {
            for(int i = 0; i < members.Length; i++) {
                if(members[i].IsControllerTypeLocal()) {
                    return i;
                }
            }
            return -1;
        }

        public PartyMember GetFirstLocalPartyMember() {
            for(int i = 0; i < members.Length; i++) {
                if(members[i].IsControllerTypeLocal()) {
                    return members[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns -1 when no local member uses a controller of the given module type; with several
        /// matches the lowest slot wins.
        /// </summary>
        public int GetLocalPartyMemberIdFromInput(InputModuleType inputModuleType) {
            for(int i = 0; i < members.Length; i++) {
                if(members[i].IsControllerTypeLocal() && InputModuleManager.GetInputModuleType(members[i].controllerId) == inputModuleType) {
                    return i;
                }
            }
            return -1;
        }

        public bool IsInitialized() {
            return initialized;
        }

        public void Init() {
            initialized = true;
        }

        /// <summary>
        /// Sets initialized back to false, so Init must be called again afterwards. Each slot fires
        /// its per-slot callback after being reset or created, and the party-wide callback fires
        /// once at the end.
        /// </summary>
        public void Clear() {
            initialized = false;

            onlineData.Clear();

            networkParty.SetParty(this);

            for(int i = 0; i < members.Length; i++) {
                if(members[i] != null) {
                    // ResetColor reads the member's controller type and id, so it runs before
                    // members[i].Clear.
                    ResetColor(i);
                    members[i].Clear(this);

                    PartyMember.UpdateAction(i, members[i]);
                } else {
                    members[i] = new PartyMember(this);
                    PartyMember.UpdateAction(i, members[i]);
                }
                if(cacheLocalMembers[i] != null) {
                    cacheLocalMembers[i].Clear(this);
                } else {
                    cacheLocalMembers[i] = new PartyMember(this);
                }
            }
            UpdateAction(this);
        }

        public int GetLocalPlayerCount() {
            int count = 0;
            for(int i = 0; i < members.Length; i++) {
                if(members[i].IsControllerTypeLocal()) {
                    count++;
                }
            }
            return count;
        }
        /// <summary>
        /// Counts every occupied slot, local or remote; Size returns the same count.
        /// </summary>
        public int GetPlayerCount() {
            int count = 0;
            for(int i = 0; i < members.Length; i++) {
                if(!members[i].IsControllerTypeNone()) {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Reports once through MassPack if at least one local member exists, however many local
        /// members there are, and does nothing for a party with only remote members.
        /// </summary>
        public void ReportAchievementProgress(string achievementId, float progress, float progressMax) {
            for(int i = 0; i < members.Length; i++) {
                if(members[i].IsControllerTypeLocal()) {
                    MassPack.GameCenterReportAchievementProgress(achievementId, progress, progressMax, null, null);
                    break;
                }
            }
        }
        /// <summary>
        /// Out-of-range numbers and non-local members are ignored silently.
        /// </summary>
        public void ReportAchievementProgressForMember(int partyMemberNumber, string achievementId, float progress, float progressMax) {
            if(partyMemberNumber >= 0 && partyMemberNumber < members.Length) {
                if(members[partyMemberNumber].IsControllerTypeLocal()) {
                    MassPack.GameCenterReportAchievementProgress(achievementId, progress, progressMax, null, null);
                }
            }
        }

        /// <summary>
        /// Like ReportAchievementProgress, submits a single score when any local member exists.
        /// </summary>
        public void ReportLeaderboardScore(string leaderboardId, long score) {
            for(int i = 0; i < members.Length; i++) {
                if(members[i].IsControllerTypeLocal()) {
                    MassPack.GameCenterReportLeaderboardScore(leaderboardId, score, null, null);
                    break;
                }
            }
        }

        /// <summary>
        /// partyNumber is not range-checked and the slot's type is not checked; the controllerId is
        /// passed on as stored.
        /// </summary>
        public void SetVibrationForPartyMember(int partyNumber, InputDeviceVibrationConfig vibrationConfig, float strength, float time) {
            InputModuleManager.SetVibration(members[partyNumber].controllerId, vibrationConfig, strength, time);
        }

        /// <summary>
        /// The previous state decides which loading path runs when returning to NONE: leaving
        /// ONLINE_CLIENT and leaving ONLINE_HOST each start their own menu exit, and any other
        /// previous state starts neither. Every branch sets the menu time scale to 0, and listeners
        /// are notified even when the state is unchanged.
        /// </summary>
        public void SetState(MassPartyManager.State state) {
            var previousState = this.state;
            this.state = state;
            switch (state) {
                case MassPartyManager.State.NONE:
                    TimeScaleManager.SetMenuTimeScale(0);
                    if(previousState == MassPartyManager.State.ONLINE_CLIENT) {
                        MainMenuCanvas.StartLoadingMenuExitFromGameplayToMatchMenuAfterDisconnect(null);
                    } else if(previousState == MassPartyManager.State.ONLINE_HOST) {
                        MainMenuCanvas.StartLoadingMenuExitFromGameplayToMatchMenuAfterDisconnectHost(null);
                    }
                    CleanNetworkParty();
                    OnlineNetworkManager.ExitMultiplayerArea();
                    break;
                case MassPartyManager.State.ONLINE_HOST:
                    TimeScaleManager.SetMenuTimeScale(0);
                    SpawnOnServer();
                    OnlineNetworkManager.EnterMultiplayerArea();
                    break;
                case MassPartyManager.State.ONLINE_CLIENT:
                    TimeScaleManager.SetMenuTimeScale(0);
                    SpawnOnClient();   
                    OnlineNetworkManager.EnterMultiplayerArea();
                    break;
            }


            UpdateAction(this);
        }

        /// <summary>
        /// Registered in Awake; hooks the network party's asset id to SpawnDelegate and
        /// UnSpawnDelegate so the scene's existing networkParty object is reused instead of
        /// instantiated.
        /// </summary>
        private void SetCustomPrefabs() {
            ClientScene.RegisterSpawnHandler(networkParty.netIdentity.assetId, SpawnDelegate, UnSpawnDelegate);
        }

        private void CleanNetworkParty() {
            networkParty.Clean();
        }

        /// <summary>
        /// The spawn message is ignored; the same pre-existing networkParty object is returned
        /// every time.
        /// </summary>
        public GameObject SpawnDelegate(SpawnMessage msg) {
            networkParty.Spawn();
            return networkParty.gameObject;
        }
        
        public void UnSpawnDelegate(GameObject spawned) {
            networkParty.UnSpawn();
        }

        private void SpawnOnServer() {
        }

        private void SpawnOnClient() {
        }

        public void CacheLocalMembers() {
        }
        public void UncacheLocalMembers() {
        }

        /// <summary>
        /// Stamps the id on every slot, empty ones included, and on queued copies, so members sent
        /// later carry the current connection.
        /// </summary>
        public void SetConnectionId(uint connectionId) {
            for(int i = 0; i < members.Length; i++) {
                members[i].SetConnectionId(connectionId);
            }
            for(int i = 0; i < membersToAddOnServer.Count; i++) {
                membersToAddOnServer[i].SetConnectionId(connectionId);
            }
        }

        /// <summary>
        /// Only remote slots with the matching connection are emptied; local slots sharing that id
        /// are kept. Only the party-wide callback fires here, not the per-slot one.
        /// </summary>
        public void RemoveRemotePlayers(uint connectionId) {
            for(int i = 0; i < members.Length; i++) {
                if(members[i].IsControllerTypeRemote() && members[i].connectionId == connectionId) {
                    members[i].Clear(this);
                }
            }
            UpdateAction(this);
        }

        public void OnStartServer() {
        }

        /// <summary>
        /// Sends each queued copy through FreeBladesNetworkPlayer and then empties the queue, so a
        /// second call sends nothing until more members are queued.
        /// </summary>
        public void AddLocalControllersToServer() {
            for(int i = 0; i < membersToAddOnServer.Count; i++) {
                FreeBladesNetworkPlayer.AddPartyMember(membersToAddOnServer[i]);
            }
            membersToAddOnServer.Clear();
            UpdateAction(this);
        }

        /// <summary>
        /// Pending local members are flushed only when a connection id greater than 0 exists;
        /// otherwise they stay queued.
        /// </summary>
        public void OnNetworkSpawn() {
            if(FreeBladesNetworkPlayer.GetConnectionId() > 0) {
                AddLocalControllersToServer();
            }
        }

        /// <summary>
        /// Rebuilds the queue from scratch with copies of LOCAL_PLAYER slots, so later edits to
        /// members do not change what is sent. Example: local players in slots 0 and 2 give two
        /// queued copies in that order.
        /// </summary>
        public void AddMembersToAddOnServer() {
            membersToAddOnServer.Clear();
            for(int i = 0; i < members.Length; i++) {
                if(members[i].controllerType == PartyMember.ControllerType.LOCAL_PLAYER) {
                    var partyMember = new PartyMember(this);
                    partyMember.CopyFrom(members[i]);
                    membersToAddOnServer.Add(partyMember);
                }
            }
        }

        /// <summary>
        /// Works only with a connection id above 0. The new member is queued and flushed
        /// immediately, not placed in a local slot, and the callback receives
        /// MassPartyManager.GetLocalParty(), which may be a different Party from this one.
        /// </summary>
        public bool AddNetworkPartyMemberForController(int controllerId) {
            if(FreeBladesNetworkPlayer.GetConnectionId() > 0) {
                var member = new PartyMember(this);
                if(member.AddLocalController(controllerId)) {
                    membersToAddOnServer.Add(member);
                    AddLocalControllersToServer();

                    InputModuleManager.ActivatePlayerInput(controllerId);
                    UpdateAction(MassPartyManager.GetLocalParty());
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// If JoinCurrentPartyFromController returns false, neither callback is relied on: loading
        /// stops and the popup closes straight away. On success a member is built for the
        /// controller; if the controller cannot be added, the controller leaves the public party
        /// again and the outcome of that leave is ignored.
        /// </summary>
        private void StartJoinCurrentParty(PopupMenu popupMenu, int controllerId) {
            if(!MassPartyManager.JoinCurrentPartyFromController(controllerId, () => {
                MainMenuCanvas.StopLoading();
                popupMenu.CloseMenu();
                
                var member = new PartyMember(this);
                if(member.AddLocalController(controllerId)) {
                    membersToAddOnServer.Add(member);
                    AddLocalControllersToServer();
                    
                    InputModuleManager.ActivatePlayerInput(controllerId);
                    UpdateAction(MassPartyManager.GetLocalParty());
                    
                    return;
                } else {
                    MassPartyManager.LeavePartyController(controllerId, MassPartyManager.PartyType.PUBLIC, GameConfig.GetCrossplay(), 
                        () => {  },
                        (errorCode) => {
                    });
                    return;
                }
            }, (errorCode) => {
                MainMenuCanvas.StopLoading();
                popupMenu.CloseMenu();
                MainMenuCanvas.ShowErrorPopup(MainMenuCanvas.ErrorPopupType.JoinParty, errorCode, MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_JOIN_PARTY), (errorPopupMenu) => {
                    MenuSounds.PlaySound("ButtonBack");
                    errorPopupMenu.CloseMenu();
                }); 
                return;
            })) {
                MainMenuCanvas.StopLoading();
                popupMenu.CloseMenu();
            };
        }

        /// <summary>
        /// Matches a slot that is local, belongs to the current connection and uses this
        /// controller, then passes its slot index as a byte with the member to the server removal.
        /// Returns false without a connection or match.
        /// </summary>
        public bool RemoveNetworkPartyMemberForController(int controllerId) {
            uint connectionId = FreeBladesNetworkPlayer.GetConnectionId();
            if(connectionId > 0) {
                int member = -1;
                for(int i = 0; i < members.Length; i++) {
                    if(members[i].IsControllerTypeLocal() && members[i].connectionId == connectionId && members[i].controllerId == controllerId) {
                        member = i;
                        break;
                    }
                }
                if(member >= 0) {
                    return FreeBladesNetworkPlayer.RemovePartyMember((byte)member, members[member]);   
                }
                return false;
            } 
            return false;
        }


        public void OnNetworkUnSpawn() {
        }

        public void OnStopClient() {
        }

        /// <summary>
        /// Takes the first empty slot whose member accepts the controller, then fixes a name clash
        /// and sets the pad colour before notifying. No check is made here for the controller
        /// already being in another slot.
        /// </summary>
        public bool AddLocalController(int controllerId) {
            for(int i = 0; i < members.Length; i++) {
                if(members[i].IsControllerTypeNone() && members[i].AddLocalController(controllerId)) {
                    SetUniquePlayerName(i);
                    SetColor(i);
                    PartyMember.UpdateAction(i, members[i]);
                    UpdateAction(this);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike AddLocalController, the slot is chosen by the caller and must be empty; the name
        /// is still deduplicated after adding.
        /// </summary>
        public bool AddPartyController(int partyMember, uint connectionId, int controllerId, int platformType, string platformId, string platformName, PlayerName playerName) {
            if(members[partyMember].IsControllerTypeNone() && members[partyMember].AddPartyController(connectionId, controllerId, platformType, platformId, platformName, playerName)) {
                SetUniquePlayerName(partyMember);
                SetColor(partyMember);
                PartyMember.UpdateAction(partyMember, members[partyMember]);
                UpdateAction(this);
                return true;   
            }
            return false;
        }

        public bool RemoveLocalController(int controllerId) {
            for(int i = 0; i < members.Length; i++) {
                if(members[i].IsControllerTypeLocal() && members[i].controllerId == controllerId) {
                    ResetColor(i);
                    members[i].Clear(this);
                    PartyMember.UpdateAction(i, members[i]);
                    UpdateAction(this);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// No range or occupancy check; always returns true, even for a slot that was already
        /// empty.
        /// </summary>
        public bool RemovePlayer(int playerNumber) {
            ResetColor(playerNumber);
            members[playerNumber].Clear(this);
            
            PartyMember.UpdateAction(playerNumber, members[playerNumber]);
            UpdateAction(this);
            return true;
        }

        public bool CanAddLocalController() {
            for(int i = 0; i < members.Length; i++) {
                if(members[i].IsControllerTypeNone()) {
                    return true;
                }
            }
            return false;
        }

        public bool IsLocalControllerUsed(int controllerId) {
            for(int i = 0; i < members.Length; i++) {
                if(members[i].IsControllerTypeLocal() && members[i].controllerId == controllerId) {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Sets the name and marks the member dirty for the next network write; networkParty is
        /// told only when assigned, and both callbacks fire.
        /// </summary>
        public void ChangePlayerName(int playerNumber, PlayerName playerName) {
            members[playerNumber].playerName = playerName;
            
            members[playerNumber].SetNetworkDirty();
            if(networkParty != null) {
                networkParty.RefreshChangePlayerName(this, playerNumber);
            } 
            
            PartyMember.UpdateAction(playerNumber, members[playerNumber]);
            UpdateAction(this);
        }

        /// <summary>
        /// Returns false for an empty slot. Keeps the current name if no other occupied slot uses
        /// it; otherwise tries (PlayerName)0 up to (PlayerName)3 in order, skipping the current
        /// name and names held by other occupied slots. Example: slots 0 and 2 both hold
        /// (PlayerName)0 and slot 1 holds (PlayerName)1; for slot 2 the pick is (PlayerName)2. With
        /// four slots there are always enough candidates unless the current name lies outside that
        /// range.
        /// </summary>
        public bool SetUniquePlayerName(int playerNumber) {
            if(members[playerNumber].IsControllerTypeNone()) {
                return false;
            }

            var currentPlayerName = members[playerNumber].playerName;
            var memberCount = members.Length;

            bool freeName = true;
            for(int i = 0; i < memberCount; i++) {
                if(i != playerNumber && 
                            !members[i].IsControllerTypeNone() && 
                            members[i].playerName == currentPlayerName) {
                    freeName = false;
                    break;
                }
            }
            if(freeName) {
                return true;
            }

            for(int n = 0; n < memberCount; n++) {
                var name = (PlayerName)n;
                if(name != currentPlayerName) {
                    freeName = true;
                    for(int i = 0; i < memberCount; i++) {
                        if(i != playerNumber && 
                                    !members[i].IsControllerTypeNone() && 
                                    members[i].playerName == name) {
                            freeName = false;
                            break;
                        }
                    }
                    if(freeName) {
                        ChangePlayerName(playerNumber, name);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Prefers PlayerName.Tetsuo when no occupied slot uses it; otherwise returns the first of
        /// (PlayerName)0 to (PlayerName)3 that no occupied slot uses. If all are taken, Tetsuo is
        /// returned anyway.
        /// </summary>
        public PlayerName GetUniquePlayerName() {
            var currentPlayerName = PlayerName.Tetsuo;

            var memberCount = members.Length;

            bool freeName = true;
            for(int i = 0; i < memberCount; i++) {
                if(!members[i].IsControllerTypeNone() && 
                            members[i].playerName == currentPlayerName) {
                    freeName = false;
                    break;
                }
            }
            if(freeName) {
                return currentPlayerName;
            }

            for(int n = 0; n < memberCount; n++) {
                var name = (PlayerName)n;
                if(name != currentPlayerName) {
                    freeName = true;
                    for(int i = 0; i < memberCount; i++) {
                        if(!members[i].IsControllerTypeNone() && 
                                    members[i].playerName == name) {
                            freeName = false;
                            break;
                        }
                    }
                    if(freeName) {
                        return name;
                    }
                }
            }
            return currentPlayerName;
        }

        /// <summary>
        /// The first occupied slot keeps its name; each later occupied slot is renamed only if it
        /// clashes with any other occupied slot. Example: slots 0 and 1 both hold the same name, so
        /// slot 0 keeps it and slot 1 is renamed.
        /// </summary>
        public void SetUniquePlayerNames() {
            var memberCount = members.Length;
            bool firstMember = true;
            for(int i = 0; i < memberCount; i++) {
                if(!members[i].IsControllerTypeNone()) {
                    if(firstMember) {
                        firstMember = false;
                    } else {
                        SetUniquePlayerName(i);
                    }
                }
            }

        }

        /// <summary>
        /// playerPadColor must have an entry for every slot index used here.
        /// </summary>
        public Color Color(int playerNumber) {
            return playerPadColor[playerNumber];
        }

        /// <summary>
        /// Remote and empty slots are skipped because only local controllers have a pad to colour.
        /// </summary>
        public void SetColor(int playerNumber) {
            if(!members[playerNumber].IsControllerTypeLocal()) {
                return;
            }
            InputModuleManager.SetColor(members[playerNumber].controllerId, Color(playerNumber));
        }

        public void ResetColor(int playerNumber) {
            if(!members[playerNumber].IsControllerTypeLocal()) {
                return;
            }
            // Clear colour is used as the "no player" pad colour.
            InputModuleManager.SetColor(members[playerNumber].controllerId, UnityEngine.Color.clear);
        }

        public int Size() {
            int count = 0;
            for(int i = 0; i < members.Length; i++) {
                if(!members[i].IsControllerTypeNone()) {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Out-of-range numbers give an empty string. A suffix is added only when another occupied
        /// slot has an identical platform name. Example: slots 0 and 2 both called "Name" give
        /// "Name (P3)" for slot 2.
        /// </summary>
        public string GetPlatformDisplayName(int playerNumber) {
            if(playerNumber < 0 || playerNumber >= members.Length) {
                return "";
            }
            bool nameClash = false;
            string platformName = members[playerNumber].platformName;
            for(int i = 0; i < members.Length; i++) {
                if(i != playerNumber && 
                        !members[i].IsControllerTypeNone() && 
                        platformName == members[i].platformName) {
                    nameClash = true;
                    break;
                }
            }
            if(nameClash) {
                return platformName + " (P" + (playerNumber + 1) + ")";
            }
            return platformName;
        }

        /// <summary>
        /// Among local members picks the one with the largest GetLastInputTime value; strict
        /// comparison keeps the lower slot on ties. Returns -1 with no local members.
        /// </summary>
        public int GetPlayerMemberNumberWithLastInput() {
            int playerMember = -1;
            float sinceLastInput = 0;

            for(int i = 0; i < members.Length; i++) {
                if(members[i].IsControllerTypeLocal()) {
                    var memberSinceLastInput = InputModuleManager.GetLastInputTime(members[i].controllerId);
                    if(playerMember < 0) {
                        playerMember = i;
                        sinceLastInput = memberSinceLastInput;
                    } else if(sinceLastInput < memberSinceLastInput) {
                        sinceLastInput = memberSinceLastInput;
                        playerMember = i;
                    }
                }
            }

            return playerMember;
        }
        
        /// <summary>
        /// Looks only at the local party and returns null when it has no local member.
        /// </summary>
        public static PartyMember GetPlayerMemberWithLastInput() {
            var party = MassPartyManager.GetLocalParty();
            var playerMember = party.GetPlayerMemberNumberWithLastInput();
            PartyMember member = null;
            if(playerMember >= 0) {
                member = party.members[playerMember];
            }
            return member;
        }

        public static void UpdateAction(Party party) {
            if(updateActions != null) {
                updateActions(party);
            }
        }

        /// <summary>
        /// Removing before adding means a repeated registration still results in one invocation per
        /// update.
        /// </summary>
        public static void RegisterUpdateAction(Action<Party> action) {
            updateActions -= action;
            updateActions += action;
        }
        public static void UnregisterUpdateAction(Action<Party> action) {
            updateActions -= action;
        }

        /// <summary>
        /// True when the skin table or any member has unsent changes.
        /// </summary>
        public bool IsNetworkDirty() {
            bool dirty = false;
            dirty |= isSkinsDirty;
            for(byte i = 0; i < PARTY_MEMBER_NUMBER_MAX; i++) {
                dirty |= members[i].IsNetworkDirty();
            }
            return dirty;
        }
        /// <summary>
        /// Reserves one dirty bit per skin byte, all sharing isSkinsDirty, then lets each member
        /// add its bits. This order must match NetworkSerialize and NetworkDeserialize, since all
        /// three advance the same counter.
        /// </summary>
        public void NetworkDirtyBits(ref ulong dirtyBits, ref int counter) {
            for(byte i = 0; i < PARTY_MEMBER_NUMBER_MAX; i++) {
                NetworkSerializableUtils.NetworkDirtyBits(isSkinsDirty, ref dirtyBits, ref counter);
            }
            for(byte i = 0; i < PARTY_MEMBER_NUMBER_MAX; i++) {
                members[i].NetworkDirtyBits(ref dirtyBits, ref counter);
            }
        }
        /// <summary>
        /// All four skin bytes are written together, each one when the skins are dirty or the
        /// initial state is requested. If anything was dirty, the party state is forced to update
        /// after writing.
        /// </summary>
        public void NetworkSerialize(NetworkWriter writer, ref int counter, bool initialState) {
            bool dirty = false;
            
            for(byte i = 0; i < PARTY_MEMBER_NUMBER_MAX; i++) {
                dirty |= isSkinsDirty;
                NetworkSerializableUtils.NetworkSerializeByte(writer, ref counter, (isSkinsDirty || initialState), partySkinId[i]);
            }
            for(byte i = 0; i < PARTY_MEMBER_NUMBER_MAX; i++) {
                dirty |= members[i].IsNetworkDirty();
                members[i].NetworkSerialize(writer, ref counter, initialState);
            }

            if(dirty) {
                FreeBladesNetworkPlayer.ForceUpdatePartyState();
            }
        }
        /// <summary>
        /// Clears the skin flag and each member's flags; call only after the changes have been
        /// written, or they will not be sent.
        /// </summary>
        public void NetworkResetDirty() {
            isSkinsDirty = false;
            for(byte i = 0; i < PARTY_MEMBER_NUMBER_MAX; i++) {
                members[i].NetworkResetDirty();
            }
        }

        /// <summary>
        /// Reads the fields in the same order they are written. A member that changed and is local
        /// gets its pad colour re-applied, and per-slot callbacks fire for each changed slot. The
        /// party-wide callback fires once if anything changed, and the return value reports whether
        /// it did.
        /// </summary>
        public bool NetworkDeserialize(NetworkReader reader, ulong dirtyBits, ref int counter, bool initialState) {
            bool result = false;
            for(byte i = 0; i < PARTY_MEMBER_NUMBER_MAX; i++) {
                if(NetworkSerializableUtils.NetworkDeserializeByte(reader, dirtyBits, ref counter, initialState, ref partySkinId[i])) {
                    result = true;
                }
            }
            for(byte i = 0; i < PARTY_MEMBER_NUMBER_MAX; i++) {
                if(members[i].NetworkDeserialize(reader, dirtyBits, ref counter, initialState)) {
                    if(members[i].IsControllerTypeLocal()) {
                        SetColor(i);
                    }
                    PartyMember.UpdateAction(i, members[i]);
                    result = true;
                }
            }
            if(result) {
                UpdateAction(this);
            }
            return result;
        }

        /// <summary>
        /// Uses the local party without forcing initialization; does nothing when there is none, or
        /// when its networkParty is not assigned.
        /// </summary>
        public static void RefreshStoryLevelDiffculty(int storyDifficulty) {
            var party = MassPartyManager.GetLocalPartyWithoutInit();
            if(party != null) {
                party._RefreshStoryLevelDiffculty(storyDifficulty);
            }
        }
        private void _RefreshStoryLevelDiffculty(int storyDifficulty) {
            if(networkParty != null) {
                networkParty.RefreshStoryLevelDiffculty(storyDifficulty);
            } 
        }

        
    }
}
