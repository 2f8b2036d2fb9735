/*
 * Connects a network player object to Mirror through two synchronized fields, ready and
 * readyState, and a set of remote calls. Each remote call carries a one-byte id and a
 * length-prefixed byte payload between client and server. A static constructor registers each
 * command and RPC name with a static invoke method. Each invoke method checks that it runs on the
 * proper side, reads the id and payload, and forwards them to an instance method. Byte-keyed
 * tables map ids to JSON sync-state handlers and to payload deserializers (ids 0 to 148 and 252 to
 * 254). The property setters mark dirty bits 1 and 2, and SerializeSyncVars and
 * DeserializeSyncVars write and read the two fields in one fixed order, either in full or behind a
 * dirty mask.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Mirror;
using Mirror.RemoteCalls;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
    public partial class FreeBladesNetworkPlayer : MassDontDestroyOnLoadNetworkBehaviour
    {
        //
        // HELPERS START
        //

        private Dictionary<byte, Action<NetworkConnection, string>> serverJsonMessage = new Dictionary<byte, Action<NetworkConnection, string>>
        {
            {3, ServerJsonSyncStateFinishSynchronize},
            {2, ServerJsonSyncStateSynchronized}
        };

        /// <summary>
        /// This table and the one above map a one-byte code to a handler that takes a connection
        /// and a JSON string. They are field initializers, so every method named in them must be
        /// static, and each instance still builds its own dictionary. Code 2 is in both tables, 3
        /// is only on the server side and 1 only on the client side.
        /// </summary>
        private Dictionary<byte, Action<NetworkConnection, string>> clientJsonMessage = new Dictionary<byte, Action<NetworkConnection, string>>
        {
            {1, ClientJsonSyncStateStartSynchronize},
            {2, ClientJsonSyncStateSynchronized}
        };

        /// <summary>
        /// A buffer of fixed length four, allocated for each instance when it is constructed;
        /// NonSerialized keeps field serializers from writing it.
        /// </summary>
        [NonSerialized]
        private byte[] synchronizeStateArray = new byte[4];

        // HELPERS END

        private Dictionary<byte, Action<NetworkReader>> arrayDeserializer = new Dictionary<byte, Action<NetworkReader>>
        {

            // 0
            {0, FxManagerPlayParticleGlobalDeserialize},
            {1, NetworkGameCharacterAddDamageDeserialize},
            {2, NetworkGameCharacterSendRecordHitDeserialize},
            {3, NetworkGameCharacterShowFirstHittedHitFxDeserialize},
            {4, NetworkGameCharacterShowFirstHittedNoHitFxDeserialize},
            {5, NetworkGameCharacterShowFirstHittedSlashFxDeserialize},
            {6, SfxManagerPlaySfxDeserialize},
            {7, SfxManagerPlaySfxAtPositionDeserialize},
            {8, ChangeGameCharacterToSlotRequestDeserialize},
            {9, ChangeGameCharacterToSlotType0Deserialize},
            {10, ChangeGameCharacterToSlotType1Deserialize},

            // 11
            {11, ChangeGameCharacterToSlotType2Deserialize},
            {12, ChangeGameCharacterToSlotType3Deserialize},
            {13, NetworkGameCharacterStartParryStandardDeserialize},
            {14, NetworkGameCharacterStartParryFinisherDeserialize},
            {15, NetworkGameCharacterStartGuardDeserialize},
            {16, NetworkAiControllerPlayStaggerAnimationDeserialize},
            {17, StartCutsceneSynchronization1Deserialize},
            {18, StartCutsceneSynchronizationWithTarget1Deserialize},
            {19, StartCutsceneSynchronizationWithTarget2Deserialize},
            {20, StartCutsceneSynchronizationWithTarget3Deserialize},
            {21, FinishCutsceneSynchronization1Deserialize},
            {22, ActivateGameObjectSynchronization1Deserialize},
            {23, DeactivateGameObjectSynchronization1Deserialize},
            {24, StartCutsceneSpawnNodeSynchronizationDeserialize},
            {25, AddPartyMemberDeserialize},
            {26, RemovePartyMemberDeserialize},
            {27, AssignLocalPlayerAuthorityDeserialize},
            {28, AssignServerAuthorityDeserialize},
            {29, AssignLocalGamePlayerAuthorityDeserialize},
            {30, EnableGlobalGameInputDeserialize},
            {31, DisableGlobalGameInputDeserialize},
            {32, StartFightingDeserialize},

            // 33
            {33, StopFightingDeserialize},
            {34, SaveGameStoryCheckpointDeserialize},
            {35, RefreshGamePlayerAuthorityDeserialize},
            {36, StartGameOverDeserialize},
            {37, StartGameOverMenuDeserialize},
            {38, StartGameSummaryMenuDeserialize},
            {39, RestartStoryCheckpointDeserialize},
            {40, RestartStoryLevelDeserialize},
            {41, PlayerResetRageTime0Deserialize},
            {42, PlayerResetRageTime1Deserialize},
            {43, PlayerResetRageTime2Deserialize},
            {44, PlayerResetRageTime3Deserialize},
            {45, PlayerSetComboCounter0Deserialize},
            {46, PlayerSetComboCounter1Deserialize},
            {47, PlayerSetComboCounter2Deserialize},
            {48, PlayerSetComboCounter3Deserialize},
            {49, PlayerSetScore0Deserialize},
            {50, PlayerSetScore1Deserialize},
            {51, PlayerSetScore2Deserialize},
            {52, PlayerSetScore3Deserialize},
            {53, PlayerSetContinueCount0Deserialize},

            // 54
            {54, PlayerSetContinueCount1Deserialize},
            {55, PlayerSetContinueCount2Deserialize},
            {56, PlayerSetContinueCount3Deserialize},
            {57, PlayerSetRage0Deserialize},
            {58, PlayerSetRage1Deserialize},
            {59, PlayerSetRage2Deserialize},
            {60, PlayerSetRage3Deserialize},
            {61, PlayerSetDamageTaken0Deserialize},
            {62, PlayerSetDamageTaken1Deserialize},
            {63, PlayerSetDamageTaken2Deserialize},
            {64, PlayerSetDamageTaken3Deserialize},
            {65, ResetObjectiveDeserialize},
            {66, StartObjectiveDeserialize},
            {67, CompleteObjectiveDeserialize},
            {68, FinishObjectiveDeserialize},
            {69, CancelObjectiveDeserialize},
            {70, FailObjectiveDeserialize},
            {71, EnableActionDeserialize},
            {72, DisableActionDeserialize},
            {73, SetQuestNotStartedDeserialize},
            {74, SetQuestRestartingDeserialize},
            {75, SetQuestRunningDeserialize},

            // 76
            {76, SetQuestFinishedDeserialize},
            {77, PlayerReadyDeserialize},
            {78, PlayerNotReadyDeserialize},
            {79, MenuRoosterCommandDeserialize},
            {80, NetworkDestroyGameObjectDeserialize},
            {81, NetworkUnspawnGameObjectDeserialize},
            {82, NetworkAddBuffCachedDeserialize},
            {83, NetworkReplaceBuffCachedDeserialize},
            {84, NetworkRemoveBuffCachedDeserialize},
            {85, ChangePartyMemberNameDeserialize},
            {86, NetworkGameCharacterForceKillDeserialize},
            {87, NetworkGameInputManagerForceShowPlayerOnScreenDeserialize},
            {88, NetworkDestroyAndUnspawnGameObjectDeserialize},
            {89, NetworkGameCharacterActionHitDamageDeserialize},
            {90, NetworkCollectableShowCollisionWithWallFxDeserialize},
            {91, SkipCutsceneDeserialize},
            {92, MainMenuCanvasShowMenuDeserialize},
            {93, EnableControlForAllGameCharactersDeserialize},
            {94, DisableControlForAllGameCharactersDeserialize},
            {95, PressTriggerCutsceneUseSynchronizeDeserialize},
            {96, SynchronizeEnablePlayerComboStateHitDeserialize},
            {97, FsmStartGameStoryExtraLevelActionDeserialize},
            {98, AiControllerSetCameraFocusedDeserialize},

            // 99
            {99, GameCharacterCustomActionDeserialize},
            {100, ShieldBearerDestroyShieldsDeserialize},
            {101, ShieldBearerEnableShieldDeserialize},
            {102, ReviveGamePlayerStartStateDeserialize},
            {103, GameManagerProvokeEnemiesDeserialize},
            {104, HazardCheckHitDeserialize},
            {105, WeaponHitboxOwnerEventHitTargetDeserialize},
            {106, ShieldSyncDeserialize},
            {107, SiegeGateSyncDeserialize},
            {108, TenguStartSetCrossbowRayValueDeserialize},
            {109, IAimingStartAimingDeserialize},
            {110, IAimingStartAngleAimingDeserialize},
            {111, IAimingStopAimingDeserialize},
            {112, GameEnemyFlyerAiControllerSetFlyHeightDeserialize},
            {113, HazardSynchronizeHpDeserialize},
            {114, HazardSynchronizeStartStateDeserialize},
            {115, RooterVinesStartStrugleStateDeserialize},
            {116, RooterVinesStartCatchGamePlayerDeserialize},
            {117, AiControllerSetMoveSpeedDeserialize},
            {118, AiControllerStopDeserialize},
            {119, DrillbotSynchronizeStartStateDeserialize},
            {120, TransformSetPositionDeserialize},
            {121, GameCharacterPartCheckHitDeserialize},
            {122, DrillbotLegSynchronizeAddDamageDeserialize},
            {123, ZalteVioSetStringDeserialize},
            {124, ZalteVioSetIntDeserialize},
            {125, FinalTerraformerLegSynchronizeAddDamageDeserialize},
            {126, ElroTroStopMovieDeserialize},
            {127, GameCharacterStartParryStaggerAttackDeserialize},
            {128, NetworkGamePlayerSetPersonalStylePointsDeserialize},
            {129, NetworkGamePlayerSendPersonalStyleMultiplierDeserialize},
            {130, NetworkGroupScoreAddScoreDeserialize},
            {131, NetworkGroupScoreAddDamageTakenDeserialize},
            {132, NetworkGroupScoreAddTimeDeserialize},
            {133, GroupStyleListenerActionCompleteDeserialize},

            // online lobby
            {134, KickPartyMemberDeserialize},
            {135, StartNextLevelActionOnlineClientDeserialize},
            {136, ExitToMenuActionOnlineClientDeserialize},
            {137, MatchLobbyMenuStartLevelFasterFromClientDeserialize},
            {138, MapCategorySetServerDataDeserialize},
            {139, MapCategoryGetServerDataDeserialize},
            {140, ChickenCounterOnChickenDeathDeserialize},
            {141, RefreshRandomPartyMemberDeserialize},
            {142, SetPositionDeserialize},
            {143, FsmStartDynamicLoreButtonDeserialize},
            {144, FsmStopDynamicLoreButtonDeserialize},
            {145, FsmSetDynamicLoreButtonNavigationDeserialize},
            {146, FsmSelectDynamicLoreButtonDeserialize},
            {147, LoreButtonManagerRefreshCurrentButtonDeserialize},
            {148, LoreButtonManagerGetRefreshCurrentButtonDeserialize},

            // network serializer
            {252, NetworkSerializerStartSynchronizationDeserialize},
            {253, NetworkSerializerStopSynchronizationDeserialize},
            {254, NetworkSerializerSendSynchronizationDataDeserialize},
        };

        /// <summary>
        /// The body is empty, so calling it has no effect.
        /// </summary>
        void MirrorProcessed() { }

        // Sync Var

        public bool Networkready
        {
            // Reads the backing field directly; writes go through the setter below so that they
            // take part in dirty tracking.
            get { return ready; }
            [param: In]
            set
            {
                FreeBladesNetworkPlayer sb = this;

                // Only a real change has any effect: assigning the value already held marks
                // nothing dirty and fires no hook.
                if (!SyncVarEqual(value, ref ready))
                {
                    // The old value is saved before SetSyncVar overwrites the field, so the hook
                    // can receive both the old and the new value.
                    bool setVarItemNameLocal = ready;
                    // Bit 1 is this field's slot in syncVarDirtyBits; SerializeSyncVars tests the
                    // same bit, so the two must match.
                    SetSyncVar(value, ref ready, 1UL);
                    // The hook runs here only when a local client is active on the server. The
                    // guard bit stops a hook that sets Networkready again from entering itself.
                    // Example: on a host, with ready false, setting it true saves false, sets bit
                    // 1 and calls OnChangeReadyMethod(false, true) once.
                    if (NetworkServer.localClientActive && !getSyncVarHookGuard(1UL))
                    {
                        setSyncVarHookGuard(1UL, true);
                        sb.OnChangeReadyMethod(setVarItemNameLocal, value);
                        // The guard is cleared only after the hook returns. If the hook throws,
                        // the guard stays set and later host-side changes skip the hook.
                        setSyncVarHookGuard(1UL, false);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as Networkready, but for readyState, with dirty bit 2 and
        /// OnChangeReadyStateMethod as the hook.
        /// </summary>
        public byte NetworkreadyState
        {
            get { return readyState; }
            [param: In]
            set
            {
                FreeBladesNetworkPlayer sb = this;

                if (!SyncVarEqual(value, ref readyState))
                {
                    byte setVarItemNameLocal = readyState;
                    // Bit 2 must match the test in SerializeSyncVars. Example: on a host, changing
                    // readyState from 0 to 3 marks bit 2 and calls OnChangeReadyStateMethod(0, 3).
                    SetSyncVar(value, ref readyState, 2UL);
                    if (NetworkServer.localClientActive && !getSyncVarHookGuard(2UL))
                    {
                        setSyncVarHookGuard(2UL, true);
                        sb.OnChangeReadyStateMethod(setVarItemNameLocal, value);
                        setSyncVarHookGuard(2UL, false);
                    }
                }
            }
        }

        // rpcs

        private void UserCode_RpcRefreshPartyAuthority()
        {
            // Runs on the receiving client and takes no arguments from the message.
            _RefreshPartyAuthorityAction();
        }

        /// <summary>
        /// The static constructor registers this for RpcRefreshPartyAuthority. obj is the target
        /// behaviour, and the reader is unused because the call carries no parameters.
        /// </summary>
        protected static void InvokeUserCode_RpcRefreshPartyAuthority(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
        {
            // An RPC must run on a client; when no client is active, the call is logged and
            // dropped instead of run.
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcRefreshPartyAuthority called on server.");
                return;
            }

            ((FreeBladesNetworkPlayer)obj).UserCode_RpcRefreshPartyAuthority();
        }

        // commands

        private void UserCode_CmdClientSetReadyStateNone()
        {
            // Server-side body that forwards straight to _CmdClientSetReadyStateNone.
            _CmdClientSetReadyStateNone();
        }

        /// <summary>
        /// Registered as a command with the authority flag set; like the RPC above, it reads
        /// nothing from the reader.
        /// </summary>
        protected static void InvokeUserCode_CmdClientSetReadyStateNone(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
        {
            // Commands must run on the server; a call that arrives where no server is active is
            // logged and ignored.
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdClientSetReadyStateNone called on client.");
                return;
            }

            ((FreeBladesNetworkPlayer)obj).UserCode_CmdClientSetReadyStateNone();
        }

        public void UserCode_CmdArraySendData(byte commandId, ArraySegment<byte> byteArray)
        {

            // Hands the id and payload unchanged to VoidArraySendData on the server.
            VoidArraySendData(commandId, byteArray);

        }

        /// <summary>
        /// Reads the arguments in the order they were written: one byte for the command id, then a
        /// length-prefixed byte segment. If the type or order changes here without the same change
        /// on the sending side, every message is misread.
        /// </summary>
        protected static void InvokeUserCode_CmdArraySendData(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
        {

            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdArraySendData called on client.");
                return;
            }

            ((FreeBladesNetworkPlayer)obj).UserCode_CmdArraySendData(reader.ReadByte(), reader.ReadBytesAndSizeSegment());
        }

        public void UserCode_CmdArraySendDataUnreliable(byte commandId, ArraySegment<byte> byteArray)
        {

            // The unreliable counterpart forwards to VoidArraySendDataUnreliable rather than
            // VoidArraySendData.
            VoidArraySendDataUnreliable(commandId, byteArray);

        }

        /// <summary>
        /// Uses the same reading order as InvokeUserCode_CmdArraySendData: the id byte, then the
        /// sized segment.
        /// </summary>
        protected static void InvokeUserCode_CmdArraySendDataUnreliable(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
        {

            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdArraySendDataUnreliable called on client.");
                return;
            }

            ((FreeBladesNetworkPlayer)obj).UserCode_CmdArraySendDataUnreliable(reader.ReadByte(), reader.ReadBytesAndSizeSegment());
        }

    public void UserCode_RpcArraySendData(byte commandId, ArraySegment<byte> byteArray)
        {

            // Client-side body that passes the id and payload to ArraySendDataReceived, with true
            // as the second argument.
            ArraySendDataReceived(commandId, true, byteArray);

        }

        /// <summary>
        /// Runs only on a client and reads the id byte and the sized payload in the same order as
        /// the command invokers.
        /// </summary>
        protected static void InvokeUserCode_RpcArraySendData(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
        {

            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcArraySendData called on server.");
                return;
            }
            ((FreeBladesNetworkPlayer)obj).UserCode_RpcArraySendData(reader.ReadByte(), reader.ReadBytesAndSizeSegment());
        }

        public void UserCode_RpcArraySendDataUnreliable(byte commandId, ArraySegment<byte> byteArray)
        {

            // The unreliable body calls ArraySendDataReceived with the same arguments as the
            // reliable one, so both channels end at one handler.
            ArraySendDataReceived(commandId, true, byteArray);
        }

        /// <summary>
        /// Uses the same side check and argument order as InvokeUserCode_RpcArraySendData.
        /// </summary>
        protected static void InvokeUserCode_RpcArraySendDataUnreliable(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
        {

            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcArraySendDataUnreliable called on server.");
                return;
            }
            ((FreeBladesNetworkPlayer)obj).UserCode_RpcArraySendDataUnreliable(reader.ReadByte(), reader.ReadBytesAndSizeSegment());
        }

        public void UserCode_CmdArraySendDataOnlyForServer(byte commandId, ArraySegment<byte> byteArray)
        {

            // Forwards the id and payload to VoidArraySendDataOnlyForServer.
            VoidArraySendDataOnlyForServer(commandId, byteArray);
        }

        /// <summary>
        /// Its side check and reading order match the other array commands.
        /// </summary>
        protected static void InvokeUserCode_CmdArraySendDataOnlyForServer(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
        {

            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdArraySendDataOnlyForServer called on client.");
                return;
            }

            ((FreeBladesNetworkPlayer)obj).UserCode_CmdArraySendDataOnlyForServer(reader.ReadByte(), reader.ReadBytesAndSizeSegment());
        }

        public void UserCode_CmdArraySendDataOnlyForServerUnreliable(byte commandId, ArraySegment<byte> byteArray)
        {

            // This unreliable variant forwards to the same VoidArraySendDataOnlyForServer as the
            // reliable one.
            VoidArraySendDataOnlyForServer(commandId, byteArray);

        }

        /// <summary>
        /// Invokes the unreliable server-only command with the same checks and reading order as the
        /// reliable one.
        /// </summary>
        protected static void InvokeUserCode_CmdArraySendDataOnlyForServerUnreliable(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection)
        {

            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdArraySendDataOnlyForServerUnreliable called on client.");
                return;
            }

            ((FreeBladesNetworkPlayer)obj).UserCode_CmdArraySendDataOnlyForServerUnreliable(reader.ReadByte(), reader.ReadBytesAndSizeSegment());
        }

        /// <summary>
        /// A static constructor runs once for the type before first use, so each name is bound to
        /// its invoke method before any message for it is dispatched. The names are plain strings
        /// and must match the names the calls are sent under; a mismatch leaves that call
        /// unregistered.
        /// </summary>
        static FreeBladesNetworkPlayer()
        {

            // The last argument of each RegisterCommandDelegate is requiresAuthority. It is true
            // for all five commands, so only the client that owns this object may call them.
            RemoteCallHelper.RegisterCommandDelegate(typeof(FreeBladesNetworkPlayer), "CmdClientSetReadyStateNone", InvokeUserCode_CmdClientSetReadyStateNone, true);
            RemoteCallHelper.RegisterCommandDelegate(typeof(FreeBladesNetworkPlayer), "CmdArraySendData", InvokeUserCode_CmdArraySendData, true);
            RemoteCallHelper.RegisterCommandDelegate(typeof(FreeBladesNetworkPlayer), "CmdArraySendDataUnreliable", InvokeUserCode_CmdArraySendDataUnreliable, true);
            RemoteCallHelper.RegisterCommandDelegate(typeof(FreeBladesNetworkPlayer), "CmdArraySendDataOnlyForServer", InvokeUserCode_CmdArraySendDataOnlyForServer, true);
            RemoteCallHelper.RegisterCommandDelegate(typeof(FreeBladesNetworkPlayer), "CmdArraySendDataOnlyForServerUnreliable", InvokeUserCode_CmdArraySendDataOnlyForServerUnreliable, true);

            // RPCs are registered without an authority flag.
            RemoteCallHelper.RegisterRpcDelegate(typeof(FreeBladesNetworkPlayer), "RpcRefreshPartyAuthority", InvokeUserCode_RpcRefreshPartyAuthority);

            // These two RPCs have separate registrations but reach the same ArraySendDataReceived
            // call.
            RemoteCallHelper.RegisterRpcDelegate(typeof(FreeBladesNetworkPlayer), "RpcArraySendData", InvokeUserCode_RpcArraySendData);
            RemoteCallHelper.RegisterRpcDelegate(typeof(FreeBladesNetworkPlayer), "RpcArraySendDataUnreliable", InvokeUserCode_RpcArraySendDataUnreliable);
        }

        // mirror functions

        public override bool SerializeSyncVars(NetworkWriter writer, bool forceAll)
        {
            // The base class writes its data first, and result starts from its answer, so a change
            // there still counts as written.
            bool result = base.SerializeSyncVars(writer, forceAll);
            // forceAll writes the full state with no mask: ready, then readyState.
            // DeserializeSyncVars reads them back in that order when initialState is true.
            if (forceAll)
            {
                writer.WriteBoolean(ready);
                writer.WriteByte(readyState);
                // A full write always reports that data was written.
                return true;
            }

            // In the delta form, the whole 64-bit dirty mask comes first so the reader knows which
            // fields follow.
            writer.WriteUInt64(syncVarDirtyBits);
            // Fields follow in bit order. Example: if only readyState changed, the mask is 2, so
            // the writer emits ulong 2 and one byte and returns true. With mask 0, only the mask
            // is written and the base result is returned.
            if ((syncVarDirtyBits & 1UL) != 0UL)
            {
                writer.WriteBoolean(ready);
                result = true;
            }

            if ((syncVarDirtyBits & 2UL) != 0UL)
            {
                writer.WriteByte(readyState);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Reverses SerializeSyncVars: the base class reads first, then this method reads either
        /// the full state or a mask followed by the fields it marks.
        /// </summary>
        public override void DeserializeSyncVars(NetworkReader reader, bool initialState)
        {
            FreeBladesNetworkPlayer sb = this;

            base.DeserializeSyncVars(reader, initialState);
            // The initial state carries both fields with no mask, bool first and byte second.
            if (initialState)
            {
                // Saves the old value, assigns through the property, then compares with the field,
                // so the hook here runs only when the value actually changed.
                bool setVarItemNameLocal = ready;
                // Assigning through Networkready rather than the field also sets dirty bit 1. On a
                // server with an active local client, it also lets the setter run its own hook.
                Networkready = reader.ReadBoolean();

                if (!SyncVarEqual(setVarItemNameLocal, ref ready))
                {
                    sb.OnChangeReadyMethod(setVarItemNameLocal, ready);
                }

                // Same old-value capture and compare as above, for readyState.
                byte setVarItemNameLocal2 = readyState;
                NetworkreadyState = reader.ReadByte();

                if (!SyncVarEqual(setVarItemNameLocal2, ref readyState)) 
                {
                    sb.OnChangeReadyStateMethod(setVarItemNameLocal2, readyState);
                }

                // The full-state branch returns before the mask path, so no mask is read after a
                // full state.
                return;
            }

            // The mask is read as a ulong and cast to long. Only bits 1 and 2 are tested here;
            // other set bits are ignored.
            long num = (long)reader.ReadUInt64();
            // Example: mask 3 means a bool for ready follows, then a byte for readyState; mask 2
            // means only the byte follows.
            if ((num & 1L) != 0L)
            {
                bool setVarItemNameLocal = ready;
                Networkready = reader.ReadBoolean();

                if (!SyncVarEqual(setVarItemNameLocal, ref ready))
                {
                    sb.OnChangeReadyMethod(setVarItemNameLocal, ready);
                }
            }

            // This is tested after bit 1 because the readyState byte comes after the ready bool in
            // the stream.
            if ((num & 2L) != 0L)
            {
                byte setVarItemNameLocal = readyState;
                NetworkreadyState = reader.ReadByte();

                if (!SyncVarEqual(setVarItemNameLocal, ref readyState))
                {
                    sb.OnChangeReadyStateMethod(setVarItemNameLocal, readyState);
                }
            }
        }
    }
}
