/*
 * Wraps Mirror's network manager behind static calls that find the running instance and report
 * results as numbered engine messages to handlers registered per message type. Callers register
 * delegates with RegisterHandler. Host, client, scene and transport operations, and Mirror's
 * connection callbacks, then call the private SendMessage, which invokes the delegate stored for
 * that number. The chosen transport is kept in the static CurrentTransportType, set by
 * SetTransportType. StartHost and StartClient switch on it to check and configure the active
 * transport before calling the base StartHost or StartClient. A scene load raises a loading flag,
 * so LoadedSceneName reports the target scene until the asynchronous load finishes.
 */
using System;
using System.Net.Sockets;
using System.Net;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;


using Telepathy;
using Mirror;
using Mirror.SonyMirror;
using Mirror.PiaMirror;
using Mirror.XboxLiveMirror;
using Mirror.FizzySteam;

using kcp2k;

using ProjectBrataDor.Utils;

using SolvaVo.AssetsManager;

namespace SolvaVo.Networking.Internal
{
    /// <summary>
    /// Abstract, so a concrete subclass supplies the singleton. The transport components it
    /// switches between must sit on the same GameObject, because SetTransportType&lt;T&gt; finds
    /// them with GetComponent.
    /// </summary>
    public abstract class MirrorNetworkManager : BasicNetworkManager
    {
        // Singleton pattern
        protected MirrorNetworkManager() : base() { }

        /// <summary>
        /// Cached result of the singleton lookup. It stays null, and is looked up again on each
        /// access, until BasicNetworkManager.singleton holds a MirrorNetworkManager.
        /// </summary>
        private static MirrorNetworkManager instance;

        public static MirrorNetworkManager Instance
        {
            get
            {
                // The as cast gives null instead of throwing when the singleton is some other
                // BasicNetworkManager. Every static wrapper below then does nothing, returns false
                // or returns null.
                if (instance == null)
                {
                    // The following cast must not be done with-out as operator
                    instance = BasicNetworkManager.singleton as MirrorNetworkManager;
                }
                return instance;
            }
        }

        // Handlers indexed by msgType
        private Dictionary<short, EngineMessageDelegate> handlers_ = new Dictionary<short, EngineMessageDelegate>();
        // Scene load controll
        private bool loadingLevel = false;
        /// <summary>
        /// Only read while loadingLevel is true. It keeps its last value after the load ends.
        /// </summary>
        private string loadingLevelName;

        // Ports section
        public const ushort DEFAULT_SERVER_LISTEN_PORT = 4444;
        /// <summary>
        /// These are the defaults for the listenPortStart and listenPortEnd parameters of
        /// StartHost. ListenPort also returns the start value when a Telepathy or KCP type is
        /// selected but the active transport is of another class.
        /// </summary>
        public const ushort DEFAULT_SERVER_LISTEN_PORT_END = 5444;

        /// <summary>
        /// Selects which Transport component SetTransportType enables. KcpTransport and
        /// KcpTransportPsn both use the KcpTransport component; the Psn value also sets a VPort on
        /// host and client.
        /// </summary>
        public enum TransportType : int
        {
            None = 0,
            FizzySteamworks = 1,
            FizzySteamyMirror = 2,
            TelepathyTransport = 3,
            KcpTransport = 4,
            SonyMirror = 5,
            KcpTransportPsn = 6,
            PiaMirror = 7,
            XboxLiveMirror = 8,
        }

        /// <summary>
        /// Static, so ListenPort can read it even without an instance. It defaults to None, for
        /// which StartHost sends message 3, StartClient sends 35 and ListenPort returns 0.
        /// </summary>
        private static TransportType CurrentTransportType;

        // The message handler delegates must take an OfflineEngineMessage as parameter.

        public static void RegisterHandler(short msgType, EngineMessageDelegate handler)
        {
            // While no MirrorNetworkManager singleton exists, registration does nothing, so a
            // handler registered that early is not kept.
            if (Instance != null)
            {
                Instance._RegisterHandler(msgType, handler);
            }
        }

