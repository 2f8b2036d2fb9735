// Stand-in for Mirror's NetworkClient, ClientScene and NetworkTime (not the library): the client's connection, spawning, RPCs and round-trip time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Mirror.RemoteCalls;

namespace Mirror
{
    public static class NetworkClient
    {
        enum State { Disconnected, Connecting, Connected }

        static readonly MessageHandlers handlers = new MessageHandlers();
        static State state;

        public static NetworkConnection connection { get; private set; }
        public static bool ready { get; internal set; }
        public static bool active { get { return state != State.Disconnected; } }
        public static bool isConnected { get { return state == State.Connected; } }
        public static bool isLocalClient { get { return connection is LocalConnectionToServer; } }

        internal static Action<NetworkConnection> OnConnectedEvent;
        internal static Action<NetworkConnection> OnDisconnectedEvent;

        public static void Connect(string address)
        {
            Transport transport = Transport.activeTransport;
            if (transport == null || !transport.Available())
            {
                Debug.LogError("NetworkClient.Connect: no available transport.");
                return;
            }
            RegisterSystemHandlers();
            transport.OnClientConnected = () => { state = State.Connected; OnConnectedEvent?.Invoke(connection); };
            transport.OnClientDataReceived = (data, channel) => OnData(data);
            transport.OnClientDisconnected = OnTransportDisconnected;
            transport.OnClientError = e => Debug.LogException(e);
            state = State.Connecting;
            connection = new NetworkConnectionToServer { address = address };
            transport.ClientConnect(address);
            NetworkLoop.Hook();
        }

        public static void ConnectHost()
        {
            RegisterSystemHandlers();
            state = State.Connected;
            connection = new LocalConnectionToServer { address = "localhost" };
            NetworkServer.SetLocalConnection(new LocalConnectionToClient());
        }

        // after ConnectHost: both sides hear of the connection
        public static void ConnectLocalServer()
        {
            NetworkServer.OnLocalConnected();
            OnConnectedEvent?.Invoke(connection);
        }

        public static void Disconnect()
        {
            if (state == State.Disconnected)
            {
                return;
            }
            if (isLocalClient)
            {
                NetworkServer.RemoveLocalConnection();
            }
            else
            {
                Transport.activeTransport?.ClientDisconnect();
            }
            Cleanup();
        }

        static void OnTransportDisconnected()
        {
            if (state == State.Disconnected)
            {
                return;
            }
            NetworkConnection conn = connection;
            Cleanup();
            OnDisconnectedEvent?.Invoke(conn);
        }

        static void Cleanup()
        {
            state = State.Disconnected;
            ready = false;
            if (connection != null)
            {
                connection.isReady = false;
            }
            ClientScene.DestroyAllClientObjects();
        }

        public static void Shutdown()
        {
            Disconnect();
            connection = null;
        }

        /// <summary>
        /// requireAuthentication is ignored in this stub, so the handler runs for a message from
        /// any connection; in Mirror, when it is true, a message from a connection that has not
        /// been authenticated is not passed to the handler.
        /// </summary>
        public static void RegisterHandler<T>(Action<NetworkConnection, T> handler, bool requireAuthentication = true) where T : struct, NetworkMessage
        {
            handlers.Register(handler);
        }

        public static void UnregisterHandler<T>() where T : struct, NetworkMessage
        {
            handlers.Unregister<T>();
        }

        public static void Send<T>(T message, int channelId = Channels.Reliable) where T : struct, NetworkMessage
        {
            if (connection == null || state != State.Connected)
            {
                Debug.LogError("NetworkClient.Send " + typeof(T).Name + " without a connection.");
                return;
            }
            connection.Send(message, channelId);
        }

        static void RegisterSystemHandlers()
        {
            RegisterHandler<SpawnMessage>((conn, msg) => ClientScene.OnSpawn(msg));
            RegisterHandler<ObjectDestroyMessage>((conn, msg) => ClientScene.DestroyObject(msg.netId));
            RegisterHandler<UpdateVarsMessage>((conn, msg) => ClientScene.OnUpdateVars(msg));
            RegisterHandler<RpcMessage>((conn, msg) => RemoteCallHelper.InvokeSpawned(msg.netId, msg.componentIndex, msg.functionHash, false, msg.payload, null));
            RegisterHandler<ChangeOwnerMessage>((conn, msg) => ClientScene.OnChangeOwner(msg));
            RegisterHandler<NetworkPongMessage>(NetworkTime.OnClientPong);
        }

