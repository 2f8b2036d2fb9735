/*
 * Holds one party slot's controller identity (connection id, controller id, platform type,
 * platform id, platform name and player name) and replicates it through Mirror's NetworkWriter and
 * NetworkReader via NetworkSerializableUtils helpers. Mutating methods call SetNetworkDirty, which
 * flags both this member and its owning party's networkParty for sending. On the sending side,
 * NetworkDirtyBits, NetworkSerialize and NetworkResetDirty act on that flag, and
 * NetworkDeserialize reads the same six fields in the same order on the receiving side. The
 * receiver does not get controllerType directly; it recomputes it from connectionId. Local members
 * also load input config through InputModuleManager and fetch platform identity through MassPack.
 */
using Mirror;
using System;
using UnityEngine;
using static SolvaVo.FreeBlades.GamePlayer;
using SolvaVo.FreeBlades;
using SolvaVo.Networking.Internal;
using UnityEngine.EventSystems;

namespace SolvaVo.Networking
{
    /// <summary>
    /// Unity serializes the public fields of a [Serializable] class; the private party reference
    /// and dirty flag are not serialized.
    /// </summary>
    [Serializable]
    public class PartyMember : INetworkSerializable
    {
        /// <summary>
        /// NONE marks an empty slot; LOCAL_PLAYER is a controller on this machine; REMOTE_PLAYER
        /// belongs to another connection.
        /// </summary>
        public enum ControllerType
        {
            NONE,
            LOCAL_PLAYER,
            REMOTE_PLAYER
        }

        #region Properties
        // Network-replicated data
        public uint connectionId;
        /// <summary>
        /// Never written by NetworkSerialize; receivers derive it from connectionId in
        /// NetworkDeserialize.
        /// </summary>
        public ControllerType controllerType;
        /// <summary>
        /// Sent as a byte, so values above 255 wrap: a controllerId of 300 arrives as 44.
        /// </summary>
        public int controllerId;
        /// <summary>
        /// Also sent as a single byte, so it has the same 0 to 255 range.
        /// </summary>
        public int platformType;
        public string platformId;
        public string platformName;
        /// <summary>
        /// Replicated as a byte cast of the enum, so the enum's values must fit in 0 to 255.
        /// </summary>
        public PlayerName playerName;
        /// <summary>
        /// Must be non-null before SetNetworkDirty runs, because that method dereferences
        /// party.networkParty.
        /// </summary>
        private Party party;
        
        // Non-replicated data
        private static Action<int, PartyMember> updateActions;
        /// <summary>
        /// Set by SetNetworkDirty and cleared only by NetworkResetDirty; NetworkSerialize reads it
        /// but does not clear it.
        /// </summary>
        private bool isNetworkDirty = false;
        #endregion

        #region Consumers
        public bool IsControllerTypeNone() { return controllerType == ControllerType.NONE; } 
        
        public bool IsControllerTypeLocal() { return controllerType == ControllerType.LOCAL_PLAYER; } 
        
        public bool IsControllerTypeRemote() { return controllerType == ControllerType.REMOTE_PLAYER; } 
        #endregion
        
        #region Lifecycle
        /// <summary>
        /// party is assigned before Clear because Clear ends with SetNetworkDirty, which needs
        /// party; a new member therefore starts dirty.
        /// </summary>
        public PartyMember(Party party) 
        {
            this.party = party;
            Clear(party);
        }
        
        /// <summary>
        /// Resets the slot to empty with PlayerName.Tetsuo as the default name, and marks it dirty
        /// so the cleared state is replicated.
        /// </summary>
        public void Clear(Party party)
        {
            this.party = party;
            controllerType = ControllerType.NONE;
            connectionId = 0;
            controllerId = 0;
            platformType = 0;
            platformId = "";
            platformName = "";
            playerName = PlayerName.Tetsuo;

            SetNetworkDirty();
        }

