/*
 * Keeps a Mirror match lobby in step between server and clients. It tracks which party slots have
 * locked in a character, each character's skin, and a countdown that starts the level once every
 * available slot is selected. The outer behaviour turns local menu actions into MenuRoosterCommand
 * calls that carry small integer ids. The server decodes those ids in _VoidCommandToServer and
 * applies them to its own LobbyData. LobbyData holds the state, fires registered callbacks on each
 * change and keeps two dirty flags. OnSerialize turns those flags into a bitmask followed by only
 * the flagged fields, and OnDeserialize reads them back in the same order through
 * NetworkSerializableUtils.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Mirror;
using SolvaVo.FreeBlades;

namespace SolvaVo.Networking
{

	public class NetworkMatchLobbyMenu : NetworkBehaviour {

        /// <summary>
        /// Number of party slots; it sizes every per-slot and per-skin array in LobbyData, and
        /// every loop in this file runs exactly this many times.
        /// </summary>
        public const int PLAYER_NUMBER_MAX = 4;

        /// <summary>
        /// Lobby state used by both the UI and the network code; it is created with the behaviour,
        /// so it exists before any serialize or command call reaches it.
        /// </summary>
        public LobbyData lobbyData = new LobbyData();

        private MatchLobbyMenu matchLobbyMenu;
        /// <summary>
        /// Set in OnEnable and cleared in OnDisable, so the static VoidCommandToServer reaches
        /// whichever lobby is currently enabled, or does nothing if none is.
        /// </summary>
        public static NetworkMatchLobbyMenu instance;

        /// <summary>
        /// Command ids sent over the network. Ids 0-3 select that slot, 10-13 unselect slot (id
        /// minus 10), and 20-23 set a skin for character (id minus 20), with the skin id as the
        /// parameter. Each band starts at its _0 constant, so the target is recovered by
        /// subtraction.
        /// </summary>
        public const int SELECT_0 = 0;
        public const int SELECT_1 = 1;
        public const int SELECT_2 = 2;
        public const int SELECT_3 = 3;

        public const int UNSELECT_0 = 10;
        public const int UNSELECT_1 = 11;
        public const int UNSELECT_2 = 12;
        public const int UNSELECT_3 = 13;
        
        public const int SELECT_SKIN_0 = 20;
        public const int SELECT_SKIN_1 = 21;
        public const int SELECT_SKIN_2 = 22;
        public const int SELECT_SKIN_3 = 23;

        /*
         * Shortcuts
        */
        public void SynchronizeStartLevelFasterFromClient()
        {
            // Takes one second off the countdown, but only while the timer is showing, meaning
            // every available slot is selected.
            lobbyData.SynchronizeStartLevelFasterFromClient();
        }

        public GamePlayer.PlayerName GetPartyPlayerName(int partyNumber)
        {
            // The stored byte is cast back to the PlayerName enum; partyNumber must be 0-3.
            return (GamePlayer.PlayerName)lobbyData.GetPartyPlayerName(partyNumber);
        }

        public int GetPartyPlayerSkinId(int partyNumber)
        {
            // Returns the skin of the character held in that slot, looked up by character value
            // rather than by slot number.
            return lobbyData.GetPartyPlayerSkinId(partyNumber);
        }

        public bool IsPartyPlayerSelected(int partyNumber)
        {
            return lobbyData.IsPartyPlayerSelected(partyNumber);
        }

        public void SelectPartyPlayer(int partyNumber)
        {
            // Applies the selection to the local LobbyData, firing its callbacks, then sends
            // command id equal to partyNumber (SELECT_0 is 0). The local call may refuse, for
            // example when another slot already holds that character, but the command is sent
            // either way.
            lobbyData.SelectPartyPlayer(partyNumber);
            FreeBladesNetworkPlayer.MenuRoosterCommand(SynchronizationType.FromLocalPlayer, partyNumber, 0);
        }

        public void UnselectPartyPlayer(int partyNumber)
        {
            lobbyData.UnselectPartyPlayer(partyNumber);
            // Unselect ids are offset by 10: slot 2 sends 12, and the server turns it back into 2.
            FreeBladesNetworkPlayer.MenuRoosterCommand(SynchronizationType.FromLocalPlayer, NetworkMatchLobbyMenu.UNSELECT_0 + partyNumber, 0);
        }

        public void SetNextSkin(GamePlayer.PlayerName playerName)
        {
            lobbyData.SetNextSkin(playerName);
            // The skin config chooses the next id; that id is read back from lobbyData and sent as
            // the parameter under id 20 plus the character value.
            FreeBladesNetworkPlayer.MenuRoosterCommand(SynchronizationType.FromLocalPlayer, NetworkMatchLobbyMenu.SELECT_SKIN_0 + (int)playerName, lobbyData.GetSkin(playerName));
        }

        public void SetPreviousSkin(GamePlayer.PlayerName playerName)
        {
            lobbyData.SetPreviousSkin(playerName);
            FreeBladesNetworkPlayer.MenuRoosterCommand(SynchronizationType.FromLocalPlayer, NetworkMatchLobbyMenu.SELECT_SKIN_0 + (int)playerName, lobbyData.GetSkin(playerName));
        }

        public void SetSkin(GamePlayer.PlayerName playerName, int id)
        {
            lobbyData.SetSkin(playerName, id);
            FreeBladesNetworkPlayer.MenuRoosterCommand(SynchronizationType.FromLocalPlayer, NetworkMatchLobbyMenu.SELECT_SKIN_0 + (int)playerName, lobbyData.GetSkin(playerName));
        }

        /// <summary>
        /// Meant to be called repeatedly: each call refreshes slots and skins from the party and
        /// advances the countdown by the frame's unscaled delta time, so the timer only runs while
        /// this is driven.
        /// </summary>
        public void UpdateFromParty(Party party)
        {
            lobbyData.UpdateFromParty(party);

            // Only the server marks the behaviour dirty for Mirror; the lobby's own flags stay set
            // until SerializeCustomObjects writes a delta and clears them.
            if (lobbyData.IsNetworkDirty() && isServer)
            {
                SetDirtyBit(1UL);
            }
        }

        /*
        * Network
        */

        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            // Base Mirror data is written first and the custom block after it, matching the read
            // order in OnDeserialize. The result is true when either part had something to send.
            bool value = base.OnSerialize(writer, initialState);
            bool result = this.SerializeCustomObjects(writer, initialState);
            return value || result;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
            this.DeserializeCustomObjects(reader, initialState);
        }

        /// <summary>
        /// Delta layout: a 64-bit mask, then only the fields whose bit is set. Bits 0-3 are the
        /// four slot selected flags, bit 4 is the timer and bit 5 is startingLevel. Example: a
        /// selection change while the timer is idle gives mask 15 followed by four booleans. The
        /// initial state writes no mask and writes every field.
        /// </summary>
        public bool SerializeCustomObjects(NetworkWriter writer, bool initialState)
        {
            bool dirty = false;
            int counter;

            if (initialState == false)
            {
                UInt64 dirtyBits = 0;
                counter = 0;
                lobbyData.NetworkDirtyBits(ref dirtyBits, ref counter);

                writer.WriteUInt64(dirtyBits);
                dirty = dirtyBits > 0;
            }
            else
            {
                dirty = true;
            }

            // The counter restarts at 0 so each field's position lines up with the bit position
            // computed above.
            counter = 0;
            lobbyData.NetworkSerialize(writer, ref counter, initialState);
            // An initial snapshot leaves the dirty flags set, so the next delta still carries
            // those pending changes.
            if (initialState == false)
            {
                lobbyData.NetworkResetDirty();
            }

            return dirty;
        }

        private void DeserializeCustomObjects(NetworkReader reader, bool initialState)
        {

            // Must mirror SerializeCustomObjects: the initial state has no mask and every field is
            // read.
            UInt64 dirtyBits = initialState ? 0 : reader.ReadUInt64();
            int counter = 0;
            lobbyData.NetworkDeserialize(reader, dirtyBits, ref counter, initialState);
        }

        public void Initialize(MatchLobbyMenu matchLobbyMenu)
        {
            this.matchLobbyMenu = matchLobbyMenu;
            int playerNumber = MassPartyManager.GetLocalParty().members.Length;
        }

        private void InitializeOnServer()
        {
        }

        private void InitializeOnClient()
        {
        }

        private void AddListeners()
        {
        }

        private void RemoveListeners()
        {
        }

        public void SyncStartLevel()
        {
            // On the server, starting is handed to BasicNetworkManager. With neither server nor
            // client running, the menu starts the level through its own path. A client-only peer
            // takes no action here.
            if (MassPartyManager.IsServer())
            {
                BasicNetworkManager.ServerGameSynchronization(5, 1);
            }
            else if (!MassPartyManager.IsClient())
            {
                matchLobbyMenu.DesyncStartLevel();
            }
        }

        /*
        * Setup
        */
        private void OnEnable()
        {
            instance = this;
            AddListeners();
        }

        private void OnDisable()
        {
            instance = null;
            RemoveListeners();
        }

        /*
        * Mirror
        */
        public override void OnStartServer()
        {
            base.OnStartServer();
            InitializeOnServer();
        }

        public override void OnStartClient()
        {
            base.OnStartClient();
            InitializeOnClient();

            // Only peers that are not also the server refresh the loading background.
            if (!isServer)
            {
                LoadingBackground.RefreshBackgroundLevel();
            }
        }

        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
        }

        public override void OnStopClient()
        {
            base.OnStopClient();
        }

        /*
        * Commands
        */
        public static void VoidCommandToServer(int commandId, int parameter)
        {
            // Does nothing when no lobby is enabled.
            instance?._VoidCommandToServer(commandId, parameter);
        }

        private void _VoidCommandToServer(int commandId, int parameter)
        {
            // Ids outside the three bands match no case and are ignored.
            switch (commandId)
            {
                case SELECT_0:
                case SELECT_1:
                case SELECT_2:
                case SELECT_3:
                    // SELECT_0 is 0, so the id is already the slot number.
                    int selectPartyPlayer = commandId;
                    lobbyData.SelectPartyPlayer(selectPartyPlayer);
                    break;

                case UNSELECT_0:
                case UNSELECT_1:
                case UNSELECT_2:
                case UNSELECT_3:
                    int unselectPartyPlayer = commandId - UNSELECT_0;
                    lobbyData.UnselectPartyPlayer(unselectPartyPlayer);
                    break;

                case SELECT_SKIN_0:
                case SELECT_SKIN_1:
                case SELECT_SKIN_2:
                case SELECT_SKIN_3:
                    int selectSkinPlayer = commandId - SELECT_SKIN_0;
                    int selectSkinIndex = parameter;
                    // Skin commands update the local party rather than lobbyData; lobbyData's skin
                    // array is refreshed from a party's GetSkinId in UpdateFromParty. The
                    // parameter is truncated to a byte.
                    MassPartyManager.GetLocalParty().SetSkinId((GamePlayer.PlayerName)selectSkinPlayer, (Byte)selectSkinIndex);
                    break;
            }
        }

        /// <summary>
        /// Per-slot entry: the character value as a byte, whether the slot has locked it in, and
        /// whether the slot's member has a controller.
        /// </summary>
        public class LobbyPartyPlayerData
        {
            public Byte playerName;
            public bool selected;
            public bool available;
        }

        /// <summary>
        /// Lobby state plus change callbacks. isPlayerDirty covers all four selected flags
        /// together, and isTimerDirty covers both the timer and startingLevel. Skins and names are
        /// not in the network payload; names come from the party and skins from commands and the
        /// party.
        /// </summary>
        public class LobbyData : INetworkSerializable
        {
            private LobbyPartyPlayerData[] partyPlayerData = new LobbyPartyPlayerData[PLAYER_NUMBER_MAX];
            /// <summary>
            /// Indexed by character value, not slot, so a PlayerName value above 3 would be out of
            /// range.
            /// </summary>
            private Byte[] skinSelected = new Byte[PLAYER_NUMBER_MAX];
            private bool startingLevel = false;
            private float startLevelTimer;
            private bool initialized;

            private System.Action<Byte, LobbyPartyPlayerData> updatePartyPlayerData;
            private System.Action<Byte, Byte> updatePartyPlayerDataName;
            private System.Action<Byte, Byte, bool> updatePartyPlayerDataSelected;
            private System.Action<Byte, Byte, bool> updatePartyPlayerDataAvailable;
            private System.Action<Byte, Byte> updateSkinSelected;
            private System.Action<bool> updateStartingLevel;
            private System.Action<float, float, bool> updateStartLevelTimer;
            private System.Action startLevel;

            private bool isPlayerDirty = false;
            private bool isTimerDirty = false;

            /// <summary>
            /// Countdown length in seconds, restored whenever the lobby is not fully selected.
            /// </summary>
            private const float startLevelTimerMax = 5.0f;
            public LobbyData()
            {
                initialized = false;

                for (int i = 0; i < PLAYER_NUMBER_MAX; i++)
                {
                    partyPlayerData[i] = new LobbyPartyPlayerData();
                }
            }

            public void RegisterUpdatePartyPlayerData(System.Action<Byte, LobbyPartyPlayerData> _event)
            {
                // Removing before adding means registering the same handler again still leaves a
                // single subscription.
                updatePartyPlayerData -= _event;
                updatePartyPlayerData += _event;
            }

            public void UnregisterUpdatePartyPlayerData(System.Action<Byte, LobbyPartyPlayerData> _event)
            {
                updatePartyPlayerData -= _event;
            }

            public void RegisterUpdatePartyPlayerDataName(Action<Byte, Byte> _event)
            {
                updatePartyPlayerDataName -= _event;
                updatePartyPlayerDataName += _event;
            }

            public void UnregisterUpdatePartyPlayerDataName(Action<Byte, Byte> _event)
            {
                updatePartyPlayerDataName -= _event;
            }

            public void RegisterUpdatePartyPlayerDataSelected(Action<Byte, Byte, bool> _event)
            {
                updatePartyPlayerDataSelected -= _event;
                updatePartyPlayerDataSelected += _event;
            }

            public void UnregisterUpdatePartyPlayerDataSelected(Action<Byte, Byte, bool> _event)
            {
                updatePartyPlayerDataSelected -= _event;
            }

            public void RegisterUpdatePartyPlayerDataAvailable(Action<Byte, Byte, bool> _event)
            {
                updatePartyPlayerDataAvailable -= _event;
                updatePartyPlayerDataAvailable += _event;
            }

            public void UnregisterUpdatePartyPlayerDataAvailable(Action<Byte, Byte, bool> _event)
            {
                updatePartyPlayerDataAvailable -= _event;
            }

            public void RegisterUpdateSkinSelected(Action<Byte, Byte> _event)
            {
                updateSkinSelected -= _event;
                updateSkinSelected += _event;
            }

            public void UnregisterUpdateSkinSelected(Action<Byte, Byte> _event)
            {
                updateSkinSelected -= _event;
            }

            public void RegisterUpdateStartingLevel(Action<bool> _event)
            {
                updateStartingLevel -= _event;
                updateStartingLevel += _event;
            }

            public void UnregisterUpdateStartingLevel(Action<bool> _event)
            {
                updateStartingLevel -= _event;
            }

            public void RegisterUpdateStartLevelTimer(Action<float, float, bool> _event)
            {
                updateStartLevelTimer -= _event;
                updateStartLevelTimer += _event;
            }

            public void UnregisterUpdateStartLevelTimer(Action<float, float, bool> _event)
            {
                updateStartLevelTimer -= _event;
            }

            /// <summary>
            /// Expects at least four members, since slots 0-3 are read directly. It fires every
            /// callback with the fresh values and marks both flags dirty, so the next delta sends
            /// the whole state.
            /// </summary>
            public void Initialize(Party party)
            {
                int playerNumber = party.members.Length;

                for (Byte i = 0; i < PLAYER_NUMBER_MAX; i++)
                {
                    partyPlayerData[i].playerName = (byte)party.members[i].playerName;
                    partyPlayerData[i].selected = false;
                    // A slot counts as available when its member has a controller.
                    partyPlayerData[i].available = !party.members[i].IsControllerTypeNone();

                    updatePartyPlayerDataName?.Invoke(i, partyPlayerData[i].playerName);
                    updatePartyPlayerDataSelected?.Invoke(i, partyPlayerData[i].playerName, partyPlayerData[i].selected);
                    updatePartyPlayerDataAvailable?.Invoke(i, partyPlayerData[i].playerName, partyPlayerData[i].available);

                    updatePartyPlayerData?.Invoke(i, partyPlayerData[i]);
                }

                for (Byte i = 0; i < PLAYER_NUMBER_MAX; i++)
                {
                    // Character values 0-3 serve both as party skin keys and as array indices.
                    skinSelected[i] = party.GetSkinId((GamePlayer.PlayerName)i);
                    updateSkinSelected?.Invoke(i, skinSelected[i]);
                }

                startingLevel = false;
                startLevelTimer = startLevelTimerMax;
                updateStartLevelTimer?.Invoke(startLevelTimer, startLevelTimerMax, false);
                updateStartingLevel?.Invoke(startingLevel);

                initialized = true;

                isPlayerDirty = true;
                isTimerDirty = true;
            }

            private void ValidatePartyPlayerData()
            {
            }

            public void UpdateFromParty(Party party)
            {
                int playerNumber = party.members.Length;
                for (Byte i = 0; i < PLAYER_NUMBER_MAX; i++)
                {
                    bool modified = false;

                    bool partyAvailable = !party.members[i].IsControllerTypeNone();
                    // The name is refreshed only for slots with a controller; an empty slot keeps
                    // its last name.
                    if ((partyPlayerData[i].playerName != (byte)party.members[i].playerName) && partyAvailable)
                    {
                        partyPlayerData[i].playerName = (byte)party.members[i].playerName;
                        updatePartyPlayerDataName?.Invoke(i, partyPlayerData[i].playerName);
                        modified = true;
                    }

                    if (partyPlayerData[i].available != partyAvailable)
                    {
                        partyPlayerData[i].available = partyAvailable;

                        // A slot that loses its controller drops its selection, which keeps
                        // ShouldShowTimer's counts consistent. Example: with two live slots both
                        // selected and a dead slot still selected, selected would be 3 against 2
                        // available, and the countdown would never run.
                        if (!partyPlayerData[i].available && partyPlayerData[i].selected)
                        {
                            partyPlayerData[i].selected = false;
                            isPlayerDirty = true;
                            updatePartyPlayerDataSelected?.Invoke(i, partyPlayerData[i].playerName, partyPlayerData[i].selected);
                        }
                        
                        updatePartyPlayerDataAvailable?.Invoke(i, partyPlayerData[i].playerName, partyPlayerData[i].available);
                        modified = true;
                    }
                }

                for (Byte i = 0; i < PLAYER_NUMBER_MAX; i++)
                {
                    Byte partySkinSelected = party.GetSkinId((GamePlayer.PlayerName)i);

                    // A skin change fires the callback but sets no dirty flag.
                    if (skinSelected[i] != partySkinSelected)
                    {
                        skinSelected[i] = partySkinSelected;
                        updateSkinSelected?.Invoke(i, skinSelected[i]);
                    }
                }

                // The countdown runs while every available slot is selected; otherwise it is
                // reset.
                if (ShouldShowTimer())
                {
                    if (InputModuleManager.ButtonPressed("Submit"))
                    {
                        // A Submit press takes one extra second off. A client-only peer also asks
                        // the server to do the same, because only the server's timer is serialized
                        // out.
                        startLevelTimer--;

                        if (MassPartyManager.IsClientOnly())
                        {
                            FreeBladesNetworkPlayer.MatchLobbyMenuStartLevelFasterFromClient(SynchronizationType.FromLocalPlayer);
                        }
                    }

                    // Example: at 60 frames per second each call subtracts about 0.0167, so the
                    // 5-second countdown takes about 300 calls without presses.
                    startLevelTimer -= Time.unscaledDeltaTime;
                    updateStartLevelTimer?.Invoke(startLevelTimer, startLevelTimerMax, true);
                    isTimerDirty = true;

                    // startingLevel flips to true once when the timer reaches zero; on later calls
                    // the timer keeps going below zero.
                    if (startLevelTimer <= 0.0f)
                    {
                        if (!startingLevel)
                        {
                            startingLevel = true;
                            isTimerDirty = true;
                            updateStartingLevel?.Invoke(startingLevel);
                        }
                    }
                }
                else
                {
                    // The flag is set only when the reset actually changes the timer, so an idle
                    // lobby sends nothing.
                    if (startLevelTimer != startLevelTimerMax)
                    {
                        isTimerDirty = true;
                    }

                    startLevelTimer = startLevelTimerMax;
                    updateStartLevelTimer?.Invoke(startLevelTimer, startLevelTimerMax, false);
                    
                    if (startingLevel)
                    {
                        startingLevel = false;
                        isTimerDirty = true;
                        updateStartingLevel?.Invoke(startingLevel);
                    }
                }
            }

            public void SynchronizeStartLevelFasterFromClient()
            {
                if (ShouldShowTimer())
                {
                    startLevelTimer--;
                }
            }

            /// <summary>
            /// Skips the countdown by setting the timer to zero and startingLevel to true; both are
            /// carried by the timer flag.
            /// </summary>
            public void ForceStartLevel()
            {
                startLevelTimer = 0.0f;
                startingLevel = true;
                isTimerDirty = true;
                updateStartingLevel?.Invoke(startingLevel);
            }

            private bool ShouldShowTimer()
            {
                int selected = 0;
                int available = 0;
                for (Byte i = 0; i < PLAYER_NUMBER_MAX; i++)
                {
                    if (partyPlayerData[i].selected)
                    {
                        selected++;
                    }

                    if (partyPlayerData[i].available)
                    {
                        available++;
                    }
                }

                // Example: 3 available with 3 selected gives true; 3 available with 2 selected, or
                // no available slots, gives false.
                return (selected == available && available > 0);
            }

            public int GetPartyPlayerName(int partyNumber)
            {
                return partyPlayerData[partyNumber].playerName;
            }

            public int GetPartyPlayerSkinId(int partyNumber)
            {
                // The slot's character value picks the skin entry.
                return skinSelected[partyPlayerData[partyNumber].playerName];
            }

            public byte GetSkin(GamePlayer.PlayerName playerName)
            {
                return skinSelected[(int)playerName];
            }

            public bool IsPartyPlayerSelected(int partyNumber)
            {
                return partyPlayerData[partyNumber].selected;
            }

            public void SelectPartyPlayer(int partyNumber)
            {
                // A slot that is already selected is left as it is, so repeated select commands
                // have no effect.
                if (partyPlayerData[partyNumber].selected == false)
                {
                    // Verify no one has already selected the same character
                    bool canSelect = true;
                    for (Byte i = 0; i < PLAYER_NUMBER_MAX; i++)
                    {
                        if (i != partyNumber)
                        {
                            // An available slot holding the same character that is already
                            // selected blocks this one; unavailable slots never block.
                            if (partyPlayerData[i].available &&
                                partyPlayerData[i].playerName == partyPlayerData[partyNumber].playerName &&
                                partyPlayerData[i].selected)
                            {
                                canSelect = false;
                            }
                        }
                    }

                    // Unavailable slots can never be selected.
                    if (canSelect && partyPlayerData[partyNumber].available)
                    {
                        partyPlayerData[partyNumber].selected = true;
                        isPlayerDirty = true;
                        updatePartyPlayerDataSelected?.Invoke((byte)partyNumber, partyPlayerData[partyNumber].playerName, partyPlayerData[partyNumber].selected);
                    }
                }
            }

            public void UnselectPartyPlayer(int partyNumber)
            {
                if (partyPlayerData[partyNumber].selected)
                {
                    partyPlayerData[partyNumber].selected = false;
                    isPlayerDirty = true;
                    updatePartyPlayerDataSelected?.Invoke((byte)partyNumber, partyPlayerData[partyNumber].playerName, partyPlayerData[partyNumber].selected);
                }
            }

            public bool IsStartingLevel()
            {
                return startingLevel;
            }

            public void SetNextSkin(GamePlayer.PlayerName playerName)
            {
                // The skin config chooses the new id. The array changes, and the callback fires,
                // only when the result differs.
                int skinId = GameConfigManager.GetSkinConfig(playerName).SetNextSelected(playerName);

                if (skinSelected[(byte)playerName] != skinId)
                {
                    skinSelected[(byte)playerName] = (byte)skinId;
                    updateSkinSelected?.Invoke((Byte)playerName, skinSelected[(byte)playerName]);
                }
            }

            public void SetPreviousSkin(GamePlayer.PlayerName playerName)
            {
                int skinId = GameConfigManager.GetSkinConfig(playerName).SetPreviousSelected(playerName);

                if (skinSelected[(byte)playerName] != skinId)
                {
                    skinSelected[(byte)playerName] = (byte)skinId;
                    updateSkinSelected?.Invoke((Byte)playerName, skinSelected[(byte)playerName]);
                }
            }

            public void SetSkin(GamePlayer.PlayerName playerName, int skinId)
            {
                GameConfigManager.GetSkinConfig(playerName).SetSelected(playerName, skinId);

                if (skinSelected[(byte)playerName] != skinId)
                {
                    skinSelected[(byte)playerName] = (byte)skinId;
                    updateSkinSelected?.Invoke((Byte)playerName, skinSelected[(byte)playerName]);
                }
            }

            public bool IsNetworkDirty()
            {
                return isPlayerDirty || isTimerDirty;
            }

            /// <summary>
            /// Must add bits in exactly the order NetworkSerialize writes fields: four slot bits
            /// that all take isPlayerDirty, then the timer bit and then the startingLevel bit, both
            /// taking isTimerDirty.
            /// </summary>
            public void NetworkDirtyBits(ref UInt64 dirtyBits, ref int counter)
            {
                for (Byte i = 0; i < PLAYER_NUMBER_MAX; i++)
                {
                    NetworkSerializableUtils.NetworkDirtyBits(isPlayerDirty, ref dirtyBits, ref counter);
                }

                NetworkSerializableUtils.NetworkDirtyBits(isTimerDirty, ref dirtyBits, ref counter);

                NetworkSerializableUtils.NetworkDirtyBits(isTimerDirty, ref dirtyBits, ref counter);
            }

            public void NetworkSerialize(NetworkWriter writer, ref int counter, bool initialState)
            {
                for (Byte i = 0; i < PLAYER_NUMBER_MAX; i++)
                {
                    // In the initial state every field is written, whatever the dirty flags say.
                    NetworkSerializableUtils.NetworkSerializeBoolean(writer, ref counter, isPlayerDirty || initialState, partyPlayerData[i].selected);
                }

                NetworkSerializableUtils.NetworkSerializeFloat(writer, ref counter, isTimerDirty || initialState, startLevelTimer);

                NetworkSerializableUtils.NetworkSerializeBoolean(writer, ref counter, isTimerDirty || initialState, startingLevel);
            }

            public void NetworkResetDirty()
            {
                isPlayerDirty = false;
                isTimerDirty = false;
            }

            /// <summary>
            /// Reads fields in write order and fires the matching callback only for values that
            /// actually changed; it returns whether any did.
            /// </summary>
            public bool NetworkDeserialize(NetworkReader reader, UInt64 dirtyBits, ref int counter, bool initialState)
            {
                bool result = false;

                for (Byte i = 0; i < PLAYER_NUMBER_MAX; i++)
                {
                    if (NetworkSerializableUtils.NetworkDeserializeBoolean(reader, dirtyBits, ref counter, initialState, ref partyPlayerData[i].selected))
                    {
                        updatePartyPlayerDataSelected?.Invoke((Byte)i, partyPlayerData[i].playerName, partyPlayerData[i].selected);
                        result = true;
                    }
                }

                // Selections are read first, so ShouldShowTimer here already reflects the received
                // selections.
                if (NetworkSerializableUtils.NetworkDeserializeFloat(reader, dirtyBits, ref counter, initialState, ref startLevelTimer))
                {
                    updateStartLevelTimer?.Invoke(startLevelTimer, startLevelTimerMax, ShouldShowTimer());
                    result = true;
                }

                if (NetworkSerializableUtils.NetworkDeserializeBoolean(reader, dirtyBits, ref counter, initialState, ref startingLevel))
                {
                    updateStartingLevel?.Invoke(startingLevel);
                    result = true;
                }

                return result;
            }
        }
    }
}
