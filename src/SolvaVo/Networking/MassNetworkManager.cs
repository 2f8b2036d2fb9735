/*
 * Central Unity singleton for networking. It keeps the chosen server type and owns a registry of
 * online back-ends, a local message bus keyed by short ids, and the two action queues. Awake fills
 * the registry, and OnEnable and OnDisable hook and unhook its own handlers on
 * MirrorNetworkManager. Every Update steps the action queues with the frame time, so chains
 * started here report their outcome through callbacks on a later frame. SendMessage, by contrast,
 * delivers a message synchronously to every handler registered for its id.
 */
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using SolvaVo.Collections;
using SolvaVo.Networking.Internal;
using MassUtilsCollection.MiniJSON;
using System;
using SolvaVo.FreeBlades;
using ProjectBrataDor.Utils;

namespace SolvaVo.Networking
{
    public class MassNetworkManager : Singleton<MassNetworkManager>
    {
        public enum OnlineNetworkManagerType
        {
            NoOnline, Gae, Steam, LanPc, SonyPsn, TestPc, Pia, XboxLive, GameCoreXboxLive
        }

        /// <summary>
        /// At most one back-end per type, since Dictionary.Add throws on a duplicate key.
        /// </summary>
        private readonly Dictionary<OnlineNetworkManagerType, OnlineNetworkManager> availableOnlineNetworkManager = new Dictionary<OnlineNetworkManagerType, OnlineNetworkManager>();
        /// <summary>
        /// Each id maps to one multicast delegate holding all its handlers; the stored value can
        /// become null after removals and is checked before invoking.
        /// </summary>
        private readonly Dictionary<System.Int16, EngineMessageDelegate> handlers_ = new Dictionary<short, EngineMessageDelegate>();
        private readonly CustomActionQueueArray actionQueueArray = new CustomActionQueueArray();

        public enum ServerType
        {
            Offline, OnlinePublic, OnlineFriendsOnly, OnlineInvitationsOnly, Local
        }

        [HideInInspector]
        private ServerType serverType_ = ServerType.OnlinePublic;
        /// <summary>
        /// Static access to the singleton's field; both reading and writing go through Instance.
        /// </summary>
        public static ServerType serverType
        {
            get { return Instance.serverType_; }
            set { Instance.serverType_ = value; }
        }

        /// <summary>
        /// Only the three Online values return true; Offline and Local return false.
        /// </summary>
        public bool isServerOnline()
        {
            switch (serverType_)
            {
                case ServerType.OnlinePublic:
                case ServerType.OnlineFriendsOnly:
                case ServerType.OnlineInvitationsOnly: return true;
                default: return false;
            }
        }

        public void DisableServerOnline()
        {
            // Local is left as it is; only an online type is switched to Offline.
            if (isServerOnline())
            {
                serverType_ = ServerType.Offline;
            }
        }

        /// <summary>
        /// Scene name handed to LoadLevelAction by the offline start when gameplay is not yet
        /// present; static and writable.
        /// </summary>
        public static string GAME_LEVEL_OFFLINE = "Core_Gameplay";

        public class ClientPlayer
        {
            public int skinId;
        }

        public void Awake()
        {
            AddOnlineNetworkManager();
            AddUnityNetworkManager();
        }

        public static void InitializeOnlineNetworkManager(OnlineNetworkManagerType type)
        {
            Instance._InitializeOnlineNetworkManager(type);
        }

        void _InitializeOnlineNetworkManager(OnlineNetworkManagerType type)
        {
            // Unknown types and null entries are ignored. If the requested back-end is already the
            // active one nothing happens; otherwise the active one is shut down before the new one
            // is initialized.
            if (availableOnlineNetworkManager.TryGetValue(type, out var onlineNetworkManager))
            {
                if (onlineNetworkManager != null)
                {
                    if (OnlineNetworkManager.Instance != null)
                    {
                        if (OnlineNetworkManager.Instance == onlineNetworkManager) { return; }

                        OnlineNetworkManager.Instance.Shutdown();
                    }

                    onlineNetworkManager.Initialize();
                }
            }
        }

        public static void ShutdownOnlineNetworkManager()
        {
            // Goes through InstanceOnDisable and does nothing when it is null, unlike the
            // initializer, which uses Instance.
            InstanceOnDisable?._ShutdownOnlineNetworkManager();
        }

        void _ShutdownOnlineNetworkManager()
        {
            if (OnlineNetworkManager.Instance != null)
            {
                OnlineNetworkManager.Instance.Shutdown();
            }
        }

        private void AddOnlineNetworkManager()
        {
            // Steam is the only back-end registered; AddComponent places it on this GameObject.
            AddOnlineNetworkManager(OnlineNetworkManagerType.Steam, gameObject.AddComponent<SteamOnlineNetworkManager>());
        }