        /// <summary>
        /// Copies the replicated fields but keeps this member's own party reference; if the copied
        /// type is LOCAL_PLAYER, that controller's input config is loaded.
        /// </summary>
        public void CopyFrom(PartyMember target)
        {
            controllerType = target.controllerType;
            connectionId = target.connectionId;
            controllerId = target.controllerId;
            platformType = target.platformType;
            platformId = target.platformId;
            platformName = target.platformName;
            playerName = target.playerName;

            SetNetworkDirty();

            if (controllerType == ControllerType.LOCAL_PLAYER)
            {
                InputModuleManager.LoadPlayerInputConfig(controllerId, platformId);
            }
        }
        #endregion
      
        #region Updates
        /// <summary>
        /// Only a LOCAL_PLAYER member accepts a new connection id; any other type returns false and
        /// nothing changes.
        /// </summary>
        public bool SetConnectionId(uint connectionId)
        {
            if (controllerType == ControllerType.LOCAL_PLAYER)
            {
                SetNetworkDirty();
                
                this.connectionId = connectionId;
                
                return true;
            }

            return false;
        }
        #endregion
        
        #region Actions
        /// <summary>
        /// Both members must be non-empty, and controllerId, platformType and platformId must
        /// match; connectionId, platformName, playerName and local versus remote type are ignored.
        /// </summary>
        public bool IsEqual(PartyMember target)
        {
            return (controllerType != ControllerType.NONE) &&
                   (target.controllerType != ControllerType.NONE) &&
                   (target.controllerId == controllerId) &&
                   (target.platformType == platformType) &&
                   (target.platformId == platformId);
        }

        /// <summary>
        /// Stricter than IsEqual: both members must be LOCAL_PLAYER.
        /// </summary>
        public bool IsLocalEqual(PartyMember target)
        {
            return (controllerType == ControllerType.LOCAL_PLAYER) &&
                   (target.controllerType == controllerType) &&
                   (target.controllerId == controllerId) &&
                   (target.platformType == platformType) &&
                   (target.platformId == platformId);
        }

        /// <summary>
        /// Returns true if MassPack reported a changed platform id or name (the fields are then
        /// updated and pushed to OnlineNetworkManager), false if they are unchanged, and true if
        /// the lookup fails.
        /// </summary>
        public bool RefreshLocalController()
        {
            int activePadId = InputModuleManager.GetActivePadId(controllerId);

            // -1 means no active pad for this controller, so pad 0 is used instead.
            if (activePadId == -1)
            {
                activePadId = 0;
            }

            if (MassPack.GetLocalUserData(activePadId, out var _platformId, out var _platformName))
            {
                if ((platformId != _platformId) || (platformName != _platformName))
                {
                    platformId = _platformId;
                    platformName = _platformName;
                    OnlineNetworkManager.RefreshUserPlatformData(controllerId, activePadId, platformId, platformName);
                    return true;
                }
                return false;
            }
            return true;
        }

        public bool IsPartyMainUser()
        {
            InputModuleManager.GetActivePadId(controllerId);
            return false;
        }
        
        /// <summary>
        /// Because platformId and platformName are passed as out arguments, they are overwritten by
        /// MassPack even when the lookup fails and the method returns false; in that case the other
        /// fields keep their old values.
        /// </summary>
        public bool AddLocalController(int controllerId)
        {
            var activePadId = InputModuleManager.GetActivePadId(controllerId);
            if (activePadId == -1)
            {
                activePadId = 0;
            }

            if (MassPack.GetLocalUserData(activePadId, out platformId, out platformName))
            {
                OnlineNetworkManager.RefreshUserPlatformData(controllerId, activePadId, platformId, platformName);
            }
            else
            {
                return false;
            }
            
            controllerType = ControllerType.LOCAL_PLAYER;
            this.controllerId = controllerId;
            // The platform type comes from the current user data, not from the pad lookup.
            platformType = UserData.GetCurrentPlatformType();

            SetNetworkDirty();
            
            if (controllerType == ControllerType.LOCAL_PLAYER)
            {
                InputModuleManager.LoadPlayerInputConfig(controllerId, platformId);
            }
            
            return true;
        }

