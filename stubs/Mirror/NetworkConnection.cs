// Stand-in for Mirror's connections and built-in messages (not the library): remote ones go through the transport, the host's local pair passes bytes directly.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public abstract class NetworkConnection
    {
        public readonly int connectionId;
        public string address = "";
        public bool isReady;
        public NetworkIdentity identity { get; internal set; }
        public readonly HashSet<NetworkIdentity> clientOwnedObjects = new HashSet<NetworkIdentity>();

        protected NetworkConnection(int connectionId)
        {
            this.connectionId = connectionId;
        }

        public void Send<T>(T message, int channelId = Channels.Reliable) where T : struct, NetworkMessage
        {
            using (PooledNetworkWriter writer = NetworkWriterPool.GetWriter())
            {
                Serializers.Pack(message, writer);
                SendRaw(writer.ToArraySegment(), channelId);
            }
        }

        internal abstract void SendRaw(ArraySegment<byte> data, int channelId);

        public abstract void Disconnect();

        public override string ToString()
        {
            return "connection(" + connectionId + ")";
        }
    }

    public class NetworkConnectionToClient : NetworkConnection
    {
        public NetworkConnectionToClient(int connectionId) : base(connectionId) { }

        internal override void SendRaw(ArraySegment<byte> data, int channelId)
        {
            Transport.activeTransport?.ServerSend(connectionId, channelId, data);
        }

        public override void Disconnect()
        {
            isReady = false;
            Transport.activeTransport?.ServerDisconnect(connectionId);
        }
    }

    public class NetworkConnectionToServer : NetworkConnection
    {
        public NetworkConnectionToServer() : base(0) { }

        internal override void SendRaw(ArraySegment<byte> data, int channelId)
        {
            Transport.activeTransport?.ClientSend(channelId, data);
        }

        public override void Disconnect()
        {
            NetworkClient.Disconnect();
        }
    }

    // host mode: the server's messages wait in a queue for the client's frame, the client's reach the server at once
    class LocalConnectionToClient : NetworkConnectionToClient
    {
        internal readonly Queue<byte[]> queue = new Queue<byte[]>();

        public LocalConnectionToClient() : base(0) { address = "localhost"; }

        internal override void SendRaw(ArraySegment<byte> data, int channelId)
        {
            queue.Enqueue(data.ToArray());
        }

        public override void Disconnect()
        {
            isReady = false;
            NetworkClient.Disconnect();
        }
    }

    class LocalConnectionToServer : NetworkConnectionToServer
    {
        internal override void SendRaw(ArraySegment<byte> data, int channelId)
        {
            if (NetworkServer.localConnection != null)
            {
                NetworkServer.OnData(NetworkServer.localConnection, data);
            }
        }
    }

    public struct SpawnMessage : NetworkMessage
    {
        public uint netId;
        public bool isLocalPlayer;
        public bool isOwner;
        public Guid assetId;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
        public ArraySegment<byte> payload;
    }

    public struct AddPlayerMessage : NetworkMessage { }
    public struct ReadyMessage : NetworkMessage { }

    public struct ObjectDestroyMessage : NetworkMessage
    {
        public uint netId;
    }

    public struct ChangeOwnerMessage : NetworkMessage
    {
        public uint netId;
        public bool isOwner;
        public bool isLocalPlayer;
    }

    public struct UpdateVarsMessage : NetworkMessage
    {
        public uint netId;
        public ArraySegment<byte> payload;
    }

    public struct CommandMessage : NetworkMessage
    {
        public uint netId;
        public int componentIndex;
        public int functionHash;
        public ArraySegment<byte> payload;
    }

    public struct RpcMessage : NetworkMessage
    {
        public uint netId;
        public int componentIndex;
        public int functionHash;
        public ArraySegment<byte> payload;
    }

    public struct NetworkPingMessage : NetworkMessage
    {
        public double clientTime;
    }

    /// <summary>
    /// In this stub the pong carries only the echoed clientTime; Mirror's pong also carries the
    /// server's time, which the client uses to estimate the shared network time.
    /// </summary>
    public struct NetworkPongMessage : NetworkMessage
    {
        public double clientTime;
    }
}