        static void OnData(ArraySegment<byte> data)
        {
            if (!handlers.Handle(connection, data, out ushort id))
            {
                Debug.LogWarning("NetworkClient: no handler for message id " + id);
            }
        }

        internal static void Receive()
        {
            if (NetworkServer.localConnection is LocalConnectionToClient local)
            {
                while (local.queue.Count > 0 && isLocalClient)
                {
                    OnData(new ArraySegment<byte>(local.queue.Dequeue()));
                }
            }
            else if (active)
            {
                Transport.activeTransport?.ClientEarlyUpdate();
            }
            if (isConnected && !isLocalClient)
            {
                NetworkTime.UpdateClient();
            }
        }
    }

    public delegate GameObject SpawnHandlerDelegate(SpawnMessage msg);
    public delegate void UnSpawnDelegate(GameObject spawned);

    public static class ClientScene
    {
        static readonly Dictionary<Guid, SpawnHandlerDelegate> spawnHandlers = new Dictionary<Guid, SpawnHandlerDelegate>();
        static readonly Dictionary<Guid, UnSpawnDelegate> unspawnHandlers = new Dictionary<Guid, UnSpawnDelegate>();

        public static readonly Dictionary<Guid, GameObject> prefabs = new Dictionary<Guid, GameObject>();
        public static NetworkIdentity localPlayer { get; internal set; }
        public static bool ready { get { return NetworkClient.ready; } }

