/*
 * Routes game-state changes across the Mirror connection or applies them locally: damage taken,
 * objective and quest transitions, quest actions, ready flags, lobby commands, party membership
 * and names, and buff add, replace and remove. The commands ask GetSynchronizationAction what to
 * do, either directly or through a private instance method. Offline applies the change straight to
 * the local managers. OnlineSend serializes a small payload into the cached writer and hands it,
 * with a MessageId, to the send helpers on the static instance. Any other action does nothing. On
 * the receiving side, the matching private static ...Deserialize method reads the fields back in
 * the order they were written and applies them through ObjectiveManager, QuestManager,
 * MassPartyManager, NetworkMatchLobbyMenu or BuffComponent, so a write added or reordered in a
 * serializer needs the same change in its reader.
 */
using SolvaVo.Networking;
using Mirror;
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public partial class FreeBladesNetworkPlayer : MassDontDestroyOnLoadNetworkBehaviour
    {
        #region Player Rpc Synchronization

        #region RpcPlayerSetDamageTaken

        //--------------------------------------------------
        //Messages to Player
        //--------------------------------------------------
        private static void PlayerSetDamageTakenDeserialize(int playerId, NetworkReader onDeserializeReader)
        {
            // The payload is a single float. It is forwarded together with the player id fixed by
            // whichever numbered wrapper was invoked.
            float damageTaken = onDeserializeReader.ReadSingle();
            GameInputManager.NetworkSetDamageTaken(playerId, damageTaken);
        }

        /// <summary>
        /// Each numbered wrapper fixes one of the player ids 0 to 3, which gives a handler that
        /// takes only a reader, like the other deserializers in this class. Ids above 3 have no
        /// wrapper here.
        /// </summary>
        private static void PlayerSetDamageTaken0Deserialize(NetworkReader onDeserializeReader)
        {
            PlayerSetDamageTakenDeserialize(0, onDeserializeReader);
        }

        private static void PlayerSetDamageTaken1Deserialize(NetworkReader onDeserializeReader)
        {
            PlayerSetDamageTakenDeserialize(1, onDeserializeReader);
        }

        private static void PlayerSetDamageTaken2Deserialize(NetworkReader onDeserializeReader)
        {
            PlayerSetDamageTakenDeserialize(2, onDeserializeReader);
        }

        private static void PlayerSetDamageTaken3Deserialize(NetworkReader onDeserializeReader)
        {
            PlayerSetDamageTakenDeserialize(3, onDeserializeReader);
        }

        #endregion RpcPlayerSetDamageTaken
        #endregion Player Rpc Synchronization

        #region PlayerCommands

        /// <summary>
        /// Sends one float under commandId through the general _ArraySendData path, not the
        /// OnlyForServer helpers used by the host commands further down.
        /// </summary>
        private void _FloatSynchronized(FreeBladesNetworkPlayer.MessageId commandId, float value)
        {
            _ArraySendData(commandId, FloatSerialize(value));
        }

        public static ArraySegment<byte> FloatSerialize(float value)
        {
            // SetLength(0) discards any bytes an earlier serialize left in the cached writer, so
            // the returned segment holds only this one four-byte single.
            NetworkWriter serializeWriter = CachedSerializeWriter();
            serializeWriter.SetLength(0);
            serializeWriter.WriteSingle(value);
            return serializeWriter.ToArraySegment();
        }
        #endregion PlayerCommands

        #region ObjectiveCommands
        public static void ResetObjective(SynchronizationType synchronization, string objectiveId)
        {
            // OnlineSend transmits only the id and leaves the reset to the receiving handler.
            // Offline resolves and resets immediately. Any other action leaves the objective
            // untouched. With no instance, the online send is skipped without any error.
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._StringSynchronized(MessageId.ResetObjectiveId, objectiveId);
                    break;
                case SynchronizationAction.Offline:
                    // An id that ObjectiveManager cannot resolve is ignored rather than raising.
                    ObjectiveBase objective1 = ObjectiveManager.GetObjectiveWithId(objectiveId);
                    if (objective1 != null)
                        objective1.ResetObjective();
                    break;
            }
        }
        private static void ResetObjectiveDeserialize(NetworkReader onDeserializeReader)
        {
            // The payload is only the objective id string written by StringSerialize. An unknown
            // id on the receiving peer is a no-op.
            ObjectiveBase objective = ObjectiveManager.GetObjectiveWithId(onDeserializeReader.ReadString());
            if (objective != null)
                objective.ResetObjective();
        }

        /// <summary>
        /// Same shape as ResetObjective. It differs only in the MessageId sent and the
        /// ObjectiveBase method called, here StartObjective.
        /// </summary>
        public static void StartObjective(SynchronizationType synchronization, string objectiveId)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._StringSynchronized(MessageId.StartObjectiveId, objectiveId);
                    break;
                case SynchronizationAction.Offline:
                    ObjectiveBase objective1 = ObjectiveManager.GetObjectiveWithId(objectiveId);
                    if (objective1 != null)
                        objective1.StartObjective();
                    break;
            }
        }
        private static void StartObjectiveDeserialize(NetworkReader onDeserializeReader)
        {
            // Reads back the single id string and starts the objective if this peer knows it.
            ObjectiveBase objective = ObjectiveManager.GetObjectiveWithId(onDeserializeReader.ReadString());
            if (objective != null)
                objective.StartObjective();

        }

        /// <summary>
        /// Same send-or-apply pattern, using CompleteObjectiveId and CompleteObjective.
        /// </summary>
        public static void CompleteObjective(SynchronizationType synchronization, string objectiveId)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._StringSynchronized(MessageId.CompleteObjectiveId, objectiveId);
                    break;
                case SynchronizationAction.Offline:
                    ObjectiveBase objective1 = ObjectiveManager.GetObjectiveWithId(objectiveId);
                    if (objective1 != null)
                        objective1.CompleteObjective();
                    break;
            }
        }
        private static void CompleteObjectiveDeserialize(NetworkReader onDeserializeReader)
        {
            ObjectiveBase objective = ObjectiveManager.GetObjectiveWithId(onDeserializeReader.ReadString());
            if (objective != null)
                objective.CompleteObjective();
        }

        /// <summary>
        /// Same send-or-apply pattern, using CancelObjectiveId and CancelObjective.
        /// </summary>
        public static void CancelObjective(SynchronizationType synchronization, string objectiveId)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._StringSynchronized(MessageId.CancelObjectiveId, objectiveId);
                    break;
                case SynchronizationAction.Offline:
                    ObjectiveBase objective1 = ObjectiveManager.GetObjectiveWithId(objectiveId);
                    if (objective1 != null)
                        objective1.CancelObjective();
                    break;
            }
        }
        private static void CancelObjectiveDeserialize(NetworkReader onDeserializeReader)
        {
            ObjectiveBase objective = ObjectiveManager.GetObjectiveWithId(onDeserializeReader.ReadString());
            if (objective != null)
                objective.CancelObjective();
        }

        /// <summary>
        /// Same send-or-apply pattern, using FinishObjectiveId and FinishObjective.
        /// </summary>
        public static void FinishObjective(SynchronizationType synchronization, string objectiveId)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._StringSynchronized(MessageId.FinishObjectiveId, objectiveId);
                    break;
                case SynchronizationAction.Offline:
                    ObjectiveBase objective1 = ObjectiveManager.GetObjectiveWithId(objectiveId);
                    if (objective1 != null)
                        objective1.FinishObjective();
                    break;
            }
        }
        private static void FinishObjectiveDeserialize(NetworkReader onDeserializeReader)
        {
            ObjectiveBase objective = ObjectiveManager.GetObjectiveWithId(onDeserializeReader.ReadString());
            if (objective != null)
                objective.FinishObjective();
        }

        /// <summary>
        /// Same send-or-apply pattern, using FailObjectiveId and FailObjective.
        /// </summary>
        public static void FailObjective(SynchronizationType synchronization, string objectiveId)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._StringSynchronized(MessageId.FailObjectiveId, objectiveId);
                    break;
                case SynchronizationAction.Offline:
                    ObjectiveBase objective1 = ObjectiveManager.GetObjectiveWithId(objectiveId);
                    if (objective1 != null)
                        objective1.FailObjective();
                    break;
            }
        }
        private static void FailObjectiveDeserialize(NetworkReader onDeserializeReader)
        {
            ObjectiveBase objective = ObjectiveManager.GetObjectiveWithId(onDeserializeReader.ReadString());
            if (objective != null)
                objective.FailObjective();
        }
        #endregion ObjectiveCommands

        #region Quest

        public static void SetAction(SynchronizationType synchronization, string actionName, bool enable)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    // The flag is encoded in the choice of message id, EnableActionId or
                    // DisableActionId. The payload therefore carries only the action name, and the
                    // two handlers below restore true or false from which id arrived.
                    if (instance != null)
                        instance._StringSynchronized(enable ? MessageId.EnableActionId : MessageId.DisableActionId, actionName);
                    break;
                case SynchronizationAction.Offline:
                    QuestManager.SetAction(actionName, enable);
                    break;
            }
        }
        private static void EnableActionDeserialize(NetworkReader onDeserializeReader)
        {
            QuestManager.SetAction(onDeserializeReader.ReadString(), true);
        }
        private static void DisableActionDeserialize(NetworkReader onDeserializeReader)
        {
            QuestManager.SetAction(onDeserializeReader.ReadString(), false);
        }

        public static void SetQuestProgress(SynchronizationType synchronization, string questName, byte questProgress)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    // Progress is not written into the payload. It is mapped to one of four
                    // message ids, and the receiver rebuilds the value. Only 0, 2, 10 and 20 have
                    // ids. Any other value, say 5, keeps this default, so remote peers receive 0
                    // while the Offline branch passes 5 through unchanged.
                    MessageId messageId = MessageId.SetQuestNotStartedId;
                    switch (questProgress)
                    {
                        case 0:
                            messageId = MessageId.SetQuestNotStartedId;
                            break;
                        case 2:
                            messageId = MessageId.SetQuestRestartingId;
                            break;
                        case 10:
                            messageId = MessageId.SetQuestRunningId;
                            break;
                        case 20:
                            messageId = MessageId.SetQuestFinishedId;
                            break;
                    }
                    // The mapping runs even with no instance; only the send itself is skipped.
                    if (instance != null)
                        instance._StringSynchronized(messageId, questName);
                    break;
                case SynchronizationAction.Offline:
                    QuestManager.SetQuestProgress(questName, questProgress);
                    break;
            }
        }
        /// <summary>
        /// Each of these four handlers restores the fixed progress value its message id is mapped
        /// from above: 0, 2, 10 or 20 respectively.
        /// </summary>
        private static void SetQuestNotStartedDeserialize(NetworkReader onDeserializeReader)
        {
            QuestManager.SetQuestProgress(onDeserializeReader.ReadString(), 0);
        }
        private static void SetQuestRestartingDeserialize(NetworkReader onDeserializeReader)
        {
            QuestManager.SetQuestProgress(onDeserializeReader.ReadString(), 2);
        }
        private static void SetQuestRunningDeserialize(NetworkReader onDeserializeReader)
        {
            QuestManager.SetQuestProgress(onDeserializeReader.ReadString(), 10);
        }
        private static void SetQuestFinishedDeserialize(NetworkReader onDeserializeReader)
        {
            QuestManager.SetQuestProgress(onDeserializeReader.ReadString(), 20);
        }
        
        #endregion Quest

        #region General Commands

        //--------------------------------------------------
        //FsmCommands
        //--------------------------------------------------
        private static void FsmStartGameStoryExtraLevelActionDeserialize(NetworkReader onDeserializeReader)
        {
        }
        /// <summary>
        /// Sends one string under commandId through the general _ArraySendData path. All the
        /// objective and quest commands above go through here.
        /// </summary>
        private void _StringSynchronized(FreeBladesNetworkPlayer.MessageId commandId, string value)
        {
            _ArraySendData(commandId, StringSerialize(value));
        }

        public static ArraySegment<byte> StringSerialize(string value)
        {
            // The writer is cleared first for the same reason as in FloatSerialize. WriteString
            // stores the length with the text, so ReadString on the other side knows where the
            // string ends.
            NetworkWriter serializeWriter = CachedSerializeWriter();
            serializeWriter.SetLength(0);
            serializeWriter.WriteString(value);
            return serializeWriter.ToArraySegment();
        }

        //--------------------------------------------------
        //Networking Host Cmds
        //--------------------------------------------------
        public static void PlayerReady(SynchronizationType synchronization)
        {
            // Readiness is sent only to the server and has no offline effect. Offline is listed
            // explicitly but does nothing.
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._VoidSynchronizedOnlyForServer(MessageId.PlayerReadyId);
                    break;
                case SynchronizationAction.Offline:
                    break;
            }
        }

        private static void PlayerReadyDeserialize(NetworkReader onDeserializeReader)
        {
            // Reached through the server-only send. It sets the synchronized ready flag and marks
            // dirty bit 1, so Mirror includes this behaviour's state in its next sync to
            // observers.
            instance.Networkready = true;
            instance.SetDirtyBit(1L);
        }
        public static void PlayerNotReady(SynchronizationType synchronization)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._VoidSynchronizedOnlyForServer(MessageId.PlayerNotReadyId);
                    break;
                case SynchronizationAction.Offline:
                    break;
            }
        }
        private static void PlayerNotReadyDeserialize(NetworkReader onDeserializeReader)
        {
            // Mirror of PlayerReadyDeserialize. It clears the flag and marks the same dirty bit so
            // the change propagates.
            instance.Networkready = false;
            instance.SetDirtyBit(1L);
        }
        public static void MenuRoosterCommand(SynchronizationType synchronization, int commandId, int parameter)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                // Both ints go to the server in the order commandId, parameter. When offline, the
                // command is dropped.
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._IntSynchronizedOnlyForServer(MessageId.MenuRoosterCommandId, commandId, parameter);
                    break;
                case SynchronizationAction.Offline:
                    break;
            }
        }
        private static void MenuRoosterCommandDeserialize(NetworkReader onDeserializeReader)
        {
            // The read order must match the send order, commandId first and then parameter, before
            // both are handed to the lobby menu.
            int commandId = onDeserializeReader.ReadInt32();
            int parameter = onDeserializeReader.ReadInt32();
            NetworkMatchLobbyMenu.VoidCommandToServer(commandId, parameter);
        }

        //--------------------------------------------------
        //Local Cmds
        //--------------------------------------------------
        public static void AddPartyMember(PartyMember partyMember)
        {
            if (instance != null)
                instance._AddPartyMember(partyMember);
        }

        private void _AddPartyMember(PartyMember partyMember)
        {
            // Only members controlled by a LOCAL_PLAYER are announced. Null or non-local members
            // return before any network check.
            if (partyMember == null || partyMember.controllerType != PartyMember.ControllerType.LOCAL_PLAYER)
                return;

            // The action is always evaluated for FromLocalPlayer, whoever called AddPartyMember.
            switch (GetSynchronizationAction(SynchronizationType.FromLocalPlayer))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._ArraySendDataOnlyForServer(MessageId.AddPartyMemberId, AddPartyMemberSerialize(GetConnectionId(), partyMember));
                    break;
                case SynchronizationAction.Offline:
                    break;
            }
        }

        public static ArraySegment<byte> AddPartyMemberSerialize(uint connectionId, PartyMember partyMember)
        {
            NetworkWriter serializeWriter = CachedSerializeWriter();
            serializeWriter.SetLength(0);
            // The write order is connection id, controllerId, platformType, platformId,
            // platformName, then the name as one byte. AddPartyMemberDeserialize consumes the
            // fields in that exact order.
            serializeWriter.WriteUInt32(connectionId);
            serializeWriter.WriteInt32(partyMember.controllerId);
            serializeWriter.WriteInt32(partyMember.platformType);
            serializeWriter.WriteString(partyMember.platformId);
            serializeWriter.WriteString(partyMember.platformName);
            // playerName is narrowed to a byte to match the ReadByte on the receiver.
            serializeWriter.WriteByte((byte)partyMember.playerName);
            return serializeWriter.ToArraySegment();
        }

        private static void AddPartyMemberDeserialize(NetworkReader onDeserializeReader)
        {
            uint connectionId = onDeserializeReader.ReadUInt32();
            // The leading id is looked up among the spawned identities. With no match, the rest of
            // the payload stays unread and no member is added.
            if(NetworkIdentity.spawned.TryGetValue(connectionId, out NetworkIdentity controller))
            {
                // C# evaluates arguments left to right, so these reads consume controllerId,
                // platformType, platformId, platformName and the name byte in the order
                // AddPartyMemberSerialize wrote them. Reordering the arguments would scramble the
                // fields. The found identity's connectionToClient is passed along with the id.
                MassPartyManager.GetLocalParty().networkParty.AddPartyMemberOnServer(controller.connectionToClient, connectionId
                    , onDeserializeReader.ReadInt32(), onDeserializeReader.ReadInt32()
                    , onDeserializeReader.ReadString(), onDeserializeReader.ReadString()
                    , onDeserializeReader.ReadByte());
            }
        }

        public static bool RemovePartyMember(byte playerId, PartyMember partyMember)
        {
            // Returns true only when a removal message was handed to the server. It returns false
            // when there is no instance, the member is null or not a local player, or the action
            // is anything but OnlineSend.
            if (instance != null)
                return instance._RemovePartyMember(playerId, partyMember);

            return false;
        }

        private bool _RemovePartyMember(byte playerId, PartyMember partyMember)
        {
            if (partyMember == null || partyMember.controllerType != PartyMember.ControllerType.LOCAL_PLAYER)
                return false;

            switch (GetSynchronizationAction(SynchronizationType.FromLocalPlayer))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._ArraySendDataOnlyForServer(MessageId.RemovePartyMemberId, RemovePartyMemberSerialize(playerId, partyMember));
                    return true;
            }

            return false;
        }

        public static ArraySegment<byte> RemovePartyMemberSerialize(byte playerId, PartyMember partyMember)
        {
            NetworkWriter serializeWriter = CachedSerializeWriter();
            serializeWriter.SetLength(0);
            // Only playerId goes on the wire, so the receiver reads exactly one byte.
            serializeWriter.WriteByte(playerId);
            return serializeWriter.ToArraySegment();
        }
        
        private static void RemovePartyMemberDeserialize(NetworkReader onDeserializeReader)
        {
            byte playerId = onDeserializeReader.ReadByte();
            // The byte goes straight to the server-side party. Unlike add and rename, no
            // connection id is carried or checked.
            MassPartyManager.GetLocalParty().networkParty.RemovePartyMemberOnServer(playerId);
        }

        public static void ChangePartyMemberName(SynchronizationType synchronization, int playerId, GamePlayer.PlayerName playerName)
        {
            if (instance != null)
                instance._ChangePartyMemberName(synchronization, playerId, playerName);
        }

        private void _ChangePartyMemberName(SynchronizationType synchronization, int playerId, GamePlayer.PlayerName playerName)
        {
            // On the server this returns at once, so only clients ever send a rename request.
            if (isServer) return;

            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._ArraySendDataOnlyForServer(MessageId.ChangePartyMemberNameId, ChangePartyMemberNameSerialize(GetConnectionId(), playerId, playerName));
                    break;
                case SynchronizationAction.Offline:
                    break;
            }
        }

        public static ArraySegment<byte> ChangePartyMemberNameSerialize(uint connectionId, int playerId, GamePlayer.PlayerName playerName)
        {
            NetworkWriter serializeWriter = CachedSerializeWriter();
            serializeWriter.SetLength(0);
            serializeWriter.WriteUInt32(connectionId);
            // Both playerId and playerName are narrowed to one byte each. A playerId above 255
            // wraps; for example, 257 is sent as 1.
            serializeWriter.WriteByte((byte)playerId);
            serializeWriter.WriteByte((byte)playerName);
            return serializeWriter.ToArraySegment();
        }

        private static void ChangePartyMemberNameDeserialize(NetworkReader onDeserializeReader)
        {
            uint connectionId = onDeserializeReader.ReadUInt32();
            // The identity lookup only gates the rename. After the uint, the remaining two bytes
            // are the player id and then the name, read left to right as arguments.
            if(NetworkIdentity.spawned.TryGetValue(connectionId, out NetworkIdentity controller))
            {
                MassPartyManager.GetLocalParty().ChangePlayerName(onDeserializeReader.ReadByte()
                    , (GamePlayer.PlayerName)onDeserializeReader.ReadByte());
            }
        }
        #endregion General Commands

        #region Network Buff
        public static void NetworkAddBuffCached(SynchronizationType synchronization, BuffComponent buffComponent, BuffElement buffElement, IBuffTarget target)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    // A connection id of 0 stops the send before anything is serialized.
                    uint connectionId = GetConnectionId();
                    if (connectionId == 0) return; //Error: Buff component is not braing send to other players

                    if (instance != null)
                        instance._ArraySendData(MessageId.NetworkAddBuffCachedId, NetworkAddBuffCachedSerialize(connectionId, buffComponent, target, buffElement));
                    break;
                case SynchronizationAction.Offline:
                    break;
            }
        }
        public static ArraySegment<byte> NetworkAddBuffCachedSerialize(uint connectionId, BuffComponent buffComponent, IBuffTarget target, BuffElement buffElement)
        {
            NetworkWriter serializeWriter = CachedSerializeWriter();
            // Layout: sender connection id, the buff component's object, the target's object, then
            // the buff element. The ?. chains pass null when the component, the target or the
            // target's component is missing.
            serializeWriter.SetLength(0);
            serializeWriter.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(serializeWriter, buffComponent?.gameObject);
            NetworkChild.NetworkWrite(serializeWriter, target?.buffComponent?.gameObject);
            BuffComponent.SerializeBuffElement(serializeWriter, buffElement);
            return serializeWriter.ToArraySegment();
        }

        private static void NetworkAddBuffCachedDeserialize(NetworkReader onDeserializeReader)
        {
            uint connectionId = onDeserializeReader.ReadUInt32();
            // A peer ignores buff messages that carry its own connection id.
            if (connectionId == GetConnectionId()) return;

            // Component and target are read in the order they were written, before the buff
            // element, which DeserializeBuffElementAddBuffCached reads from the same reader. If
            // the component does not resolve, the element bytes are left unread.
            BuffComponent buffComponent = NetworkChild.NetworkReadComponent<BuffComponent>(onDeserializeReader);
            IBuffTarget target = NetworkChild.NetworkReadIBuffTarget(onDeserializeReader);
            if (buffComponent != null)
                BuffComponent.DeserializeBuffElementAddBuffCached(onDeserializeReader, buffComponent, target);
        }

        /// <summary>
        /// Same layout, connection-id guard and echo filter as the add message. Only the message id
        /// and the BuffComponent method applied on the receiver differ.
        /// </summary>
        public static void NetworkReplaceBuffCached(SynchronizationType synchronization, BuffComponent buffComponent, BuffElement buffElement, IBuffTarget target)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    uint connectionId = GetConnectionId();
                    if (connectionId == 0) return; //Error: Buff component is not braing send to other players

                    if (instance != null)
                        instance._ArraySendData(MessageId.NetworkReplaceBuffCachedId, NetworkReplaceBuffCachedSerialize(connectionId, buffComponent, target, buffElement));
                    break;
                case SynchronizationAction.Offline:
                    break;
            }
        }
        public static ArraySegment<byte> NetworkReplaceBuffCachedSerialize(uint connectionId, BuffComponent buffComponent, IBuffTarget target, BuffElement buffElement)
        {
            NetworkWriter serializeWriter = CachedSerializeWriter();
            serializeWriter.SetLength(0);
            serializeWriter.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(serializeWriter, buffComponent?.gameObject);
            NetworkChild.NetworkWrite(serializeWriter, target?.buffComponent?.gameObject);
            BuffComponent.SerializeBuffElement(serializeWriter, buffElement);
            return serializeWriter.ToArraySegment();
        }

        private static void NetworkReplaceBuffCachedDeserialize(NetworkReader onDeserializeReader)
        {
            uint connectionId = onDeserializeReader.ReadUInt32();
            // Same echo filter as the add handler: a message that carries this peer's connection
            // id is skipped.
            if (connectionId == GetConnectionId()) return;

            BuffComponent buffComponent = NetworkChild.NetworkReadComponent<BuffComponent>(onDeserializeReader);
            IBuffTarget target = NetworkChild.NetworkReadIBuffTarget(onDeserializeReader);
            if (buffComponent != null)
                BuffComponent.DeserializeBuffElementReplaceBuffCached(onDeserializeReader, buffComponent, target);
        }

        public static void NetworkRemoveBuffCached(SynchronizationType synchronization, BuffComponent buffComponent, int buffId)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    uint connectionId = GetConnectionId();
                    if (connectionId == 0) return; //Error: Buff component is not braing send to other players

                    if (instance != null)
                        instance._ArraySendData(MessageId.NetworkRemoveBuffCachedId, NetworkRemoveBuffCachedSerialize(connectionId, buffComponent, buffId));
                    break;
                case SynchronizationAction.Offline:
                    break;
            }
        }
        /// <summary>
        /// Carries a plain int buff id instead of a full element, after the sender id and the
        /// component's object.
        /// </summary>
        public static ArraySegment<byte> NetworkRemoveBuffCachedSerialize(uint connectionId, BuffComponent buffComponent, int buffId)
        {
            NetworkWriter serializeWriter = CachedSerializeWriter();
            serializeWriter.SetLength(0);
            serializeWriter.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(serializeWriter, buffComponent?.gameObject);
            serializeWriter.WriteInt32(buffId);
            return serializeWriter.ToArraySegment();
        }

        private static void NetworkRemoveBuffCachedDeserialize(NetworkReader onDeserializeReader)
        {
            uint connectionId = onDeserializeReader.ReadUInt32();
            // Same echo filter as the other buff handlers.
            if (connectionId == GetConnectionId()) return;

            BuffComponent buffComponent = NetworkChild.NetworkReadComponent<BuffComponent>(onDeserializeReader);
            if (buffComponent != null)
            {
                // buffId is read only after the component resolves. When it does not, the handler
                // returns without consuming it.
                int buffId = onDeserializeReader.ReadInt32();
                buffComponent.RemoveBuffCached(buffId);
            }
        }

        #endregion Network Buff
    }
}