        private void AddOnlineNetworkManager(OnlineNetworkManagerType type, OnlineNetworkManager onlineNetworkManager)
        {
            if (onlineNetworkManager != null)
            {
                availableOnlineNetworkManager.Add(type, onlineNetworkManager);
            }
        }

        private void AddUnityNetworkManager()
        {
        }

        public static void RegisterHandler(short msgType, EngineMessageDelegate handler)
        {
            Instance._RegisterHandler(msgType, handler);
        }

        private void _RegisterHandler(short msgType, EngineMessageDelegate handler)
        {
            // Removing before adding keeps one copy per handler, so registering the same method
            // twice on an id still calls it once per message.
            if (handlers_.TryGetValue(msgType, out var del))
            {
                del -= handler;
                del += handler;
                handlers_[msgType] = del;
            }
            else
            {
                handlers_[msgType] = handler;
            }
        }

        /// <summary>
        /// Removal goes through InstanceOnDisable and is skipped when it is null, while
        /// registration always uses Instance.
        /// </summary>
        public static void UnregisterHandler(short msgType, EngineMessageDelegate handler)
        {
            if (InstanceOnDisable != null)
            {
                InstanceOnDisable._UnregisterHandler(msgType, handler);
            }
        }

        private void _UnregisterHandler(short msgType, EngineMessageDelegate handler)
        {
            if (handlers_.TryGetValue(msgType, out var del))
            {
                // Removing an absent handler leaves the delegate unchanged; removing the last one
                // stores null under the id rather than deleting the key.
                del -= handler;
                handlers_[msgType] = del;
            }
        }

        public static void SendMessage(short msgType, EngineMessage netMsg)
        {
            if (InstanceOnDisable != null)
            {
                InstanceOnDisable._SendMessage(msgType, netMsg);
            }
        }

        private void _SendMessage(short msgType, EngineMessage netMsg)
        {
            // Handlers run synchronously in the order they were combined; an id with no entry or a
            // null entry is ignored.
            if (handlers_.TryGetValue(msgType, out var del))
            {
                if(del != null)
                {
                    del.Invoke(netMsg);
                }
            }
        }

        public static void InitLocalPlayerPrefab()
        {
            Instance._InitLocalPlayerPrefab();
        }

        private void _InitLocalPlayerPrefab()
        {
        }

        private void UpdateActionQueue()
        {
            // Action queues advance only here, once per frame, so a step's Success or Error takes
            // effect at the next call of this method.
            actionQueueArray.Update(Time.deltaTime);
        }

        public static bool StartCustomActionsQueue(int queueId, List<CustomAction> customActions, System.Action successAction, System.Action<int> errorAction)
        {
            return Instance._StartCustomActionsQueue(queueId, customActions, successAction, errorAction);
        }

        private bool _StartCustomActionsQueue(int queueId, List<CustomAction> customActions, System.Action successAction, System.Action<int> errorAction)
        {
            // A busy queue rejects the new chain: the error callback gets -10 at once and the
            // running chain is left untouched.
            if (actionQueueArray.IsBusy(queueId))
            {
                errorAction?.Invoke(-10);
                return false;
            }

            // Reset drops leftovers and old callbacks before the new chain is enqueued; with an
            // empty list the success callback fires on the next frame.
            actionQueueArray.Reset(queueId);
            actionQueueArray.SetResultActions(queueId, successAction, errorAction);

            foreach (var customAction in customActions)
            {
                actionQueueArray.AddAction(queueId, customAction);
            }

            actionQueueArray.Start(queueId);

            return true;
        }

        public static bool AddCustomActionsQueue(int queueId, List<CustomAction> customActions, System.Action successAction, System.Action<int> errorAction)
        {
            return Instance._AddCustomActionsQueue(queueId, customActions, successAction, errorAction);
        }

        private bool _AddCustomActionsQueue(int queueId, List<CustomAction> customActions, System.Action successAction, System.Action<int> errorAction)
        {
            // On a busy queue the new steps go behind the running ones and the new callbacks
            // replace the old, so only the last caller hears how the combined chain ends; this
            // method always returns true.
            if (actionQueueArray.IsBusy(queueId))
            {
                actionQueueArray.SetResultActions(queueId, successAction, errorAction);

                foreach (var customAction in customActions)
                {
                    actionQueueArray.AddAction(queueId, customAction);
                }
            }
            else
            {
                actionQueueArray.Reset(queueId);
                actionQueueArray.SetResultActions(queueId, successAction, errorAction);

                foreach (var customAction in customActions)
                {
                    actionQueueArray.AddAction(queueId, customAction);
                }

                actionQueueArray.Start(queueId);
            }

            return true;
        }