        /// <summary>
        /// Has no NONE branch: connectionId is compared with this process's player connection, so
        /// every id, including 0, gives LOCAL_PLAYER or REMOTE_PLAYER. It does not load input
        /// config, and it always returns true.
        /// </summary>
        public bool AddPartyController(uint connectionId, int controllerId, int platformType, string platformId, string platformName, PlayerName playerName)
        {
            this.connectionId = connectionId;
            
            if (connectionId == FreeBladesNetworkPlayer.GetConnectionId())
            {
                controllerType = ControllerType.LOCAL_PLAYER;
            }
            else
            {
                controllerType = ControllerType.REMOTE_PLAYER;
            }
            
            this.controllerId = controllerId;
            this.platformType = platformType;
            this.platformId = platformId;
            this.platformName = platformName;
            this.playerName = playerName;
            
            SetNetworkDirty();
            
            return true;
        }
        
        /// <summary>
        /// Copies fields from a NetworkPartyController but leaves connectionId and the dirty flag
        /// unchanged.
        /// </summary>
        public void SetFromNetworkController(NetworkPartyController networkPartyController)
        {
            if (networkPartyController.IsLocal())
            {
                controllerType = ControllerType.LOCAL_PLAYER;
            }
            else
            {
                controllerType = ControllerType.REMOTE_PLAYER;
            }
            
            controllerId = networkPartyController.controllerId;
            platformType = networkPartyController.platformType;
            platformId = networkPartyController.platformId;
            platformName = networkPartyController.platformName;
            // The controller's playerName value is cast straight to the enum without a range
            // check.
            playerName = (PlayerName)networkPartyController.playerName;

            if (controllerType == ControllerType.LOCAL_PLAYER)
            {
                InputModuleManager.LoadPlayerInputConfig(controllerId, platformId);
            }
        }
        #endregion
        
        #region Action Delegates
        /// <summary>
        /// The null-conditional call makes this a no-op when no handler is registered.
        /// </summary>
        public static void UpdateAction(int partyId, PartyMember partyMember)
        {
            updateActions?.Invoke(partyId, partyMember);
        }

        public static void RegisterUpdateAction(Action<int, PartyMember> action)
        {
            // Removing first means a handler registered twice is still invoked only once; removing
            // a handler that is not in the list does nothing.
            updateActions -= action;
            updateActions += action;
        }

        public static void UnregisterUpdateAction(Action<int, PartyMember> action)
        {
            updateActions -= action;
        }
        #endregion
        
        #region Dirty and Serialization
        /// <summary>
        /// Also marks the owning networkParty as dirty, so a change to any member triggers a
        /// party-level sync.
        /// </summary>
        public void SetNetworkDirty()
        { 
            isNetworkDirty = true;
            party.networkParty.SetNetworkDirty();
        }

        public bool IsNetworkDirty()
        {
            return isNetworkDirty;
        }
        
        /// <summary>
        /// Makes six calls, one for each field that NetworkSerialize writes, all using the same
        /// member-wide flag; the count must stay matched with both serialize methods because the
        /// shared counter is passed through each of them.
        /// </summary>
        public void NetworkDirtyBits(ref ulong dirtyBits, ref int counter)
        {
            NetworkSerializableUtils.NetworkDirtyBits(isNetworkDirty, ref dirtyBits, ref counter);    
            NetworkSerializableUtils.NetworkDirtyBits(isNetworkDirty, ref dirtyBits, ref counter);    
            NetworkSerializableUtils.NetworkDirtyBits(isNetworkDirty, ref dirtyBits, ref counter);    
            NetworkSerializableUtils.NetworkDirtyBits(isNetworkDirty, ref dirtyBits, ref counter);    
            NetworkSerializableUtils.NetworkDirtyBits(isNetworkDirty, ref dirtyBits, ref counter);    
            NetworkSerializableUtils.NetworkDirtyBits(isNetworkDirty, ref dirtyBits, ref counter);    
        }
        
