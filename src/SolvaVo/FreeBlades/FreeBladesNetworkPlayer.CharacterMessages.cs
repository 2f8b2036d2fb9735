using System;
using UnityEngine;
using Mirror;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
    public partial class FreeBladesNetworkPlayer : MassDontDestroyOnLoadNetworkBehaviour
    {
        /// <summary>
        /// Deserializes the received data and processes it back into a NetworkMessage
        /// ChangeGameCharacterToSlot
        /// </summary>
        private static void ChangeGameCharacterToSlotRequestDeserialize(NetworkReader onDeserializeReader)
        {
            // The sender id is read to keep the reader aligned with the layout uint, int, int; it
            // is not compared with the local id in this handler. A non-server instance returns
            // after this read and leaves both ints unread.
            uint connectionId = onDeserializeReader.ReadUInt32();

            // REQUEST: Only the server processes it
            if (instance != null && !instance.isServer)
            {
                return;
            }

            // This point is reached on the server, and also whenever instance is null. The guard
            // above only rejects an instance that exists and is not the server.
            int playerInputId = onDeserializeReader.ReadInt32();
            int characterSlot = onDeserializeReader.ReadInt32();

            GameInputManager.ChangeGameCharacterToSlot(playerInputId, characterSlot, false);
        }

        /// <summary>
        /// Prepares and sends the message to the server and/or clients
        /// ChangeGameCharacterToSlotType0
        /// Range: connectionId, playerInputId, characterSlot
        /// GameInputManager.ChangeGameCharacterToSlotType0
        /// public static void ChangeGameCharacterToSlotType0(int playerInputId, int characterSlot)
        /// </summary>
        public static void ChangeGameCharacterToSlotType0(SynchronizationType synchronization, int playerInputId, int characterSlot)
        {
            SynchronizationAction nextSynchronizationAction = GetSynchronizationAction(synchronization);
            switch (nextSynchronizationAction)
            {
                // This branch only broadcasts. No branch of this method calls GameInputManager, so
                // the slot change is not applied locally here.
                case SynchronizationAction.OnlineSend:
                    {
                        uint connectionId = GetConnectionId();
                        // A zero id is treated as having no connection, and nothing is sent.
                        if (connectionId == 0)
                            return;

                        // RESPONSE: Send messages to all clients excluding client that sent command
                        if (instance != null)
                            instance._ArraySendData(FreeBladesNetworkPlayer.MessageId.ChangeGameCharacterToSlotType0Id, ChangeGameCharacterToSlotType0Serialize(connectionId, playerInputId, characterSlot));
                    }
                    break;

                // Offline and OnlineNone do nothing in this method.
                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    {

                    }
                    break;
            }
        }

        /// <summary>
        /// Prepares the data to be serialized when the message is received
        /// ChangeGameCharacterToSlotType0
        /// </summary>
        public static ArraySegment<byte> ChangeGameCharacterToSlotType0Serialize(uint connectionId, int playerInputId, int characterSlot)
        {
            NetworkWriter onSerializeWriter = CachedSerializeWriter();

            // Reset the writer to length zero first. Otherwise the new fields would be appended
            // after whatever bytes the writer already held.
            onSerializeWriter.SetLength(0);
            // Layout: uint connection id, int player input id, int slot, 4 bytes each, 12 bytes in
            // all. ChangeGameCharacterToSlotType0Deserialize must read them in this same order and
            // at the same widths.
            onSerializeWriter.WriteUInt32(connectionId);
            onSerializeWriter.WriteInt32(playerInputId);
            onSerializeWriter.WriteInt32(characterSlot);

            // Mirror's ToArraySegment gives a view over the writer's own buffer, not a copy. The
            // segment stays valid only until that writer is written again.
            return onSerializeWriter.ToArraySegment();
        }

        /// <summary>
        /// Deserializes the received data and processes it back into a NetworkMessage
        /// ChangeGameCharacterToSlotType0
        /// </summary>
        private static void ChangeGameCharacterToSlotType0Deserialize(NetworkReader onDeserializeReader)
        {
            // The sender id comes first in the layout, so it is read before anything else. If it
            // matches the local id, the handler returns and the two ints after it are never read.
            uint connectionId = onDeserializeReader.ReadUInt32();

            // Not for you if it was sent from the same client
            if (connectionId == GetConnectionId())
                return;

            // The field order must match ChangeGameCharacterToSlotType0Serialize: player input id,
            // then slot.
            int playerInputId = onDeserializeReader.ReadInt32();
            int characterSlot = onDeserializeReader.ReadInt32();

            GameInputManager.ChangeGameCharacterToSlotType0(playerInputId, characterSlot);
        }

        /// <summary>
        /// Prepares and sends the message to the server and/or clients
        /// ChangeGameCharacterToSlotType1
        /// Range: connectionId, playerInputId, nextCharacterSlotPlayerId
        /// GameInputManager.ChangeGameCharacterToSlotType1
        /// public static void ChangeGameCharacterToSlotType1(int playerInputId, int nextCharacterSlotPlayerId)
        /// </summary>
        public static void ChangeGameCharacterToSlotType1(SynchronizationType synchronization, int playerInputId, int nextCharacterSlotPlayerId)
        {
            SynchronizationAction nextSynchronizationAction = GetSynchronizationAction(synchronization);
            switch (nextSynchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    {
                        uint connectionId = GetConnectionId();
                        // A zero id means nothing is sent.
                        if (connectionId == 0)
                            return;

                        // RESPONSE: Send messages to all clients excluding client that sent command
                        if (instance != null)
                            instance._ArraySendData(FreeBladesNetworkPlayer.MessageId.ChangeGameCharacterToSlotType1Id, ChangeGameCharacterToSlotType1Serialize(connectionId, playerInputId, nextCharacterSlotPlayerId));
                    }
                    break;

                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    {

                    }
                    break;
            }
        }

        /// <summary>
        /// Prepares the data to be serialized when the message is received
        /// ChangeGameCharacterToSlotType1
        /// </summary>
        public static ArraySegment<byte> ChangeGameCharacterToSlotType1Serialize(uint connectionId, int playerInputId, int nextCharacterSlotPlayerId)
        {
            NetworkWriter onSerializeWriter = CachedSerializeWriter();

            onSerializeWriter.SetLength(0);
            // Same 12-byte shape as Type0: uint id, int player input id, int next character slot
            // player id.
            onSerializeWriter.WriteUInt32(connectionId);
            onSerializeWriter.WriteInt32(playerInputId);
            onSerializeWriter.WriteInt32(nextCharacterSlotPlayerId);

            return onSerializeWriter.ToArraySegment();
        }

        /// <summary>
        /// Deserializes the received data and processes it back into a NetworkMessage
        /// ChangeGameCharacterToSlotType1
        /// </summary>
        private static void ChangeGameCharacterToSlotType1Deserialize(NetworkReader onDeserializeReader)
        {
            // A match with the local id drops the message before the payload is read.
            uint connectionId = onDeserializeReader.ReadUInt32();

            // Not for you if it was sent from the same client
            if (connectionId == GetConnectionId())
                return;

            int playerInputId = onDeserializeReader.ReadInt32();
            int nextCharacterSlotPlayerId = onDeserializeReader.ReadInt32();

            GameInputManager.ChangeGameCharacterToSlotType1(playerInputId, nextCharacterSlotPlayerId);
        }

        /// <summary>
        /// Prepares and sends the message to the server and/or clients
        /// ChangeGameCharacterToSlotType2
        /// Range: connectionId, playerInputId, nextCharacterSlot
        /// GameInputManager.ChangeGameCharacterToSlotType2
        /// public static void ChangeGameCharacterToSlotType2(int playerInputId, int nextCharacterSlot)
        /// </summary>
        public static void ChangeGameCharacterToSlotType2(SynchronizationType synchronization, int playerInputId, int nextCharacterSlot)
        {
            SynchronizationAction nextSynchronizationAction = GetSynchronizationAction(synchronization);
            switch (nextSynchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    {
                        uint connectionId = GetConnectionId();
                        // A zero id means nothing is sent.
                        if (connectionId == 0)
                            return;

                        // RESPONSE: Send messages to all clients excluding client that sent command
                        if (instance != null)
                            instance._ArraySendData(FreeBladesNetworkPlayer.MessageId.ChangeGameCharacterToSlotType2Id, ChangeGameCharacterToSlotType2Serialize(connectionId, playerInputId, nextCharacterSlot));
                    }
                    break;

                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    {

                    }
                    break;
            }
        }

        /// <summary>
        /// Prepares the data to be serialized when the message is received
        /// ChangeGameCharacterToSlotType2
        /// </summary>
        public static ArraySegment<byte> ChangeGameCharacterToSlotType2Serialize(uint connectionId, int playerInputId, int nextCharacterSlot)
        {
            NetworkWriter onSerializeWriter = CachedSerializeWriter();

            onSerializeWriter.SetLength(0);
            // Same 12-byte shape as Type0: uint id, int player input id, int next slot.
            onSerializeWriter.WriteUInt32(connectionId);
            onSerializeWriter.WriteInt32(playerInputId);
            onSerializeWriter.WriteInt32(nextCharacterSlot);

            return onSerializeWriter.ToArraySegment();
        }

        /// <summary>
        /// Deserializes the received data and processes it back into a NetworkMessage
        /// ChangeGameCharacterToSlotType2
        /// </summary>
        private static void ChangeGameCharacterToSlotType2Deserialize(NetworkReader onDeserializeReader)
        {
            // A match with the local id drops the message before the payload is read.
            uint connectionId = onDeserializeReader.ReadUInt32();

            // Not for you if it was sent from the same client
            if (connectionId == GetConnectionId())
                return;

            int playerInputId = onDeserializeReader.ReadInt32();
            int nextCharacterSlot = onDeserializeReader.ReadInt32();

            GameInputManager.ChangeGameCharacterToSlotType2(playerInputId, nextCharacterSlot);
        }

        /// <summary>
        /// Prepares and sends the message to the server and/or clients
        /// ChangeGameCharacterToSlotType3
        /// Range: connectionId, playerInputId, availableGameCharacterPosition
        /// GameInputManager.ChangeGameCharacterToSlotType3
        /// public static void ChangeGameCharacterToSlotType3(int playerInputId, int availableGameCharacterPosition)
        /// </summary>
        public static void ChangeGameCharacterToSlotType3(SynchronizationType synchronization, int playerInputId, int availableGameCharacterPosition)
        {
            SynchronizationAction nextSynchronizationAction = GetSynchronizationAction(synchronization);
            switch (nextSynchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    {
                        uint connectionId = GetConnectionId();
                        // A zero id means nothing is sent.
                        if (connectionId == 0)
                            return;

                        // RESPONSE: Send messages to all clients excluding client that sent command
                        if (instance != null)
                            instance._ArraySendData(FreeBladesNetworkPlayer.MessageId.ChangeGameCharacterToSlotType3Id, ChangeGameCharacterToSlotType3Serialize(connectionId, playerInputId, availableGameCharacterPosition));
                    }
                    break;

                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    {

                    }
                    break;
            }
        }

        /// <summary>
        /// Prepares the data to be serialized when the message is received
        /// ChangeGameCharacterToSlotType3
        /// </summary>
        public static ArraySegment<byte> ChangeGameCharacterToSlotType3Serialize(uint connectionId, int playerInputId, int availableGameCharacterPosition)
        {
            NetworkWriter onSerializeWriter = CachedSerializeWriter();

            onSerializeWriter.SetLength(0);
            // Same 12-byte shape as Type0: uint id, int player input id, int position.
            onSerializeWriter.WriteUInt32(connectionId);
            onSerializeWriter.WriteInt32(playerInputId);
            onSerializeWriter.WriteInt32(availableGameCharacterPosition);

            return onSerializeWriter.ToArraySegment();
        }

        /// <summary>
        /// Deserializes the received data and processes it back into a NetworkMessage
        /// ChangeGameCharacterToSlotType3
        /// </summary>
        private static void ChangeGameCharacterToSlotType3Deserialize(NetworkReader onDeserializeReader)
        {
            // A match with the local id drops the message before the payload is read.
            uint connectionId = onDeserializeReader.ReadUInt32();

            // Not for you if it was sent from the same client
            if (connectionId == GetConnectionId())
                return;

            int playerInputId = onDeserializeReader.ReadInt32();
            int availableGameCharacterPosition = onDeserializeReader.ReadInt32();

            GameInputManager.ChangeGameCharacterToSlotType3(playerInputId, availableGameCharacterPosition);
        }

        /// <summary>
        /// Prepares and sends the message to the server and/or clients
        /// NetworkGameCharacterStartParryStandard
        /// Range: connectionId, networkGameCharacter, LastDamageHitbox
        /// NetworkGameCharacter.SynchronizeGameCharacterStartParryStandard
        /// public void SynchronizeGameCharacterStartParryStandard(WeaponHitbox LastDamageHitbox)
        /// </summary>
        public static void NetworkGameCharacterStartParryStandard(SynchronizationType synchronization, NetworkGameCharacter networkGameCharacter, WeaponHitbox LastDamageHitbox)
        {
            SynchronizationAction nextSynchronizationAction = GetSynchronizationAction(synchronization);
            switch (nextSynchronizationAction)
            {
                // This branch only broadcasts. SynchronizeGameCharacterStartParryStandard is not
                // called locally in any branch of this method.
                case SynchronizationAction.OnlineSend:
                    {
                        uint connectionId = GetConnectionId();
                        if (connectionId == 0)
                            return;

                        // RESPONSE: Send messages to all clients excluding client that sent command
                        if (instance != null)
                            instance._ArraySendData(FreeBladesNetworkPlayer.MessageId.NetworkGameCharacterStartParryStandardId, NetworkGameCharacterStartParryStandardSerialize(connectionId, networkGameCharacter, LastDamageHitbox));
                    }
                    break;

                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    {

                    }
                    break;
            }
        }

        /// <summary>
        /// Prepares the data to be serialized when the message is received
        /// NetworkGameCharacterStartParryStandard
        /// </summary>
        public static ArraySegment<byte> NetworkGameCharacterStartParryStandardSerialize(uint connectionId, NetworkGameCharacter networkGameCharacter, WeaponHitbox LastDamageHitbox)
        {
            NetworkWriter onSerializeWriter = CachedSerializeWriter();

            onSerializeWriter.SetLength(0);
            onSerializeWriter.WriteUInt32(connectionId);
            // Both objects are written as references through NetworkChild, not by value. The
            // receiver resolves them back to components, and either can come back null.
            NetworkChild.NetworkWrite(onSerializeWriter, networkGameCharacter.gameObject);
            NetworkChild.NetworkWrite(onSerializeWriter, LastDamageHitbox.gameObject);

            return onSerializeWriter.ToArraySegment();
        }

        /// <summary>
        /// Deserializes the received data and processes it back into a NetworkMessage
        /// NetworkGameCharacterStartParryStandard
        /// </summary>
        private static void NetworkGameCharacterStartParryStandardDeserialize(NetworkReader onDeserializeReader)
        {
            uint connectionId = onDeserializeReader.ReadUInt32();

            // Not for you if it was sent from the same client
            if (connectionId == GetConnectionId())
                return;

            NetworkGameCharacter networkGameCharacter = NetworkChild.NetworkReadComponent<NetworkGameCharacter>(onDeserializeReader);
            WeaponHitbox LastDamageHitbox = NetworkChild.NetworkReadComponent<WeaponHitbox>(onDeserializeReader);

            // The parry is applied only when the character and the hitbox both resolve and the
            // hitbox has an Owner; otherwise the message is dropped.
            if (networkGameCharacter != null && LastDamageHitbox != null && LastDamageHitbox.Owner != null)
                networkGameCharacter.SynchronizeGameCharacterStartParryStandard(LastDamageHitbox);
        }

        /// <summary>
        /// Prepares and sends the message to the server and/or clients
        /// NetworkGameCharacterStartParryFinisher
        /// Range: connectionId, networkGameCharacter, LastDamageHitbox
        /// NetworkGameCharacter.SynchronizeGameCharacterStartParryFinisher
        /// public void SynchronizeGameCharacterStartParryFinisher(WeaponHitbox LastDamageHitbox)
        /// </summary>
        public static void NetworkGameCharacterStartParryFinisher(SynchronizationType synchronization, NetworkGameCharacter networkGameCharacter, WeaponHitbox LastDamageHitbox)
        {
            SynchronizationAction nextSynchronizationAction = GetSynchronizationAction(synchronization);
            switch (nextSynchronizationAction)
            {
                // This branch only broadcasts. SynchronizeGameCharacterStartParryFinisher is not
                // called locally in any branch of this method.
                case SynchronizationAction.OnlineSend:
                    {
                        uint connectionId = GetConnectionId();
                        if (connectionId == 0)
                            return;

                        // RESPONSE: Send messages to all clients excluding client that sent command
                        if (instance != null)
                            instance._ArraySendData(FreeBladesNetworkPlayer.MessageId.NetworkGameCharacterStartParryFinisherId, NetworkGameCharacterStartParryFinisherSerialize(connectionId, networkGameCharacter, LastDamageHitbox));
                    }
                    break;

                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    {

                    }
                    break;
            }
        }

        /// <summary>
        /// Prepares the data to be serialized when the message is received
        /// NetworkGameCharacterStartParryFinisher
        /// </summary>
        public static ArraySegment<byte> NetworkGameCharacterStartParryFinisherSerialize(uint connectionId, NetworkGameCharacter networkGameCharacter, WeaponHitbox LastDamageHitbox)
        {
            NetworkWriter onSerializeWriter = CachedSerializeWriter();

            onSerializeWriter.SetLength(0);
            onSerializeWriter.WriteUInt32(connectionId);
            // Same shape as the standard parry: uint id, then the character reference, then the
            // hitbox reference.
            NetworkChild.NetworkWrite(onSerializeWriter, networkGameCharacter.gameObject);
            NetworkChild.NetworkWrite(onSerializeWriter, LastDamageHitbox.gameObject);

            return onSerializeWriter.ToArraySegment();
        }

        /// <summary>
        /// Deserializes the received data and processes it back into a NetworkMessage
        /// NetworkGameCharacterStartParryFinisher
        /// </summary>
        private static void NetworkGameCharacterStartParryFinisherDeserialize(NetworkReader onDeserializeReader)
        {
            uint connectionId = onDeserializeReader.ReadUInt32();

            // Not for you if it was sent from the same client
            if (connectionId == GetConnectionId())
                return;

            NetworkGameCharacter networkGameCharacter = NetworkChild.NetworkReadComponent<NetworkGameCharacter>(onDeserializeReader);
            WeaponHitbox LastDamageHitbox = NetworkChild.NetworkReadComponent<WeaponHitbox>(onDeserializeReader);

            // The finisher is applied only when both references resolve and the hitbox has an
            // Owner.
            if (networkGameCharacter != null && LastDamageHitbox != null && LastDamageHitbox.Owner != null)
                networkGameCharacter.SynchronizeGameCharacterStartParryFinisher(LastDamageHitbox);
        }

        /// <summary>
        /// Prepares and sends the message to the server and/or clients
        /// NetworkGameCharacterStartGuard
        /// Range: connectionId, networkGameCharacter, LastDamageHitbox, GuardDmg, IsGuardStamina, ForcePositive, KnockdownPositiveDir
        /// NetworkGameCharacter.SynchronizeGameCharacterStartGuard
        /// public void SynchronizeGameCharacterStartGuard(WeaponHitbox LastDamageHitbox, float GuardDmg, bool IsGuardStamina, bool ForcePositive, bool KnockdownPositiveDir)
        /// </summary>
        public static void NetworkGameCharacterStartGuard(SynchronizationType synchronization, NetworkGameCharacter networkGameCharacter, WeaponHitbox LastDamageHitbox, float GuardDmg, bool IsGuardStamina, bool ForcePositive, bool KnockdownPositiveDir)
        {
            SynchronizationAction nextSynchronizationAction = GetSynchronizationAction(synchronization);
            switch (nextSynchronizationAction)
            {
                // This branch only broadcasts, and no branch of this method applies the guard
                // locally.
                case SynchronizationAction.OnlineSend:
                    {
                        uint connectionId = GetConnectionId();
                        if (connectionId == 0)
                            return;

                        // RESPONSE: Send messages to all clients excluding client that sent command
                        if (instance != null)
                            instance._ArraySendData(FreeBladesNetworkPlayer.MessageId.NetworkGameCharacterStartGuardId, NetworkGameCharacterStartGuardSerialize(connectionId, networkGameCharacter, LastDamageHitbox, GuardDmg, IsGuardStamina, ForcePositive, KnockdownPositiveDir));
                    }
                    break;

                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    {

                    }
                    break;
            }
        }

        /// <summary>
        /// Prepares the data to be serialized when the message is received
        /// NetworkGameCharacterStartGuard
        /// </summary>
        public static ArraySegment<byte> NetworkGameCharacterStartGuardSerialize(uint connectionId, NetworkGameCharacter networkGameCharacter, WeaponHitbox LastDamageHitbox, float GuardDmg, bool IsGuardStamina, bool ForcePositive, bool KnockdownPositiveDir)
        {
            NetworkWriter onSerializeWriter = CachedSerializeWriter();

            onSerializeWriter.SetLength(0);
            onSerializeWriter.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(onSerializeWriter, networkGameCharacter.gameObject);
            NetworkChild.NetworkWrite(onSerializeWriter, LastDamageHitbox.gameObject);
            // After the two references come a float of 4 bytes and three bools of 1 byte each, 7
            // bytes of tail in all. The reader must take them in this order.
            onSerializeWriter.WriteSingle(GuardDmg);
            onSerializeWriter.WriteBoolean(IsGuardStamina);
            onSerializeWriter.WriteBoolean(ForcePositive);
            onSerializeWriter.WriteBoolean(KnockdownPositiveDir);

            return onSerializeWriter.ToArraySegment();
        }

        /// <summary>
        /// Deserializes the received data and processes it back into a NetworkMessage
        /// NetworkGameCharacterStartGuard
        /// </summary>
        private static void NetworkGameCharacterStartGuardDeserialize(NetworkReader onDeserializeReader)
        {
            uint connectionId = onDeserializeReader.ReadUInt32();

            // Not for you if it was sent from the same client
            if (connectionId == GetConnectionId())
                return;

            NetworkGameCharacter networkGameCharacter = NetworkChild.NetworkReadComponent<NetworkGameCharacter>(onDeserializeReader);
            WeaponHitbox LastDamageHitbox = NetworkChild.NetworkReadComponent<WeaponHitbox>(onDeserializeReader);

            // The tail is read only inside this check. When either reference fails to resolve, or
            // the hitbox has no Owner, the 7 tail bytes are left unread.
            if (networkGameCharacter != null && LastDamageHitbox != null && LastDamageHitbox.Owner != null)
            {
                float GuardDmg = onDeserializeReader.ReadSingle();
                bool IsGuardStamina = onDeserializeReader.ReadBoolean();
                bool ForcePositive = onDeserializeReader.ReadBoolean();
                bool KnockdownPositiveDir = onDeserializeReader.ReadBoolean();

                networkGameCharacter.SynchronizeGameCharacterStartGuard(LastDamageHitbox, GuardDmg, IsGuardStamina, ForcePositive, KnockdownPositiveDir);
            }
        }

        /// <summary>
        /// Prepares and sends the message to the server and/or clients
        /// NetworkAiControllerPlayStaggerAnimation
        /// Range: connectionId, aiController, animationName, staggerTime, CrossfadeDuration
        /// AiController.PlayStaggerAnimation
        /// public void PlayStaggerAnimation(string animationName, float staggerTime, float CrossfadeDuration)
        /// </summary>
        public static void NetworkAiControllerPlayStaggerAnimation(SynchronizationType synchronization, AiController aiController, string animationName, float staggerTime, float CrossfadeDuration)
        {
            SynchronizationAction nextSynchronizationAction = GetSynchronizationAction(synchronization);
            switch (nextSynchronizationAction)
            {
                // The zero-id check comes before the local play. With no connection, the stagger
                // is neither played nor sent.
                case SynchronizationAction.OnlineSend:
                    {
                        uint connectionId = GetConnectionId();
                        if (connectionId == 0)
                            return;
                        // The sender plays the stagger locally before broadcasting. Receivers drop
                        // messages that carry their own id, so the sender will not play it again
                        // if its own message comes back.
                        aiController.PlayStaggerAnimation(animationName, staggerTime, CrossfadeDuration);

                        // RESPONSE: Send messages to all clients excluding client that sent command
                        if (instance != null)
                            instance._ArraySendData(FreeBladesNetworkPlayer.MessageId.NetworkAiControllerPlayStaggerAnimationId, NetworkAiControllerPlayStaggerAnimationSerialize(connectionId, aiController, animationName, staggerTime, CrossfadeDuration));
                    }
                    break;

                // Offline plays the stagger locally only, with no message.
                case SynchronizationAction.Offline:
                    {
                        aiController.PlayStaggerAnimation(animationName, staggerTime, CrossfadeDuration);
                    }
                    break;

                // OnlineNone neither plays nor sends.
                case SynchronizationAction.OnlineNone:
                    {

                    }
                    break;
            }
        }

        /// <summary>
        /// Prepares the data to be serialized when the message is received
        /// NetworkAiControllerPlayStaggerAnimation
        /// </summary>
        public static ArraySegment<byte> NetworkAiControllerPlayStaggerAnimationSerialize(uint connectionId, AiController aiController, string animationName, float staggerTime, float CrossfadeDuration)
        {
            NetworkWriter onSerializeWriter = CachedSerializeWriter();

            onSerializeWriter.SetLength(0);
            onSerializeWriter.WriteUInt32(connectionId);
            // Layout: uint id, controller reference, length-prefixed animation name, then two
            // 4-byte floats. The floats are located after the string, so the string must stay
            // ahead of them.
            NetworkChild.NetworkWrite(onSerializeWriter, aiController.gameObject);
            onSerializeWriter.WriteString(animationName);
            onSerializeWriter.WriteSingle(staggerTime);
            onSerializeWriter.WriteSingle(CrossfadeDuration);

            return onSerializeWriter.ToArraySegment();
        }

        /// <summary>
        /// Deserializes the received data and processes it back into a NetworkMessage
        /// NetworkAiControllerPlayStaggerAnimation
        /// </summary>
        private static void NetworkAiControllerPlayStaggerAnimationDeserialize(NetworkReader onDeserializeReader)
        {
            uint connectionId = onDeserializeReader.ReadUInt32();

            // Not for you if it was sent from the same client
            if (connectionId == GetConnectionId())
                return;

            AiController aiController = NetworkChild.NetworkReadComponent<AiController>(onDeserializeReader);
            if (aiController != null)
            {
                // The string and the two floats are read only when the controller resolves;
                // otherwise they are left unread.
                string animationName = onDeserializeReader.ReadString();
                float staggerTime = onDeserializeReader.ReadSingle();
                float CrossfadeDuration = onDeserializeReader.ReadSingle();

                aiController.PlayStaggerAnimation(animationName, staggerTime, CrossfadeDuration);
            }
        }

        /// <summary>
        /// Prepares and sends the message to the server and/or clients
        /// NetworkGameCharacterForceKill
        /// Range: connectionId, gameCharacter
        /// GameCharacter.SynchronizeForceKill
        /// </summary>
        public static bool NetworkGameCharacterForceKill(SynchronizationType synchronization, GameCharacter gameCharacter)
        {
            // The bool reports whether this method took the network path. OnlineSend and
            // OnlineNone return true; Offline and a zero id return false.
            SynchronizationAction nextSynchronizationAction = GetSynchronizationAction(synchronization);
            switch (nextSynchronizationAction)
            {
                // This branch only broadcasts and does not call SynchronizeForceKill locally.
                case SynchronizationAction.OnlineSend:
                    {
                        uint connectionId = GetConnectionId();
                        if (connectionId == 0)
                            return false;

                        // RESPONSE: Send messages to all clients
                        if (instance != null)
                            instance._ArraySendData(FreeBladesNetworkPlayer.MessageId.NetworkGameCharacterForceKillId, NetworkGameCharacterForceKillSerialize(connectionId, gameCharacter));

                        // True is returned even when instance is null and nothing was actually
                        // sent.
                        return true;
                    }

                // OnlineNone also returns true, without sending anything.
                case SynchronizationAction.OnlineNone:
                    {
                        return true;
                    }
            }
            // Offline, and any action not listed above, ends here with false.
            return false;
        }

        /// <summary>
        /// Prepares the data to be serialized when the message is received
        /// NetworkGameCharacterForceKill
        /// </summary>
        public static ArraySegment<byte> NetworkGameCharacterForceKillSerialize(uint connectionId, GameCharacter gameCharacter)
        {
            NetworkWriter onSerializeWriter = CachedSerializeWriter();

            onSerializeWriter.SetLength(0);
            onSerializeWriter.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(onSerializeWriter, gameCharacter.gameObject);

            return onSerializeWriter.ToArraySegment();
        }

        /// <summary>
        /// Deserializes the received data and processes it back into a NetworkMessage
        /// NetworkGameCharacterForceKill
        /// </summary>
        private static void NetworkGameCharacterForceKillDeserialize(NetworkReader onDeserializeReader)
        {
            // The sender id is read only to move the reader past it; it is never compared. Unlike
            // the messages that exclude the sender, this one is applied by every receiver that
            // resolves the character, including one whose id matches.
            uint connectionId = onDeserializeReader.ReadUInt32();

            GameCharacter gameCharacter = NetworkChild.NetworkReadComponent<GameCharacter>(onDeserializeReader);

            if (gameCharacter != null)
                gameCharacter.SynchronizeForceKill();
        }

        /// <summary>
        /// Prepares and sends the message to the server and/or clients
        /// NetworkGameInputManagerForceShowPlayerOnScreen
        /// Range: connectionId, nextGamePlayer, playerInputId
        /// GameInputManager.SynchronizeForceShowPlayerOnScreen
        /// public static void SynchronizeForceShowPlayerOnScreen(GamePlayer nextGamePlayer, short playerInputId)
        /// </summary>
        public static bool NetworkGameInputManagerForceShowPlayerOnScreen(SynchronizationType synchronization, GamePlayer nextGamePlayer, short playerInputId)
        {
            // Same return rule as NetworkGameCharacterForceKill: true for OnlineSend and
            // OnlineNone, false for Offline or a zero id.
            SynchronizationAction nextSynchronizationAction = GetSynchronizationAction(synchronization);
            switch (nextSynchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    {
                        uint connectionId = GetConnectionId();
                        if (connectionId == 0)
                            return false;

                        // RESPONSE: Send messages to all clients
                        if (instance != null)
                            instance._ArraySendData(FreeBladesNetworkPlayer.MessageId.NetworkGameInputManagerForceShowPlayerOnScreenId, NetworkGameInputManagerForceShowPlayerOnScreenSerialize(connectionId, nextGamePlayer, playerInputId));

                        // True is returned even when instance is null and nothing was sent.
                        return true;
                    }

                case SynchronizationAction.OnlineNone:
                    {
                        return true;
                    }
            }
            return false;
        }

        /// <summary>
        /// Prepares the data to be serialized when the message is received
        /// NetworkGameInputManagerForceShowPlayerOnScreen
        /// </summary>
        public static ArraySegment<byte> NetworkGameInputManagerForceShowPlayerOnScreenSerialize(uint connectionId, GamePlayer nextGamePlayer, short playerInputId)
        {
            NetworkWriter onSerializeWriter = CachedSerializeWriter();

            onSerializeWriter.SetLength(0);
            onSerializeWriter.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(onSerializeWriter, nextGamePlayer.gameObject);
            // The input id goes out as a 16-bit short of 2 bytes. The receiver must use ReadInt16,
            // not ReadInt32, or it will read past the end of the message.
            onSerializeWriter.WriteInt16(playerInputId);

            return onSerializeWriter.ToArraySegment();
        }

        /// <summary>
        /// Deserializes the received data and processes it back into a NetworkMessage
        /// NetworkGameInputManagerForceShowPlayerOnScreen
        /// </summary>
        private static void NetworkGameInputManagerForceShowPlayerOnScreenDeserialize(NetworkReader onDeserializeReader)
        {
            // As with force kill, the id is read but never compared, so the sender's own id does
            // not filter this message out.
            uint connectionId = onDeserializeReader.ReadUInt32();

            GamePlayer nextGamePlayer = NetworkChild.NetworkReadComponent<GamePlayer>(onDeserializeReader);

            if (nextGamePlayer != null)
            {
                // The short is read only after the player resolves; otherwise it is left unread.
                short playerInputId = onDeserializeReader.ReadInt16();

                GameInputManager.SynchronizeForceShowPlayerOnScreen(nextGamePlayer, playerInputId);
            }
        }

        /// <summary>
        /// Prepares and sends the message to the server and/or clients
        /// NetworkGameCharacterActionHitDamage
        /// Range: connectionId, gameCharacter, LastDamageHitbox, _damage
        /// GameCharacter.SynchronizeActionHitDamage
        /// public void SynchronizeActionHitDamage(WeaponHitbox LastDamageHitbox, float _damage)
        /// </summary>
        public static void NetworkGameCharacterActionHitDamage(SynchronizationType synchronization, GameCharacter gameCharacter, WeaponHitbox LastDamageHitbox, float _damage)
        {
            SynchronizationAction nextSynchronizationAction = GetSynchronizationAction(synchronization);
            switch (nextSynchronizationAction)
            {
                // This branch only broadcasts, and SynchronizeActionHitDamage is not called
                // locally in any branch of this method.
                case SynchronizationAction.OnlineSend:
                    {
                        uint connectionId = GetConnectionId();
                        if (connectionId == 0)
                            return;

                        // RESPONSE: Send messages to all clients
                        if (instance != null)
                            instance._ArraySendData(FreeBladesNetworkPlayer.MessageId.NetworkGameCharacterActionHitDamageId, NetworkGameCharacterActionHitDamageSerialize(connectionId, gameCharacter, LastDamageHitbox, _damage));
                    }
                    break;

                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    {

                    }
                    break;
            }
        }

        /// <summary>
        /// Prepares the data to be serialized when the message is received
        /// NetworkGameCharacterActionHitDamage
        /// </summary>
        public static ArraySegment<byte> NetworkGameCharacterActionHitDamageSerialize(uint connectionId, GameCharacter gameCharacter, WeaponHitbox LastDamageHitbox, float _damage)
        {
            NetworkWriter onSerializeWriter = CachedSerializeWriter();

            // Unlike most messages in this file, no connection id precedes the payload, and the
            // matching Deserialize starts directly with the character reference. Adding the id on
            // only one side would shift every field that follows.
            onSerializeWriter.SetLength(0);
            NetworkChild.NetworkWrite(onSerializeWriter, gameCharacter.gameObject);
            NetworkChild.NetworkWrite(onSerializeWriter, LastDamageHitbox.gameObject);
            onSerializeWriter.WriteSingle(_damage);

            return onSerializeWriter.ToArraySegment();
        }

        /// <summary>
        /// Deserializes the received data and processes it back into a NetworkMessage
        /// NetworkGameCharacterActionHitDamage
        /// </summary>
        private static void NetworkGameCharacterActionHitDamageDeserialize(NetworkReader onDeserializeReader)
        {
            // There is no sender filter here, so every receiver that resolves both objects applies
            // the damage.
            GameCharacter gameCharacter = NetworkChild.NetworkReadComponent<GameCharacter>(onDeserializeReader);
            WeaponHitbox LastDamageHitbox = NetworkChild.NetworkReadComponent<WeaponHitbox>(onDeserializeReader);

            if (gameCharacter != null && LastDamageHitbox != null && LastDamageHitbox.Owner != null)
            {
                // The damage float is read only when the character, the hitbox and its Owner all
                // resolve.
                float _damage = onDeserializeReader.ReadSingle();

                gameCharacter.SynchronizeActionHitDamage(LastDamageHitbox, _damage);
            }
        }

        /// <summary>
        /// Prepares and sends the message to the server and/or clients
        /// NetworkCollectableShowCollisionWithWallFx
        /// Range: connectionId, collectable
        /// Collectable.SynchronizeShowCollisionWithWallFx
        /// public void SynchronizeShowCollisionWithWallFx()
        /// </summary>
        public static bool NetworkCollectableShowCollisionWithWallFx(SynchronizationType synchronization, Collectable collectable)
        {
            // Same return rule as the other bool senders: true for OnlineSend and OnlineNone,
            // false for Offline or a zero id.
            SynchronizationAction nextSynchronizationAction = GetSynchronizationAction(synchronization);
            switch (nextSynchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    {
                        uint connectionId = GetConnectionId();
                        if (connectionId == 0)
                            return false;

                        // RESPONSE: Send messages to all clients
                        if (instance != null)
                            instance._ArraySendData(FreeBladesNetworkPlayer.MessageId.NetworkCollectableShowCollisionWithWallFxId, NetworkCollectableShowCollisionWithWallFxSerialize(connectionId, collectable));

                        // True is returned even when instance is null and nothing was sent.
                        return true;
                    }

                case SynchronizationAction.OnlineNone:
                    {
                        return true;
                    }
            }
            return false;
        }

        /// <summary>
        /// Prepares the data to be serialized when the message is received
        /// NetworkCollectableShowCollisionWithWallFx
        /// </summary>
        public static ArraySegment<byte> NetworkCollectableShowCollisionWithWallFxSerialize(uint connectionId, Collectable collectable)
        {
            NetworkWriter onSerializeWriter = CachedSerializeWriter();

            onSerializeWriter.SetLength(0);
            // This layout is only the collectable reference, with no connection id in front. The
            // matching Deserialize reads nothing before the reference.
            NetworkChild.NetworkWrite(onSerializeWriter, collectable.gameObject);

            return onSerializeWriter.ToArraySegment();
        }

        /// <summary>
        /// Deserializes the received data and processes it back into a NetworkMessage
        /// NetworkCollectableShowCollisionWithWallFx
        /// </summary>
        private static void NetworkCollectableShowCollisionWithWallFxDeserialize(NetworkReader onDeserializeReader)
        {
            // There is no sender filter here, so every receiver that resolves the collectable
            // shows the effect.
            Collectable collectable = NetworkChild.NetworkReadComponent<Collectable>(onDeserializeReader);

            if (collectable != null)
                collectable.SynchronizeShowCollisionWithWallFx();
        }

        /// <summary>
        /// Prepares and sends the message to the server and/or clients
        /// AiControllerSetCameraFocused
        /// Range: aiController, cameraFocused
        /// AiController.SetCameraFocused
        /// public void SetCameraFocused(bool value)
        /// </summary>
        public static void AiControllerSetCameraFocused(SynchronizationType synchronization, AiController aiController, bool cameraFocused)
        {
            // This null check comes before everything else because the Serialize call dereferences
            // aiController.gameObject, as does the Offline branch.
            if (aiController == null)
                return;

            SynchronizationAction nextSynchronizationAction = GetSynchronizationAction(synchronization);
            switch (nextSynchronizationAction)
            {
                // This branch neither reads a connection id nor checks it for zero, so it sends
                // even when the other senders here would return. It does not call SetCameraFocused
                // locally.
                case SynchronizationAction.OnlineSend:
                    // RESPONSE: Send messages to all clients
                    if (instance != null)
                        instance._ArraySendData(FreeBladesNetworkPlayer.MessageId.AiControllerSetCameraFocusedId, AiControllerSetCameraFocusedSerialize(aiController, cameraFocused));
                    break;

                case SynchronizationAction.Offline:
                    {
                        // Offline applies the focus locally without sending.
                        aiController.SetCameraFocused(cameraFocused);
                    }
                    break;

                case SynchronizationAction.OnlineNone:
                    {

                    }
                    break;
            }
        }

        /// <summary>
        /// Prepares the data to be serialized when the message is received
        /// AiControllerSetCameraFocused
        /// </summary>
        public static ArraySegment<byte> AiControllerSetCameraFocusedSerialize(AiController aiController, bool cameraFocused)
        {
            NetworkWriter onSerializeWriter = CachedSerializeWriter();

            onSerializeWriter.SetLength(0);
            // Layout: controller reference, then a 1-byte bool. There is no connection id.
            NetworkChild.NetworkWrite(onSerializeWriter, aiController.gameObject);
            onSerializeWriter.WriteBoolean(cameraFocused);

            return onSerializeWriter.ToArraySegment();
        }

        /// <summary>
        /// Deserializes the received data and processes it back into a NetworkMessage
        /// AiControllerSetCameraFocused
        /// </summary>
        private static void AiControllerSetCameraFocusedDeserialize(NetworkReader onDeserializeReader)
        {
            // There is no sender filter here, so every receiver that resolves the controller
            // applies the value.
            AiController aiController = NetworkChild.NetworkReadComponent<AiController>(onDeserializeReader);
            if (aiController != null)
            {
                // The bool is read only when the controller resolves.
                bool cameraFocused = onDeserializeReader.ReadBoolean();
                aiController.SetCameraFocused(cameraFocused);
            }
        }

        /// <summary>
        /// Prepares and sends the message to the server and/or clients
        /// GameCharacterCustomAction
        /// Range: gameCharacter, target, customActionId
        /// GameCharacter.CustomAction
        /// public virtual void CustomAction(GameObject target, int customActionId)
        /// </summary>
        public static void GameCharacterCustomAction(SynchronizationType synchronization, GameCharacter gameCharacter, GameObject target, int customActionId)
        {
            // This null check comes before everything else because the Serialize call dereferences
            // gameCharacter.gameObject, as does the Offline branch.
            if (gameCharacter == null)
                return;

            SynchronizationAction nextSynchronizationAction = GetSynchronizationAction(synchronization);
            switch (nextSynchronizationAction)
            {
                // This branch has no connection id and no zero check, and it does not run
                // CustomAction locally.
                case SynchronizationAction.OnlineSend:
                    // RESPONSE: Send messages to all clients
                    if (instance != null)
                        instance._ArraySendData(FreeBladesNetworkPlayer.MessageId.GameCharacterCustomActionId, GameCharacterCustomActionSerialize(gameCharacter, target, customActionId));
                    break;

                case SynchronizationAction.Offline:
                    {
                        // Offline runs the action locally without sending.
                        gameCharacter.CustomAction(target, customActionId);
                    }
                    break;

                case SynchronizationAction.OnlineNone:
                    {

                    }
                    break;
            }
        }

        /// <summary>
        /// Prepares the data to be serialized when the message is received
        /// GameCharacterCustomAction
        /// </summary>
        public static ArraySegment<byte> GameCharacterCustomActionSerialize(GameCharacter gameCharacter, GameObject target, int customActionId)
        {
            NetworkWriter onSerializeWriter = CachedSerializeWriter();

            onSerializeWriter.SetLength(0);
            NetworkChild.NetworkWrite(onSerializeWriter, gameCharacter.gameObject);
            // The target is passed to NetworkChild.NetworkWrite as a GameObject, not as a
            // component. No null check is made on it here, unlike on gameCharacter.
            NetworkChild.NetworkWrite(onSerializeWriter, target);
            // The action id closes the message as a 4-byte int after the two references.
            onSerializeWriter.WriteInt32(customActionId);

            return onSerializeWriter.ToArraySegment();
        }
    }
}
