// Stand-in for Mirror's NetworkServer (not the library): connections, message handlers, spawning, commands and sync-var updates.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Mirror.RemoteCalls;

namespace Mirror
{
    public static class NetworkServer
    {
        static readonly MessageHandlers handlers = new MessageHandlers();
        static uint nextNetId = 1;

        public static readonly Dictionary<int, NetworkConnectionToClient> connections = new Dictionary<int, NetworkConnectionToClient>();
        public static int maxConnections;
        public static bool active { get; private set; }
        public static bool localClientActive { get; private set; }
        public static NetworkConnectionToClient localConnection { get; private set; }

        internal static Action<NetworkConnection> OnConnectedEvent;
        internal static Action<NetworkConnection> OnDisconnectedEvent;

        public static void Listen(int maxConns)
        {
            maxConnections = maxConns;
            Transport transport = Transport.activeTransport;
            if (transport != null)
            {
                transport.OnServerConnected = OnConnected;
                transport.OnServerDataReceived = OnTransportData;
                transport.OnServerDisconnected = OnDisconnected;
                transport.OnServerError = (id, e) => Debug.LogException(e);
                try
                {
                    transport.ServerStart();
                }
                catch (Exception e)
                {
                    Debug.LogError("NetworkServer.Listen failed: " + e.Message);
                    return;
                }
            }
            RegisterHandler<ReadyMessage>((conn, msg) => SetClientReady(conn));
            RegisterHandler<CommandMessage>((conn, msg) => RemoteCallHelper.InvokeSpawned(msg.netId, msg.componentIndex, msg.functionHash, true, msg.payload, conn as NetworkConnectionToClient));
            RegisterHandler<NetworkPingMessage>(NetworkTime.OnServerPing);
            active = true;
            NetworkLoop.Hook();
        }

        public static void Shutdown()
        {
            if (!active)
            {
                return;
            }
            foreach (NetworkConnectionToClient conn in connections.Values.ToList())
            {
                conn.Disconnect();
            }
            connections.Clear();
            Transport.activeTransport?.ServerStop();
            foreach (NetworkIdentity identity in NetworkIdentity.spawned.Values.ToList())
            {
                if (identity != null && identity.isServer)
                {
                    DestroyObject(identity, true);
                }
            }
            active = false;
            localClientActive = false;
            localConnection = null;
        }

        internal static void SetLocalConnection(NetworkConnectionToClient conn)
        {
            localConnection = conn;
            localClientActive = true;
            connections[conn.connectionId] = conn;
        }

        internal static void RemoveLocalConnection()
        {
            if (localConnection != null)
            {
                NetworkConnectionToClient conn = localConnection;
                localConnection = null;
                localClientActive = false;
                OnDisconnected(conn.connectionId);
            }
        }

        internal static void OnConnected(int connectionId)
        {
            if (connections.ContainsKey(connectionId))
            {
                return;
            }
            NetworkConnectionToClient conn = new NetworkConnectionToClient(connectionId);
            conn.address = Transport.activeTransport?.ServerGetClientAddress(connectionId) ?? "";
            if (connections.Count >= maxConnections)
            {
                conn.Disconnect();
                return;
            }
            connections[connectionId] = conn;
            OnConnectedEvent?.Invoke(conn);
        }

        internal static void OnLocalConnected()
        {
            OnConnectedEvent?.Invoke(localConnection);
        }

        static void OnDisconnected(int connectionId)
        {
            if (!connections.TryGetValue(connectionId, out NetworkConnectionToClient conn))
            {
                return;
            }
            connections.Remove(connectionId);
            conn.isReady = false;
            if (OnDisconnectedEvent != null)
            {
                OnDisconnectedEvent(conn);
            }
            else
            {
                DestroyPlayerForConnection(conn);
            }
        }

        static void OnTransportData(int connectionId, ArraySegment<byte> data, int channelId)
        {
            if (connections.TryGetValue(connectionId, out NetworkConnectionToClient conn))
            {
                OnData(conn, data);
            }
        }

        internal static void OnData(NetworkConnection conn, ArraySegment<byte> data)
        {
            if (!handlers.Handle(conn, data, out ushort id))
            {
                Debug.LogWarning("NetworkServer: no handler for message id " + id + " from " + conn);
            }
        }

        /// <summary>
        /// requireAuthentication is ignored in this stub, so every connection's messages reach the
        /// handler, unlike Mirror, where a handler registered with it set rejects a message from an
        /// unauthenticated connection and disconnects that connection.
        /// </summary>
        public static void RegisterHandler<T>(Action<NetworkConnection, T> handler, bool requireAuthentication = true) where T : struct, NetworkMessage
        {
            handlers.Register(handler);
        }

        public static void UnregisterHandler<T>() where T : struct, NetworkMessage
        {
            handlers.Unregister<T>();
        }

        public static void SendToAll<T>(T message, int channelId = Channels.Reliable, bool sendToReadyOnly = false) where T : struct, NetworkMessage
        {
            foreach (NetworkConnectionToClient conn in connections.Values.ToList())
            {
                if (!sendToReadyOnly || conn.isReady)
                {
                    conn.Send(message, channelId);
                }
            }
        }