        /// <summary>
        /// handlers_ maps a message number to a multicast delegate. Removing and then re-adding
        /// keeps a handler registered at most once. If handler A was already present, -= drops it
        /// and += appends it again, leaving one copy that is now invoked last. If A was absent, -=
        /// does nothing and += adds it.
        /// </summary>
        private void _RegisterHandler(short msgType, EngineMessageDelegate handler)
        {
            EngineMessageDelegate handlerDelegate;

            if (handlers_.TryGetValue(msgType, out handlerDelegate))
            {
                handlerDelegate -= handler;
                handlerDelegate += handler;
                handlers_[msgType] = handlerDelegate;
            }
            else
            {
                handlers_[msgType] = handler;
            }
        }

        public static void UnregisterHandler(short msgType, EngineMessageDelegate handler)
        {
            if (Instance != null)
            {
                Instance._UnregisterHandler(msgType, handler);
            }
        }

        /// <summary>
        /// Removing the last handler stores a null delegate under the key instead of removing the
        /// key, and SendMessage checks for that null. Unknown message numbers or handlers are
        /// ignored.
        /// </summary>
        private void _UnregisterHandler(short msgType, EngineMessageDelegate handler)
        {
            EngineMessageDelegate handlerDelegate;

            if (handlers_.TryGetValue(msgType, out handlerDelegate))
            {
                handlerDelegate -= handler;
                handlers_[msgType] = handlerDelegate;
            }
        }

        /// <summary>
        /// Invokes every handler for msgType synchronously on the caller's thread, in registration
        /// order. A number with no entry, or with a null delegate, is dropped without error. An
        /// exception thrown by a handler propagates to the caller, which may be a Mirror callback.
        /// </summary>
        private void SendMessage(short msgType, EngineMessage netMsg)
        {
            EngineMessageDelegate handlerDelegate;
            if (handlers_.TryGetValue(msgType, out handlerDelegate))
            {
                if (handlerDelegate != null)
                {
                    handlerDelegate(netMsg);
                }
            }
        }

        // Helper functions

        public static bool IsServer()
        {
            // Also true in host mode, since a host runs an active server.
            return (Instance != null ? Instance._IsServer() : false);
        }

        private bool _IsServer()
        {
            return NetworkServer.active;
        }

        public static bool IsHost()
        {
            return (Instance != null ? Instance._IsHost() : false);
        }

        private bool _IsHost()
        {
            // Host mode means the server and a local client are both active in this process.
            return NetworkServer.active && NetworkClient.active;
        }

        public static bool IsClient()
        {
            return (Instance != null ? Instance._IsClient() : false);
        }

        private bool _IsClient()
        {
            // True only for a pure client, and already true while still connecting. In host mode
            // it is false even though NetworkClient.active is true.
            return (NetworkServer.active == false && NetworkClient.active == true);
        }

        private bool _IsClientConnected()
        {
            // Adds isConnected, so a client that is still connecting is not counted. _StartClient
            // uses this to refuse a second connection.
            return (NetworkServer.active == false && NetworkClient.active == true && NetworkClient.isConnected == true);
        }

        public static string LoadedSceneName()
        {
            if (Instance != null)
            {
                return Instance._LoadedSceneName();
            }
            else
            {
                return null;
            }
        }

        public static bool LoadedSceneIsLoading()
        {
            return (Instance != null ? Instance._LoadedSceneIsLoading() : false);
        }

        private bool _LoadedSceneIsLoading()
        {
            return loadingLevel;
        }

        private void _StartLoadingLevel(string levelName)
        {
            loadingLevel = true;
            loadingLevelName = levelName;
        }

        private void _StopLoadingLevel()
        {
            loadingLevel = false;
        }

        /// <summary>
        /// While a load started by _LoadScene is running, this returns the requested name instead
        /// of the scene that is still loaded. Otherwise it reads the scene at index 0.
        /// </summary>
        private string _LoadedSceneName()
        {
            if (loadingLevel == true) return loadingLevelName;
            return SceneManager.GetSceneAt(0).name;
        }
        
        public static void LoadScene(string sceneName)
        {
            if (Instance != null)
            {
                Instance._LoadScene(sceneName);
            }
        }

        /// <summary>
        /// The order matters. The loading flag is set before message 26 is sent, so handlers of 26
        /// already see LoadedSceneIsLoading return true and LoadedSceneName return the new scene.
        /// The load runs as a coroutine on this component, so it stops if its GameObject is
        /// deactivated or destroyed.
        /// </summary>
        private void _LoadScene(string sceneName)
        {
            DeveloperLog.Log("_LoadScene: " + sceneName, DeveloperLog.LogType.COMMON);

            _StartLoadingLevel(sceneName);


            SendMessage(26, new StringEngineMessage(sceneName));

            StartCoroutine(_LoadSceneEnumerator(sceneName));
        }