        public static bool CancelActionQueue(int queueId)
        {
            return Instance._CancelActionQueue(queueId);
        }

        private bool _CancelActionQueue(int queueId)
        {
            // Returns false without effect on an idle queue; otherwise only the running head step
            // is cancelled.
            if (actionQueueArray.IsBusy(queueId))
            {
                actionQueueArray.Cancel(queueId);
                return true;
            }

            return false;
        }

        public static bool IsActionQueueBusy(int queueId)
        {
            return Instance._IsActionQueueBusy(queueId);
        }

        private bool _IsActionQueueBusy(int queueId)
        {
            return actionQueueArray.IsBusy(queueId);
        }

        public static bool IsAnyActionQueueBusy()
        {
            return Instance._IsAnyActionQueueBusy();
        }

        private bool _IsAnyActionQueueBusy()
        {
            return actionQueueArray.IsAnyBusy();
        }

        public static Dictionary<string, object> JsonFromString(string jsonString)
        {
            // The as-cast yields null when the parsed value is not a JSON object.
            return Json.Deserialize(jsonString) as Dictionary<string, object>;
        }

        public static bool StartOfflineGameLevel(bool restart, System.Action successAction, System.Action<int> errorAction)
        {
            // Uses the main queue, so it is refused while any other operation mapped to that queue
            // is running.
            return Instance._StartOfflineGameLevel(CustomActionQueueArray.ACTION_QUEUE_START_OFFLINE_GAME_LEVEL, restart, successAction, errorAction);
        }

        bool WasCoreGameplayeLoaded()
        {
            // A non-null GameFlowFsm.InstanceOnDisable is taken to mean the gameplay level is
            // already loaded.
            return GameFlowFsm.InstanceOnDisable != null;
        }

        private bool _StartOfflineGameLevel(int queueId, bool restart, System.Action successAction, System.Action<int> errorAction)
        {
            // Unlike StartCustomActionsQueue, a busy queue returns false without calling
            // errorAction.
            if (actionQueueArray.IsBusy(queueId))
            {
                return false;
            }

            actionQueueArray.Reset(queueId);
            actionQueueArray.SetResultActions(queueId, successAction, errorAction);

            // Only the first load goes through the queue, as a LoadLevelAction. When gameplay is
            // present, RestartGame or LoadGame runs at once and the queue starts empty, so
            // successAction fires on the next frame.
            if(!WasCoreGameplayeLoaded())
            {
                actionQueueArray.AddAction(queueId, new LoadLevelAction(GAME_LEVEL_OFFLINE, true));
            }
            else if (restart)
            {
                GameFlowFsm.RestartGame();
            }
            else
            {
                GameFlowFsm.LoadGame();
            }

            actionQueueArray.Start(queueId);

            return true;
        }

        void StartWaitForInvite()
        {
            RegisterWaitForInviteOnlineMessages();
        }

        void StopWaitForInvite()
        {
            UnregisterWaitForInviteOnlineMessages();
        }

        void RegisterWaitForInviteOnlineMessages()
        {
            OnlineNetworkManager.RegisterHandler(15, InviteReceivedSuccess);
        }

        void UnregisterWaitForInviteOnlineMessages()
        {
            OnlineNetworkManager.UnregisterHandler(15, InviteReceivedSuccess);
        }

        void InviteReceivedSuccess(EngineMessage msg)
        {
            // Only invite messages are forwarded, re-sent on the local bus under id 21 to the
            // handlers registered there; any other message type is dropped.
            if (msg is InviteReceivedEngineMessage netMsg)
            {
                _SendMessage(21, netMsg);
            }
        }

        void Start()
        {
        }

        private void OnEnable()
        {
            // Hooking and unhooking are paired on enable and disable, so each id and method in the
            // register list must also appear in the unregister list.
            RegisterMainMessages();
        }

        private void OnDisable()
        {
            UnregisterMainMessages();
        }

        private void RegisterMainMessages()
        {
            RegisterMainMirrorMessages();
            RegisterMainOnlineMessages();
        }

        private void UnregisterMainMessages()
        {
            UnregisterMainMirrorMessages();
            UnregisterMainOnlineMessages();
        }

        void RegisterMainMirrorMessages()
        {
            // These handlers only log, except the client shutdown handler, which also notifies
            // OnlineNetworkManager.
            MirrorNetworkManager.RegisterHandler(12, OnUnityServerPlayerAddedInternal);
            MirrorNetworkManager.RegisterHandler(13, OnUnityServerPlayerRemovedInternal);
            MirrorNetworkManager.RegisterHandler(8, OnUnityClientConnectedInternal);
            MirrorNetworkManager.RegisterHandler(9, OnUnityClientDisconnectedInternal);
            MirrorNetworkManager.RegisterHandler(24, OnUnityServerReadyToBeginMessageInternal);
            MirrorNetworkManager.RegisterHandler(10, OnUnityNetworkServerShutdownInternal);
            MirrorNetworkManager.RegisterHandler(11, OnUnityNetworkClientShutdownInternal);
            MirrorNetworkManager.RegisterHandler(6, OnUnityServerConnectedInternal);
            MirrorNetworkManager.RegisterHandler(7, OnUnityServerDisconnectedInternal);
            MirrorNetworkManager.RegisterHandler(31, OnUnityServerSpawnClientInternal);
        }

