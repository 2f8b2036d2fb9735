/*
 * Sends and receives game-state messages between networked players: enemy leg damage, saved string
 * and int values, a movie stop, parry stagger attacks, personal and group score figures, style
 * actions, party kicks, score-menu and lobby requests, and map selection. Most features come as up
 * to three parts. A public method asks GetSynchronizationAction what to do with the given
 * SynchronizationType, then applies the change locally, sends it through instance, or both. A
 * Serialize method packs the arguments into the cached writer, and a private Deserialize handler
 * reads the same fields in the same order and applies them on the receiver. Many payloads begin
 * with the sender's connection id so a receiver can drop its own echo, while the kick message
 * carries the target's id instead. Handlers for client-to-server requests return unless the
 * receiving side is the server.
 */
using System;
using UnityEngine;
using Mirror;
using BrataDor;
using BrataDor.Utils;
using SolvaVo;
using SolvaVo.Networking;
using UnityEngine.Networking;

namespace SolvaVo.FreeBlades
{
    public partial class FreeBladesNetworkPlayer : MassDontDestroyOnLoadNetworkBehaviour
    {
        /// <summary>
        /// Packs a drillbot leg hit for DrillbotLegSynchronizeAddDamageDeserialize in this order:
        /// the sender's connection id, the leg's object reference, the damage, and the hitbox's
        /// object reference. Both references go through NetworkChild.NetworkWrite and are resolved
        /// back with NetworkReadComponent, so the field order here and in the reader must stay
        /// identical.
        /// </summary>
        public static System.ArraySegment<byte> DrillbotLegSynchronizeAddDamageSerialize(uint connectionId, GameEnemyDrillbotLeg DrillbotLeg, float damage, WeaponHitbox LastDamageHitbox)
        {
            var writer = CachedSerializeWriter();
            // Resets the writer's length so bytes left by an earlier message don't sit in front of
            // this message's connection id.
            writer.SetLength(0);
            writer.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(writer, DrillbotLeg.gameObject);
            writer.WriteSingle(damage);
            NetworkChild.NetworkWrite(writer, LastDamageHitbox.gameObject);
            return writer.ToArraySegment();
        }

        private static void DrillbotLegSynchronizeAddDamageDeserialize(NetworkReader onDeserializeReader)
        {
            // A message whose leading connection id equals this connection's is ignored, so a
            // sender that receives its own message does not apply the hit a second time.
            if (onDeserializeReader.ReadUInt32() == GetConnectionId())
                return;

            SolvaVo.FreeBlades.GameEnemyDrillbotLeg DrillbotLeg = NetworkChild.NetworkReadComponent<SolvaVo.FreeBlades.GameEnemyDrillbotLeg>(onDeserializeReader);
            System.Single damage = onDeserializeReader.ReadSingle();
            WeaponHitbox LastDamageHitbox = NetworkChild.NetworkReadComponent<WeaponHitbox>(onDeserializeReader);

            // If either reference resolves to null on this side, or the hitbox has no Owner, the
            // hit is discarded. By this point all fields have been read, so nothing depends on the
            // reader's position afterward.
            if (DrillbotLeg != null && LastDamageHitbox != null && LastDamageHitbox.Owner != null)
                DrillbotLeg.SynchronizeAddDamage(damage, LastDamageHitbox);
        }