        private System.Collections.IEnumerator _LoadSceneEnumerator(string sceneName)
        {
            // SceneStartLoad is notified before the asynchronous load is requested.
            SceneManagerExtension.SceneStartLoad(sceneName, LoadSceneMode.Single);

            AsyncOperation aysncOperation = AssetManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
            // Resumes once the AsyncOperation completes; only then is the flag cleared and message
            // 27 sent, so 26 and 27 bracket one load. A second LoadScene before completion
            // overwrites loadingLevelName. The first load's completion then clears the flag for
            // both loads.
            yield return aysncOperation;

            _StopLoadingLevel();

            SendMessage(27, new StringEngineMessage(sceneName));
        }

        /// <summary>
        /// Reads the port from the active transport component. For Telepathy and both KCP types it
        /// returns DEFAULT_SERVER_LISTEN_PORT when the active transport is not of that class.
        /// </summary>
        public static ushort ListenPort()
        {
            switch (CurrentTransportType)
            {
                case TransportType.TelepathyTransport:
                    {
                        TelepathyTransport telepathyTransport = Transport.activeTransport as TelepathyTransport;
                        if (telepathyTransport == null) return (ushort)(DEFAULT_SERVER_LISTEN_PORT);
                        return telepathyTransport.port;
                    }

                case TransportType.KcpTransport:
                case TransportType.KcpTransportPsn:
                    {
                        KcpTransport kcpTransport = Transport.activeTransport as KcpTransport;
                        if (kcpTransport == null) return (ushort)(DEFAULT_SERVER_LISTEN_PORT);
                        return kcpTransport.Port;
                    }

                // Not a ip-port based so return 0 then plugin need to use their own singleton DEFAULT_SERVER_LISTEN_PORT
                case TransportType.FizzySteamworks:
                case TransportType.FizzySteamyMirror:
                case TransportType.SonyMirror:
                case TransportType.PiaMirror:
                case TransportType.XboxLiveMirror:
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Read once at type initialization, and the environment variable takes precedence when it
        /// is set.
        /// </summary>
        public static string LocalAddressProbeHost = Environment.GetEnvironmentVariable("LOCAL_ADDRESS_PROBE_HOST") ?? "8.8.8.8";
        /// <summary>
        /// Returns the local IPv4 address the OS would use to reach LocalAddressProbeHost.
        /// Connecting a UDP socket sends no packet. It only fixes the remote endpoint, which makes
        /// the OS choose a route and bind a local address.
        /// </summary>
        public static string GetLocalIPAddress()
        {
            var endPoint = default(EndPoint);
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, 0))
            {
                //Connect to a public DNS service and look at the IP the system used.

                socket.Connect(LocalAddressProbeHost, 65530);
                // LocalEndPoint is read before the using block disposes the socket. The cast to
                // IPEndPoint holds because the socket is IPv4. If the host cannot be resolved or
                // no route exists, Connect throws and the exception reaches the caller.
                endPoint = socket.LocalEndPoint;
            }
            return ((IPEndPoint)endPoint).Address.ToString();
        }

        //Host functions
        public static void StartHost(ushort listenPortStart = DEFAULT_SERVER_LISTEN_PORT, ushort listenPortEnd = DEFAULT_SERVER_LISTEN_PORT_END, string password = null)
        {
            // Without an instance this returns without sending any message.
            if (Instance == null) return;
            Instance._StartHost(listenPortStart, listenPortEnd, password);
        }

