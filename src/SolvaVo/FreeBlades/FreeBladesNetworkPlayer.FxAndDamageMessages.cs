/*
 * Defines the network messages for handing object authority between connections, playing particle
 * and sound effects, and syncing character damage, hit records, hit effects and slot-change
 * requests. Each public entry point turns a SynchronizationType into a SynchronizationAction with
 * GetSynchronizationAction. Offline plays effects only on this machine and OnlineNone does
 * nothing. OnlineSend puts the local connection id at the front of the payload, writes the payload
 * with a matching Serialize method and passes it to _ArraySendData or _ArraySendDataOnlyForServer.
 * Each Deserialize reads the fields back in exactly the order they were written, and several of
 * them ignore messages that carry the local connection id. Static helpers also pack positions,
 * rotations and short text into flat arrays and read them back with bounds-checked defaults.
 */
using SolvaVo.Networking;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SolvaVo.FreeBlades
{
    public partial class FreeBladesNetworkPlayer : MassDontDestroyOnLoadNetworkBehaviour
    {
        #region Messages

        /// <summary>
        /// Payload layout is the connection id followed by the net id.
        /// AssignServerAuthorityDeserialize reads the same two values in that order, so the order
        /// here must not change.
        /// </summary>
        public static System.ArraySegment<byte> AssignServerAuthoritySerialize(uint connectionId, uint netId)
        {
            NetworkWriter writer = CachedSerializeWriter();
            // Clears whatever the writer from CachedSerializeWriter still holds, so an earlier
            // message's bytes don't end up in front of this one; every serializer below starts the
            // same way.
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);
            writer.WriteUInt32(netId);

            return writer.ToArraySegment();
        }
        /// <summary>
        /// Moves authority over the spawned object with the received net id to the connection that
        /// owns the local instance's identity, then resets that object's player id to 0. If the
        /// instance or its identity is null, the message is read and then ignored.
        /// </summary>
        static void AssignServerAuthorityDeserialize(NetworkReader onDeserializeReader)
        {
            // connectionId
            onDeserializeReader.ReadUInt32();

            uint netId = onDeserializeReader.ReadUInt32();
            if (instance != null && instance.netIdentity != null)
            {
                // A net id that isn't in the spawned table, for example an object already
                // destroyed, is dropped without any error.
                if (NetworkIdentity.spawned.TryGetValue(netId, out NetworkIdentity identity))
                {
                    // is it not for the server
                    if (identity.connectionToClient != null)
                    {
                        // Has the owner of this identity changed?
                        if (identity.connectionToClient != instance.netIdentity.connectionToClient)
                        {
                            // remove authority from other gameObject
                            identity.RemoveClientAuthority();
                            // add authority to local gameObject
                            identity.AssignClientAuthority((NetworkConnection)instance.netIdentity.connectionToClient, false);

                            // The NetworkObject component is optional. Objects without it still
                            // change owner; only the player id reset is skipped.
                            NetworkObject networkObject = identity.GetComponent<NetworkObject>();
                            if (networkObject != null)
                            {
                                networkObject.SetNetworkPlayerId(0);
                            }
                        }
                    }
                    // for the server
                    else
                    {
                        // The object has no client connection yet, so there is no authority to
                        // remove first. It is given straight to the local instance's connection.
                        identity.AssignClientAuthority((NetworkConnection)instance.netIdentity.connectionToClient, false);

                        NetworkObject networkObject = identity.GetComponent<NetworkObject>();
                        if (networkObject != null)
                        {
                            networkObject.SetNetworkPlayerId(0);
                        }
                    }
                }
            }
        }

        #endregion
        #region Static Messages Functions
        #region Clients

        /// <summary>
        /// Convenience overload that uses this machine's own connection id from GetConnectionId as
        /// the requesting id.
        /// </summary>
        public static bool AssignLocalGamePlayerAuthority(SynchronizationType synchronization, GameObject authorityGameObject)
        {
            return AssignLocalGamePlayerAuthority(synchronization, GetConnectionId(), authorityGameObject);
        }
        /// <summary>
        /// Asks the server to give authority over authorityGameObject to localPlayerConnectionId.
        /// It returns true only in OnlineSend after every guard passes. That includes the case
        /// where instance is null and no message is actually sent. Every other action, and every
        /// rejected object, returns false.
        /// </summary>
        public static bool AssignLocalGamePlayerAuthority(SynchronizationType synchronization, uint localPlayerConnectionId, GameObject authorityGameObject)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                // Offline and any action value not listed here both fall through to false, so
                // callers can treat false as "authority was not requested".
                case SynchronizationAction.Offline:
                default:
                    return false;
                case SynchronizationAction.OnlineNone:
                    return false;
                case SynchronizationAction.OnlineSend:
                    if (authorityGameObject == null)
                    {
                        return false;
                    }
                    NetworkIdentity identity = authorityGameObject.GetComponent<NetworkIdentity>();
                    if (identity == null)
                    {
                        return false;
                    }
                    // The caller's own player object is never sent for reassignment.
                    if (identity.isLocalPlayer)
                    {
                        return false;
                    }
                    // A net id of 0 means the identity has no network id assigned yet, so the
                    // server could not look it up; the request is refused here instead.
                    if (identity.netId == 0)
                    {
                        return false;
                    }
                    if (instance != null)
                    {
                        // Sent only to the server, because the server is the side that calls
                        // AssignClientAuthority in AssignLocalGamePlayerAuthorityDeserialize.
                        instance._ArraySendDataOnlyForServer(MessageId.AssignLocalGamePlayerAuthorityId, FreeBladesNetworkPlayer.AssignLocalGamePlayerAuthoritySerialize(localPlayerConnectionId, identity.netId));
                    }
                    return true;
            }
        }

        #endregion
        #region Server

        /// <summary>
        /// Same two-field layout as AssignServerAuthoritySerialize: requesting connection id, then
        /// the net id of the object to take over.
        /// </summary>
        public static System.ArraySegment<byte> AssignLocalGamePlayerAuthoritySerialize(uint connectionId, uint netId)
        {
            NetworkWriter writer = CachedSerializeWriter();
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);
            writer.WriteUInt32(netId);

            return writer.ToArraySegment();
        }
        /// <summary>
        /// Server-side handler. It resolves the target object from authorityNetId and the requester
        /// from localPlayerConnectionId, then gives the target to the requester's client
        /// connection. Unlike AssignServerAuthorityDeserialize, it stores the requester's id as the
        /// object's player id instead of 0.
        /// </summary>
        static void AssignLocalGamePlayerAuthorityDeserialize(NetworkReader onDeserializeReader)
        {
            uint localPlayerConnectionId = onDeserializeReader.ReadUInt32();
            uint authorityNetId = onDeserializeReader.ReadUInt32();
            if (NetworkIdentity.spawned.TryGetValue(authorityNetId, out NetworkIdentity authorityIdentity))
            {
                // The requesting id is looked up in the same spawned-identity table as the target
                // net id. The request is applied only if that identity exists and has a client
                // connection to give authority to.
                if (NetworkIdentity.spawned.TryGetValue(localPlayerConnectionId, out NetworkIdentity identity) && identity.connectionToClient != null)
                {
                    // is it not for the server
                    if (authorityIdentity.connectionToClient != null)
                    {
                        // Has the owner of this identity changed?
                        if (authorityIdentity.connectionToClient != identity.connectionToClient)
                        {
                            // remove authority from other gameObject
                            authorityIdentity.RemoveClientAuthority();
                            // add authority to local gameObject
                            authorityIdentity.AssignClientAuthority((NetworkConnection)identity.connectionToClient, false);

                            NetworkObject networkObject = authorityIdentity.GetComponent<NetworkObject>();
                            if (networkObject != null)
                            {
                                // Records which player now controls the object. It is skipped when
                                // the object has no NetworkObject component.
                                networkObject.SetNetworkPlayerId(localPlayerConnectionId);
                            }
                        }
                    }
                    // for the server
                    else
                    {
                        // A target with no client connection has no authority to remove, so it is
                        // assigned directly.
                        authorityIdentity.AssignClientAuthority((NetworkConnection)identity.connectionToClient, false);

                        NetworkObject networkObject = authorityIdentity.GetComponent<NetworkObject>();
                        if (networkObject != null)
                        {
                            networkObject.SetNetworkPlayerId(localPlayerConnectionId);
                        }
                    }
                }
            }
        }

        #endregion
        #endregion // Static Messages Functions
        #region Static Functions

        #region Array Construct

        /// <summary>
        /// Packs a pose into seven floats: indices 0-2 hold position x, y, z and indices 3-6 hold
        /// rotation x, y, z, w. Read them back with GetVector3FromFloatArray(array, 0) and
        /// GetQuaternionFromFloatArray(array, 3).
        /// </summary>
        public static float[] CreateFloatArray(Vector3 pos, Quaternion rot)
        {
            return new float[] { pos.x, pos.y, pos.z, rot.x, rot.y, rot.z, rot.w };
        }
        /// <summary>
        /// Builds a length-prefixed byte array: byte 0 is the length and the characters follow from
        /// byte 1. Each character is cast to byte, so only its low 8 bits are kept.
        /// </summary>
        public static byte[] CreateByteArray(string asciiText)
        {
            if (string.IsNullOrEmpty(asciiText))
            {
                // A single zero byte, which reads as a prefix of length 0. Null and empty strings
                // encode the same way.
                return new byte[1];
            }
            // The length is cast to byte, so it wraps past 255. A 300-character string gets a
            // prefix of 44 (300 - 256) and only its first 44 characters are copied.
            byte arrayLen = (byte)asciiText.Length;
            byte[] data = new byte[arrayLen + 1];
            data[0] = arrayLen;
            for (int i = 0; i < arrayLen; i++)
            {
                data[i + 1] = (byte)asciiText[i];
            }
            return data;
        }
        #endregion
        #region Deconstruct Array

        /// <summary>
        /// Returns an empty string when the array is null or index lies past its end. Otherwise the
        /// decoding is left to MassUtils.CreateString.
        /// </summary>
        public static string GetStringFromByteArray(byte[] byteArray, int index)
        {
            if (byteArray == null || byteArray.Length < index + 1)
            {
                return "";
            }
            return MassUtils.CreateString(byteArray, index);
        }
        /// <summary>
        /// Encodes true as 1 and false as 0. GetBoolFromByteArray treats any non-zero byte as true,
        /// so other values still decode as true.
        /// </summary>
        public static byte GetByteFromBool(bool value)
        {
            return (byte)(value ? 1 : 0);
        }
        public static bool GetBoolFromByteArray(byte[] byteArray, int index)
        {
            // A missing array or an out-of-range index decodes as false instead of throwing.
            if (byteArray == null || byteArray.Length < index + 1)
            {
                return false;
            }
            return byteArray[index] != 0;
        }
        public static byte GetByteFromByteArray(byte[] byteArray, int index)
        {
            // Out of range gives 0, which callers cannot tell apart from a real stored 0.
            if (byteArray == null || byteArray.Length < index + 1)
            {
                return 0;
            }
            return byteArray[index];
        }
        public static int GetIntFromIntArray(int[] intArray, int index)
        {
            // Same out-of-range rule as the byte version: a null array or an index past the end
            // returns 0.
            if (intArray == null || intArray.Length < index + 1)
            {
                return 0;
            }
            return intArray[index];
        }
        public static float GetFloatFromFloatArray(float[] floatArray, int index)
        {
            // Out-of-range reads return 0f, so a short array silently yields zeros instead of an
            // error.
            if (floatArray == null || floatArray.Length < index + 1)
            {
                return 0;
            }
            return floatArray[index];
        }
        public static Vector3 GetVector3FromFloatArray(float[] floatArray, int index)
        {
            // Needs three slots from index onward. On a 7-float pose array, index 5 needs 5 + 3 =
            // 8 > 7 slots, so it returns Vector3.zero; index 0 reads the position.
            if (floatArray == null || floatArray.Length < index + 3)
            {
                return Vector3.zero;
            }
            return new Vector3(floatArray[index], floatArray[index + 1], floatArray[index + 2]);
        }
        public static Quaternion GetQuaternionFromFloatArray(float[] floatArray, int index)
        {
            // Needs four slots. On a 7-float pose array, index 3 needs 3 + 4 = 7, which fits, so
            // it returns the stored rotation; index 4 would return Quaternion.identity.
            if (floatArray == null || floatArray.Length < index + 4)
            {
                return Quaternion.identity;
            }
            return new Quaternion(floatArray[index], floatArray[index + 1], floatArray[index + 2], floatArray[index + 3]);
        }
        #endregion
        #region FXManager

        /// <summary>
        /// Plays a global particle effect. Offline and unknown actions play it only here.
        /// OnlineSend plays it here and then broadcasts it, and the receiving handler skips the
        /// sender's own id, so the sender sees it once.
        /// </summary>
        public static void FXManagerPlayParticleGlobal(SynchronizationType synchronization, FXManager.FxTypes FxType, int id, Vector3 pos, Quaternion rot)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.Offline:
                default:
                    FXManager.PlayParticleGlobal(FxType, id, pos, rot);
                    break;
                case SynchronizationAction.OnlineNone:
                    break;
                case SynchronizationAction.OnlineSend:
                    uint connectionId = GetConnectionId();
                    // Without a connection id, OnlineSend returns before doing anything, so the
                    // effect isn't played even locally.
                    if (connectionId == 0)
                    {
                        return;
                    }
                    FXManager.PlayParticleGlobal(FxType, id, pos, rot);
                    if (instance != null)
                    {
                        instance._ArraySendData(MessageId.FxManagerPlayParticleGlobalId, FreeBladesNetworkPlayer.FxManagerPlayParticleGlobalSerialize(connectionId, FxType, id, pos, rot));
                    }
                    break;
            }
        }

        /// <summary>
        /// Layout: connection id, effect type as one byte, effect id, position, rotation. Because
        /// the type is cast to byte, an FxTypes value above 255 would wrap.
        /// </summary>
        public static System.ArraySegment<byte> FxManagerPlayParticleGlobalSerialize(uint connectionId, FXManager.FxTypes FxType, int id, Vector3 pos, Quaternion rot)
        {
            NetworkWriter writer = CachedSerializeWriter();
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);
            writer.WriteByte((byte)FxType);
            writer.WriteInt32(id);
            NetworkWriterExtensions.WriteVector3(writer, pos);
            NetworkWriterExtensions.WriteQuaternion(writer, rot);

            return writer.ToArraySegment();
        }
        static void FxManagerPlayParticleGlobalDeserialize(NetworkReader onDeserializeReader)
        {
            uint connectionId = onDeserializeReader.ReadUInt32();
            // A message carrying this machine's own id is ignored, because the sender already
            // played the effect. Its remaining fields are then left unread.
            if (connectionId != GetConnectionId())
            {
                // The type comes back as a byte and is cast back to FxTypes below, matching the
                // byte cast in the serializer.
                byte FxType = onDeserializeReader.ReadByte();
                int id = onDeserializeReader.ReadInt32();
                Vector3 pos = NetworkReaderExtensions.ReadVector3(onDeserializeReader);
                Quaternion rot = NetworkReaderExtensions.ReadQuaternion(onDeserializeReader);

                FXManager.PlayParticleGlobal((FXManager.FxTypes)FxType, id, pos, rot);
            }
        }

        #endregion
        #region NetworkGameCharacter

        /// <summary>
        /// Sends damage dealt to a character over the network. Nothing is applied locally here in
        /// any action. Offline, OnlineNone and any unlisted action do nothing, and OnlineSend only
        /// sends.
        /// </summary>
        public static void NetworkGameCharacterAddDamage(SynchronizationType synchronization, NetworkGameCharacter networkGameCharacter, float _damage, float cutDamage, Vector3 cutPosition, Vector3 cutUp, Vector3 cutForward, int cutHitCount, bool cutPositiveDir)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    uint connectionId = GetConnectionId();
                    if (connectionId == 0)
                    {
                        // A connection id of 0 means there is no usable connection, so nothing is
                        // sent.
                        return;
                    }
                    if (instance != null)
                    {
                        instance._ArraySendData(MessageId.NetworkGameCharacterAddDamageId, FreeBladesNetworkPlayer.NetworkGameCharacterAddDamageSerialize(connectionId, networkGameCharacter, _damage, cutDamage, cutPosition, cutUp, cutForward, cutHitCount, cutPositiveDir));
                    }
                    break;
                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }

        public static System.ArraySegment<byte> NetworkGameCharacterAddDamageSerialize(uint connectionId, NetworkGameCharacter networkGameCharacter, float _damage, float cutDamage, Vector3 cutPosition, Vector3 cutUp, Vector3 cutForward, int cutHitCount, bool cutPositiveDir)
        {
            NetworkWriter writer = CachedSerializeWriter();
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);

            // The character is sent as a reference to its GameObject. The receiver turns it back
            // into a component with NetworkReadComponent.
            writer.NetworkWrite(networkGameCharacter.gameObject);

            // The remaining fields follow in the same order as the arguments of
            // AddDamageOnGameCharacter, and the deserializer reads them in that order.
            writer.WriteSingle(_damage);
            writer.WriteSingle(cutDamage);
            NetworkWriterExtensions.WriteVector3(writer, cutPosition);
            NetworkWriterExtensions.WriteVector3(writer, cutUp);
            NetworkWriterExtensions.WriteVector3(writer, cutForward);
            writer.WriteInt32(cutHitCount);
            writer.WriteBoolean(cutPositiveDir);

            return writer.ToArraySegment();
        }
        static void NetworkGameCharacterAddDamageDeserialize(NetworkReader onDeserializeReader)
        {
            // The connection id is read only to advance the reader. Unlike the effect handlers,
            // this handler does not compare it with the local id, so damage is applied whichever
            // connection sent it.
            uint connectionId = onDeserializeReader.ReadUInt32();
            NetworkGameCharacter character = onDeserializeReader.NetworkReadComponent<NetworkGameCharacter>();
            // If the character can't be resolved on this side, the damage fields are left unread
            // and the message is dropped.
            if (character != null)
            {
                float _damage = onDeserializeReader.ReadSingle();
                float cutDamage = onDeserializeReader.ReadSingle();
                Vector3 cutPosition = NetworkReaderExtensions.ReadVector3(onDeserializeReader);
                Vector3 cutUp = NetworkReaderExtensions.ReadVector3(onDeserializeReader);
                Vector3 cutForward = NetworkReaderExtensions.ReadVector3(onDeserializeReader);
                int cutHitCount = onDeserializeReader.ReadInt32();
                bool cutPositiveDir = onDeserializeReader.ReadBoolean();

                character.AddDamageOnGameCharacter(_damage, cutDamage, cutPosition, cutUp, cutForward, cutHitCount, cutPositiveDir);
            }
        }


        /// <summary>
        /// Sends a hit record for a character. The record's own fields are written by
        /// RecordHit.OnSerialize and read back by RecordHit.OnDeserialize, so those two must stay
        /// symmetric.
        /// </summary>
        public static void NetworkGameCharacterSendRecordHit(SynchronizationType synchronization, NetworkGameCharacter networkGameCharacter, GameCharacter.RecordHit recordHit)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    uint connectionId = GetConnectionId();
                    if (connectionId == 0)
                    {
                        // Without a connection id, nothing is sent.
                        return;
                    }
                    if (instance != null)
                    {
                        instance._ArraySendData(MessageId.NetworkGameCharacterSendRecordHitId, FreeBladesNetworkPlayer.NetworkGameCharacterSendRecordHitSerialize(connectionId, networkGameCharacter, recordHit));
                    }
                    break;
                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }
        public static System.ArraySegment<byte> NetworkGameCharacterSendRecordHitSerialize(uint connectionId, NetworkGameCharacter networkGameCharacter, GameCharacter.RecordHit recordHit)
        {
            NetworkWriter writer = CachedSerializeWriter();
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);

            writer.NetworkWrite(networkGameCharacter.gameObject);

            // The hit record is written after the character reference, and the deserializer reads
            // it in that same position.
            recordHit.OnSerialize(writer);

            return writer.ToArraySegment();
        }
        static void NetworkGameCharacterSendRecordHitDeserialize(NetworkReader onDeserializeReader)
        {
            uint connectionId = onDeserializeReader.ReadUInt32();
            // The sender drops its own copy before resolving the character, so the local record
            // isn't synchronized onto itself.
            if (connectionId == GetConnectionId())
            {
                return;
            }
            NetworkGameCharacter character = onDeserializeReader.NetworkReadComponent<NetworkGameCharacter>();
            if (character != null)
            {
                GameCharacter.RecordHit recordHit = GameCharacter.RecordHit.OnDeserialize(onDeserializeReader);
                character.SynchronizeGameCharacterRecordHit(recordHit);
            }
        }

        /// <summary>
        /// Sends the "first hit" effect for a character with its effect id and transform. Unlike
        /// FXManagerPlayParticleGlobal, it plays nothing locally; the receiver hands the data to
        /// the character's SynchronizeShowFirstHittedHitFx.
        /// </summary>
        public static void NetworkGameCharacterShowFirstHittedHitFx(SynchronizationType synchronization, NetworkGameCharacter networkGameCharacter, int HitFXid, Vector3 FxPosition, Quaternion FxRotation, Vector3 FxScale)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    uint connectionId = GetConnectionId();
                    if (connectionId == 0)
                    {
                        return;
                    }
                    if (instance != null)
                    {
                        instance._ArraySendData(MessageId.NetworkGameCharacterShowFirstHittedHitFxId, FreeBladesNetworkPlayer.NetworkGameCharacterShowFirstHittedHitFxSerialize(connectionId, networkGameCharacter, HitFXid, FxPosition, FxRotation, FxScale));
                    }
                    break;
                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }
        /// <summary>
        /// Layout: connection id, character, effect id, position, rotation, scale. The slash-effect
        /// message uses the same layout, and only the message id tells them apart.
        /// </summary>
        public static System.ArraySegment<byte> NetworkGameCharacterShowFirstHittedHitFxSerialize(uint connectionId, NetworkGameCharacter networkGameCharacter, int HitFXid, Vector3 FxPosition, Quaternion FxRotation, Vector3 FxScale)
        {
            NetworkWriter writer = CachedSerializeWriter();
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);

            writer.NetworkWrite(networkGameCharacter.gameObject);

            writer.WriteInt32(HitFXid);
            NetworkWriterExtensions.WriteVector3(writer, FxPosition);
            NetworkWriterExtensions.WriteQuaternion(writer, FxRotation);
            NetworkWriterExtensions.WriteVector3(writer, FxScale);

            return writer.ToArraySegment();
        }
        static void NetworkGameCharacterShowFirstHittedHitFxDeserialize(NetworkReader onDeserializeReader)
        {
            uint connectionId = onDeserializeReader.ReadUInt32();
            // Messages carrying this machine's own id are skipped, so the caller is expected to
            // show the effect itself.
            if (connectionId == GetConnectionId())
            {
                return;
            }
            NetworkGameCharacter character = onDeserializeReader.NetworkReadComponent<NetworkGameCharacter>();
            // The effect fields are read only when the character resolves; otherwise the rest of
            // the payload is ignored.
            if (character != null)
            {
                int HitFXid = onDeserializeReader.ReadInt32();
                Vector3 FxPosition = NetworkReaderExtensions.ReadVector3(onDeserializeReader);
                Quaternion FxRotation = NetworkReaderExtensions.ReadQuaternion(onDeserializeReader);
                Vector3 FxScale = NetworkReaderExtensions.ReadVector3(onDeserializeReader);

                character.SynchronizeShowFirstHittedHitFx(HitFXid, FxPosition, FxRotation, FxScale);
            }
        }

        /// <summary>
        /// Signals that a character's first hit had no hit effect. The payload is only the
        /// connection id and the character reference.
        /// </summary>
        public static void NetworkGameCharacterShowFirstHittedNoHitFx(SynchronizationType synchronization, NetworkGameCharacter networkGameCharacter)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    uint connectionId = GetConnectionId();
                    if (connectionId == 0)
                    {
                        return;
                    }
                    if (instance != null)
                    {
                        instance._ArraySendData(MessageId.NetworkGameCharacterShowFirstHittedNoHitFx, FreeBladesNetworkPlayer.NetworkGameCharacterShowFirstHittedNoHitFxSerialize(connectionId, networkGameCharacter));
                    }
                    break;
                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }
        /// <summary>
        /// Carries no fields beyond the sender id and the character, so the message type itself is
        /// the signal.
        /// </summary>
        public static System.ArraySegment<byte> NetworkGameCharacterShowFirstHittedNoHitFxSerialize(uint connectionId, NetworkGameCharacter networkGameCharacter)
        {
            NetworkWriter writer = CachedSerializeWriter();
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);

            writer.NetworkWrite(networkGameCharacter.gameObject);

            return writer.ToArraySegment();
        }
        static void NetworkGameCharacterShowFirstHittedNoHitFxDeserialize(NetworkReader onDeserializeReader)
        {
            uint connectionId = onDeserializeReader.ReadUInt32();
            // The sender's own copy is ignored, as in the other character effect messages.
            if (connectionId == GetConnectionId())
            {
                return;
            }
            NetworkGameCharacter character = onDeserializeReader.NetworkReadComponent<NetworkGameCharacter>();
            if (character != null)
            {
                character.SynchronizeShowFirstHittedNoHitFx();
            }
        }

        /// <summary>
        /// Same flow as the hit-effect message, but the receiver calls
        /// SynchronizeShowFirstHittedSlashFx with a slash effect id.
        /// </summary>
        public static void NetworkGameCharacterShowFirstHittedSlashFx(SynchronizationType synchronization, NetworkGameCharacter networkGameCharacter, int SlashFXid, Vector3 FxPosition, Quaternion FxRotation, Vector3 FxScale)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    uint connectionId = GetConnectionId();
                    if (connectionId == 0)
                    {
                        return;
                    }
                    if (instance != null)
                    {
                        instance._ArraySendData(MessageId.NetworkGameCharacterShowFirstHittedSlashFxId, FreeBladesNetworkPlayer.NetworkGameCharacterShowFirstHittedSlashFxSerialize(connectionId, networkGameCharacter, SlashFXid, FxPosition, FxRotation, FxScale));
                    }
                    break;
                case SynchronizationAction.Offline:
                case SynchronizationAction.OnlineNone:
                    break;
            }
        }
        /// <summary>
        /// Shares the hit-effect layout: connection id, character, effect id, position, rotation,
        /// scale.
        /// </summary>
        public static System.ArraySegment<byte> NetworkGameCharacterShowFirstHittedSlashFxSerialize(uint connectionId, NetworkGameCharacter networkGameCharacter, int SlashFXid, Vector3 FxPosition, Quaternion FxRotation, Vector3 FxScale)
        {
            NetworkWriter writer = CachedSerializeWriter();
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);

            writer.NetworkWrite(networkGameCharacter.gameObject);

            writer.WriteInt32(SlashFXid);
            NetworkWriterExtensions.WriteVector3(writer, FxPosition);
            NetworkWriterExtensions.WriteQuaternion(writer, FxRotation);
            NetworkWriterExtensions.WriteVector3(writer, FxScale);

            return writer.ToArraySegment();
        }
        static void NetworkGameCharacterShowFirstHittedSlashFxDeserialize(NetworkReader onDeserializeReader)
        {
            uint connectionId = onDeserializeReader.ReadUInt32();
            // Messages from this connection are dropped; the sender is expected to show its own
            // slash effect.
            if (connectionId == GetConnectionId())
            {
                return;
            }
            NetworkGameCharacter character = onDeserializeReader.NetworkReadComponent<NetworkGameCharacter>();
            if (character != null)
            {
                int SlashFXid = onDeserializeReader.ReadInt32();
                Vector3 FxPosition = NetworkReaderExtensions.ReadVector3(onDeserializeReader);
                Quaternion FxRotation = NetworkReaderExtensions.ReadQuaternion(onDeserializeReader);
                Vector3 FxScale = NetworkReaderExtensions.ReadVector3(onDeserializeReader);

                character.SynchronizeShowFirstHittedSlashFx(SlashFXid, FxPosition, FxRotation, FxScale);
            }
        }

        #endregion
        #region SFXManager

        /// <summary>
        /// Plays a sound effect attached to a transform. Offline and unknown actions play it only
        /// locally. OnlineSend plays it locally and broadcasts it, and receivers skip the sender's
        /// own id.
        /// </summary>
        public static void SFXManagerPlaySfx(SynchronizationType synchronization, SFXManager.SfxType ST, int id, Transform parent, float PitchLerp = 0f)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.Offline:
                default:
                    SFXManager.PlaySfx(ST, id, parent, PitchLerp);
                    break;
                case SynchronizationAction.OnlineNone:
                    break;
                case SynchronizationAction.OnlineSend:
                    uint connectionId = GetConnectionId();
                    if (connectionId == 0)
                    {
                        return;
                    }
                    // The serializer sends parent.gameObject, so a sound with no parent isn't
                    // played or sent in OnlineSend. The Offline branch does not perform this
                    // check.
                    if (parent == null)
                    {
                        return;
                    }
                    SFXManager.PlaySfx(ST, id, parent, PitchLerp);
                    if (instance != null)
                    {
                        instance._ArraySendData(MessageId.SfxManagerPlaySfxId, FreeBladesNetworkPlayer.SfxManagerPlaySfxSerialize(connectionId, parent, ST, id, PitchLerp));
                    }
                    break;
            }
        }

        /// <summary>
        /// Layout: connection id, parent object, sound type as one byte, sound id, pitch lerp. The
        /// parent comes before the type here even though the argument order differs, and the
        /// deserializer follows this byte order.
        /// </summary>
        public static System.ArraySegment<byte> SfxManagerPlaySfxSerialize(uint connectionId, Transform parent, SFXManager.SfxType ST, int id, float PitchLerp)
        {
            NetworkWriter writer = CachedSerializeWriter();
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);

            writer.NetworkWrite(parent.gameObject);

            writer.WriteByte((byte)ST);
            writer.WriteInt32(id);
            writer.WriteSingle(PitchLerp);

            return writer.ToArraySegment();
        }
        static void SfxManagerPlaySfxDeserialize(NetworkReader onDeserializeReader)
        {
            uint connectionId = onDeserializeReader.ReadUInt32();
            // The sender already played this sound locally, so its own copy is ignored.
            if (connectionId == GetConnectionId())
            {
                return;
            }

            Transform parent = onDeserializeReader.NetworkReadTransform();
            // If the parent object can't be resolved on this side, the sound is not played and its
            // remaining fields stay unread.
            if (parent != null)
            {
                byte ST = onDeserializeReader.ReadByte();
                int id = onDeserializeReader.ReadInt32();
                float PitchLerp = onDeserializeReader.ReadSingle();

                SFXManager.PlaySfx((SFXManager.SfxType)ST, id, parent, PitchLerp);
            }
        }

        /// <summary>
        /// Plays a sound at a world position rather than on an object. The Offline, OnlineNone and
        /// OnlineSend behaviour is the same as SFXManagerPlaySfx, without the parent check.
        /// </summary>
        public static void SFXManagerPlaySfxAtPosition(SynchronizationType synchronization, SFXManager.SfxType ST, int id, Vector3 worldPosition, float PitchLerp = 0f)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.Offline:
                default:
                    SFXManager.PlaySfxAtPosition(ST, id, worldPosition, PitchLerp);
                    break;
                case SynchronizationAction.OnlineNone:
                    break;
                case SynchronizationAction.OnlineSend:
                    uint connectionId = GetConnectionId();
                    if (connectionId == 0)
                    {
                        return;
                    }
                    SFXManager.PlaySfxAtPosition(ST, id, worldPosition, PitchLerp);
                    if (instance != null)
                    {
                        instance._ArraySendData(MessageId.SfxManagerPlaySfxAtPositionId, FreeBladesNetworkPlayer.SfxManagerPlaySfxAtPositionSerialize(connectionId, ST, id, worldPosition, PitchLerp));
                    }
                    break;
            }
        }

        /// <summary>
        /// Layout: connection id, sound type byte, sound id, position, pitch lerp. There is no
        /// object reference, so the receiver never has to resolve anything.
        /// </summary>
        public static System.ArraySegment<byte> SfxManagerPlaySfxAtPositionSerialize(uint connectionId, SFXManager.SfxType ST, int id, Vector3 worldPosition, float PitchLerp)
        {
            NetworkWriter writer = CachedSerializeWriter();
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);

            writer.WriteByte((byte)ST);
            writer.WriteInt32(id);
            NetworkWriterExtensions.WriteVector3(writer, worldPosition);
            writer.WriteSingle(PitchLerp);

            return writer.ToArraySegment();
        }
        static void SfxManagerPlaySfxAtPositionDeserialize(NetworkReader onDeserializeReader)
        {
            uint connectionId = onDeserializeReader.ReadUInt32();
            // Skips this machine's own message, because the sound was already played when it was
            // sent.
            if (connectionId == GetConnectionId())
            {
                return;
            }

            byte ST = onDeserializeReader.ReadByte();
            int id = onDeserializeReader.ReadInt32();
            Vector3 worldPosition = NetworkReaderExtensions.ReadVector3(onDeserializeReader);
            float PitchLerp = onDeserializeReader.ReadSingle();

            // The sound type is rebuilt from the single byte that was sent.
            SFXManager.PlaySfxAtPosition((SFXManager.SfxType)ST, id, worldPosition, PitchLerp);
        }

        #endregion
        #region GameRule ChangeGameCharacterToSlot

        /// <summary>
        /// Requests a switch to another character slot for a player input. Offline returns false.
        /// OnlineNone returns true without sending anything. OnlineSend returns true once a
        /// connection id exists, even if instance is null and no request goes out.
        /// </summary>
        public static bool ChangeGameCharacterToSlot(SynchronizationType synchronization, int playerInputId, int nextCharacterSlot)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.Offline:
                default:
                    return false;
                case SynchronizationAction.OnlineNone:
                    return true;
                case SynchronizationAction.OnlineSend:
                    uint connectionId = GetConnectionId();
                    if (connectionId == 0)
                    {
                        // Without a connection id, no request is made and false is returned.
                        return false;
                    }
                    if (instance != null)
                    {
                        instance._ArraySendData(MessageId.ChangeGameCharacterToSlotRequestId, FreeBladesNetworkPlayer.ChangeGameCharacterToSlotRequestSerialize(connectionId, playerInputId, nextCharacterSlot));
                    }
                    return true;
            }
        }
        /// <summary>
        /// Layout: connection id, player input id, next character slot, each written as a 32-bit
        /// value in that order.
        /// </summary>
        public static System.ArraySegment<byte> ChangeGameCharacterToSlotRequestSerialize(uint connectionId, int playerInputId, int nextCharacterSlot)
        {
            NetworkWriter writer = CachedSerializeWriter();
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);
            writer.WriteInt32(playerInputId);
            writer.WriteInt32(nextCharacterSlot);

            return writer.ToArraySegment();
        }

        #endregion
        #endregion
    }
}