        /// <summary>
        /// Routes a string write to the ZalteVio store picked by type: Normal goes to SetString,
        /// Cloud to SetCloudString and Local to SetLocalString. A type that matches none of these
        /// three cases stores nothing.
        /// </summary>
        public static void ZalteVioSetStringFromType(ZalteVioSaveType type, System.String key, System.String value)
        {
            switch (type)
            {
                case BrataDor.Utils.ZalteVioSaveType.Normal:
                    BrataDor.Utils.ZalteVio.SetString(key, value);
                    break;
                case BrataDor.Utils.ZalteVioSaveType.Cloud:
                    BrataDor.Utils.ZalteVio.SetCloudString(key, value);
                    break;
                case BrataDor.Utils.ZalteVioSaveType.Local:
                    BrataDor.Utils.ZalteVio.SetLocalString(key, value);
                    break;
            }
        }
        public static void ZalteVioSetString(SynchronizationType synchronization, ZalteVioSaveType type, System.String key, System.String value)
        {
            // The action picks the path. OnlineSend stores locally and then broadcasts, Offline
            // stores locally only, and any other action does nothing in this method.
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    // The local store runs before the instance check, so the value is saved even
                    // when there is no network player to send it through.
                    ZalteVioSetStringFromType(type, key, value);
                    uint connectionId = GetConnectionId();
                    if (instance != null)
                        instance._ArraySendData(MessageId.ZalteVioSetStringId, ZalteVioSetStringSerialize(connectionId, type, key, value));
                    break;
                case SynchronizationAction.Offline:
                    ZalteVioSetStringFromType(type, key, value);
                    break;
            }
        }