        /// <summary>
        /// Results arrive as messages: 1 when a server is already running, and 3 for every failure.
        /// No message is sent here on success; Mirror callbacks such as OnServerConnect report
        /// later progress.
        /// </summary>
        private void _StartHost(ushort listenPortStart = DEFAULT_SERVER_LISTEN_PORT, ushort listenPortEnd = DEFAULT_SERVER_LISTEN_PORT_END, string password = null)
        {
            DeveloperLog.Log("StartOnlineHost", DeveloperLog.LogType.COMMON);

            if (NetworkServer.active)
            {
                // Already server started
                SendMessage(1, new EmptyEngineMessage());

                DeveloperLog.Log("_StartHost. Server started already.", DeveloperLog.LogType.COMMON);
                return;
            }

            // RegisterServerMessages runs before the transport checks, so it also runs for starts
            // that fail below.
            RegisterServerMessages();

            switch (CurrentTransportType)
            {
                case TransportType.TelepathyTransport:
                    {
                        TelepathyTransport telepathyTransport = Transport.activeTransport as TelepathyTransport;
                        if (telepathyTransport == null)
                        {
                            DeveloperLog.Log("TelepathyTransport not used as Transport layer", DeveloperLog.LogType.COMMON);
                            SendMessage(3, new EmptyEngineMessage());
                            return;
                        }
                    }
                    break;

                case TransportType.KcpTransport:
                    {
                        KcpTransport kcpTransport = Transport.activeTransport as KcpTransport;
                        if (kcpTransport == null)
                        {
                            DeveloperLog.Log("KcpTransport not used as Transport layer", DeveloperLog.LogType.COMMON);
                            SendMessage(3, new EmptyEngineMessage());
                            return;
                        }
                    }
                    break;

                case TransportType.KcpTransportPsn:
                    {
                        KcpTransport kcpTransport = Transport.activeTransport as KcpTransport;
                        if (kcpTransport == null)
                        {
                            DeveloperLog.Log("KcpTransport not used as Transport layer", DeveloperLog.LogType.COMMON);
                            SendMessage(3, new EmptyEngineMessage());
                            return;
                        }

                        // The party's virtual port is cast to ushort, so a value above 65535
                        // wraps; for example, 70000 becomes 4464.
                        int vport = OnlineNetworkManager.GetCurrentPartyVPort();
                        kcpTransport.VPort = (ushort)vport;
                    }
                    break;

                // No transport check or configuration is done for these types; the base StartHost
                // uses them as they are set.
                case TransportType.FizzySteamworks:
                case TransportType.FizzySteamyMirror:
                case TransportType.SonyMirror:
                case TransportType.PiaMirror:
                case TransportType.XboxLiveMirror:
                    break;

                default:
                    DeveloperLog.Log(string.Format("Invalid transport type used as Transport layer {0}", CurrentTransportType), DeveloperLog.LogType.COMMON);
                    SendMessage(3, new EmptyEngineMessage());
                    return;
            }

            // Success is judged by NetworkClient.active right after the base StartHost. If it is
            // false, message 3 is sent.
            BasicNetworkManager.singleton.StartHost();

            if (NetworkClient.active)
            {
                return;
            }
            else
            {
                DeveloperLog.Log(string.Format("NetworkServer.Listen failure"), DeveloperLog.LogType.COMMON);
                SendMessage(3, new EmptyEngineMessage());
            }
        }

        public static void CancelStartHost()
        {
            if (Instance == null) return;
            Instance._CancelStartHost();
        }

        /// <summary>
        /// Both branches send message 3. Stopping a running host and finding nothing to stop report
        /// the same number and differ only in the log line.
        /// </summary>
        private void _CancelStartHost()
        {
            if (NetworkServer.active)
            {
                StopHost();

                SendMessage(3, new EmptyEngineMessage());
            }
            else
            {
                DeveloperLog.Log(string.Format("_CancelStartHost failure"), DeveloperLog.LogType.COMMON);
                SendMessage(3, new EmptyEngineMessage());
            }
        }

        /// <summary>
        /// Calls StopHost directly and sends no message itself. Mirror's stop path then calls
        /// OnStopServer and OnStopClient, which send 10 and 11.
        /// </summary>
        public static void MassStopHost()
        {
            if (Instance != null)
            {
                Instance.StopHost();
            }
        }

        public static void CancelMassStopHost()
        {
            if (Instance != null)
            {
                Instance._CancelMassStopHost();
            }
        }

        /// <summary>
        /// Only logs and sends message 3; nothing is stopped or restarted.
        /// </summary>
        private void _CancelMassStopHost()
        {

            DeveloperLog.Log(string.Format("_CancelMassStopHost failure"), DeveloperLog.LogType.COMMON);
            SendMessage(3, new EmptyEngineMessage());
        }

        /// <summary>
        /// Each connection callback passes the connection to handlers before the base Mirror
        /// handling runs. The numbers are 6 for connect, 7 for disconnect and 12 for add-player.
        /// </summary>
        public override void OnServerConnect(NetworkConnection conn)
        {
            DeveloperLog.Log("OnServerConnect", DeveloperLog.LogType.COMMON);
            SendMessage(6, new NetworkConnectionEngineMessage(conn));
            base.OnServerConnect(conn);
        }

