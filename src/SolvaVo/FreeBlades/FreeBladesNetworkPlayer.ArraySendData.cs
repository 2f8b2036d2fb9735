/*
 * Carries small synchronization messages (object activation, positions, chicken deaths, the party
 * member a follower targets, menus and lore buttons) between machines as a one-byte message id
 * plus a byte segment. A public entry point resolves its SynchronizationType through
 * GetSynchronizationAction. OnlineSend applies the change here (where the method does so) and
 * sends it, OnlineNone does nothing, and other actions apply it locally only. Payloads are written
 * into a ring of reused NetworkWriters and start with the sender's connection id, so a receiving
 * deserializer can skip the copy that comes back to its sender. On the server,
 * ArraySendDataReceived finds the deserializer for the id in arrayDeserializer and hands it a
 * reader over the bytes.
 */
using System;
using UnityEngine;
using Mirror;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
    public partial class FreeBladesNetworkPlayer : MassDontDestroyOnLoadNetworkBehaviour
    {
        #region Serialize cache
        /// <summary>
        /// Hands out the writers of a ring, so a returned segment stays valid until the ring comes
        /// round to its writer again.
        /// </summary>
        private static NetworkWriter CachedSerializeWriter()
        {
            // The ring is created on the first call rather than up front, and each slot stays
            // empty until it is first used.
            if (!CachedSerializeWriterInitialized)
            {
                CachedSerializeWriterArray = new NetworkWriter[MaxCachedSerializeWriterCount];
                CachedSerializeWriterInitialized = true;
            }
            // The writer in a slot is reused. A segment returned earlier from the same slot shares
            // its buffer, so it is overwritten once the ring reaches that slot again.
            NetworkWriter writer = CachedSerializeWriterArray[CurrentCachedSerializeWriter];
            if (writer == null)
            {
                writer = CachedSerializeWriterArray[CurrentCachedSerializeWriter] = new NetworkWriter();
            }
            // Advances the index modulo the ring size. With a size of 4, calls use slots 0, 1, 2,
            // 3 and then 0 again, so the fifth call overwrites the bytes of the first.
            CurrentCachedSerializeWriter = (CurrentCachedSerializeWriter + 1) % MaxCachedSerializeWriterCount;
            return writer;
        }

        public static ArraySegment<byte> NetworkSerializerNetworkChildSerialize(uint connectionId, NetworkChild networkChild)
        {
            NetworkWriter writer = CachedSerializeWriter();
            // Clears what the last user of this writer left, so the segment holds only this
            // message.
            writer.SetLength(0);
            writer.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(writer, networkChild);
            // The segment points into the writer's own buffer rather than a copy, so it has to be
            // sent before the ring comes round to this writer.
            return writer.ToArraySegment();
        }
        #endregion

        #region array send data
        /// <summary>
        /// Delivers a message to the server and to every client, the sender included; a client
        /// sends it through the server.
        /// </summary>
        private void _ArraySendData(MessageId messageId, ArraySegment<byte> byteArray)
        {
            // isServer holds on a dedicated server and on a host, so both deliver directly, while
            // a pure client goes through a command.
            if (isServer)
            {
                VoidArraySendData((byte)messageId, byteArray);
            }
            else
            {
                // The byte cast keeps only the low eight bits of the MessageId, so ids work only
                // in the range 0 to 255.
                CmdArraySendData((byte)messageId, byteArray);
            }
        }

        /// <summary>
        /// Delivers a message to the server only.
        /// </summary>
        private void _ArraySendDataOnlyForServer(MessageId messageId, ArraySegment<byte> byteArray)
        {
            if (isServer)
            {
                VoidArraySendDataOnlyForServer((byte)messageId, byteArray);
            }
            else
            {
                CmdArraySendDataOnlyForServer((byte)messageId, byteArray);
            }
        }

        /// <summary>
        /// On the server: a host applies the message through its own client's RPC, a server
        /// without a local client here.
        /// </summary>
        private void VoidArraySendData(byte commandId, ArraySegment<byte> byteArray)
        {
            // A server with no local client applies the message itself. On a host the RPC below
            // reaches its own client, so skipping the direct call keeps the host from applying the
            // message twice.
            if (!isClient)
            {
                ArraySendDataReceived(commandId, false, byteArray);
            }
            // The RPC goes to every client, the sender's own client included. That is why each
            // deserializer compares the leading connection id with its own.
            RpcArraySendData(commandId, byteArray);
        }

        /// <summary>
        /// Same as VoidArraySendData, but the RPC uses the unreliable channel, so clients may miss
        /// or reorder it.
        /// </summary>
        private void VoidArraySendDataUnreliable(byte commandId, ArraySegment<byte> byteArray)
        {
            if (!isClient)
            {
                ArraySendDataReceived(commandId, false, byteArray);
            }
            RpcArraySendDataUnreliable(commandId, byteArray);
        }

        /// <summary>
        /// Nothing is forwarded to clients, so only the server runs the deserializer.
        /// </summary>
        private void VoidArraySendDataOnlyForServer(byte commandId, ArraySegment<byte> byteArray)
        {
            ArraySendDataReceived(commandId, false, byteArray);
        }

        /// <summary>
        /// fromRpc only chooses the wording of the warning. An id without an entry in
        /// arrayDeserializer is logged and its bytes are dropped.
        /// </summary>
        private void ArraySendDataReceived(byte commandId, bool fromRpc, ArraySegment<byte> byteArray)
        {
            if (arrayDeserializer.TryGetValue(commandId, out Action<NetworkReader> deserialize))
            {
                // A fresh reader starts at the segment's first byte. The deserializer must read
                // fields in the order its serializer wrote them: connection id first, then the
                // rest.
                deserialize(new NetworkReader(byteArray));
            }
            else
            {
                Debug.LogWarning("FreeBladesNetworkPlayer: no deserializer for message " + commandId + (fromRpc ? " from the server" : " on the server"));
            }
        }

        /// <summary>
        /// Packs the id byte and the size-prefixed segment into a pooled writer, sends them as a
        /// reliable command under this method's name, and then returns the writer to the pool.
        /// </summary>
        [Command]
        private void CmdArraySendData(byte commandId, ArraySegment<byte> byteArray)
        {
            PooledNetworkWriter writer = NetworkWriterPool.GetWriter();
            writer.WriteByte(commandId);
            writer.WriteBytesAndSizeSegment(byteArray);
            SendCommandInternal(typeof(FreeBladesNetworkPlayer), nameof(CmdArraySendData), writer, Channels.Reliable, true);
            NetworkWriterPool.Recycle(writer);
        }

        /// <summary>
        /// Same packing as CmdArraySendData, sent under its own command name so it can be told
        /// apart from the broadcast command.
        /// </summary>
        [Command]
        private void CmdArraySendDataOnlyForServer(byte commandId, ArraySegment<byte> byteArray)
        {
            PooledNetworkWriter writer = NetworkWriterPool.GetWriter();
            writer.WriteByte(commandId);
            writer.WriteBytesAndSizeSegment(byteArray);
            SendCommandInternal(typeof(FreeBladesNetworkPlayer), nameof(CmdArraySendDataOnlyForServer), writer, Channels.Reliable, true);
            NetworkWriterPool.Recycle(writer);
        }

        /// <summary>
        /// Same packing, sent to clients as a reliable RPC.
        /// </summary>
        [ClientRpc]
        private void RpcArraySendData(byte commandId, ArraySegment<byte> byteArray)
        {
            PooledNetworkWriter writer = NetworkWriterPool.GetWriter();
            writer.WriteByte(commandId);
            writer.WriteBytesAndSizeSegment(byteArray);
            SendRPCInternal(typeof(FreeBladesNetworkPlayer), nameof(RpcArraySendData), writer, Channels.Reliable, true);
            NetworkWriterPool.Recycle(writer);
        }

        /// <summary>
        /// The attribute and the send both use the unreliable channel.
        /// </summary>
        [ClientRpc(channel = Channels.Unreliable)]
        private void RpcArraySendDataUnreliable(byte commandId, ArraySegment<byte> byteArray)
        {
            PooledNetworkWriter writer = NetworkWriterPool.GetWriter();
            writer.WriteByte(commandId);
            writer.WriteBytesAndSizeSegment(byteArray);
            SendRPCInternal(typeof(FreeBladesNetworkPlayer), nameof(RpcArraySendDataUnreliable), writer, Channels.Unreliable, true);
            NetworkWriterPool.Recycle(writer);
        }
        #endregion

        #region activate game object
        /// <summary>
        /// Sets the object active or inactive here and, sent online, on the other machines. An
        /// object that cannot be referenced over the network changes locally only.
        /// </summary>
        public static void ActivateGameObjectSynchronized(SynchronizationType synchronization, GameObject gameObject, bool activate)
        {
            if (gameObject == null)
            {
                return;
            }
            // An object that cannot be referenced over the network is set locally whatever the
            // synchronization action is, even OnlineNone.
            if (!FreeBladesNetworkManager.CanBeSynchronized(gameObject, synchronization))
            {
                gameObject.SetActive(activate);
                return;
            }
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    // The sender changes the object at once. The echo it gets back is skipped by
                    // its connection id, so it does not change the object a second time.
                    gameObject.SetActive(activate);
                    if (instance != null)
                    {
                        // Activation is carried by the message id, not by the payload, so both
                        // messages share the same payload layout: connection id, then the
                        // NetworkChild reference.
                        MessageId messageId = activate ? MessageId.ActivateGameObjectSynchronization1Id : MessageId.DeactivateGameObjectSynchronization1Id;
                        instance._ArraySendData(messageId, NetworkSerializerNetworkChildSerialize(GetConnectionId(), gameObject.GetComponent<NetworkChild>()));
                    }
                    break;
                // OnlineNone leaves the object untouched here as well as remotely.
                case SynchronizationAction.OnlineNone:
                    break;
                // Every other action only changes the object locally.
                default:
                    gameObject.SetActive(activate);
                    break;
            }
        }

        private static void ActivateGameObjectSynchronization(NetworkReader onDeserializeReader, bool activate)
        {
            // The connection id is read first in every case, because it is the first field of the
            // payload.
            if (onDeserializeReader.ReadUInt32() == GetConnectionId())
            {
                return;
            }
            // A reference that does not resolve on this machine yields null, and the message is
            // then ignored.
            GameObject gameObject = NetworkChild.NetworkReadGameObject(onDeserializeReader);
            if (gameObject != null)
            {
                gameObject.SetActive(activate);
            }
        }

        private static void ActivateGameObjectSynchronization1Deserialize(NetworkReader onDeserializeReader)
        {
            ActivateGameObjectSynchronization(onDeserializeReader, true);
        }

        private static void DeactivateGameObjectSynchronization1Deserialize(NetworkReader onDeserializeReader)
        {
            ActivateGameObjectSynchronization(onDeserializeReader, false);
        }
        #endregion

        #region set position
        /// <summary>
        /// Like TransformSetPosition, in world or local space.
        /// </summary>
        public static void SetPosition(SynchronizationType synchronization, Transform transform, bool local, Vector3 position)
        {
            // A null transform is ignored before anything is sent.
            if (transform == null)
            {
                return;
            }
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    // Applied here first and then sent, the same pattern as
                    // ActivateGameObjectSynchronized.
                    SetPosition(transform, local, position);
                    if (instance != null)
                    {
                        instance._ArraySendData(MessageId.SetPositionId, SetPositionSerialize(GetConnectionId(), transform, local, position));
                    }
                    break;
                case SynchronizationAction.OnlineNone:
                    break;
                default:
                    SetPosition(transform, local, position);
                    break;
            }
        }

        /// <summary>
        /// local picks localPosition, relative to the parent, over position, in world space. The
        /// receiver uses the same flag, so both sides write the same property.
        /// </summary>
        private static void SetPosition(Transform transform, bool local, Vector3 position)
        {
            if (local)
            {
                transform.localPosition = position;
            }
            else
            {
                transform.position = position;
            }
        }

        public static ArraySegment<byte> SetPositionSerialize(uint connectionId, Transform transform, bool local, Vector3 position)
        {
            NetworkWriter writer = CachedSerializeWriter();
            writer.SetLength(0);
            // Field order is connection id, object reference, local flag, position, and
            // SetPositionDeserialize reads them in this order.
            writer.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(writer, transform.gameObject);
            writer.WriteBoolean(local);
            writer.WriteVector3(position);
            return writer.ToArraySegment();
        }

        private static void SetPositionDeserialize(NetworkReader onDeserializeReader)
        {
            if (onDeserializeReader.ReadUInt32() == GetConnectionId())
            {
                return;
            }
            Transform transform = NetworkChild.NetworkReadTransform(onDeserializeReader);
            // When the transform does not resolve, the flag and the vector are left unread. The
            // reader is only used for this one message, so nothing else reads past them.
            if (transform != null)
            {
                bool local = onDeserializeReader.ReadBoolean();
                SetPosition(transform, local, onDeserializeReader.ReadVector3());
            }
        }
        #endregion

        #region chicken counter
        public static ArraySegment<byte> ChickenCounterOnChickenDeathSerialize(uint connectionId, ChickenCounter chickenCounter, int clientCheckpointGlobalCounter)
        {
            NetworkWriter writer = CachedSerializeWriter();
            writer.SetLength(0);
            writer.WriteUInt32(connectionId);
            // Payload: connection id, the counter's object, then the sender's
            // clientCheckpointGlobalCounter, which the receiver passes on to
            // SynchronizeOnChickenDeath.
            NetworkChild.NetworkWrite(writer, chickenCounter.gameObject);
            writer.WriteInt32(clientCheckpointGlobalCounter);
            return writer.ToArraySegment();
        }

        private static void ChickenCounterOnChickenDeathDeserialize(NetworkReader onDeserializeReader)
        {
            if (onDeserializeReader.ReadUInt32() == GetConnectionId())
            {
                return;
            }
            // Only a resolved ChickenCounter reads the checkpoint counter and applies it.
            ChickenCounter chickenCounter = NetworkChild.NetworkReadComponent<ChickenCounter>(onDeserializeReader);
            if (chickenCounter != null)
            {
                chickenCounter.SynchronizeOnChickenDeath(onDeserializeReader.ReadInt32());
            }
        }
        #endregion

        #region random party member
        /// <summary>
        /// The server picks the party member that a SetTargetPositionToGamePlayer follows; a null
        /// player and -1 clear the pick.
        /// </summary>
        public static void RefreshRandomPartyMember(SynchronizationType synchronization, SetTargetPositionToGamePlayer owner, int selectedPartyMember, GamePlayer selectedGamePlayer)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    // The sender applies its own pick before sending, and its echo is skipped by
                    // connection id.
                    owner.SynchronizeRefreshRandomPartyMember(selectedPartyMember, selectedGamePlayer);
                    if (instance != null)
                    {
                        instance._ArraySendData(MessageId.RefreshRandomPartyMemberId, RefreshRandomPartyMemberSerialize(GetConnectionId(), owner, selectedPartyMember, selectedGamePlayer));
                    }
                    break;
                case SynchronizationAction.OnlineNone:
                    break;
                default:
                    owner.SynchronizeRefreshRandomPartyMember(selectedPartyMember, selectedGamePlayer);
                    break;
            }
        }

        public static ArraySegment<byte> RefreshRandomPartyMemberSerialize(uint connectionId, SetTargetPositionToGamePlayer owner, int selectedPartyMember, GamePlayer selectedGamePlayer)
        {
            NetworkWriter writer = CachedSerializeWriter();
            writer.SetLength(0);
            writer.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(writer, owner.gameObject);
            writer.WriteInt32(selectedPartyMember);
            // A missing player is passed on as a null object, which matches the clearing case of a
            // null player with -1.
            NetworkChild.NetworkWrite(writer, selectedGamePlayer != null ? selectedGamePlayer.gameObject : null);
            return writer.ToArraySegment();
        }

        private static void RefreshRandomPartyMemberDeserialize(NetworkReader onDeserializeReader)
        {
            if (onDeserializeReader.ReadUInt32() == GetConnectionId())
            {
                return;
            }
            // The receiver reads the owner, then the index, then the player, in the order the
            // serializer wrote them.
            SetTargetPositionToGamePlayer owner = NetworkChild.NetworkReadComponent<SetTargetPositionToGamePlayer>(onDeserializeReader);
            if (owner != null)
            {
                int selectedPartyMember = onDeserializeReader.ReadInt32();
                owner.SynchronizeRefreshRandomPartyMember(selectedPartyMember, NetworkChild.NetworkReadComponent<GamePlayer>(onDeserializeReader));
            }
        }
        #endregion

        #region main menu canvas
        /// <summary>
        /// The caller has shown the menu here; the others find it by its index in a GameObjectArray.
        /// </summary>
        public static void MainMenuCanvasShowMenu(SynchronizationType synchronization, GameObject menuPrefabArrayObject, int menuPrefabArrayId)
        {
            // Only OnlineSend does anything. The menu has already been shown locally by the
            // caller, so no other action changes anything here.
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null && menuPrefabArrayObject != null)
                    {
                        instance._ArraySendData(MessageId.MainMenuCanvasShowMenuId, MainMenuCanvasShowMenuSerialize(GetConnectionId(), menuPrefabArrayObject, menuPrefabArrayId));
                    }
                    break;
            }
        }

        public static ArraySegment<byte> MainMenuCanvasShowMenuSerialize(uint connectionId, GameObject menuPrefabArrayObject, int menuPrefabArrayId)
        {
            NetworkWriter writer = CachedSerializeWriter();
            writer.SetLength(0);
            writer.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(writer, menuPrefabArrayObject);
            // The index travels as one byte, so it round-trips only for 0 to 255. For example, 300
            // would arrive as 44.
            writer.WriteByte((byte)menuPrefabArrayId);
            return writer.ToArraySegment();
        }
        #endregion

        #region lore buttons
        public static void LoreButtonManagerRefreshCurrentButton(SynchronizationType synchronization, int current)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                    {
                        // This message goes through _IntSynchronized with just the int, without a
                        // connection id, so the sender receives its own message too.
                        instance._IntSynchronized(MessageId.LoreButtonManagerRefreshCurrentButtonId, current);
                    }
                    break;
            }
        }

        /// <summary>
        /// Only clients follow the host's current button.
        /// </summary>
        private static void LoreButtonManagerRefreshCurrentButtonDeserialize(NetworkReader onDeserializeReader)
        {
            // The value is read before the check. A server, including a host, ignores it and keeps
            // its own current button.
            int current = onDeserializeReader.ReadInt32();
            if (MassPartyManager.IsClientOnly())
            {
                LoreButtonManager.RefreshCurrentButton(current);
            }
        }

        public static void LoreButtonManagerGetRefreshCurrentButton(SynchronizationType synchronization)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                    {
                        // A request to the server with no payload. Only the server acts on it, in
                        // LoreButtonManagerGetRefreshCurrentButtonDeserialize.
                        instance._VoidSynchronizedOnlyForServer(MessageId.LoreButtonManagerGetRefreshCurrentButtonId);
                    }
                    break;
            }
        }

        private static void LoreButtonManagerGetRefreshCurrentButtonDeserialize(NetworkReader onDeserializeReader)
        {
            if (MassPartyManager.IsServer())
            {
                LoreButtonManager.GetRefreshCurrentButton();
            }
        }

        /// <summary>
        /// The FSM action has made the button here; the others make it from the ids, the target
        /// and the prefab's index in a GameObjectArray.
        /// </summary>
        public static void FsmStartDynamicLoreButton(SynchronizationType synchronization, string loreId, string loreIdUsed, string packId, string textId, Transform target,
            GameObject loreButtonPrefabArrayObject, int loreButtonPrefabArrayId, Vector3 offsetPosition, int layer, int priority, int offsetId)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    // With no target or no prefab array there is nothing the receivers could
                    // rebuild, so nothing is sent.
                    if (instance != null && target != null && loreButtonPrefabArrayObject != null)
                    {
                        // The payload is written inline into a ring writer. Its field order must
                        // match FsmStartDynamicLoreButtonDeserialize field for field.
                        NetworkWriter writer = CachedSerializeWriter();
                        writer.SetLength(0);
                        writer.WriteUInt32(GetConnectionId());
                        writer.WriteString(loreId);
                        writer.WriteString(loreIdUsed);
                        writer.WriteString(packId);
                        writer.WriteString(textId);
                        NetworkChild.NetworkWrite(writer, target.gameObject);
                        NetworkChild.NetworkWrite(writer, loreButtonPrefabArrayObject);
                        // Unlike the main menu index, this index is sent as a full int.
                        writer.WriteInt32(loreButtonPrefabArrayId);
                        writer.WriteVector3(offsetPosition);
                        writer.WriteInt32(layer);
                        writer.WriteInt32(priority);
                        writer.WriteInt32(offsetId);
                        instance._ArraySendData(MessageId.FsmStartDynamicLoreButtonId, writer.ToArraySegment());
                    }
                    break;
            }
        }

        private static void FsmStartDynamicLoreButtonDeserialize(NetworkReader onDeserializeReader)
        {
            if (onDeserializeReader.ReadUInt32() == GetConnectionId())
            {
                return;
            }
            string loreId = onDeserializeReader.ReadString();
            string loreIdUsed = onDeserializeReader.ReadString();
            string packId = onDeserializeReader.ReadString();
            string textId = onDeserializeReader.ReadString();
            Transform target = NetworkChild.NetworkReadTransform(onDeserializeReader);
            GameObjectArray prefabArray = NetworkChild.NetworkReadComponent<GameObjectArray>(onDeserializeReader);
            int prefabArrayId = onDeserializeReader.ReadInt32();
            Vector3 offsetPosition = onDeserializeReader.ReadVector3();
            int layer = onDeserializeReader.ReadInt32();
            int priority = onDeserializeReader.ReadInt32();
            int offsetId = onDeserializeReader.ReadInt32();
            // The button is made only when the target and the array resolve and the index lies
            // inside the array. For example, index 3 with three gameObjects fails the length test
            // and nothing is made.
            if (target != null && prefabArray != null && prefabArray.gameObjects != null && prefabArrayId >= 0 && prefabArrayId < prefabArray.gameObjects.Length)
            {
                // The global:: path is needed because, inside this class, the bare name
                // FsmStartDynamicLoreButton would bind to the static method of that name rather
                // than to the FSM action type.
                global::SolvaVo.FreeBlades.FsmStartDynamicLoreButton.SynchronizeOnEnter(loreId, loreIdUsed, packId, textId, target, prefabArray, prefabArrayId, offsetPosition, layer, priority, offsetId);
            }
        }

        public static void FsmStopDynamicLoreButton(SynchronizationType synchronization, string loreId, int layer, int priority)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                    {
                        NetworkWriter writer = CachedSerializeWriter();
                        writer.SetLength(0);
                        writer.WriteUInt32(GetConnectionId());
                        writer.WriteString(loreId);
                        writer.WriteInt32(layer);
                        writer.WriteInt32(priority);
                        instance._ArraySendData(MessageId.FsmStopDynamicLoreButtonId, writer.ToArraySegment());
                    }
                    break;
            }
        }

        private static void FsmStopDynamicLoreButtonDeserialize(NetworkReader onDeserializeReader)
        {
            if (onDeserializeReader.ReadUInt32() == GetConnectionId())
            {
                return;
            }
            string loreId = onDeserializeReader.ReadString();
            int layer = onDeserializeReader.ReadInt32();
            // The priority is read inside the call, after loreId and layer. C# evaluates arguments
            // left to right, so the read order matches the write order.
            global::SolvaVo.FreeBlades.FsmStopDynamicLoreButton.SynchronizeOnEnter(loreId, layer, onDeserializeReader.ReadInt32());
        }

        public static void FsmSetDynamicLoreButtonNavigation(SynchronizationType synchronization, string loreId, string left, string right, string up, string down)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                    {
                        NetworkWriter writer = CachedSerializeWriter();
                        writer.SetLength(0);
                        writer.WriteUInt32(GetConnectionId());
                        writer.WriteString(loreId);
                        writer.WriteString(left);
                        writer.WriteString(right);
                        writer.WriteString(up);
                        writer.WriteString(down);
                        instance._ArraySendData(MessageId.FsmSetDynamicLoreButtonNavigationId, writer.ToArraySegment());
                    }
                    break;
            }
        }

        private static void FsmSetDynamicLoreButtonNavigationDeserialize(NetworkReader onDeserializeReader)
        {
            if (onDeserializeReader.ReadUInt32() == GetConnectionId())
            {
                return;
            }
            string loreId = onDeserializeReader.ReadString();
            string left = onDeserializeReader.ReadString();
            string right = onDeserializeReader.ReadString();
            string up = onDeserializeReader.ReadString();
            // The down target is read last, inside the call, after left, right and up.
            global::SolvaVo.FreeBlades.FsmSetDynamicLoreButtonNavigation.SynchronizeOnEnter(loreId, left, right, up, onDeserializeReader.ReadString());
        }

        public static void FsmSelectDynamicLoreButton(SynchronizationType synchronization, string loreId)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                    {
                        NetworkWriter writer = CachedSerializeWriter();
                        writer.SetLength(0);
                        writer.WriteUInt32(GetConnectionId());
                        writer.WriteString(loreId);
                        instance._ArraySendData(MessageId.FsmSelectDynamicLoreButtonId, writer.ToArraySegment());
                    }
                    break;
            }
        }

        private static void FsmSelectDynamicLoreButtonDeserialize(NetworkReader onDeserializeReader)
        {
            if (onDeserializeReader.ReadUInt32() == GetConnectionId())
            {
                return;
            }
            // This type is reached from the global namespace, not through SolvaVo.FreeBlades,
            // unlike the other lore button actions.
            global::FsmSelectDynamicLoreButton.SynchronizeOnEnter(onDeserializeReader.ReadString());
        }
        #endregion

        #region network serializer
        // NetworkSerializer's synchronization hooks are empty: these messages change nothing.
        private static void NetworkSerializerStartSynchronizationDeserialize(NetworkReader onDeserializeReader)
        {
        }

        /// <summary>
        /// With ids mapped to empty handlers in arrayDeserializer, ArraySendDataReceived finds a
        /// handler and logs no warning for these messages, while their bytes are dropped.
        /// </summary>
        private static void NetworkSerializerStopSynchronizationDeserialize(NetworkReader onDeserializeReader)
        {
        }

        private static void NetworkSerializerSendSynchronizationDataDeserialize(NetworkReader onDeserializeReader)
        {
        }
        #endregion
    }
}