        // without an editor to stamp prefabs, a prefab lacking an asset id gets one from its name
        static Guid AssetIdOf(GameObject prefab)
        {
            NetworkIdentity identity = prefab.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("RegisterPrefab: " + prefab.name + " has no NetworkIdentity.");
                return Guid.Empty;
            }
            if (identity.assetId == Guid.Empty)
            {
                using (MD5 md5 = MD5.Create())
                {
                    identity.assetId = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(prefab.name)));
                }
            }
            return identity.assetId;
        }

        public static void RegisterPrefab(GameObject prefab)
        {
            Guid assetId = AssetIdOf(prefab);
            if (assetId != Guid.Empty)
            {
                prefabs[assetId] = prefab;
            }
        }

        public static void RegisterPrefab(GameObject prefab, SpawnHandlerDelegate spawnHandler, UnSpawnDelegate unspawnHandler)
        {
            RegisterSpawnHandler(AssetIdOf(prefab), spawnHandler, unspawnHandler);
        }

        public static void RegisterSpawnHandler(Guid assetId, SpawnHandlerDelegate spawnHandler, UnSpawnDelegate unspawnHandler)
        {
            if (assetId == Guid.Empty || spawnHandler == null)
            {
                return;
            }
            spawnHandlers[assetId] = spawnHandler;
            unspawnHandlers[assetId] = unspawnHandler;
        }

        public static bool Ready(NetworkConnection conn)
        {
            // When the client is already ready, this stub returns false without logging anything;
            // Mirror logs an error saying that only one connection can be set as ready.
            if (NetworkClient.ready || conn == null)
            {
                return false;
            }
            NetworkClient.ready = true;
            conn.isReady = true;
            conn.Send(new ReadyMessage());
            return true;
        }

        public static bool AddPlayer(NetworkConnection conn)
        {
            if (!NetworkClient.ready || conn == null)
            {
                Debug.LogError("ClientScene.AddPlayer needs a ready connection.");
                return false;
            }
            conn.Send(new AddPlayerMessage());
            return true;
        }

        internal static void OnSpawn(SpawnMessage msg)
        {
            // a server in this process shares its objects: only the client side of them starts
            if (!NetworkIdentity.spawned.TryGetValue(msg.netId, out NetworkIdentity identity) || identity == null)
            {
                identity = SpawnNew(msg);
                if (identity == null)
                {
                    Debug.LogError("Could not spawn netId " + msg.netId + ": no prefab or handler for asset " + msg.assetId);
                    return;
                }
                identity.transform.localPosition = msg.position;
                identity.transform.localRotation = msg.rotation;
                identity.transform.localScale = msg.scale;
                identity.netId = msg.netId;
                NetworkIdentity.spawned[msg.netId] = identity;
                if (msg.payload.Count > 0)
                {
                    identity.Deserialize(new NetworkReader(msg.payload), true);
                }
            }
            if (identity.clientStarted)
            {
                return;
            }
            identity.isClient = true;
            identity.hasAuthority = msg.isOwner;
            identity.isLocalPlayer = msg.isLocalPlayer;
            if (msg.isLocalPlayer)
            {
                localPlayer = identity;
            }
            identity.clientStarted = true;
            identity.Call(b => b.OnStartClient());
            if (msg.isLocalPlayer)
            {
                identity.Call(b => b.OnStartLocalPlayer());
            }
            if (msg.isOwner)
            {
                identity.Call(b => b.OnStartAuthority());
            }
        }

        static NetworkIdentity SpawnNew(SpawnMessage msg)
        {
            GameObject obj = null;
            if (spawnHandlers.TryGetValue(msg.assetId, out SpawnHandlerDelegate handler))
            {
                obj = handler(msg);
            }
            else if (prefabs.TryGetValue(msg.assetId, out GameObject prefab))
            {
                obj = UnityEngine.Object.Instantiate(prefab, msg.position, msg.rotation);
            }
            if (obj == null)
            {
                return null;
            }
            obj.SetActive(true);
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity != null && msg.assetId != Guid.Empty)
            {
                identity.assetId = msg.assetId;
            }
            return identity;
        }

        // the local end of an object goes: to its unspawn handler, or destroyed
        public static void DestroyObject(uint netId)
        {
            if (!NetworkIdentity.spawned.TryGetValue(netId, out NetworkIdentity identity) || identity == null || identity.isServer)
            {
                return;
            }
            NetworkIdentity.spawned.Remove(netId);
            StopClient(identity);
            identity.Reset();
            if (unspawnHandlers.TryGetValue(identity.assetId, out UnSpawnDelegate handler) && handler != null)
            {
                handler(identity.gameObject);
            }
            else
            {
                UnityEngine.Object.Destroy(identity.gameObject);
            }
        }

        internal static void DestroyAllClientObjects()
        {
            foreach (NetworkIdentity identity in NetworkIdentity.spawned.Values.ToList())
            {
                if (identity == null)
                {
                    continue;
                }
                if (!identity.isServer)
                {
                    DestroyObject(identity.netId);
                }
                else if (identity.clientStarted)
                {
                    StopClient(identity);
                    identity.clientStarted = false;
                    identity.isClient = false;
                    identity.isLocalPlayer = false;
                    identity.hasAuthority = false;
                }
            }
            localPlayer = null;
        }

        // the client side of an object stops: its behaviours hear it, and it is no longer the local player
        internal static void StopClient(NetworkIdentity identity)
        {
            if (identity.clientStarted)
            {
                identity.Call(b => b.OnStopClient());
            }
            if (localPlayer == identity)
            {
                localPlayer = null;
            }
        }

        internal static void OnUpdateVars(UpdateVarsMessage msg)
        {
            if (NetworkIdentity.spawned.TryGetValue(msg.netId, out NetworkIdentity identity) && identity != null && !identity.isServer)
            {
                identity.Deserialize(new NetworkReader(msg.payload), false);
            }
        }

        internal static void OnChangeOwner(ChangeOwnerMessage msg)
        {
            if (NetworkIdentity.spawned.TryGetValue(msg.netId, out NetworkIdentity identity) && identity != null)
            {
                identity.SetAuthority(msg.isOwner);
            }
        }
    }

    public static class NetworkTime
    {
        static double lastPingTime = double.MinValue;

        public static double localTime { get { return Time.unscaledTime; } }
        public static double rtt { get; private set; }

        internal static void UpdateClient()
        {
            // The ping interval is fixed at two seconds here; Mirror reads it from the settable
            // NetworkTime.PingFrequency.
            if (localTime - lastPingTime >= 2)
            {
                lastPingTime = localTime;
                NetworkClient.Send(new NetworkPingMessage { clientTime = localTime });
            }
        }

        internal static void OnServerPing(NetworkConnection conn, NetworkPingMessage msg)
        {
            conn.Send(new NetworkPongMessage { clientTime = msg.clientTime });
        }

        internal static void OnClientPong(NetworkConnection conn, NetworkPongMessage msg)
        {
            double sample = Math.Max(0, localTime - msg.clientTime);
            rtt = rtt == 0 ? sample : rtt * 0.9 + sample * 0.1;
        }
    }
}