        public override void OnServerDisconnect(NetworkConnection conn)
        {
            DeveloperLog.Log("OnServerDisconnect", DeveloperLog.LogType.COMMON);
            SendMessage(7, new NetworkConnectionEngineMessage(conn));
            base.OnServerDisconnect(conn);
        }

        public override void OnServerAddPlayer(NetworkConnection conn, AddPlayerMessage extraMessage)
        {
            DeveloperLog.Log("OnServerAddPlayer", DeveloperLog.LogType.COMMON);
            SendMessage(12, new NetworkConnectionEngineMessage(conn));
            base.OnServerAddPlayer(conn, extraMessage);
        }

        /// <summary>
        /// Returns null when no server is running.
        /// </summary>
        public static NetworkConnection ServerLocalConnection()
        {
            if (NetworkServer.active == true)
            {
                return NetworkServer.localConnection;
            }
            return null;
        }

        public void SetupHostClient()
        {
        }

        /// <summary>
        /// Client callbacks follow the same order as the server ones, sending 8, 9, 14 and 15
        /// before the base method. The error code of OnClientError is not passed on.
        /// </summary>
        public override void OnClientConnect(NetworkConnection conn)
        {
            DeveloperLog.Log("OnClientConnect", DeveloperLog.LogType.COMMON);
            SendMessage(8, new NetworkConnectionEngineMessage(conn));
            base.OnClientConnect(conn);
        }

        public override void OnClientDisconnect(NetworkConnection conn)
        {
            DeveloperLog.Log("OnClientDisconnect", DeveloperLog.LogType.COMMON);
            SendMessage(9, new NetworkConnectionEngineMessage(conn));
            base.OnClientDisconnect(conn);
        }

        public override void OnClientNotReady(NetworkConnection conn)
        {
            DeveloperLog.Log("OnClientNotReady", DeveloperLog.LogType.COMMON);
            SendMessage(14, new NetworkConnectionEngineMessage(conn));
            base.OnClientNotReady(conn);
        }

        public override void OnClientError(NetworkConnection conn, int errorCode)
        {
            DeveloperLog.Log("OnClientError", DeveloperLog.LogType.COMMON);
            SendMessage(15, new NetworkConnectionEngineMessage(conn));
            base.OnClientError(conn, errorCode);
        }

        //Client functions
        public static void StartClient(string ip, int port, int vport)
        {
            if (Instance != null)
            {
                Instance._StartClient(ip, port, vport);
            }
        }