        /// <summary>
        /// Each field is written only when the member is dirty or when the initial state is being
        /// sent. The field order here (connectionId, controllerId, platformType, platformId,
        /// platformName, playerName) must match NetworkDeserialize.
        /// </summary>
        public void NetworkSerialize(NetworkWriter writer, ref int counter, bool initialState)
        {
            NetworkSerializableUtils.NetworkSerializeUInt32(writer, ref counter, isNetworkDirty || initialState, connectionId);
            // The (byte) casts here truncate, as described for the fields.
            NetworkSerializableUtils.NetworkSerializeByte(writer, ref counter, isNetworkDirty || initialState, (byte)controllerId);
            NetworkSerializableUtils.NetworkSerializeByte(writer, ref counter, isNetworkDirty || initialState, (byte)platformType);
            NetworkSerializableUtils.NetworkSerializeString(writer, ref counter, isNetworkDirty || initialState, platformId);
            NetworkSerializableUtils.NetworkSerializeString(writer, ref counter, isNetworkDirty || initialState, platformName);
            NetworkSerializableUtils.NetworkSerializeByte(writer, ref counter, isNetworkDirty || initialState, (byte)playerName);
        }
        
        public void NetworkResetDirty()
        { 
            isNetworkDirty = false;
        }
        
        /// <summary>
        /// Returns true if any field was read; the fields that were not read keep their current
        /// values.
        /// </summary>
        public bool NetworkDeserialize(NetworkReader reader, ulong dirtyBits, ref int counter, bool initialState)
        {
            var networkUpdate = false;

            // This seed value is only a placeholder; connectionId is assigned only if the helper
            // reports that the field was read.
            var connectionId_ = uint.MaxValue;
            if (NetworkSerializableUtils.NetworkDeserializeUInt32(reader, dirtyBits, ref counter, initialState, ref connectionId_))
            {
                networkUpdate = true;
                this.connectionId = connectionId_;

                // A received 0 marks an empty slot, so controllerType becomes NONE; otherwise the
                // id is compared with the local player's connection to choose local or remote.
                if (this.connectionId == 0)
                {
                    controllerType = ControllerType.NONE;
                }
                else if (this.connectionId == FreeBladesNetworkPlayer.GetConnectionId())
                {
                    controllerType = ControllerType.LOCAL_PLAYER;
                }
                else
                {
                    controllerType = ControllerType.REMOTE_PLAYER;
                }
            }
            
            // Seeded with the current value truncated to a byte; controllerId is assigned only
            // when the field is actually read.
            var controllerId_ = (byte)this.controllerId;
            if (NetworkSerializableUtils.NetworkDeserializeByte(reader, dirtyBits, ref counter, initialState, ref controllerId_))
            {
                networkUpdate = true;
                this.controllerId = controllerId_;
            }
            
            var platformType_ = (byte)this.platformType;
            if (NetworkSerializableUtils.NetworkDeserializeByte(reader, dirtyBits, ref counter, initialState, ref platformType_))
            {
                networkUpdate = true;
                this.platformType = platformType_;
            }
            
            // The string fields are passed by ref, so the helper writes straight into platformId
            // and platformName.
            if (NetworkSerializableUtils.NetworkDeserializeString(reader, dirtyBits, ref counter, initialState, ref platformId))
            {
                networkUpdate = true;
            }
            
            if (NetworkSerializableUtils.NetworkDeserializeString(reader, dirtyBits, ref counter, initialState, ref platformName))
            {
                networkUpdate = true;
            }
            
            var playerName_ = (byte)this.playerName;
            if (NetworkSerializableUtils.NetworkDeserializeByte(reader, dirtyBits, ref counter, initialState, ref playerName_))
            {
                networkUpdate = true;
                // The received byte is cast back to PlayerName without a range check.
                this.playerName = (PlayerName)playerName_;
            }
            
            // The caller can use this result to decide whether to react to the update, for example
            // through UpdateAction.
            return networkUpdate;
        }
        #endregion
    }
}