        public static void SetClientReady(NetworkConnection conn)
        {
            if (conn.isReady)
            {
                return;
            }
            conn.isReady = true;
            foreach (NetworkIdentity identity in NetworkIdentity.spawned.Values.ToList())
            {
                if (identity != null && identity.isServer)
                {
                    SendSpawnMessage(identity, conn);
                }
            }
        }

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player)
        {
            NetworkIdentity identity = player != null ? player.GetComponent<NetworkIdentity>() : null;
            if (identity == null || conn.identity != null)
            {
                Debug.LogWarning("AddPlayerForConnection: no NetworkIdentity on the player, or " + conn + " has a player already.");
                return false;
            }
            conn.identity = identity;
            SetClientReady(conn);
            Spawn(player, conn);
            return true;
        }

        public static void DestroyPlayerForConnection(NetworkConnection conn)
        {
            foreach (NetworkIdentity identity in conn.clientOwnedObjects.ToList())
            {
                if (identity != null)
                {
                    DestroyObject(identity, true);
                }
            }
            if (conn.identity != null)
            {
                DestroyObject(conn.identity, true);
                conn.identity = null;
            }
        }

        public static void Spawn(GameObject obj, NetworkConnection ownerConnection = null)
        {
            NetworkIdentity identity = obj != null ? obj.GetComponent<NetworkIdentity>() : null;
            if (!active || identity == null)
            {
                Debug.LogError("NetworkServer.Spawn needs an active server and a NetworkIdentity: " + obj);
                return;
            }
            if (identity.IsSpawned)
            {
                return;
            }
            identity.Reset();
            identity.netId = nextNetId++;
            identity.isServer = true;
            identity.connectionToClient = ownerConnection as NetworkConnectionToClient;
            identity.connectionToClient?.clientOwnedObjects.Add(identity);
            NetworkIdentity.spawned[identity.netId] = identity;
            identity.serverStarted = true;
            identity.Call(b => b.OnStartServer());
            foreach (NetworkConnectionToClient conn in connections.Values.ToList())
            {
                if (conn.isReady)
                {
                    SendSpawnMessage(identity, conn);
                }
            }
        }

        static void SendSpawnMessage(NetworkIdentity identity, NetworkConnection conn)
        {
            using (PooledNetworkWriter writer = NetworkWriterPool.GetWriter())
            {
                identity.Serialize(writer, true);
                Transform transform = identity.transform;
                conn.Send(new SpawnMessage
                {
                    netId = identity.netId,
                    isLocalPlayer = conn.identity == identity,
                    isOwner = identity.connectionToClient == conn,
                    assetId = identity.assetId,
                    position = transform.localPosition,
                    rotation = transform.localRotation,
                    scale = transform.localScale,
                    payload = writer.ToArraySegment()
                });
            }
        }

        // no object here carries a scene id, so there are no scene objects to spawn
        public static bool SpawnObjects()
        {
            return active;
        }

        public static void UnSpawn(GameObject obj)
        {
            NetworkIdentity identity = obj != null ? obj.GetComponent<NetworkIdentity>() : null;
            DestroyObject(identity, false);
        }

        // clients drop the object; the server destroys its own or, without destroyServerObject, keeps it unspawned
        public static void DestroyObject(NetworkIdentity identity, bool destroyServerObject)
        {
            if (identity == null || !identity.IsSpawned)
            {
                return;
            }
            NetworkIdentity.spawned.Remove(identity.netId);
            identity.connectionToClient?.clientOwnedObjects.Remove(identity);
            ObjectDestroyMessage message = new ObjectDestroyMessage { netId = identity.netId };
            foreach (NetworkConnectionToClient conn in connections.Values.ToList())
            {
                if (conn.isReady && conn != localConnection)
                {
                    conn.Send(message);
                }
            }
            ClientScene.StopClient(identity);
            identity.Call(b => b.OnStopServer());
            identity.Reset();
            if (destroyServerObject)
            {
                UnityEngine.Object.Destroy(identity.gameObject);
            }
        }

        // each frame: changed sync vars go to every ready remote client
        internal static void Broadcast()
        {
            if (!active)
            {
                return;
            }
            foreach (NetworkIdentity identity in NetworkIdentity.spawned.Values.ToList())
            {
                if (identity == null || !identity.isServer)
                {
                    continue;
                }
                using (PooledNetworkWriter writer = NetworkWriterPool.GetWriter())
                {
                    if (identity.Serialize(writer, false) == 0)
                    {
                        continue;
                    }
                    UpdateVarsMessage message = new UpdateVarsMessage { netId = identity.netId, payload = writer.ToArraySegment() };
                    foreach (NetworkConnectionToClient conn in connections.Values.ToList())
                    {
                        if (conn.isReady && conn != localConnection)
                        {
                            conn.Send(message);
                        }
                    }
                }
            }
        }
    }
}