        private void _StartClient(string ip, int port, int vport)
        {
            // _IsClientConnected excludes host mode and a connection still in progress. Only a
            // fully connected pure client is refused, with message 28.
            if (_IsClientConnected())
            {
                SendMessage(28, new EmptyEngineMessage());
                DeveloperLog.LogError("Client Already connected");
                return;
            }

            // Each validation failure or transport mismatch sends message 35 and returns before
            // networkAddress or any port is written. Steam, Sony, Pia and Xbox types only need a
            // non-empty ip, stored as networkAddress. Telepathy and KCP also need port > 0, and
            // KcpTransportPsn also needs vport > 0.
            switch (CurrentTransportType)
            {
                case TransportType.FizzySteamworks:
                    {
                        if (!String.IsNullOrEmpty(ip))
                        {
                            BasicNetworkManager.singleton.networkAddress = ip;
                        }
                        else
                        {
                            SendMessage(35, new EmptyEngineMessage());
                            DeveloperLog.LogError("Steam Server ip invalid");
                            return;
                        }
                    }
                    break;

                case TransportType.FizzySteamyMirror:
                    {
                        if (!String.IsNullOrEmpty(ip))
                        {
                            BasicNetworkManager.singleton.networkAddress = ip;
                        }
                        else
                        {
                            SendMessage(35, new EmptyEngineMessage());
                            DeveloperLog.LogError("Steam Server ip invalid");
                            return;
                        }
                    }
                    break;

                case TransportType.TelepathyTransport:
                    {
                        if (String.IsNullOrEmpty(ip) || port <= 0)
                        {
                            SendMessage(35, new EmptyEngineMessage());
                            DeveloperLog.LogError("Server ip or port invalid");
                            return;
                        }

                        var telepathyTransport = Transport.activeTransport as TelepathyTransport;
                        if (telepathyTransport == null)
                        {
                            DeveloperLog.Log("TelepathyTransport not used as Transport layer", DeveloperLog.LogType.COMMON);
                            SendMessage(35, new EmptyEngineMessage());
                            return;
                        }
                        BasicNetworkManager.singleton.networkAddress = ip;
                        // port is only checked for > 0, so the ushort cast wraps larger values:
                        // 65536 becomes 0 and 70000 becomes 4464.
                        telepathyTransport.port = (ushort)port;
                    }
                    break;

                case TransportType.KcpTransport:
                    {
                        if (String.IsNullOrEmpty(ip) || port <= 0)
                        {
                            SendMessage(35, new EmptyEngineMessage());
                            DeveloperLog.LogError("Server ip or port invalid");
                            return;
                        }

                        var kcpTransport = Transport.activeTransport as KcpTransport;
                        if (kcpTransport == null)
                        {
                            DeveloperLog.Log("KcpTransport not used as Transport layer", DeveloperLog.LogType.COMMON);
                            SendMessage(35, new EmptyEngineMessage());
                            return;
                        }
                        BasicNetworkManager.singleton.networkAddress = ip;
                        kcpTransport.Port = (ushort)port;
                    }
                    break;

                case TransportType.KcpTransportPsn:
                    {
                        if (String.IsNullOrEmpty(ip) || port <= 0 || vport <= 0)
                        {
                            SendMessage(35, new EmptyEngineMessage());
                            DeveloperLog.LogError(string.Format("Server ip or port invalid ip: {0} port: {1} vport: {2}", ip, port, vport));
                            return;
                        }

                        var kcpTransport = Transport.activeTransport as KcpTransport;
                        if (kcpTransport == null)
                        {
                            DeveloperLog.Log("KcpTransport not used as Transport layer", DeveloperLog.LogType.COMMON);
                            SendMessage(35, new EmptyEngineMessage());
                            return;
                        }
                        BasicNetworkManager.singleton.networkAddress = ip;
                        kcpTransport.Port = (ushort)port;
                        // VPort is set alongside Port, and both are cast to ushort the same way.
                        kcpTransport.VPort = (ushort)vport;
                    }
                    break;

                case TransportType.SonyMirror:
                    {
                        if (!String.IsNullOrEmpty(ip))
                        {
                            BasicNetworkManager.singleton.networkAddress = ip;
                        }
                        else
                        {
                            SendMessage(35, new EmptyEngineMessage());
                            DeveloperLog.LogError("SonyMirror Server ip invalid");
                            return;
                        }
                    }
                    break;

                case TransportType.PiaMirror:
                    {
                        if (!String.IsNullOrEmpty(ip))
                        {
                            BasicNetworkManager.singleton.networkAddress = ip;
                        }
                        else
                        {
                            SendMessage(35, new EmptyEngineMessage());
                            DeveloperLog.LogError("PiaMirror Server ip invalid");
                            return;
                        }
                    }
                    break;

                case TransportType.XboxLiveMirror:
                    {
                        if (!String.IsNullOrEmpty(ip))
                        {
                            BasicNetworkManager.singleton.networkAddress = ip;
                        }
                        else
                        {
                            SendMessage(35, new EmptyEngineMessage());
                            DeveloperLog.LogError("XboxLiveMirror Server ip invalid");
                            return;
                        }
                    }
                    break;

                default:
                    DeveloperLog.Log(string.Format("Invalid transport type used as Transport layer {0}", CurrentTransportType), DeveloperLog.LogType.COMMON);
                    SendMessage(35, new EmptyEngineMessage());
                    return;
            }

            // Only NetworkClient.active is checked right after StartClient. The connection
            // completes later and is reported through OnClientConnect (8), OnClientDisconnect (9)
            // or OnClientError (15). Message 15 sent here carries an empty message, unlike the
            // connection-carrying 15 from OnClientError.
            BasicNetworkManager.singleton.StartClient();

            if (NetworkClient.active)
            {
                // Connect succeed
                return;
            }
            else
            {
                DeveloperLog.Log("NetworkClient.Connect failure", DeveloperLog.LogType.COMMON);
                SendMessage(15, new EmptyEngineMessage());
            }
        }

        public static void CancelStartClient()
        {
            if (Instance != null)
            {
                Instance._CancelStartClient();
            }
        }