        void UnregisterMainMirrorMessages()
        {
            MirrorNetworkManager.UnregisterHandler(12, OnUnityServerPlayerAddedInternal);
            MirrorNetworkManager.UnregisterHandler(13, OnUnityServerPlayerRemovedInternal);
            MirrorNetworkManager.UnregisterHandler(8, OnUnityClientConnectedInternal);
            MirrorNetworkManager.UnregisterHandler(9, OnUnityClientDisconnectedInternal);
            MirrorNetworkManager.UnregisterHandler(24, OnUnityServerReadyToBeginMessageInternal);
            MirrorNetworkManager.UnregisterHandler(10, OnUnityNetworkServerShutdownInternal);
            MirrorNetworkManager.UnregisterHandler(11, OnUnityNetworkClientShutdownInternal);
            MirrorNetworkManager.UnregisterHandler(6, OnUnityServerConnectedInternal);
            MirrorNetworkManager.UnregisterHandler(7, OnUnityServerDisconnectedInternal);
            MirrorNetworkManager.UnregisterHandler(31, OnUnityServerSpawnClientInternal);
        }

        void RegisterMainOnlineMessages()
        {
        }

        void UnregisterMainOnlineMessages()
        {
        }

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStopServer()
        {
        }

        public virtual void OnStartHost()
        {
        }

        public virtual void OnStopHost()
        {
        }

        public virtual void OnStartClient()
        {
        }
        public virtual void OnStopClient()
        {
        }

        void Update()
        {
            UpdateActionQueue();
        }

        public GameObject ServerSpawnNewGameCharacter()
        {
            // Instantiates Mirror's configured player prefab at the origin, then
            // NetworkServer.Spawn makes it a networked object; the caller gets the server-side
            // instance.
            GameObject player = Instantiate(NetworkManager.singleton.playerPrefab, Vector3.zero, Quaternion.identity);
            NetworkServer.Spawn(player);

            return player;
        }

        private void OnUnityServerPlayerAddedInternal(EngineMessage msg)
        {
            DeveloperLog.Log("TODO OnUnityServerPlayerAddedInternal", DeveloperLog.LogType.COMMON);
        }

        private void OnUnityServerPlayerRemovedInternal(EngineMessage msg)
        {
            DeveloperLog.Log("TODO OnUnityServerPlayerRemovedInternal", DeveloperLog.LogType.COMMON);
        }

        private void OnUnityClientConnectedInternal(EngineMessage msg)
        {
            DeveloperLog.Log("TODO OnUnityClientConnectedInternal", DeveloperLog.LogType.COMMON);
        }

        private void OnUnityClientDisconnectedInternal(EngineMessage msg)
        {
            DeveloperLog.Log("OnUnityClientDisconnectedInternal", DeveloperLog.LogType.COMMON);
        }

        private void OnUnityServerReadyToBeginMessageInternal(EngineMessage msg)
        {
            DeveloperLog.Log("TODO OnUnityServerPlayerAddedInternal", DeveloperLog.LogType.COMMON);
        }

        private void OnUnityServerSpawnClientInternal(EngineMessage msg)
        {
            DeveloperLog.Log("TODO OnUnityServerSpawnClientInternal", DeveloperLog.LogType.COMMON);
        }

        private void OnUnityNetworkServerShutdownInternal(EngineMessage msg)
        {
            DeveloperLog.Log("TODO OnUnityNetworkServerShutdownInternal", DeveloperLog.LogType.COMMON);
        }

        private void OnUnityNetworkClientShutdownInternal(EngineMessage msg)
        {            
            DeveloperLog.Log("TODO OnUnityNetworkClientShutdownInternal", DeveloperLog.LogType.COMMON);
            // Passes client shutdown on to the online back-end after logging.
            OnlineNetworkManager.OnNetworkClientShutdown();
        }

        private void OnUnityServerConnectedInternal(EngineMessage msg)
        {
            DeveloperLog.Log("TODO OnUnityServerConnectedInternal", DeveloperLog.LogType.COMMON);
        }

        private void OnUnityServerDisconnectedInternal(EngineMessage msg)
        {
            DeveloperLog.Log("TODO OnUnityServerDisconnectedInternal", DeveloperLog.LogType.COMMON);
        }
    }
}
