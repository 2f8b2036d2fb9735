// Stand-in for Mirror's message handler tables (not the library): the server's and the client's handlers by message id, and the dispatch of received bytes.
using System;
using System.Collections.Generic;

namespace Mirror
{
    class MessageHandlers
    {
        readonly Dictionary<ushort, Action<NetworkConnection, NetworkReader>> handlers = new Dictionary<ushort, Action<NetworkConnection, NetworkReader>>();

        internal void Register<T>(Action<NetworkConnection, T> handler) where T : struct, NetworkMessage
        {
            handlers[Serializers.MessageId(typeof(T))] = (conn, reader) => handler(conn, reader.Read<T>());
        }

        internal void Unregister<T>() where T : struct, NetworkMessage
        {
            handlers.Remove(Serializers.MessageId(typeof(T)));
        }

        // false when no handler is registered for the message's id
        internal bool Handle(NetworkConnection conn, ArraySegment<byte> data, out ushort id)
        {
            NetworkReader reader = new NetworkReader(data);
            id = reader.ReadUInt16();
            if (!handlers.TryGetValue(id, out Action<NetworkConnection, NetworkReader> handler))
            {
                return false;
            }
            handler(conn, reader);
            return true;
        }
    }
}