        /// <summary>
        /// An active client, connected or still connecting, counts as cancellable and is stopped.
        /// Otherwise message 15 is sent.
        /// </summary>
        private void _CancelStartClient()
        {
            if (_IsClient())
            {
                MassStopClient();

                SendMessage(28, new EmptyEngineMessage());
            }
            else
            {
                DeveloperLog.Log("NetworkClient.Connect _CancelStartClient failure", DeveloperLog.LogType.COMMON);
                SendMessage(15, new EmptyEngineMessage());
            }
        }

        /// <summary>
        /// Calls StopClient and sends no message itself; OnStopClient reports 11.
        /// </summary>
        public static void MassStopClient()
        {
            if (Instance != null)
            {
                Instance.StopClient();
            }
        }

        public static void CancelMassStopClient()
        {
            if (Instance != null)
            {
                Instance._CancelMassStopClient();
            }
        }

        /// <summary>
        /// Only logs and sends 15; the client keeps running.
        /// </summary>
        private void _CancelMassStopClient()
        {
            DeveloperLog.Log("NetworkClient.StopConnect _CancelMassStopClient failure", DeveloperLog.LogType.COMMON);
            SendMessage(15, new EmptyEngineMessage());
        }

        /// <summary>
        /// The stop callbacks run the base method first, so handlers of 11 and 10 run after
        /// Mirror's own stop handling.
        /// </summary>
        public override void OnStopClient()
        {
            DeveloperLog.Log("OnStopClient", DeveloperLog.LogType.COMMON);
            base.OnStopClient();
            SendMessage(11, new EmptyEngineMessage());
        }

        public static void MassStopServer()
        {
            if (Instance != null)
            {
                Instance.StopServer();
            }
        }

        public override void OnStopServer()
        {
            DeveloperLog.Log("OnStopServer", DeveloperLog.LogType.COMMON);
            base.OnStopServer();
            SendMessage(10, new EmptyEngineMessage());
        }

        private void CleanupNetworkIdentities()
        {

        }

        /// <summary>
        /// Returns false without storing the type when there is no instance. Otherwise it returns
        /// whether any component's enabled state, or the manager's transport field, changed.
        /// </summary>
        public static bool SetTransportType(TransportType transportType)
        {
            if (Instance != null)
            {
                return Instance._SetTransportType(transportType);
            }
            return false;
        }

        private bool _SetTransportType(TransportType transportType)
        {
            var update = false;

            // The type is stored before the components are checked, so it is kept even when no
            // component of that class exists. For Telepathy and KCP types, StartHost and
            // StartClient then fail their as casts and send 3 or 35.
            CurrentTransportType = transportType;

            // The non-short-circuit | makes every call run, so each transport that is not selected
            // is disabled. With ||, the calls after the first change would be skipped.
            update = update | SetTransportType<FizzySteamworks>(transportType == TransportType.FizzySteamworks);
            update = update | SetTransportType<FizzySteamyMirror>(transportType == TransportType.FizzySteamyMirror);
            update = update | SetTransportType<TelepathyTransport>(transportType == TransportType.TelepathyTransport);
            update = update | SetTransportType<KcpTransport>(transportType == TransportType.KcpTransport || transportType == TransportType.KcpTransportPsn);
            update = update | SetTransportType<SonyMirror>(transportType == TransportType.SonyMirror);
            update = update | SetTransportType<PiaMirror>(transportType == TransportType.PiaMirror);
            update = update | SetTransportType<XboxLiveMirror>(transportType == TransportType.XboxLiveMirror);

            return (update);
        }

        /// <summary>
        /// Looks up T on this GameObject; if it is absent, nothing changes and false is returned.
        /// Enabling also makes T this manager's transport and Mirror's activeTransport.
        /// activeTransport is assigned on every enable but does not count as a change. Disabling
        /// leaves this.transport and activeTransport untouched.
        /// </summary>
        private bool SetTransportType<TransportClass>(bool enable) where TransportClass : Transport
        {
            var update = false;

            TransportClass transport = GetComponent<TransportClass>();
            if (transport != null)
            {
                if (enable == true)
                {
                    if (transport.enabled == false)
                    {
                        transport.enabled = true;
                        update = true;
                    }
                    if (this.transport != transport)
                    {
                        this.transport = transport;
                        update = true;
                    }
                    Transport.activeTransport = transport;
                }
                else
                {
                    if (transport.enabled == true)
                    {
                        transport.enabled = false;
                        update = true;
                    }
                }
            }
            return update;
        }
    }
}
