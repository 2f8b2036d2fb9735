/*
 * Sends enemy, hazard and transform changes between networked peers as compact byte messages, and
 * replays them when they arrive. Most actions come as three methods. A public entry chooses, from
 * the current synchronization action, whether to apply the change locally, send it, do both or do
 * neither. A Serialize method writes the sender's connection id, a reference to the target object
 * and the arguments into a writer. A static Deserialize method reads the same fields in the same
 * order and applies them, dropping messages that carry this peer's own connection id. For any one
 * message, Serialize and Deserialize must keep identical field order and types, or every later
 * read shifts.
 */
using System;
using SolvaVo;
using SolvaVo.Networking;
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    //*******************************************************************
    public partial class FreeBladesNetworkPlayer : MassDontDestroyOnLoadNetworkBehaviour
    {
        #region  Message Ids: +Id = *Serialize, +Deserialize, RegisterHandler<*>()

        /// <summary>
        /// Drives StartAiming on the IAiming argument. The separate gameObject argument is what
        /// identifies the target in the message, so it must be the object the receiver's
        /// NetworkReadIAiming can resolve back to an aimer.
        /// </summary>
        public static void IAimingStartAiming(SynchronizationType synchronization, GameObject gameObject, IAiming IAiming, float aimingAngleSpeed)
        {
            // A null aimer ends the call before anything runs or is sent, so no message exists for
            // it.
            if (IAiming == null) return;

            // The branches map the action to behavior: apply then send, do nothing, or apply
            // without sending.
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                {
                    //prepare executing before broadcast
                    var connectionId = GetConnectionId();
                    // The local change runs before the payload is built, so this peer is already
                    // in the new aiming state when the message goes out.
                    IAiming.StartAiming(aimingAngleSpeed);

                    // Without an instance the local change still stands but nothing is sent.
                    if (instance != null) instance._ArraySendData(MessageId.IAimingStartAimingId,  IAimingStartAimingSerialize(connectionId, gameObject, aimingAngleSpeed));
                }
                break;

                // OnlineNone neither applies nor sends, so this call leaves this peer unchanged.
                case SynchronizationAction.OnlineNone:
                break;

                // Any other action, such as Offline, applies the change with no network traffic.
                default:
                {
                    //no broadcast, just execute
                    IAiming.StartAiming(aimingAngleSpeed);
                }
                break;
            }
        }
        /// <summary>
        /// Layout is uint connection id, target object reference, float speed, which
        /// IAimingStartAimingDeserialize reads in exactly that order.
        /// </summary>
        public static ArraySegment<byte> IAimingStartAimingSerialize(uint connectionId, GameObject gameObject, float aimingAngleSpeed)
        {
            var writer = CachedSerializeWriter();
            // Resetting the length to zero makes this payload start at the writer's first byte,
            // whatever was written there before.
            writer.SetLength(0);

            // The connection id goes first so a receiver can recognise and drop its own message
            // before touching the rest.
            writer.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(writer, gameObject);
            writer.WriteSingle(aimingAngleSpeed);

            return writer.ToArraySegment();
        }
        /// <summary>
        /// Handles an incoming aiming-start message by reading the id, then the aimer, then the
        /// speed.
        /// </summary>
        static void IAimingStartAimingDeserialize(NetworkReader onDeserializeReader)
        {
            //skip deserializing until this same object has been received from server broadcasting or possibly returned by host broadcasting
            if (onDeserializeReader.ReadUInt32() == GetConnectionId()) return;

            // The speed is read only after the target resolves, so when the aimer is not found
            // here the message is dropped with its remaining bytes left unread.
            var IAiming = NetworkChild.NetworkReadIAiming(onDeserializeReader);
            if (IAiming != null)
            {
                var aimingAngleSpeed = onDeserializeReader.ReadSingle();

                //execute deserialize
                IAiming.StartAiming(aimingAngleSpeed);
            }
        }

        /// <summary>
        /// Same flow as IAimingStartAiming, with a target angle sent ahead of the speed.
        /// </summary>
        public static void IAimingStartAngleAiming(SynchronizationType synchronization, GameObject gameObject, IAiming IAiming, float aimingAngle, float aimingAngleSpeed)
        {
            if (IAiming == null) return;

            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                {
                    //prepare executing before broadcast
                    var connectionId = GetConnectionId();
                    IAiming.StartAngleAiming(aimingAngle, aimingAngleSpeed);

                    // The argument order here must stay angle then speed to match the serializer's
                    // parameters.
                    if (instance != null) instance._ArraySendData(MessageId.IAimingStartAngleAimingId,  IAimingStartAngleAimingSerialize(connectionId, gameObject, aimingAngle, aimingAngleSpeed));
                }
                break;

                case SynchronizationAction.OnlineNone:
                break;

                default:
                {
                    //no broadcast, just execute
                    IAiming.StartAngleAiming(aimingAngle, aimingAngleSpeed);
                }
                break;
            }
        }
        /// <summary>
        /// Example: an angle of 45 and a speed of 90 are written as id, object, 45f, 90f and read
        /// back as aimingAngle 45 and aimingAngleSpeed 90.
        /// </summary>
        public static ArraySegment<byte> IAimingStartAngleAimingSerialize(uint connectionId, GameObject gameObject, float aimingAngle, float aimingAngleSpeed)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(writer, gameObject);
            writer.WriteSingle(aimingAngle);
            writer.WriteSingle(aimingAngleSpeed);

            return writer.ToArraySegment();
        }
        static void IAimingStartAngleAimingDeserialize(NetworkReader onDeserializeReader)
        {
            //skip deserializing until this same object has been received from server broadcasting or possibly returned by host broadcasting
            if (onDeserializeReader.ReadUInt32() == GetConnectionId()) return;

            var IAiming = NetworkChild.NetworkReadIAiming(onDeserializeReader);
            if (IAiming != null)
            {
                // These two reads must stay in this order; swapping them would apply the angle as
                // the speed.
                var aimingAngle = onDeserializeReader.ReadSingle();
                var aimingAngleSpeed = onDeserializeReader.ReadSingle();

                //execute deserialize
                IAiming.StartAngleAiming(aimingAngle, aimingAngleSpeed);
            }
        }

        /// <summary>
        /// Stopping carries no arguments, so the message is just the connection id and the target
        /// reference.
        /// </summary>
        public static void IAimingStopAiming(SynchronizationType synchronization, GameObject gameObject, IAiming IAiming)
        {
            if (IAiming == null) return;

            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                {
                    //prepare executing before broadcast
                    var connectionId = GetConnectionId();
                    IAiming.StopAiming();

                    if (instance != null) instance._ArraySendData(MessageId.IAimingStopAimingId,  IAimingStopAimingSerialize(connectionId, gameObject));
                }
                break;

                case SynchronizationAction.OnlineNone:
                break;

                default:
                {
                    //no broadcast, just execute
                    IAiming.StopAiming();
                }
                break;
            }
        }
        /// <summary>
        /// The payload ends right after the object reference because StopAiming takes no
        /// parameters.
        /// </summary>
        public static ArraySegment<byte> IAimingStopAimingSerialize(uint connectionId, GameObject gameObject)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(writer, gameObject);

            return writer.ToArraySegment();
        }
        static void IAimingStopAimingDeserialize(NetworkReader onDeserializeReader)
        {
            //skip deserializing until this same object has been received from server broadcasting or possibly returned by host broadcasting
            if (onDeserializeReader.ReadUInt32() == GetConnectionId()) return;

            // Once the id check passes, resolving the aimer is the only remaining read.
            var IAiming = NetworkChild.NetworkReadIAiming(onDeserializeReader);
            //execute deserialize
            if (IAiming != null) IAiming.StopAiming();
        }

        /// <summary>
        /// Follows the usual apply-then-send flow, but it only sends when the controller's
        /// GameObject passes NetworkChild.IsNetworkWriteValid.
        /// </summary>
        public static void GameEnemyFlyerAiControllerSetFlyHeight(SynchronizationType synchronization, GameEnemyFlyerAiController gameEnemyFlyerAiController, float flyHeight)
        {
            if (gameEnemyFlyerAiController == null) return;

            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                {
                    //prepare executing before broadcast
                    var connectionId = GetConnectionId();
                    gameEnemyFlyerAiController.SetFlyHeight(flyHeight);

                    // When the validity check fails, the fly height has already been set locally
                    // but no message goes out.
                    if (NetworkChild.IsNetworkWriteValid(gameEnemyFlyerAiController.gameObject) && instance != null) instance._ArraySendData(MessageId.GameEnemyFlyerAiControllerSetFlyHeightId,  GameEnemyFlyerAiControllerSetFlyHeightSerialize(connectionId, gameEnemyFlyerAiController, flyHeight));
                }
                break;

                case SynchronizationAction.OnlineNone:
                break;

                default:
                {
                    //no broadcast, just execute
                    gameEnemyFlyerAiController.SetFlyHeight(flyHeight);
                }
                break;
            }
        }
        public static ArraySegment<byte> GameEnemyFlyerAiControllerSetFlyHeightSerialize(uint connectionId, GameEnemyFlyerAiController gameEnemyFlyerAiController, float flyHeight)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);
            // The controller travels as its GameObject, and the receiver turns it back into the
            // component with NetworkReadComponent<GameEnemyFlyerAiController>.
            NetworkChild.NetworkWrite(writer, gameEnemyFlyerAiController.gameObject);
            writer.WriteSingle(flyHeight);

            return writer.ToArraySegment();
        }
        static void GameEnemyFlyerAiControllerSetFlyHeightDeserialize(NetworkReader onDeserializeReader)
        {
            //skip deserializing until this same object has been received from server broadcasting or possibly returned by host broadcasting
            if (onDeserializeReader.ReadUInt32() == GetConnectionId()) return;

            // If the GameObject has no GameEnemyFlyerAiController on this peer, the height is not
            // read and nothing changes.
            var gameEnemyFlyerAiController = NetworkChild.NetworkReadComponent<GameEnemyFlyerAiController>(onDeserializeReader);
            if (gameEnemyFlyerAiController != null)
            {
                var flyHeight = onDeserializeReader.ReadSingle();

                //execute deserialize
                gameEnemyFlyerAiController.SetFlyHeight(flyHeight);
            }
        }

        //---------------------------------

        public static void HazardSynchronizeHp(SynchronizationType synchronization, Hazard hazard, float hp, HpChangeTypes HpChangeType)
        {
            // This entry never calls SynchronizeHp locally. It only forwards an hp value the
            // caller already holds.
            if (hazard == null) return;
            var synchronizationAction = GetSynchronizationAction(synchronization);
            // Actions other than Offline, OnlineSend and OnlineNone return here. Of those three,
            // the next check lets only OnlineSend continue, so Offline and OnlineNone also end
            // without any effect.
            if (synchronizationAction != SynchronizationAction.Offline &&
                synchronizationAction != SynchronizationAction.OnlineSend &&
                synchronizationAction != SynchronizationAction.OnlineNone) return;

            //server action may not need to call client because this is can include server function that is only called on server
            //so client should call this function later from server action or init function from boot
            if (synchronizationAction != SynchronizationAction.OnlineSend) return;

            // The id is fetched only on the sending path, since that is the only path that builds
            // a message.
            var connectionId = GetConnectionId();

            //broadcast
            if (instance != null) instance._ArraySendData(MessageId.HazardSynchronizeHpId,  HazardSynchronizeHpSerialize(connectionId, hazard, hp, HpChangeType));
        }
        public static ArraySegment<byte> HazardSynchronizeHpSerialize(uint connectionId, Hazard hazard, float hp, HpChangeTypes HpChangeType)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(writer, hazard.gameObject);
            writer.WriteSingle(hp);
            // The change type is narrowed to one byte, so HpChangeTypes values must fit in 0 to
            // 255 to come back unchanged.
            writer.WriteByte((byte)HpChangeType);

            return writer.ToArraySegment();
        }
        static void HazardSynchronizeHpDeserialize(NetworkReader onDeserializeReader)
        {
            //skip deserializing until this same object has been received from server broadcasting or possibly returned by host broadcasting
            if (onDeserializeReader.ReadUInt32() == GetConnectionId()) return;

            // The hazard is resolved from the object reference before hp and the change type are
            // read.
            var hazard = NetworkChild.NetworkReadComponent<Hazard>(onDeserializeReader);
            if (hazard != null)
            {
                var hp = onDeserializeReader.ReadSingle();
                // Reading one byte and casting it back mirrors the cast in the serializer.
                var HpChangeType = (HpChangeTypes)onDeserializeReader.ReadByte();

                //client action can receive broadcast from server, but if it is same state with prev state, then skip
                if (hp != hazard.GetHp()) hazard.SynchronizeHp(hp, HpChangeType);
            }
        }

        /// <summary>
        /// Unlike HazardSynchronizeHp, this entry applies the state locally on the send and default
        /// paths as well as broadcasting it.
        /// </summary>
        public static void HazardSynchronizeStartState(SynchronizationType synchronization, Hazard hazard, Hazard.State state)
        {
            if (hazard == null) return;

            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                {
                    //prepare executing before broadcast
                    var connectionId = GetConnectionId();
                    // The state starts on this peer before the message is built, so the sender is
                    // never behind what it sends.
                    hazard.SynchronizeStartState(state);

                    if (instance != null) instance._ArraySendData(MessageId.HazardSynchronizeStartStateId,  HazardSynchronizeStartStateSerialize(connectionId, hazard, state));
                }
                break;

                case SynchronizationAction.OnlineNone:
                break;

                default:
                {
                    //no broadcast, just execute
                    hazard.SynchronizeStartState(state);
                }
                break;
            }
        }
        public static ArraySegment<byte> HazardSynchronizeStartStateSerialize(uint connectionId, Hazard hazard, Hazard.State state)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(writer, hazard.gameObject);
            // The state is sent as a single byte, so Hazard.State values must fit in 0 to 255.
            writer.WriteByte((byte)state);

            return writer.ToArraySegment();
        }
        static void HazardSynchronizeStartStateDeserialize(NetworkReader onDeserializeReader)
        {
            //skip deserializing until this same object has been received from server broadcasting or possibly returned by host broadcasting
            if (onDeserializeReader.ReadUInt32() == GetConnectionId()) return;

            var hazard = NetworkChild.NetworkReadComponent<Hazard>(onDeserializeReader);
            if (hazard != null)
            {
                // The byte is cast straight back to Hazard.State with no range check, mirroring
                // the serializer's cast.
                var state = (Hazard.State)onDeserializeReader.ReadByte();

                //client action can receive broadcast from server, but if it is same state with cur state, then skip
                if (state != hazard.GetState()) hazard.SynchronizeStartState(state);
            }
        }

        //---------------------------------

        public static void RooterVinesStartStrugleState(SynchronizationType synchronization, RooterVines rooterVines, RooterVines.StrugleState strugleState)
        {
            // Starts a struggle state on the vines using the same apply-then-send pattern as the
            // hazard state entry.
            if (rooterVines == null) return;

            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                {
                    //prepare executing before broadcast
                    var connectionId = GetConnectionId();
                    // The local state change comes first, so the outgoing message reports a state
                    // this peer has already entered.
                    rooterVines.StartStrugleState(strugleState);

                    if (instance != null) instance._ArraySendData(MessageId.RooterVinesStartStrugleStateId,  RooterVinesStartStrugleStateSerialize(connectionId, rooterVines, strugleState));
                }
                break;

                case SynchronizationAction.OnlineNone:
                break;

                default:
                {
                    //no broadcast, just execute
                    rooterVines.StartStrugleState(strugleState);
                }
                break;
            }
        }
        public static ArraySegment<byte> RooterVinesStartStrugleStateSerialize(uint connectionId, RooterVines rooterVines, RooterVines.StrugleState strugleState)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(writer, rooterVines.gameObject);
            // The struggle state is sent as one byte, so it only round-trips for values from 0 to
            // 255.
            writer.WriteByte((byte)strugleState);

            return writer.ToArraySegment();
        }
        static void RooterVinesStartStrugleStateDeserialize(NetworkReader onDeserializeReader)
        {
            //skip deserializing until this same object has been received from server broadcasting or possibly returned by host broadcasting
            if (onDeserializeReader.ReadUInt32() == GetConnectionId()) return;

            // If the vines are not found here, the state byte is not read.
            var rooterVines = NetworkChild.NetworkReadComponent<RooterVines>(onDeserializeReader);
            if (rooterVines != null)
            {
                // Unlike the hazard and drillbot handlers, the received state is applied without
                // comparing it to the current one, so a repeated state is started again.
                var strugleState = (RooterVines.StrugleState)onDeserializeReader.ReadByte();

                //execute deserialize
                rooterVines.StartStrugleState(strugleState);
            }
        }

        /// <summary>
        /// Forwards a catch only, in the same way as HazardSynchronizeHp: it never acts on the
        /// vines locally, and both the vines and the player must be non-null before anything
        /// happens.
        /// </summary>
        public static void RooterVinesStartCatchGamePlayer(SynchronizationType synchronization, RooterVines rooterVines, GamePlayer gamePlayer)
        {
            if (rooterVines == null || gamePlayer == null) return;
            // As in the hp entry, only OnlineSend gets past the two checks below; every other
            // action returns without effect.
            var synchronizationAction = GetSynchronizationAction(synchronization);
            if (synchronizationAction != SynchronizationAction.Offline &&
                synchronizationAction != SynchronizationAction.OnlineSend &&
                synchronizationAction != SynchronizationAction.OnlineNone) return;

            //server action may not need to call client because this is can include server function that is only called on server
            //so client should call this function later from server action or init function from boot
            if (synchronizationAction != SynchronizationAction.OnlineSend) return;

            var connectionId = GetConnectionId();

            //broadcast
            if (instance != null) instance._ArraySendData(MessageId.RooterVinesStartCatchGamePlayerId,  RooterVinesStartCatchGamePlayerSerialize(connectionId, rooterVines, gamePlayer));
        }
        /// <summary>
        /// Layout is connection id, vines reference, player reference, then the player's position
        /// as a Vector3.
        /// </summary>
        public static ArraySegment<byte> RooterVinesStartCatchGamePlayerSerialize(uint connectionId, RooterVines rooterVines, GamePlayer gamePlayer)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(writer, rooterVines.gameObject);
            NetworkChild.NetworkWrite(writer, gamePlayer.gameObject);
            // The player's current position goes after both references so the receiver can place
            // that player before the catch starts.
            writer.WriteVector3(gamePlayer.GetPosition());

            return writer.ToArraySegment();
        }
        static void RooterVinesStartCatchGamePlayerDeserialize(NetworkReader onDeserializeReader)
        {
            //skip deserializing until this same object has been received from server broadcasting or possibly returned by host broadcasting
            if (onDeserializeReader.ReadUInt32() == GetConnectionId()) return;

            var rooterVines = NetworkChild.NetworkReadComponent<RooterVines>(onDeserializeReader);
            // Both references are read before the null check, so the position is reached only when
            // both resolve.
            var gamePlayer = NetworkChild.NetworkReadComponent<GamePlayer>(onDeserializeReader);
            if (rooterVines != null && gamePlayer != null)
            {
                // The position is written to the player's transform before
                // SynchronizeStartCatchGamePlayer, so the catch begins from the position the
                // sender recorded.
                var position = onDeserializeReader.ReadVector3();
                gamePlayer.transform.position = position;

                rooterVines.SynchronizeStartCatchGamePlayer(gamePlayer);
            }
        }

        /// <summary>
        /// Unlike most entries, OnlineSend here only sends and does not set the speed locally, and
        /// the payload carries no connection id.
        /// </summary>
        public static void AiControllerSetMoveSpeed(SynchronizationType synchronization, AiController AiController, float speed)
        {
            if (AiController == null) return;

            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                {
                    //broadcast
                    if (instance != null) instance._ArraySendData(MessageId.AiControllerSetMoveSpeedId,  AiControllerSetMoveSpeedSerialize(AiController, speed));
                }
                break;

                case SynchronizationAction.OnlineNone:
                break;

                default:
                {
                    //no broadcast, just execute
                    AiController.SetMoveSpeed(speed);
                }
                break;
            }
        }
        /// <summary>
        /// No connection id is written, so the layout is the controller reference followed by the
        /// float speed.
        /// </summary>
        public static ArraySegment<byte> AiControllerSetMoveSpeedSerialize(AiController AiController, float speed)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);

            NetworkChild.NetworkWrite(writer, AiController.gameObject);
            writer.WriteSingle(speed);

            return writer.ToArraySegment();
        }
        /// <summary>
        /// With no id to compare, this handler has no self-skip and applies every message it
        /// receives.
        /// </summary>
        static void AiControllerSetMoveSpeedDeserialize(NetworkReader onDeserializeReader)
        {
            var AiController = NetworkChild.NetworkReadComponent<AiController>(onDeserializeReader);
            if (AiController != null)
            {
                var speed = onDeserializeReader.ReadSingle();

                //execute deserialize
                AiController.SetMoveSpeed(speed);
            }
        }

        /// <summary>
        /// Same send-only pattern as AiControllerSetMoveSpeed: OnlineSend broadcasts without
        /// calling Stop locally.
        /// </summary>
        public static void AiControllerStop(SynchronizationType synchronization, AiController AiController)
        {
            if (AiController == null) return;

            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                {
                    //broadcast
                    if (instance != null) instance._ArraySendData(MessageId.AiControllerStopId,  AiControllerStopSerialize(AiController));
                }
                break;

                case SynchronizationAction.OnlineNone:
                break;

                default:
                {
                    //no broadcast, just execute
                    AiController.Stop();
                }
                break;
            }
        }
        /// <summary>
        /// The payload is just the controller reference, with no connection id in front of it.
        /// </summary>
        public static ArraySegment<byte> AiControllerStopSerialize(AiController AiController)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);

            NetworkChild.NetworkWrite(writer, AiController.gameObject);

            return writer.ToArraySegment();
        }
        static void AiControllerStopDeserialize(NetworkReader onDeserializeReader)
        {
            // There is no id check here either, so every received stop is applied when the
            // controller resolves.
            var AiController = NetworkChild.NetworkReadComponent<AiController>(onDeserializeReader);
            //execute deserialize
            if (AiController != null) AiController.Stop();
        }

        //---------------------------------

        public static void DrillbotSynchronizeStartState(SynchronizationType synchronization, GameEnemyDrillbot drillbot, GameEnemyDrillbot.State state)
        {
            // Starts a drillbot state with the apply-then-send pattern; the receiver skips states
            // it is already in.
            if (drillbot == null) return;

            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                {
                    //prepare executing before broadcast
                    var connectionId = GetConnectionId();
                    // The state is set locally before sending, so the sender has already switched
                    // when peers are told.
                    drillbot.SynchronizeStartState(state);

                    if (instance != null) instance._ArraySendData(MessageId.DrillbotSynchronizeStartStateId,  DrillbotSynchronizeStartStateSerialize(connectionId, drillbot, state));
                }
                break;

                case SynchronizationAction.OnlineNone:
                break;

                default:
                {
                    //no broadcast, just execute
                    drillbot.SynchronizeStartState(state);
                }
                break;
            }
        }
        public static ArraySegment<byte> DrillbotSynchronizeStartStateSerialize(uint connectionId, GameEnemyDrillbot drillbot, GameEnemyDrillbot.State state)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(writer, drillbot.gameObject);
            // One byte carries the state, so GameEnemyDrillbot.State values must fit in 0 to 255.
            writer.WriteByte((byte)state);

            return writer.ToArraySegment();
        }
        static void DrillbotSynchronizeStartStateDeserialize(NetworkReader onDeserializeReader)
        {
            //skip deserializing until this same object has been received from server broadcasting or possibly returned by host broadcasting
            if (onDeserializeReader.ReadUInt32() == GetConnectionId()) return;

            var drillbot = NetworkChild.NetworkReadComponent<GameEnemyDrillbot>(onDeserializeReader);
            if (drillbot != null)
            {
                // This cast mirrors the serializer's byte cast. The comparison below then avoids
                // restarting a state the drillbot is already in.
                var state = (GameEnemyDrillbot.State)onDeserializeReader.ReadByte();
                //client action can receive broadcast from server, but if it is same state with prev state, then skip
                if (state != drillbot.GetState()) drillbot.SynchronizeStartState(state);
            }
        }

        //---------------------------------

        public static void TransformSetPosition(SynchronizationType synchronization, Transform transform, Vector3 position)
        {
            if (transform == null) return;

            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                {
                    //prepare executing before broadcast
                    var connectionId = GetConnectionId();
                    transform.position = position;

                    if (instance != null) instance._ArraySendData(MessageId.TransformSetPositionId,  TransformSetPositionSerialize(connectionId, transform, position));
                }
                break;

                case SynchronizationAction.OnlineNone:
                break;

                default:
                {
                    //no broadcast, just execute
                    transform.position = position;
                }
                break;
            }
        }
        public static ArraySegment<byte> TransformSetPositionSerialize(uint connectionId, Transform transform, Vector3 position)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(writer, transform.gameObject);
            writer.WriteVector3(position);

            return writer.ToArraySegment();
        }
        static void TransformSetPositionDeserialize(NetworkReader onDeserializeReader)
        {
            //skip deserializing until this same object has been received from server broadcasting or possibly returned by host broadcasting
            if (onDeserializeReader.ReadUInt32() == GetConnectionId()) return;

            var transform = NetworkChild.NetworkReadTransform(onDeserializeReader);
            if (transform != null)
            {
                var position = onDeserializeReader.ReadVector3();

                //execute deserialize
                transform.position = position;
            }
        }

        //---------------------------------

        public static void GameCharacterPartCheckHit<T>(SynchronizationType synchronization, byte syncType, GameCharacterPart<T> GameCharacterPart, WeaponHitbox LastDamageHitbox) where T : GameCharacter
        {
            // The generic part is handled once on the send path. Its concrete type is then reduced
            // to a one-byte tag, because the receiver needs a concrete component type to look it
            // up.
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                {
                    //prepare executing before broadcast
                    GameCharacterPart.SynchronizeCheckHit(syncType, LastDamageHitbox);

                    // Unlike most entries, the connection id is fetched after the local call; it
                    // only tags the outgoing message.
                    var connectionId = GetConnectionId();

                    // The tag values are: drillbot leg 1, drillbot central 2, final terraformer
                    // leg 3. Any other part type keeps 0, which the receiver has no case for, so
                    // such hits are applied only on the sending peer.
                    byte GameCharacterPartType = 0;
                    if (GameCharacterPart is GameEnemyDrillbotLeg) GameCharacterPartType = 1;
                    else if (GameCharacterPart is GameEnemyDrillbotCentral) GameCharacterPartType = 2;
                    else if (GameCharacterPart is GameEnemyFinalTerraformerLeg) GameCharacterPartType = 3;

                    if (instance != null) instance._ArraySendData(MessageId.GameCharacterPartCheckHitId,  GameCharacterPartCheckHitSerialize(connectionId, syncType, GameCharacterPartType, GameCharacterPart.gameObject, LastDamageHitbox));
                }
                break;

                case SynchronizationAction.OnlineNone:
                break;

                default:
                {
                    //no broadcast, just execute
                    GameCharacterPart.SynchronizeCheckHit(syncType, LastDamageHitbox);
                }
                break;
            }
        }
        /// <summary>
        /// Layout is connection id, syncType, hitbox reference, part tag, part reference. The tag
        /// comes before the part because the reader needs it to pick the component type.
        /// </summary>
        public static ArraySegment<byte> GameCharacterPartCheckHitSerialize(uint connectionId, byte syncType, byte GameCharacterPartType, GameObject GameCharacterPart, WeaponHitbox weaponHitbox)
        {
            var writer = CachedSerializeWriter();
            writer.SetLength(0);

            writer.WriteUInt32(connectionId);
            writer.WriteByte(syncType);
            // The hitbox is written before the part, even though the serializer receives it last,
            // so the reader must follow this written order and not the parameter order.
            NetworkChild.NetworkWrite(writer, weaponHitbox.gameObject);
            writer.WriteByte(GameCharacterPartType);
            NetworkChild.NetworkWrite(writer, GameCharacterPart);

            return writer.ToArraySegment();
        }
        static void GameCharacterPartCheckHitDeserialize(NetworkReader onDeserializeReader)
        {
            //skip deserializing until this same object has been received from server broadcasting or possibly returned by host broadcasting
            if (onDeserializeReader.ReadUInt32() == GetConnectionId()) return;

            byte syncType = onDeserializeReader.ReadByte();
            // The hitbox is resolved before the tag is examined, so it is read even when the tag
            // turns out to be unknown.
            var weaponHitbox = NetworkChild.NetworkReadComponent<WeaponHitbox>(onDeserializeReader);
            byte GameCharacterPartType = onDeserializeReader.ReadByte();
            // Example: a tag of 2 reads the part as GameEnemyDrillbotCentral and replays the hit
            // only when both that part and the hitbox resolve. A tag of 0 or above 3 matches no
            // case, so the part reference stays unread and nothing happens.
            switch (GameCharacterPartType)
            {
                case 1:
                {
                    // The component type here must match the tag the sender chose for a drillbot
                    // leg.
                    var GameCharacterPart = NetworkChild.NetworkReadComponent<GameEnemyDrillbotLeg>(onDeserializeReader);
                    if (GameCharacterPart != null && weaponHitbox != null)
                    {
                        //execute deserialize
                        GameCharacterPart.SynchronizeCheckHit(syncType, weaponHitbox);
                    }
                }
                break;

                case 2:
                {
                    // Reading the central part requires the sender to have tagged it 2.
                    var GameCharacterPart = NetworkChild.NetworkReadComponent<GameEnemyDrillbotCentral>(onDeserializeReader);
                    if (GameCharacterPart != null && weaponHitbox != null)
                    {
                        //execute deserialize
                        GameCharacterPart.SynchronizeCheckHit(syncType, weaponHitbox);
                    }
                }
                break;

                case 3:
                {
                    // Reading the terraformer leg requires the sender to have tagged it 3.
                    var GameCharacterPart = NetworkChild.NetworkReadComponent<GameEnemyFinalTerraformerLeg>(onDeserializeReader);
                    if (GameCharacterPart != null && weaponHitbox != null)
                    {
                        //execute deserialize
                        GameCharacterPart.SynchronizeCheckHit(syncType, weaponHitbox);
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Damage is applied on this peer in both the OnlineSend and default branches, so both
        /// leave the leg in the same local state. Only OnlineSend also broadcasts the damage
        /// together with the hitbox that caused it.
        /// </summary>
        public static void DrillbotLegSynchronizeAddDamage(SynchronizationType synchronization, GameEnemyDrillbotLeg DrillbotLeg, float damage, WeaponHitbox LastDamageHitbox)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                {
                    //prepare executing before broadcast
                    DrillbotLeg.SynchronizeAddDamage(damage, LastDamageHitbox);

                    // The id is fetched after the damage has been applied, and it only tags the
                    // outgoing message.
                    var connectionId = GetConnectionId();
                    if (instance != null) instance._ArraySendData(MessageId.DrillbotLegSynchronizeAddDamageId,  DrillbotLegSynchronizeAddDamageSerialize(connectionId, DrillbotLeg, damage, LastDamageHitbox));
                }
                break;

                case SynchronizationAction.OnlineNone:
                break;

                default:
                {
                    //no broadcast, just execute
                    DrillbotLeg.SynchronizeAddDamage(damage, LastDamageHitbox);
                }
                break;
            }
        }

        #endregion
        
    }
}
