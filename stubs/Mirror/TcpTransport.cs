// Stand-in for Mirror's Telepathy and KCP transports (not the library): TCP on System.Net.Sockets, 4-byte length-prefixed frames, events handed over on the main thread.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Mirror;

namespace Telepathy
{
    public abstract class TcpTransport : Transport
    {
        enum Kind { Connected, Data, Disconnected }

        // each start gets fresh queues, so threads of a stopped socket report into the void
        ConcurrentQueue<(int id, Kind kind, byte[] data)> serverEvents = new ConcurrentQueue<(int, Kind, byte[])>();
        ConcurrentQueue<(int id, Kind kind, byte[] data)> clientEvents = new ConcurrentQueue<(int, Kind, byte[])>();
        readonly ConcurrentDictionary<int, TcpClient> serverClients = new ConcurrentDictionary<int, TcpClient>();
        TcpListener listener;
        TcpClient client;
        int nextConnectionId;

        protected abstract int TcpPort { get; }

        public override bool Available() { return true; }

        public override void ServerStart()
        {
            ServerStop();
            TcpListener started = TcpListener.Create(TcpPort);
            started.Start();
            listener = started;
            ConcurrentQueue<(int, Kind, byte[])> events = serverEvents = new ConcurrentQueue<(int, Kind, byte[])>();
            Run(() =>
            {
                while (true)
                {
                    TcpClient accepted = started.AcceptTcpClient();
                    accepted.NoDelay = true;
                    int id = Interlocked.Increment(ref nextConnectionId);
                    serverClients[id] = accepted;
                    events.Enqueue((id, Kind.Connected, null));
                    Run(() => Receive(accepted, id, events), () => events.Enqueue((id, Kind.Disconnected, null)));
                }
            }, null);
        }

        /// <summary>
        /// channelId is ignored and every frame goes over the one TCP stream; kcp2k's KcpTransport
        /// sends Channels.Unreliable without retransmission.
        /// </summary>
        public override void ServerSend(int connectionId, int channelId, ArraySegment<byte> segment)
        {
            if (serverClients.TryGetValue(connectionId, out TcpClient connection) && !Send(connection, segment))
            {
                ServerDisconnect(connectionId);
            }
        }

        public override bool ServerDisconnect(int connectionId)
        {
            if (!serverClients.TryRemove(connectionId, out TcpClient connection))
            {
                return false;
            }
            connection.Close();
            return true;
        }

        public override string ServerGetClientAddress(int connectionId)
        {
            return serverClients.TryGetValue(connectionId, out TcpClient connection) ? ((IPEndPoint)connection.Client.RemoteEndPoint).Address.ToString() : "";
        }

        public override void ServerEarlyUpdate()
        {
            ConcurrentQueue<(int, Kind, byte[])> events = serverEvents;
            while (events.TryDequeue(out (int id, Kind kind, byte[] data) e))
            {
                if (e.kind == Kind.Connected)
                {
                    OnServerConnected?.Invoke(e.id);
                }
                else if (e.kind == Kind.Data)
                {
                    // Every frame is reported as Channels.Reliable, whatever channel it was sent
                    // on.
                    OnServerDataReceived?.Invoke(e.id, new ArraySegment<byte>(e.data), Channels.Reliable);
                }
                else
                {
                    serverClients.TryRemove(e.id, out TcpClient _);
                    OnServerDisconnected?.Invoke(e.id);
                }
            }
        }

        public override void ServerStop()
        {
            listener?.Stop();
            listener = null;
            serverEvents = new ConcurrentQueue<(int, Kind, byte[])>();
            foreach (int id in serverClients.Keys)
            {
                ServerDisconnect(id);
            }
        }

        public override void ClientConnect(string address)
        {
            ClientDisconnect();
            TcpClient connecting = client = new TcpClient { NoDelay = true };
            ConcurrentQueue<(int, Kind, byte[])> events = clientEvents = new ConcurrentQueue<(int, Kind, byte[])>();
            int port = TcpPort;
            Run(() =>
            {
                connecting.Connect(address, port);
                events.Enqueue((0, Kind.Connected, null));
                Receive(connecting, 0, events);
            }, () => events.Enqueue((0, Kind.Disconnected, null)));
        }

        public override void ClientSend(int channelId, ArraySegment<byte> segment)
        {
            TcpClient connection = client;
            if (connection != null && !Send(connection, segment))
            {
                connection.Close();
            }
        }

        public override void ClientDisconnect()
        {
            client?.Close();
            client = null;
            clientEvents = new ConcurrentQueue<(int, Kind, byte[])>();
        }

        public override void ClientEarlyUpdate()
        {
            ConcurrentQueue<(int, Kind, byte[])> events = clientEvents;
            while (events.TryDequeue(out (int id, Kind kind, byte[] data) e))
            {
                if (e.kind == Kind.Connected)
                {
                    OnClientConnected?.Invoke();
                }
                else if (e.kind == Kind.Data)
                {
                    OnClientDataReceived?.Invoke(new ArraySegment<byte>(e.data), Channels.Reliable);
                }
                else
                {
                    OnClientDisconnected?.Invoke();
                }
            }
        }

        public override void Shutdown()
        {
            ClientDisconnect();
            ServerStop();
        }

        static void Run(Action body, Action onEnd)
        {
            new Thread(() =>
            {
                try
                {
                    body();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is System.IO.IOException || e is InvalidOperationException)
                {
                }
                onEnd?.Invoke();
            }) { IsBackground = true }.Start();
        }

        static void Receive(TcpClient connection, int id, ConcurrentQueue<(int, Kind, byte[])> events)
        {
            NetworkStream stream = connection.GetStream();
            byte[] header = new byte[4];
            while (true)
            {
                stream.ReadExactly(header, 0, 4);
                // No size limit is applied to the header's value here; Telepathy drops a
                // connection whose header exceeds its MaxMessageSize.
                int size = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
                byte[] data = new byte[size];
                stream.ReadExactly(data, 0, size);
                events.Enqueue((id, Kind.Data, data));
            }
        }

        static bool Send(TcpClient connection, ArraySegment<byte> segment)
        {
            try
            {
                int size = segment.Count;
                byte[] frame = new byte[size + 4];
                frame[0] = (byte)(size >> 24);
                frame[1] = (byte)(size >> 16);
                frame[2] = (byte)(size >> 8);
                frame[3] = (byte)size;
                Array.Copy(segment.Array, segment.Offset, frame, 4, size);
                lock (connection)
                {
                    connection.GetStream().Write(frame, 0, frame.Length);
                }
                return true;
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is System.IO.IOException || e is InvalidOperationException)
            {
                return false;
            }
        }
    }
}

namespace Mirror
{
    public class TelepathyTransport : Telepathy.TcpTransport
    {
        public ushort port = 7777;

        protected override int TcpPort { get { return port; } }
    }
}

namespace kcp2k
{
    // no KCP: the same TCP frames on Port; VPort, the platform's virtual port, is kept and unused
    public class KcpTransport : Telepathy.TcpTransport
    {
        public ushort Port = 7777;
        public ushort VPort;

        protected override int TcpPort { get { return Port; } }
    }
}
