/*
 * Keeps one networked player object per peer connection and exposes static helpers for party-wide
 * readiness, step-by-step synchronization, periodic party refresh, and network destroy, unspawn
 * and authority requests. Every enabled player object sits in a static list, while the local
 * player's object becomes the single static instance that the static wrappers route through;
 * before the local player starts, or after it stops, those wrappers do nothing or return false or
 * 0. The server writes the ready and readyState SyncVars on every listed player. Synchronization
 * steps use a per-player byte array moved through start, finish and synchronized states by JSON
 * messages that carry a step id and sometimes a player netId. Destroy, unspawn and authority
 * requests are serialized into a cached writer and passed to _ArraySendData or
 * _ArraySendDataOnlyForServer.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Mirror;

using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
    public partial class FreeBladesNetworkPlayer : MassDontDestroyOnLoadNetworkBehaviour
    {
        /// <summary>
        /// The local player's object, set in AddInstance when the local player starts and cleared
        /// in RemoveInstance; every static wrapper checks it and does nothing, or returns false or
        /// 0, while it is null.
        /// </summary>
        private static FreeBladesNetworkPlayer instance;

        /// <summary>
        /// Every enabled player object on this peer, added in OnEnable and removed in OnDisable;
        /// the server loops over it to write SyncVars for all players, and with an empty list
        /// AllPlayersReady, AllPlayersNotReady and AllReadyStateNone all return true.
        /// </summary>
        private static List<FreeBladesNetworkPlayer> instances = new List<FreeBladesNetworkPlayer>();

        // ponieważ przy testach u klienta wyłączony może zostać serwer gry
        public const float ServerTimeoutMax = 40f;
        public const float ClientTimeoutMax = 30f;

        /// <summary>
        /// Set only by the server through Networkready; when the value becomes true the hook
        /// refreshes party authority.
        /// </summary>
        [SyncVar(hook = "OnChangeReadyMethod")]
        [Tooltip("sprawdza czy gracz jest gotowy do pójścia dalej, do synchronizacji wszystkich graczy, np. podczas ładowania levelu")]
        public bool ready;

        public const byte SYNC_STATE_NONE = 0;                  // stan gry wyjściowy, bez synchronizacji
        public const byte SYNC_STATE_START_SYNCHRONIZE = 1;     // rozpoczyna się synchronizacja, po tym czeka się na pozostałych klientów synchronizację
        public const byte SYNC_STATE_SYNCHRONIZING = 2;         // synchronizowanie
        public const byte SYNC_STATE_FINISH_SYNCHRONIZE = 3;    // zakończono synchronizację, ale czeka się na pozostałych
        public const byte SYNC_STATE_READY = 4;                 // synchronizacja w danej metodzie wykonana; dla części metod służy do kończenia tej metody
        /// <summary>
        /// Shares the value 4 with SYNC_STATE_READY, so a slot that reaches either state matches
        /// the other in every comparison.
        /// </summary>
        public const byte SYNC_STATE_SYNCHRONIZED = 4;          // synchronizacja w danej metodzie wykonana, lub z jakichś powodów zakończona

        /// <summary>
        /// Length of the per-player synchronization array; the reset loops walk slots 0 to 3, so a
        /// start-synchronize id outside that range clears every slot and starts none.
        /// </summary>
        public const int SynchronizeStateArraySize = 4;

        /// <summary>
        /// These are JSON message ids, not slot states: JSON_SYNC_STATE_SYNCHRONIZED is 2, but it
        /// makes receivers write SYNC_STATE_SYNCHRONIZED, which is 4.
        /// </summary>
        private const byte JSON_SYNC_STATE_START_SYNCHRONIZE = 1;
        private const byte JSON_SYNC_STATE_SYNCHRONIZED = 2;
        private const byte JSON_SYNC_STATE_FINISH_SYNCHRONIZE = 3;

        /// <summary>
        /// Set by the server for all players, or cleared for one player through
        /// CmdClientSetReadyStateNone; it takes READY_STATE_NONE or READY_STATE_WAITING.
        /// </summary>
        [SyncVar(hook = "OnChangeReadyStateMethod")]
        [Tooltip("sprawdza jakie gracz ma ready state; do czekania na graczy w trakcie gry")]
        public byte readyState;

        public const byte READY_STATE_NONE = 0;
        public const byte READY_STATE_WAITING = 1;

        /// <summary>
        /// Seconds of unscaled time between automatic party refreshes on the server.
        /// </summary>
        private const float RefreshTimeMax = 10f;
        /// <summary>
        /// Timer for this object only; on the server it grows each frame and restarts at 0 after
        /// each refresh, and on clients it is held at 0.
        /// </summary>
        private float refreshTime;

        // do wysyłania wiadomości o podstawowym typie
        public const byte FALSE_BYTE = 0;
        public const byte TRUE_BYTE = 1;

        // id do wysyłanej wiadomości

        // dla ShieldSync
        public const byte ShieldSyncHpId = 0;
        public const byte ShieldSyncStartStateId = 1;
        public const byte ShieldSyncShowShieldHitId = 2;

        /// <summary>
        /// nie jest serializowane, używane tylko do wywołania działania, tylko wysyłane, wszystkie odebrane wiadomości działają tak jak wysłane
        /// sprawdza otrzymany punkt spotkania z przedmiotem animacyjnym, i na jego podstawie przeciw punktowi na osi czasu na obecnie wyświetlanej animacji
        /// oblicza czas potrzebny do przejścia do nowej klatki na animacjach, i ustawia sprawdzanie dopiero za ten czas
        /// </summary>
        public const byte ShieldSyncCheckHitId = 3;

        /// <summary>
        /// The SiegeGate ids reuse the numbers of the ShieldSync ids, so an id only has meaning
        /// together with the message it belongs to.
        /// </summary>
        public const byte SiegeGateSyncHpId = 0;

        /// <summary>
        /// nie jest serializowane, używane tylko do wywołania działania, tylko wysyłane, wszystkie odebrane wiadomości działają tak jak wysłane
        /// sprawdza otrzymany punkt spotkania z przedmiotem animacyjnym, i na jego podstawie przeciw punktowi na osi czasu na obecnie wyświetlanej animacji
        /// oblicza czas potrzebny do przejścia do nowej klatki na animacjach, i ustawia sprawdzanie dopiero za ten czas
        /// </summary>
        public const byte SiegeGateSyncCheckHitId = 1;

        // typy itemów na postaciach do synchronizowania
        private const byte GameCharacterPartTypeUnknown = 0;
        private const byte GameCharacterPartTypeDrillbotLeg = 1;
        private const byte GameCharacterPartTypeDrillbotCentral = 2;
        private const byte GameCharacterPartTypeFinalTerraformerLeg = 3;

        #region Serialize cache
        /// <summary>
        /// The serialize methods below take a writer from CachedSerializeWriter, reset its length
        /// to 0 and return ToArraySegment, which views that writer's buffer; the segment is valid
        /// only until the same writer is written again.
        /// </summary>
        private const int MaxCachedSerializeWriterCount = 4000;
        private static int CurrentCachedSerializeWriter = 0;
        private static bool CachedSerializeWriterInitialized = false;
        private static NetworkWriter[] CachedSerializeWriterArray = null;
        #endregion

        #region MonoBehaviour
        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Party cleanup runs before the base teardown; if OnStopClient already ran RemoveInstance,
        /// this second pass only repeats the remote-player removal, because instance no longer
        /// equals this.
        /// </summary>
        protected override void OnDestroy()
        {
            RemoveInstance();
            base.OnDestroy();
        }
        #endregion

        #region instances
        /// <summary>
        /// Runs only for the local player: it becomes the static instance, the local party receives
        /// this object's netId as its connection id, and only after that are the local controllers
        /// pushed to the server.
        /// </summary>
        private void AddInstance()
        {
            instance = this;
            Party party = MassPartyManager.GetLocalParty();
            party.SetConnectionId(GetConnectionId());
            party.AddLocalControllersToServer();
        }

        /// <summary>
        /// Every player object removes, from the local party, the remote players registered under
        /// its own netId; only the local instance also resets the party connection id to 0 and the
        /// party state to NONE. Both steps are skipped while MassPartyManager.InstanceOnDisable is
        /// null.
        /// </summary>
        private void RemoveInstance()
        {
            if (MassPartyManager.InstanceOnDisable != null)
            {
                uint netId = _GetConnectionId();
                MassPartyManager.GetLocalParty().RemoveRemotePlayers(netId);
            }
            if (instance == this)
            {
                instance = null;
                if (MassPartyManager.InstanceOnDisable != null)
                {
                    MassPartyManager.GetLocalParty().SetConnectionId(0);
                    MassPartyManager.SetState(MassPartyManager.State.NONE);
                }
            }
        }
        #endregion

        #region MonoBehaviour
        /// <summary>
        /// List membership follows the enabled state, so a disabled player drops out of every
        /// readiness and synchronization check.
        /// </summary>
        private void OnEnable()
        {
            instances.Add(this);
        }

        /// <summary>
        /// Both handler kinds are unregistered, whichever of them this object actually registered.
        /// </summary>
        private void OnDisable()
        {
            instances.Remove(this);
            UnregisterServerJsonMessages();
            UnregisterClientJsonMessages();
        }
        #endregion

        #region Network
        /// <summary>
        /// On the server both SyncVars start cleared (false and READY_STATE_NONE) before the server
        /// JSON handler is registered for this object.
        /// </summary>
        public override void OnStartServer()
        {
            base.OnStartServer();
            Networkready = false;
            NetworkreadyState = READY_STATE_NONE;
            RegisterServerJsonMessages();
        }

        public override void OnStartClient()
        {
            base.OnStartClient();
        }

        /// <summary>
        /// Only the local player becomes the static instance and listens for server-to-client JSON
        /// messages.
        /// </summary>
        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
            AddInstance();
            RegisterClientJsonMessages();
        }

        public override void OnStopClient()
        {
            base.OnStopClient();
            RemoveInstance();
        }
        #endregion

        #region server json message
        /// <summary>
        /// Looks up msg.id in the serverJsonMessage table and passes the raw message text on; ids
        /// with no entry are ignored.
        /// </summary>
        private void ServerJsonMessage(NetworkConnection conn, JsonMessage msg)
        {
            if (serverJsonMessage.TryGetValue(msg.id, out System.Action<NetworkConnection, string> func))
            {
                func?.Invoke(conn, msg.message);
            }
        }

        private void RegisterServerJsonMessages()
        {
            BasicNetworkManager.RegisterServerJsonMessage(ServerJsonMessage);
        }

        private void UnregisterServerJsonMessages()
        {
            BasicNetworkManager.UnregisterServerJsonMessage(ServerJsonMessage);
        }
        #endregion


        #region client json message
        /// <summary>
        /// Client-side counterpart: looks up msg.id in clientJsonMessage, and unknown ids are
        /// dropped.
        /// </summary>
        private void ClientJsonMessage(NetworkConnection conn, JsonMessage msg)
        {
            if (clientJsonMessage.TryGetValue(msg.id, out System.Action<NetworkConnection, string> func))
            {
                func?.Invoke(conn, msg.message);
            }
        }

        private void RegisterClientJsonMessages()
        {
            BasicNetworkManager.RegisterClientJsonMessage(ClientJsonMessage);
        }

        private void UnregisterClientJsonMessages()
        {
            BasicNetworkManager.UnregisterClientJsonMessage(ClientJsonMessage);
        }
        #endregion

        #region ready
        /// <summary>
        /// Only a change to true triggers the authority refresh; a change to false only stores the
        /// value.
        /// </summary>
        private void OnChangeReadyMethod(bool readyOld, bool ready)
        {
            Networkready = ready;
            if (ready)
            {
                _RefreshPartyAuthority();
            }
        }

        /// <summary>
        /// odświeża autorytet party
        /// </summary>
        public static void RefreshPartyAuthority()
        {
            if (instance != null)
            {
                instance._RefreshPartyAuthority();
            }
        }

        /// <summary>
        /// A dedicated server, which is not also a client, refreshes locally and sends the RPC. A
        /// host only sends the RPC, because its own client receives it, so the refresh runs once. A
        /// pure client refreshes locally without any network traffic.
        /// </summary>
        private void _RefreshPartyAuthority()
        {
            if (isServer)
            {
                if (!isClient)
                {
                    _RefreshPartyAuthorityAction();
                }
                RpcRefreshPartyAuthority();
            }
            else
            {
                _RefreshPartyAuthorityAction();
            }
        }

        [ClientRpc]
        private void RpcRefreshPartyAuthority()
        {
            // The RPC has no parameters, so an empty pooled writer is sent on channel 0 with the
            // include-owner flag set, then returned to the pool.
            PooledNetworkWriter synchronizationArrayItemDataWriter = NetworkWriterPool.GetWriter();
            SendRPCInternal(typeof(FreeBladesNetworkPlayer), nameof(RpcRefreshPartyAuthority), synchronizationArrayItemDataWriter, 0, true);
            NetworkWriterPool.Recycle(synchronizationArrayItemDataWriter);
        }

        /// <summary>
        /// Does nothing when there is no local party or the party has no networkParty.
        /// </summary>
        private void _RefreshPartyAuthorityAction()
        {
            Party party = MassPartyManager.GetLocalParty();
            if (party != null && party.networkParty != null)
            {
                party.networkParty.RefreshPartyAuthority();
            }
        }

        /// <summary>
        /// ustawia wszystkich graczy jako nie gotowych
        /// </summary>
        public static void SetAllNotReady()
        {
            if (instance != null)
            {
                instance._SetAllNotReady();
            }
        }

        /// <summary>
        /// Only the server changes the flag; on a client this is a no-op, and the new values reach
        /// clients through the SyncVar.
        /// </summary>
        private void _SetAllNotReady()
        {
            if (isServer)
            {
                for (int i = 0, size = instances.Count; i < size; i++)
                {
                    instances[i].Networkready = false;
                }
            }
        }

        /// <summary>
        /// ustawia wszystkich graczy jako gotowych
        /// </summary>
        public static void SetAllReady()
        {
            if (instance != null)
            {
                instance._SetAllReady();
            }
        }

        private void _SetAllReady()
        {
            if (isServer)
            {
                for (int i = 0, size = instances.Count; i < size; i++)
                {
                    instances[i].Networkready = true;
                }
            }
        }

        /// <summary>
        /// sprawdza czy wszyscy są graczy są gotowi
        /// </summary>
        public static bool AllPlayersReady()
        {
            // Static and independent of instance, so it also works on a peer without a local
            // player; ready is checked on every listed object.
            for (int i = 0, size = instances.Count; i < size; i++)
            {
                if (!instances[i].ready)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// sprawdza czy wszyscy są graczy są nie gotowi
        /// </summary>
        public static bool AllPlayersNotReady()
        {
            for (int i = 0, size = instances.Count; i < size; i++)
            {
                if (instances[i].ready)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region done synchronize
        /// <summary>
        /// ustawia wszystkich gotowych do wykonania danej synchronizacji, wywoływane na serwerze
        /// </summary>
        public static void ServerSetAllStartSynchronize(int id)
        {
            if (instance != null)
            {
                instance._ServerSetAllStartSynchronize(id);
            }
        }

        /// <summary>
        /// Makes slot id the only started step on every player and then broadcasts the id as
        /// decimal text; for example, id 2 leaves each array as [0,0,1,0] and sends "2".
        /// </summary>
        private void _ServerSetAllStartSynchronize(int id)
        {
            if (!isServer)
            {
                return;
            }
            for (int i = 0, size = instances.Count; i < size; i++)
            {
                for (int j = 0; j < SynchronizeStateArraySize; j++)
                {
                    if (j == id)
                    {
                        instances[i].synchronizeStateArray[j] = SYNC_STATE_START_SYNCHRONIZE;
                    }
                    else
                    {
                        instances[i].synchronizeStateArray[j] = SYNC_STATE_NONE;
                    }
                }
            }
            BasicNetworkManager.SendServerJsonMessageToAll(new JsonMessage(JSON_SYNC_STATE_START_SYNCHRONIZE, $"{id}"));
        }

        private static void ClientJsonSyncStateStartSynchronize(NetworkConnection conn, string message)
        {
            if (instance != null)
            {
                instance._ClientJsonSyncStateStartSynchronize(conn, message);
            }
        }

        /// <summary>
        /// The host returns early because the server pass already wrote the shared objects. A pure
        /// client updates only its own local player's array, so the arrays of remote player objects
        /// on that client keep their earlier values.
        /// </summary>
        private void _ClientJsonSyncStateStartSynchronize(NetworkConnection conn, string message)
        {
            if (isServer)
            {
                return;
            }
            int id = MassUtils.GetIntValueFromString(message);
            for (int j = 0; j < SynchronizeStateArraySize; j++)
            {
                if (j == id)
                {
                    synchronizeStateArray[j] = SYNC_STATE_START_SYNCHRONIZE;
                }
                else
                {
                    synchronizeStateArray[j] = SYNC_STATE_NONE;
                }
            }
        }

        /// <summary>
        /// ustawia stan synchronizacji, wywoływane na serwerze
        /// </summary>
        public static void ServerSetAllSynchronized(int id)
        {
            if (instance != null)
            {
                instance._ServerSetAllSynchronized(id);
            }
        }

        /// <summary>
        /// Marks slot id as synchronized on every player; the broadcast carries only the id, so
        /// clients take the all-players branch of the handler below.
        /// </summary>
        private void _ServerSetAllSynchronized(int id)
        {
            if (!isServer)
            {
                return;
            }
            for (int i = 0, size = instances.Count; i < size; i++)
            {
                instances[i].synchronizeStateArray[id] = SYNC_STATE_SYNCHRONIZED;
            }
            BasicNetworkManager.SendServerJsonMessageToAll(new JsonMessage(JSON_SYNC_STATE_SYNCHRONIZED, $"{id}"));
        }

        private static void ClientJsonSyncStateSynchronized(NetworkConnection conn, string message)
        {
            if (instance != null)
            {
                instance._ClientJsonSyncStateSynchronized(conn, message);
            }
        }

        /// <summary>
        /// The message is "id" or "id,netId". For "1", slot 1 of every listed player becomes
        /// synchronized; for "1,5", only the player whose netId is 5 changes, and if no netId
        /// matches nothing changes.
        /// </summary>
        private void _ClientJsonSyncStateSynchronized(NetworkConnection conn, string message)
        {
            if (isServer)
            {
                return;
            }
            string[] splitArray = message.Split(',');
            int id = MassUtils.GetIntValueFromString(splitArray[0]);
            if (splitArray.Length < 2)
            {
                for (int i = 0, size = instances.Count; i < size; i++)
                {
                    instances[i].synchronizeStateArray[id] = SYNC_STATE_SYNCHRONIZED;
                }
                return;
            }
            int connectionId = MassUtils.GetIntValueFromString(splitArray[1]);
            for (int i = 0, size = instances.Count; i < size; i++)
            {
                if (instances[i]._GetConnectionId() == connectionId)
                {
                    instances[i].synchronizeStateArray[id] = SYNC_STATE_SYNCHRONIZED;
                    break;
                }
            }
        }

        /// <summary>
        /// ustawia stan na kliencie jako zakończony, wywoływane jako remote call na kliencie
        /// </summary>
        public static void ClientSetFinishSynchronize(int id)
        {
            if (instance != null)
            {
                instance._ClientSetFinishSynchronize(id);
            }
        }

        /// <summary>
        /// Marks the local slot as finished, then reports "id,netId" to the server; for id 1 and
        /// netId 7 the text is "1,7". On a host isClient is also true, so the server handler runs
        /// for the host too.
        /// </summary>
        private void _ClientSetFinishSynchronize(int id)
        {
            if (!isClient)
            {
                return;
            }
            synchronizeStateArray[id] = SYNC_STATE_FINISH_SYNCHRONIZE;            
            BasicNetworkManager.SendClientJsonMessage(new JsonMessage(JSON_SYNC_STATE_FINISH_SYNCHRONIZE, $"{id},{_GetConnectionId()}"));

        }

        private static void ServerJsonSyncStateFinishSynchronize(NetworkConnection conn, string message)
        {
            if (instance != null)
            {
                instance._ServerJsonSyncStateFinishSynchronize(conn, message);
            }
        }

        /// <summary>
        /// Ignores empty or single-field text and ids outside the array. The target player is found
        /// by the netId written in the text, and conn is not used; when no netId matches, nothing
        /// changes.
        /// </summary>
        private void _ServerJsonSyncStateFinishSynchronize(NetworkConnection conn, string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }
            string[] splitArray = message.Split(',');
            if (splitArray.Length < 2)
            {
                return;
            }
            int id = MassUtils.GetIntValueFromString(splitArray[0]);
            int connectionId = MassUtils.GetIntValueFromString(splitArray[1]);
            for (int i = 0, size = instances.Count; i < size; i++)
            {
                if (instances[i]._GetConnectionId() == connectionId)
                {
                    if (id >= 0 && id < instances[i].synchronizeStateArray.Length)
                    {
                        instances[i].synchronizeStateArray[id] = SYNC_STATE_FINISH_SYNCHRONIZE;
                    }
                    break;
                }
            }
        }


        /// <summary>
        /// ustawia stan synchronizacji, wywoływane jako remote call na kliencie
        /// </summary>
        public static void ClientSetSynchronized(int id)
        {
            if (instance != null)
            {
                instance._ClientSetSynchronized(id);
            }
        }

        /// <summary>
        /// Same path as _ClientSetFinishSynchronize, but it writes SYNC_STATE_SYNCHRONIZED locally
        /// and on the server.
        /// </summary>
        private void _ClientSetSynchronized(int id)
        {
            if (!isClient)
            {
                return;
            }
            synchronizeStateArray[id] = SYNC_STATE_SYNCHRONIZED;
            BasicNetworkManager.SendClientJsonMessage(new JsonMessage(JSON_SYNC_STATE_SYNCHRONIZED, $"{id},{_GetConnectionId()}"));
        }

        private static void ServerJsonSyncStateSynchronized(NetworkConnection conn, string message)
        {
            if (instance != null)
            {
                instance._ServerJsonSyncStateSynchronized(conn, message);
            }
        }

        /// <summary>
        /// Mirrors _ServerJsonSyncStateFinishSynchronize, with the same guards and netId lookup,
        /// but it writes the synchronized state.
        /// </summary>
        private void _ServerJsonSyncStateSynchronized(NetworkConnection conn, string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }
            string[] splitArray = message.Split(',');
            if (splitArray.Length < 2)
            {
                return;
            }
            int id = MassUtils.GetIntValueFromString(splitArray[0]);
            int connectionId = MassUtils.GetIntValueFromString(splitArray[1]);
            for (int i = 0, size = instances.Count; i < size; i++)
            {
                if (instances[i]._GetConnectionId() == connectionId)
                {
                    if (id >= 0 && id < instances[i].synchronizeStateArray.Length)
                    {
                        instances[i].synchronizeStateArray[id] = SYNC_STATE_SYNCHRONIZED;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// sprawdza czy na danym stanie synchronizacji wywołana została synchronizacja
        /// </summary>
        public static bool IsStartSynchronize(int id)
        {
            // Reads only the local player's slot, not the slots of the other players.
            return instance != null && instance.synchronizeStateArray[id] == SYNC_STATE_START_SYNCHRONIZE;
        }

        /// <summary>
        /// sprawdza czy synchronizacja została zakończona
        /// </summary>
        public static bool IsSynchronized(int id)
        {
            return instance != null && instance.synchronizeStateArray[id] == SYNC_STATE_SYNCHRONIZED;
        }

        /// <summary>
        /// sprawdza czy wszyscy gracze zakończyli synchronizację
        /// </summary>
        public static bool AreAllFinishedSynchronize(int id)
        {
            // A slot in the finished or synchronized state passes, while NONE or START fails; for
            // example, states [3,4,1] return false. The result is false when there is no local
            // player.
            if (instance != null)
            {
                for (int i = 0, size = instances.Count; i < size; i++)
                {
                    if (instances[i].synchronizeStateArray[id] != SYNC_STATE_FINISH_SYNCHRONIZE &&
                        instances[i].synchronizeStateArray[id] != SYNC_STATE_SYNCHRONIZED)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stricter than AreAllFinishedSynchronize: a finished slot (3) fails here, and only 4
        /// passes.
        /// </summary>
        public static bool AreAllSynchronized(int id)
        {
            if (instance != null)
            {
                for (int i = 0, size = instances.Count; i < size; i++)
                {
                    if (instances[i].synchronizeStateArray[id] != SYNC_STATE_SYNCHRONIZED)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
        #endregion

        #region ReadyState
        private void OnChangeReadyStateMethod(byte readyStateOld, byte readyState)
        {
            NetworkreadyState = readyState;
        }

        public static void SetAllReadyStateWaiting()
        {
            if (instance != null)
            {
                instance._SetAllReadyStateWaiting();
            }
        }

        /// <summary>
        /// Server-only, like the ready setters; clients learn the new value through the SyncVar.
        /// </summary>
        private void _SetAllReadyStateWaiting()
        {
            if (isServer)
            {
                for (int i = 0, size = instances.Count; i < size; i++)
                {
                    instances[i].NetworkreadyState = READY_STATE_WAITING;
                }
            }
        }

        public static void SetAllReadyStateNone()
        {
            if (instance != null)
            {
                instance._SetAllReadyStateNone();
            }
        }

        private void _SetAllReadyStateNone()
        {
            if (isServer)
            {
                for (int i = 0, size = instances.Count; i < size; i++)
                {
                    instances[i].NetworkreadyState = READY_STATE_NONE;
                }
            }
        }

        /// <summary>
        /// Static and independent of instance; true only if no listed player is WAITING.
        /// </summary>
        public static bool AllReadyStateNone()
        {
            for (int i = 0, size = instances.Count; i < size; i++)
            {
                if (instances[i].readyState != READY_STATE_NONE)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A host clears its own readyState directly, while a pure client sends the command so that
        /// the server changes the SyncVar. Only the calling player's value changes.
        /// </summary>
        public static void ClientSetReadyStateNone()
        {
            if (instance)
            {
                if (instance.isServer)
                {
                    if (instance != null)
                    {
                        instance._CmdClientSetReadyStateNone();
                    }
                }
                else
                {
                    if (instance != null)
                    {
                        instance.CmdClientSetReadyStateNone();
                    }
                }
            }
        }

        [Command]
        private void CmdClientSetReadyStateNone()
        {
            // Parameterless command: an empty pooled writer is sent on channel 0 and then
            // recycled.
            PooledNetworkWriter synchronizationArrayItemDataWriter = NetworkWriterPool.GetWriter();
            SendCommandInternal(typeof(FreeBladesNetworkPlayer), nameof(CmdClientSetReadyStateNone), synchronizationArrayItemDataWriter, 0, true);
            NetworkWriterPool.Recycle(synchronizationArrayItemDataWriter);
        }

        private void _CmdClientSetReadyStateNone()
        {
            NetworkreadyState = READY_STATE_NONE;
        }
        #endregion

        #region ready state
        public static bool CanShowReadyStateWaiting()
        {
            if (!instance)
            {
                return false;
            }
            return instance._CanShowReadyStateWaiting();
        }

        /// <summary>
        /// True only when the local player is not waiting but at least one listed player is. For
        /// example, local NONE with one remote WAITING gives true, while local WAITING gives false
        /// even if others are waiting.
        /// </summary>
        private bool _CanShowReadyStateWaiting()
        {
            if (readyState == READY_STATE_WAITING)
            {
                return false;
            }
            for (int i = 0, size = instances.Count; i < size; i++)
            {
                if (instances[i].readyState == READY_STATE_WAITING)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Update
        // Update is called once per frame
        void Update()
        {
            UpdatePartyState(Time.unscaledDeltaTime);
        }

        /// <summary>
        /// Unscaled time keeps the interval independent of Time.timeScale. Every player object on
        /// the server has its own timer, so with three player objects the party refresh runs three
        /// times per interval.
        /// </summary>
        private void UpdatePartyState(float deltaTime)
        {
            if (isServer)
            {
                refreshTime += deltaTime;
                if (refreshTime >= RefreshTimeMax)
                {
                    MassPartyManager.RefreshPartyState();
                    refreshTime = 0;
                }
            }
            else
            {
                refreshTime = 0;
            }
        }

        /// <summary>
        /// aktualizuje stan party
        /// </summary>
        public static void ForceUpdatePartyState()
        {
            if (instance != null)
            {
                instance._ForceUpdatePartyState();
            }
        }

        /// <summary>
        /// Refreshes at once on the server and restarts the instance's timer only; the timers of
        /// other player objects keep running.
        /// </summary>
        private void _ForceUpdatePartyState()
        {
            if (isServer)
            {
                MassPartyManager.RefreshPartyState();
                refreshTime = 0;
            }
        }
        #endregion


        #region Network helpers
        /// <summary>
        /// Maps a synchronization type and the current role to an action. Server-only types send
        /// from the server and do nothing on clients. FromLocalPlayer sends from a client. When no
        /// role applies, or the type is not listed, the result is Offline. Because the matching
        /// role is tested first, a peer where both IsServer and IsClient are true gets OnlineSend
        /// for every listed type.
        /// </summary>
        public static SynchronizationAction GetSynchronizationAction(SynchronizationType synchronization)
        {
            switch (synchronization)
            {
                case SynchronizationType.FromServerOnly:
                case SynchronizationType.FromServerOnlySkippable:
                    {
                        if (MassPartyManager.IsServer())
                        {
                            return SynchronizationAction.OnlineSend;
                        }
                        else if (MassPartyManager.IsClient())
                        {
                            return SynchronizationAction.OnlineNone;
                        }
                        else
                        {
                            return SynchronizationAction.Offline;
                        }
                    }
                case SynchronizationType.FromLocalPlayer:
                    {
                        if (MassPartyManager.IsClient())
                        {
                            return SynchronizationAction.OnlineSend;
                        }
                        else if (MassPartyManager.IsServer())
                        {
                            return SynchronizationAction.OnlineNone;
                        }
                        else
                        {
                            return SynchronizationAction.Offline;
                        }
                    }
            }
            return SynchronizationAction.Offline;
        }

        public static uint GetConnectionId()
        {
            if (instance != null)
            {
                return instance._GetConnectionId();
            }
            return 0;
        }

        /// <summary>
        /// The "connection id" used throughout is this object's netId, not Mirror's connection
        /// number; GetConnectionId returns 0 when there is no local player.
        /// </summary>
        private uint _GetConnectionId()
        {
            return netIdentity.netId;
        }
        #endregion

        #region spawn destroy
        /// <summary>
        /// Spawns only when acting as an online server; offline and client calls do nothing.
        /// </summary>
        public static void SpawnGameObject(GameObject gameObject)
        {
            switch (GetSynchronizationAction(SynchronizationType.FromServerOnly))
            {
                case SynchronizationAction.OnlineSend:
                    {
                        if (gameObject != null)
                        {
                            NetworkServer.Spawn(gameObject, null);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// OnlineSend returns false for a null object, a missing local player, or a NetworkChild
        /// that allows destruction on the client. An immediate request only unspawns locally and
        /// returns false; otherwise it sends the destroy message, optionally unspawns, and returns
        /// true. OnlineNone sends nothing but returns true under the same checks, and Offline
        /// returns false.
        /// </summary>
        public static bool NetworkDestroyGameObject(SynchronizationType synchronization, GameObject gameObject, bool immediate, bool unspawn)
        {
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    {
                        if (gameObject == null)
                        {
                            return false;
                        }
                        uint connectionId = GetConnectionId();
                        if (connectionId == 0)
                        {
                            return false;
                        }
                        NetworkChild networkChild = gameObject.GetComponent<NetworkChild>();
                        bool canDestroyOnClient = NetworkChild.CanDestroyOnClient(networkChild);
                        if (canDestroyOnClient)
                        {
                            return false;
                        }
                        if (immediate)
                        {
                            if (unspawn && NetworkChild.CanUnspawn(networkChild))
                            {
                                // A missing NetworkChild gives a null identity, which
                                // UnspawnImmediate ignores.
                                UnspawnImmediate(networkChild?.GetComponent<NetworkIdentity>());
                            }
                            return false;
                        }
                        if (instance != null)
                        {
                            // The message is serialized before the unspawn below, while the object
                            // still has its NetworkChild data; nothing is sent if there is no
                            // instance, but the method still returns true.
                            instance._ArraySendData(MessageId.NetworkDestroyGameObjectId, NetworkDestroyGameObjectSerialize(connectionId, networkChild, immediate));
                        }
                        if (unspawn && NetworkChild.CanUnspawn(networkChild))
                        {
                            UnspawnImmediate(networkChild?.GetComponent<NetworkIdentity>());
                        }
                        return true;
                    }
                case SynchronizationAction.OnlineNone:
                    {
                        if (gameObject == null)
                        {
                            return false;
                        }
                        if (GetConnectionId() == 0)
                        {
                            return false;
                        }
                        bool canDestroyOnClient = NetworkChild.CanDestroyOnClient(gameObject.GetComponent<NetworkChild>());
                        if (canDestroyOnClient)
                        {
                            return false;
                        }
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// niszczy obiekt gry, ale nie na wszystkich klientach na raz
        /// </summary>
        /// <param name="identity"></param>
        public static void UnspawnImmediate(NetworkIdentity identity)
        {
            if (identity)
            {
                if (MassPartyManager.IsServer())
                {
                    NetworkServer.DestroyObject(identity, true);
                    ClientScene.DestroyObject(identity.netId);
                }
                else if (MassPartyManager.IsClient())
                {
                    ClientScene.DestroyObject(identity.netId);
                }
            }
        }


        /// <summary>
        /// niszczy obiekt gry po stronie klienta
        /// </summary>
        public static void RemoveFromNetwork(GameObject gameObject)
        {
            if (instance != null)
            {
                if (gameObject != null)
                {
                    NetworkIdentity identity = gameObject.GetComponent<NetworkIdentity>();
                    instance._RemoveFromNetwork(identity);
                }
            }
        }

        /// <summary>
        /// An identity with netId 0 is skipped, because it was never spawned.
        /// </summary>
        private void _RemoveFromNetwork(NetworkIdentity identity)
        {
            if (identity && identity.netId > 0)
            {
                if (MassPartyManager.IsServer())
                {
                    NetworkServer.DestroyObject(identity, true);
                    ClientScene.DestroyObject(identity.netId);
                }
                else if (MassPartyManager.IsClient())
                {
                    ClientScene.DestroyObject(identity.netId);
                }
            }
        }
        #endregion

        #region network destroy game object
        /// <summary>
        /// Layout: sender netId as a uint, then the NetworkChild data, then the immediate flag.
        /// </summary>
        public static ArraySegment<byte> NetworkDestroyGameObjectSerialize(uint connectionId, NetworkChild networkChild, bool immediate)
        {
            NetworkWriter messageWriter = CachedSerializeWriter();

            messageWriter.SetLength(0);
            messageWriter.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(messageWriter, networkChild);
            messageWriter.WriteBoolean(immediate);
            return messageWriter.ToArraySegment();
        }

        /// <summary>
        /// The sender id is read and discarded; the immediate flag is read only after an
        /// initializer resolves, and when none resolves nothing else happens.
        /// </summary>
        private static void NetworkDestroyGameObjectDeserialize(NetworkReader onDeserializeReader)
        {
            onDeserializeReader.ReadUInt32();
            IInitializer initializer = NetworkChild.NetworkReadIInitializer(onDeserializeReader);
            if (initializer != null)
            {
                bool immediate = onDeserializeReader.ReadBoolean();
                initializer.SynchronizeDestroyGameObject(immediate);
            }
        }
        #endregion

        #region network unspawn game object
        /// <summary>
        /// Layout: sender netId as a uint, then the identity written with WriteNetworkIdentity.
        /// </summary>
        public static ArraySegment<byte> NetworkUnspawnGameObjectSerialize(uint connectionId, NetworkIdentity networkIdentity)
        {
            NetworkWriter messageWriter = CachedSerializeWriter();

            messageWriter.SetLength(0);
            messageWriter.WriteUInt32(connectionId);
            messageWriter.WriteNetworkIdentity(networkIdentity);
            return messageWriter.ToArraySegment();
        }

        private static void NetworkUnspawnGameObjectDeserialize(NetworkReader onDeserializeReader)
        {
            onDeserializeReader.ReadUInt32();
            NetworkIdentity networkIdentity = onDeserializeReader.ReadNetworkIdentity();
            if (networkIdentity)
            {
                UnspawnImmediate(networkIdentity);
            }
        }
        #endregion

        #region network destroy and unspawn game object
        /// <summary>
        /// Layout: the destroy message fields followed by the identity to unspawn, in the order
        /// that NetworkDestroyAndUnspawnGameObjectDeserialize reads them.
        /// </summary>
        public static ArraySegment<byte> NetworkDestroyAndUnspawnGameObjectSerialize(uint connectionId, NetworkChild networkChild, bool immediate, NetworkIdentity networkIdentity)
        {
            NetworkWriter messageWriter = CachedSerializeWriter();

            messageWriter.SetLength(0);
            messageWriter.WriteUInt32(connectionId);
            NetworkChild.NetworkWrite(messageWriter, networkChild);
            messageWriter.WriteBoolean(immediate);
            messageWriter.WriteNetworkIdentity(networkIdentity);
            return messageWriter.ToArraySegment();
        }

        /// <summary>
        /// The destroy runs before the identity is read and unspawned; when no initializer
        /// resolves, neither step happens.
        /// </summary>
        private static void NetworkDestroyAndUnspawnGameObjectDeserialize(NetworkReader onDeserializeReader)
        {
            onDeserializeReader.ReadUInt32();
            IInitializer initializer = NetworkChild.NetworkReadIInitializer(onDeserializeReader);
            if (initializer != null)
            {
                bool immediate = onDeserializeReader.ReadBoolean();
                initializer.SynchronizeDestroyGameObject(immediate);
                NetworkIdentity networkIdentity = onDeserializeReader.ReadNetworkIdentity();
                if (networkIdentity)
                {
                    UnspawnImmediate(networkIdentity);
                }
            }
        }
        #endregion

        #region AssignLocalPlayerAuthority
        /// <summary>
        /// zmiana autorytetu sieci na obiekcie
        /// </summary>
        public static bool AssignLocalPlayerAuthority(SynchronizationType synchronization, GameObject authorityGameObject)
        {
            // Gives authority to the local player, using its own netId (0 when there is no local
            // player).
            return AssignLocalPlayerAuthority(synchronization, GetConnectionId(), authorityGameObject);
        }

        /// <summary>
        /// zmiana autorytetu sieci na obiekcie na innego lokalnego gracza
        /// </summary>
        public static bool AssignLocalPlayerAuthority(SynchronizationType synchronization, uint localPlayerConnectionId, GameObject authorityGameObject)
        {
            // Only OnlineSend sends. It refuses a null object, an object without NetworkIdentity,
            // the local player object itself, and an unspawned object (netId 0). The request goes
            // to the server only, and true means it was sent, not that it was applied.
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    {
                        if (authorityGameObject == null)
                        {
                            return false;
                        }
                        NetworkIdentity authorityIdentity = authorityGameObject.GetComponent<NetworkIdentity>();
                        if (authorityIdentity == null)
                        {
                            return false;
                        }
                        if (authorityIdentity.isLocalPlayer)
                        {
                            return false;
                        }
                        if (authorityIdentity.netId == 0)
                        {
                            return false;
                        }
                        if (instance != null)
                        {
                            instance._ArraySendDataOnlyForServer(MessageId.AssignLocalPlayerAuthorityId, AssignLocalPlayerAuthoritySerialize(localPlayerConnectionId, authorityIdentity.netId));
                        }
                        return true;
                    }
                case SynchronizationAction.OnlineNone:
                    {
                        return false;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Layout: the netId of the player that should get authority, then the netId of the target
        /// object.
        /// </summary>
        public static ArraySegment<byte> AssignLocalPlayerAuthoritySerialize(uint connectionId, uint netId)
        {
            NetworkWriter messageWriter = CachedSerializeWriter();

            messageWriter.SetLength(0);
            messageWriter.WriteUInt32(connectionId);
            messageWriter.WriteUInt32(netId);
            return messageWriter.ToArraySegment();
        }

        /// <summary>
        /// Both ids are looked up in NetworkIdentity.spawned, since the player id is a netId, and
        /// the player must have a client connection. If the target is owned by another connection,
        /// that authority is removed first; if it is already owned by the same connection, nothing
        /// changes; if it is unowned, authority is assigned directly. For example, a target owned
        /// by connection A and requested by player 7 on connection B loses A, gains B and gets
        /// network player id 7.
        /// </summary>
        private static void AssignLocalPlayerAuthorityDeserialize(NetworkReader onDeserializeReader)
        {
            uint localPlayerConnectionId = onDeserializeReader.ReadUInt32();
            uint netId = onDeserializeReader.ReadUInt32();
            if (NetworkIdentity.spawned.TryGetValue(netId, out NetworkIdentity networkIdentity))
            {
                if (NetworkIdentity.spawned.TryGetValue(localPlayerConnectionId, out NetworkIdentity playerNetworkIdentity) && playerNetworkIdentity.connectionToClient != null)
                {
                    if (networkIdentity.connectionToClient != null)
                    {
                        if (networkIdentity.connectionToClient != playerNetworkIdentity.connectionToClient)
                        {
                            networkIdentity.RemoveClientAuthority();
                            networkIdentity.AssignClientAuthority(playerNetworkIdentity.connectionToClient, false);
                            NetworkObject networkObject = networkIdentity.GetComponent<NetworkObject>();
                            if (networkObject != null)
                            {
                                networkObject.SetNetworkPlayerId(localPlayerConnectionId);
                            }
                        }
                    }
                    else
                    {
                        networkIdentity.AssignClientAuthority(playerNetworkIdentity.connectionToClient, false);
                        NetworkObject networkObject = networkIdentity.GetComponent<NetworkObject>();
                        if (networkObject != null)
                        {
                            networkObject.SetNetworkPlayerId(localPlayerConnectionId);
                        }
                    }
                }
            }
        }
        #endregion

        #region AssignServerAuthority
        /// <summary>
        /// zmiana autorytetu sieci na obiekcie
        /// </summary>
        public static bool AssignServerAuthority(SynchronizationType synchronization, GameObject authorityGameObject)
        {
            // Same guards and return values as AssignLocalPlayerAuthority; the message carries the
            // sender's own netId and the target's netId, and it goes to the server only.
            switch (GetSynchronizationAction(synchronization))
            {
                case SynchronizationAction.OnlineSend:
                    {
                        if (authorityGameObject == null)
                        {
                            return false;
                        }
                        NetworkIdentity authorityIdentity = authorityGameObject.GetComponent<NetworkIdentity>();
                        if (authorityIdentity == null)
                        {
                            return false;
                        }
                        if (authorityIdentity.isLocalPlayer)
                        {
                            return false;
                        }
                        if (authorityIdentity.netId == 0)
                        {
                            return false;
                        }
                        if (instance != null)
                        {
                            instance._ArraySendDataOnlyForServer(MessageId.AssignServerAuthorityId, AssignServerAuthoritySerialize(GetConnectionId(), authorityIdentity.netId));
                        }
                        return true;
                    }
                case SynchronizationAction.OnlineNone:
                    {
                        return false;
                    }
                default:
                    {
                        return false;
                    }
            }
        }
        #endregion
    }
}