        /// <summary>
        /// Payload layout is connection id, save type as one byte, key, then value. Because the
        /// save type travels as a single byte, the receiver gets the same enum value back only
        /// while its numeric value fits in a byte.
        /// </summary>
        public static System.ArraySegment<byte> ZalteVioSetStringSerialize(uint connectionId, ZalteVioSaveType type, System.String key, System.String value)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);
            writer.WriteUInt32(connectionId);
            writer.WriteByte((byte)type);
            writer.WriteString(key);
            writer.WriteString(value);
            return writer.ToArraySegment();
        }

        private static void ZalteVioSetStringDeserialize(NetworkReader onDeserializeReader)
        {
            // Skips this connection's own echo, because the sender already stored the value before
            // sending.
            if (onDeserializeReader.ReadUInt32() == GetConnectionId())
                return;

            // Fields are read in the exact order ZalteVioSetStringSerialize wrote them. The
            // receiving peer then writes the same key and value into the same kind of store as the
            // sender.
            BrataDor.Utils.ZalteVioSaveType type = (BrataDor.Utils.ZalteVioSaveType)onDeserializeReader.ReadByte();
            System.String key = onDeserializeReader.ReadString();
            System.String value = onDeserializeReader.ReadString();

            ZalteVioSetStringFromType(type, key, value);
        }

        /// <summary>
        /// Int counterpart of ZalteVioSetStringFromType, with the same three-way routing and the
        /// same silent no-op for an unmatched type.
        /// </summary>
        public static void ZalteVioSetIntFromType(ZalteVioSaveType type, System.String key, System.Int32 value)
        {
            switch (type)
            {
                case BrataDor.Utils.ZalteVioSaveType.Normal:
                    BrataDor.Utils.ZalteVio.SetInt(key, value);
                    break;
                case BrataDor.Utils.ZalteVioSaveType.Cloud:
                    BrataDor.Utils.ZalteVio.SetCloudInt(key, value);
                    break;
                case BrataDor.Utils.ZalteVioSaveType.Local:
                    BrataDor.Utils.ZalteVio.SetLocalInt(key, value);
                    break;
            }
        }
        /// <summary>
        /// Mirrors ZalteVioSetString for Int32 values. It stores locally first, then on OnlineSend
        /// it sends with its own message id and ZalteVioSetIntSerialize.
        /// </summary>
        public static void ZalteVioSetInt(SynchronizationType synchronization, ZalteVioSaveType type, System.String key, System.Int32 value)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    ZalteVioSetIntFromType(type, key, value);
                    uint connectionId = GetConnectionId();
                    if (instance != null)
                        instance._ArraySendData(MessageId.ZalteVioSetIntId, ZalteVioSetIntSerialize(connectionId, type, key, value));
                    break;
                case SynchronizationAction.Offline:
                    ZalteVioSetIntFromType(type, key, value);
                    break;
            }
        }

        /// <summary>
        /// Same layout as the string payload except the value is a 4-byte Int32, so the
        /// deserializer must use ReadInt32 at that position instead of ReadString.
        /// </summary>
        public static System.ArraySegment<byte> ZalteVioSetIntSerialize(uint connectionId, ZalteVioSaveType type, System.String key, System.Int32 value)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);
            writer.WriteUInt32(connectionId);
            writer.WriteByte((byte)type);
            writer.WriteString(key);
            writer.WriteInt32(value);
            return writer.ToArraySegment();
        }

        private static void ZalteVioSetIntDeserialize(NetworkReader onDeserializeReader)
        {
            // Same echo check as the string handler: the sender already stored this value locally
            // before sending.
            if (onDeserializeReader.ReadUInt32() == GetConnectionId())
                return;

            BrataDor.Utils.ZalteVioSaveType type = (BrataDor.Utils.ZalteVioSaveType)onDeserializeReader.ReadByte();
            System.String key = onDeserializeReader.ReadString();
            System.Int32 value = onDeserializeReader.ReadInt32();

            ZalteVioSetIntFromType(type, key, value);
        }

        /// <summary>
        /// On OnlineSend the damage is applied to the leg here first, then the same hit is
        /// broadcast tagged with this connection's id. Offline applies it without sending.
        /// </summary>
        public static void FinalTerraformerLegSynchronizeAddDamage(SynchronizationType synchronization, GameEnemyFinalTerraformerLeg FinalTerraformerLeg, float damage, WeaponHitbox LastDamageHitbox)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    // Applied before the instance check, so the local hit lands even if there is
                    // no network player to send through.
                    FinalTerraformerLeg.SynchronizeAddDamage(damage,LastDamageHitbox);
                    uint connectionId = GetConnectionId();
                    if (instance != null)
                        instance._ArraySendData(MessageId.FinalTerraformerLegSynchronizeAddDamageId, FinalTerraformerLegSynchronizeAddDamageSerialize(connectionId, FinalTerraformerLeg,damage,LastDamageHitbox));
                    break;
                case SynchronizationAction.Offline:
                    FinalTerraformerLeg.SynchronizeAddDamage(damage,LastDamageHitbox);
                    break;
            }
        }

        /// <summary>
        /// Same byte layout as the drillbot leg payload: connection id, leg reference, damage,
        /// hitbox reference.
        /// </summary>
        public static System.ArraySegment<byte> FinalTerraformerLegSynchronizeAddDamageSerialize(uint connectionId, GameEnemyFinalTerraformerLeg FinalTerraformerLeg, float damage, WeaponHitbox LastDamageHitbox)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);
            writer.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(writer, FinalTerraformerLeg.gameObject);
            writer.WriteSingle(damage);
            NetworkChild.NetworkWrite(writer, LastDamageHitbox.gameObject);
            return writer.ToArraySegment();
        }

        private static void FinalTerraformerLegSynchronizeAddDamageDeserialize(NetworkReader onDeserializeReader)
        {
            // The sender applied this hit before broadcasting it, so matching its own connection
            // id here prevents the damage from being counted twice on that machine.
            if (onDeserializeReader.ReadUInt32() == GetConnectionId())
                return;

            SolvaVo.FreeBlades.GameEnemyFinalTerraformerLeg FinalTerraformerLeg = NetworkChild.NetworkReadComponent<SolvaVo.FreeBlades.GameEnemyFinalTerraformerLeg>(onDeserializeReader);
            System.Single damage = onDeserializeReader.ReadSingle();
            WeaponHitbox LastDamageHitbox = NetworkChild.NetworkReadComponent<WeaponHitbox>(onDeserializeReader);

            // Drops the hit when the leg or hitbox can't be resolved locally, or when the hitbox
            // has no Owner.
            if (FinalTerraformerLeg != null && LastDamageHitbox != null && LastDamageHitbox.Owner != null)
                FinalTerraformerLeg.SynchronizeAddDamage(damage, LastDamageHitbox);
        }

        /// <summary>
        /// On OnlineSend this method does not call ElroTro.StopMovie itself. It sends a
        /// payload-less message, and the movie stops wherever ElroTroStopMovieDeserialize runs,
        /// while Offline stops it directly.
        /// </summary>
        public static void ElroTroStopMovie(SynchronizationType synchronization)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._VoidSynchronized(MessageId.ElroTroStopMovieId);
                    break;
                case SynchronizationAction.Offline:
                    ElroTro.StopMovie();
                    break;
            }
        }

        /// <summary>
        /// No connection id is read, so every receiver of this message stops the movie, including
        /// the sender if the message reaches it.
        /// </summary>
        private static void ElroTroStopMovieDeserialize(NetworkReader onDeserializeReader)
        {
            ElroTro.StopMovie();
        }

        /// <summary>
        /// Neither branch starts the attack locally. OnlineSend only broadcasts it, and Offline
        /// does nothing.
        /// </summary>
        public static void GameCharacterStartParryStaggerAttack(SynchronizationType synchronization, GameCharacter GameCharacter, int parryAttack)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    uint connectionId = GetConnectionId();
                    if (instance != null)
                        instance._ArraySendData(MessageId.GameCharacterStartParryStaggerAttackId, GameCharacterStartParryStaggerAttackSerialize(connectionId, GameCharacter, parryAttack));
                    break;
                case SynchronizationAction.Offline:
                    break;
            }
        }

        /// <summary>
        /// Besides the character reference and attack number, the character's current position is
        /// captured when this runs. Receivers therefore get the sender's position at sending time
        /// along with the attack.
        /// </summary>
        public static System.ArraySegment<byte> GameCharacterStartParryStaggerAttackSerialize(uint connectionId, GameCharacter GameCharacter, int parryAttack)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);
            writer.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(writer, GameCharacter.gameObject);
            writer.WriteVector3(GameCharacter.GetPosition());
            writer.WriteInt32(parryAttack);
            return writer.ToArraySegment();
        }

        private static void GameCharacterStartParryStaggerAttackDeserialize(NetworkReader onDeserializeReader)
        {
            if (onDeserializeReader.ReadUInt32() == GetConnectionId())
                return;

            SolvaVo.FreeBlades.GameCharacter GameCharacter = NetworkChild.NetworkReadComponent<SolvaVo.FreeBlades.GameCharacter>(onDeserializeReader);
            // Position and attack number are read only when the character resolves. When it
            // doesn't, the handler ends without reading the remaining bytes.
            if (GameCharacter != null)
            {
                // Position is read before the attack number to match the writer, even though
                // SynchronizeStartParryStaggerAttack takes them in the opposite order.
                UnityEngine.Vector3 position = onDeserializeReader.ReadVector3();
                System.Int32 parryAttack = onDeserializeReader.ReadInt32();
                GameCharacter.SynchronizeStartParryStaggerAttack(parryAttack, position);
            }
        }

        /// <summary>
        /// Send-only, with Offline doing nothing. The payload is the sender's id, the player id,
        /// style points as a float and score points as an int.
        /// </summary>
        public static void NetworkGamePlayerSetPersonalStylePoints(SynchronizationType synchronization, System.Int32 playerId, System.Single _stylePoints, System.Int32 _scorePoints)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    uint connectionId = GetConnectionId();
                    if (instance != null)
                        instance._ArraySendData(MessageId.NetworkGamePlayerSetPersonalStylePointsId, NetworkGamePlayerSetPersonalStylePointsSerialize(connectionId, playerId, _stylePoints, _scorePoints));
                    break;
                case SynchronizationAction.Offline:
                    break;
            }
        }

        public static System.ArraySegment<byte> NetworkGamePlayerSetPersonalStylePointsSerialize(uint connectionId, System.Int32 playerId, System.Single _stylePoints, System.Int32 _scorePoints)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);
            writer.WriteUInt32(connectionId);
            writer.WriteInt32(playerId);
            writer.WriteSingle(_stylePoints);
            writer.WriteInt32(_scorePoints);
            return writer.ToArraySegment();
        }

        private static void NetworkGamePlayerSetPersonalStylePointsDeserialize(NetworkReader onDeserializeReader)
        {
            // The sender's own copy is skipped. Other receivers hand the three values for playerId
            // to GameInputManager.NetworkSetPersonalStylePoints.
            if (onDeserializeReader.ReadUInt32() == GetConnectionId())
                return;

            System.Int32 playerId = onDeserializeReader.ReadInt32();
            System.Single _stylePoints = onDeserializeReader.ReadSingle();
            System.Int32 _scorePoints = onDeserializeReader.ReadInt32();

            GameInputManager.NetworkSetPersonalStylePoints(playerId, _stylePoints, _scorePoints);
        }


        /// <summary>
        /// Same send-only pattern as the style points message, but it carries only the player id
        /// and a float multiplier.
        /// </summary>
        public static void NetworkGamePlayerSendPersonalStyleMultiplier(SynchronizationType synchronization, System.Int32 playerId, System.Single _styleMultiplier)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    uint connectionId = GetConnectionId();
                    if (instance != null)
                        instance._ArraySendData(MessageId.NetworkGamePlayerSendPersonalStyleMultiplierId, NetworkGamePlayerSendPersonalStyleMultiplierSerialize(connectionId, playerId, _styleMultiplier));
                    break;
                case SynchronizationAction.Offline:
                    break;
            }
        }

        public static System.ArraySegment<byte> NetworkGamePlayerSendPersonalStyleMultiplierSerialize(uint connectionId, System.Int32 playerId, System.Single _styleMultiplier)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);
            writer.WriteUInt32(connectionId);
            writer.WriteInt32(playerId);
            writer.WriteSingle(_styleMultiplier);
            return writer.ToArraySegment();
        }

        private static void NetworkGamePlayerSendPersonalStyleMultiplierDeserialize(NetworkReader onDeserializeReader)
        {
            // Skips the sender's echo, then applies the multiplier for playerId through
            // GameInputManager.
            if (onDeserializeReader.ReadUInt32() == GetConnectionId())
                return;

            System.Int32 playerId = onDeserializeReader.ReadInt32();
            System.Single _styleMultiplier = onDeserializeReader.ReadSingle();

            GameInputManager.NetworkSetPersonalStyleMultiplier(playerId, _styleMultiplier);
        }

        /// <summary>
        /// The payload has no connection id, only the amount packed by IntSerialize. The OnlineSend
        /// branch doesn't add the amount locally, so the sender's total changes only if it also
        /// receives the message. Offline adds straight away.
        /// </summary>
        public static void NetworkGroupScoreAddScore(SynchronizationType synchronization, System.Int32 _score)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._ArraySendData(MessageId.NetworkGroupScoreAddScoreId, IntSerialize(_score));
                    break;
                case SynchronizationAction.Offline:
                    GameInputManager.GroupScoreSynchronizeAddScore(_score);
                    break;
            }
        }

        private static void NetworkGroupScoreAddScoreDeserialize(NetworkReader onDeserializeReader)
        {
            // Reads a single Int32, which must match what IntSerialize wrote. With no sender
            // filter, each receiver adds it: two messages of 50 and 30 raise a receiver's group
            // score by 80.
            GameInputManager.GroupScoreSynchronizeAddScore(onDeserializeReader.ReadInt32());
        }

        /// <summary>
        /// Same shape as NetworkGroupScoreAddScore, applied to accumulated damage taken instead of
        /// score.
        /// </summary>
        public static void NetworkGroupScoreAddDamageTaken(SynchronizationType synchronization, System.Int32 _damageTaken)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._ArraySendData(MessageId.NetworkGroupScoreAddDamageTakenId, IntSerialize(_damageTaken));
                    break;
                case SynchronizationAction.Offline:
                    GameInputManager.GroupScoreSynchronizeAddDamageTaken(_damageTaken);
                    break;
            }
        }

        private static void NetworkGroupScoreAddDamageTakenDeserialize(NetworkReader onDeserializeReader)
        {
            // No sender filter here either, so every receiver adds the damage amount.
            GameInputManager.GroupScoreSynchronizeAddDamageTaken(onDeserializeReader.ReadInt32());
        }

        /// <summary>
        /// Same shape again, but the time is a float, so it goes through FloatSerialize and is read
        /// back with ReadSingle.
        /// </summary>
        public static void NetworkGroupScoreAddTime(SynchronizationType synchronization, System.Single _time)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._ArraySendData(MessageId.NetworkGroupScoreAddTimeId, FloatSerialize(_time));
                    break;
                case SynchronizationAction.Offline:
                    GameInputManager.GroupScoreSynchronizeAddTime(_time);
                    break;
            }
        }

        private static void NetworkGroupScoreAddTimeDeserialize(NetworkReader onDeserializeReader)
        {
            GameInputManager.GroupScoreSynchronizeAddTime(onDeserializeReader.ReadSingle());
        }

        /// <summary>
        /// Reports a completed style action by id and score. OnlineSend only sends it, and Offline
        /// calls GroupStyleListener.ActionComplete directly.
        /// </summary>
        public static void GroupStyleListenerActionComplete(SynchronizationType synchronization, System.String id, System.Int32 score)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._ArraySendData(MessageId.GroupStyleListenerActionCompleteId, GroupStyleListenerActionCompleteSerialize(id,score));
                    break;
                case SynchronizationAction.Offline:
                    GroupStyleListener.ActionComplete(id,score);
                    break;
            }
        }

        /// <summary>
        /// Payload holds no connection id, just the id string followed by the score.
        /// </summary>
        public static System.ArraySegment<byte> GroupStyleListenerActionCompleteSerialize(System.String id, System.Int32 score)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);
            writer.WriteString(id);
            writer.WriteInt32(score);
            return writer.ToArraySegment();
        }

        private static void GroupStyleListenerActionCompleteDeserialize(NetworkReader onDeserializeReader)
        {
            // Every receiver calls ActionComplete with the same id and score. Nothing here stops a
            // sender that receives its own message from counting it too.
            System.String id = onDeserializeReader.ReadString();
            System.Int32 score = onDeserializeReader.ReadInt32();
            GroupStyleListener.ActionComplete(id,score);
        }


        /// <summary>
        /// Looks up the target member's connection id in the local party by index and sends it
        /// together with that index. partyMemberNumber must be a valid index into members: kicking
        /// index 2 sends members[2].connectionId. Offline does nothing.
        /// </summary>
        public static void KickPartyMember(SynchronizationType synchronization, System.Int32 partyMemberNumber)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    uint partyMemberConnectionId = SolvaVo.Networking.MassPartyManager.GetLocalParty().members[partyMemberNumber].connectionId;
                    if (instance != null)
                        instance._ArraySendData(MessageId.KickPartyMemberId, KickPartyMemberSerialize(partyMemberConnectionId,partyMemberNumber));
                    break;
                case SynchronizationAction.Offline:
                    break;
            }
        }

        /// <summary>
        /// The leading field is the target's connection id, not the sender's.
        /// KickPartyMemberDeserialize tests it for equality rather than inequality.
        /// </summary>
        public static System.ArraySegment<byte> KickPartyMemberSerialize(uint partyMemberConnectionId, System.Int32 partyMemberNumber)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);
            writer.WriteUInt32(partyMemberConnectionId);
            writer.WriteInt32(partyMemberNumber);
            return writer.ToArraySegment();
        }

        private static void KickPartyMemberDeserialize(NetworkReader onDeserializeReader)
        {
            // Only the connection whose id matches the target goes on, and every other receiver
            // returns. This is the reverse of the echo check used by the other handlers.
            if (onDeserializeReader.ReadUInt32() != GetConnectionId())
                return;

            System.Int32 partyMemberNumber = onDeserializeReader.ReadInt32();
            SolvaVo.Networking.Party party = SolvaVo.Networking.MassPartyManager.GetLocalPartyWithoutInit();
            // Without a local party there is nothing to leave, so the kick is ignored.
            if (party == null) return;
            // The index is applied to this machine's member list, and the member there must be
            // controlled locally. Otherwise the kick is not acted on.
            if (!party.members[partyMemberNumber].IsControllerTypeLocal())
                return;
            // The controller id is captured before the asynchronous leave so the success callback
            // can still refer to the right controller after the party changes.
            int controllerId = party.members[partyMemberNumber].controllerId;
            // Asks the party manager to remove that controller from the public party, passing the
            // current crossplay setting. Follow-up work happens only in the success callback.
            SolvaVo.Networking.MassPartyManager.LeavePartyController(
                controllerId,
                SolvaVo.Networking.MassPartyManager.PartyType.PUBLIC,
                GameConfig.GetCrossplay(),
                () =>
                {
                    // When several local players share this connection, only the kicked controller
                    // is removed from the local party. If it was the only local player, the count
                    // is 1 and no removal is done here.
                    if (SolvaVo.Networking.MassPartyManager.GetLocalParty().GetLocalPlayerCount() > 1)
                        SolvaVo.Networking.MassPartyManager.RemoveLocalPartyMemberFromController(controllerId);
                },
                errorCode =>
                {

                });
        }

        /// <summary>
        /// A client's request for the server to start the next level from the score menu. It is
        /// sent without payload through _VoidSynchronizedOnlyForServer, and Offline does nothing.
        /// </summary>
        public static void StartNextLevelActionOnlineClient(SynchronizationType synchronization)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._VoidSynchronizedOnlyForServer(MessageId.StartNextLevelActionOnlineClientId);
                    break;
                case SynchronizationAction.Offline:
                    break;
            }
        }

        private static void StartNextLevelActionOnlineClientDeserialize(NetworkReader onDeserializeReader)
        {
            // Non-server receivers return, so only the server runs the score menu's next-level
            // action for the requesting client.
            if (!SolvaVo.Networking.MassPartyManager.IsServer())
            {
                return;
            }
            FreeBladesSynchronization.ScoreMenuStartNextLevelActionOnlineClient();
        }

        /// <summary>
        /// A client's request for the server to exit to the menu. It follows the same payload-less,
        /// server-only pattern as StartNextLevelActionOnlineClient.
        /// </summary>
        public static void ExitToMenuActionOnlineClient(SynchronizationType synchronization)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._VoidSynchronizedOnlyForServer(MessageId.ExitToMenuActionOnlineClientId);
                    break;
                case SynchronizationAction.Offline:
                    break;
            }
        }

        private static void ExitToMenuActionOnlineClientDeserialize(NetworkReader onDeserializeReader)
        {
            // Only the server acts on the request, by running the score menu's exit action.
            if (!SolvaVo.Networking.MassPartyManager.IsServer())
            {
                return;
            }
            FreeBladesSynchronization.ScoreMenuExitToMenuActionOnlineClient();
        }

        /// <summary>
        /// A client's request for the server to start the lobby level sooner. It is a payload-less,
        /// server-only message, and Offline does nothing.
        /// </summary>
        public static void MatchLobbyMenuStartLevelFasterFromClient(SynchronizationType synchronization)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._VoidSynchronizedOnlyForServer(MessageId.MatchLobbyMenuStartLevelFasterFromClientId);
                    break;
                case SynchronizationAction.Offline:
                    break;
            }
        }

        private static void MatchLobbyMenuStartLevelFasterFromClientDeserialize(NetworkReader onDeserializeReader)
        {
            // Only the server acts on the request, through FreeBladesSynchronization.
            if (!SolvaVo.Networking.MassPartyManager.IsServer())
            {
                return;
            }
            FreeBladesSynchronization.MatchLobbyMenuStartLevelFasterFromClient();
        }

        /// <summary>
        /// On OnlineSend the map category and level button are applied here first, then broadcast.
        /// The payload carries no connection id.
        /// </summary>
        public static void MapCategorySetServerData(SynchronizationType synchronization, System.Int32 category, System.Int32 levelButton)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    MapCategory.ActionSetServerData(category, levelButton);
                    if (instance != null)
                        instance._ArraySendData(MessageId.MapCategorySetServerDataId, MapCategorySetServerDataSerialize(category, levelButton));
                    break;
                case SynchronizationAction.Offline:
                    break;
            }
        }

        /// <summary>
        /// Payload is two Int32s, category first and level button second. The reader must take them
        /// in that order.
        /// </summary>
        public static System.ArraySegment<byte> MapCategorySetServerDataSerialize(System.Int32 category, System.Int32 levelButton)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);
            writer.WriteInt32(category);
            writer.WriteInt32(levelButton);
            return writer.ToArraySegment();
        }

        private static void MapCategorySetServerDataDeserialize(NetworkReader onDeserializeReader)
        {
            // Only peers where IsClientOnly is true apply the values. Other peers return before
            // reading anything.
            if (!SolvaVo.Networking.MassPartyManager.IsClientOnly())
                return;

            System.Int32 category = onDeserializeReader.ReadInt32();
            System.Int32 levelButton = onDeserializeReader.ReadInt32();
            MapCategory.ActionSetServerData(category, levelButton);
        }

        /// <summary>
        /// A client's request for the server's current map selection. It is payload-less and goes
        /// only to the server.
        /// </summary>
        public static void MapCategoryGetServerData(SynchronizationType synchronization)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    if (instance != null)
                        instance._VoidSynchronizedOnlyForServer(MessageId.MapCategoryGetServerDataId);
                    break;
                case SynchronizationAction.Offline:
                    break;
            }
        }

        private static void MapCategoryGetServerDataDeserialize(NetworkReader onDeserializeReader)
        {
            // Only the server answers the request.
            if (!SolvaVo.Networking.MassPartyManager.IsServer())
                return;

            // The server replies by calling MapCategorySetServerData with its stored
            // serverCategory and serverLevelButton. The full round trip is: client sends Get, the
            // server's handler sends Set, and client-only peers apply the values.
            FreeBladesNetworkPlayer.MapCategorySetServerData(SynchronizationType.FromServerOnly, MapCategory.serverCategory, MapCategory.serverLevelButton);
        }

        /// <summary>
        /// Send-only: OnlineSend broadcasts the counter reference and checkpoint counter tagged
        /// with this connection's id, and Offline does nothing.
        /// </summary>
        public static void ChickenCounterOnChickenDeath(SynchronizationType synchronization, ChickenCounter ChickenCounter, int ClientCheckpointGlobalCounter)
        {
            SynchronizationAction synchronizationAction = GetSynchronizationAction(synchronization);
            switch (synchronizationAction)
            {
                case SynchronizationAction.OnlineSend:
                    uint connectionId = GetConnectionId();
                    if (instance != null)
                        instance._ArraySendData(MessageId.ChickenCounterOnChickenDeathId, ChickenCounterOnChickenDeathSerialize(connectionId, ChickenCounter, ClientCheckpointGlobalCounter));
                    break;
                case SynchronizationAction.Offline:
                    break;
            }
        }
    }
}
