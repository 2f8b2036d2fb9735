// Stand-in for Mirror's Transport and the platform transports (not the library): the platform ones carry nothing and report themselves unavailable.
using System;
using UnityEngine;

namespace Mirror
{
    public abstract class Transport : MonoBehaviour
    {
        public static Transport activeTransport;

        public Action OnClientConnected;
        public Action<ArraySegment<byte>, int> OnClientDataReceived;
        public Action<Exception> OnClientError;
        public Action OnClientDisconnected;
        public Action<int> OnServerConnected;
        public Action<int, ArraySegment<byte>, int> OnServerDataReceived;
        public Action<int, Exception> OnServerError;
        public Action<int> OnServerDisconnected;

        /// <summary>
        /// Mirror declares Available and the connect and send calls abstract; here they have empty
        /// bodies or fixed results, so a subclass overriding none reports unavailable and sends
        /// nothing.
        /// </summary>
        public virtual bool Available() { return false; }
        public virtual void ClientConnect(string address) { }
        public virtual void ClientSend(int channelId, ArraySegment<byte> segment) { }
        public virtual void ClientDisconnect() { }
        public virtual void ClientEarlyUpdate() { }
        public virtual void ServerStart() { }
        public virtual void ServerSend(int connectionId, int channelId, ArraySegment<byte> segment) { }
        public virtual bool ServerDisconnect(int connectionId) { return false; }
        public virtual string ServerGetClientAddress(int connectionId) { return ""; }
        public virtual void ServerEarlyUpdate() { }
        public virtual void ServerStop() { }
        public virtual void Shutdown() { }
    }
}

namespace Mirror.FizzySteam
{
    public class FizzySteamworks : Transport { }
    public class FizzySteamyMirror : Transport { }
}

namespace Mirror.SonyMirror
{
    public class SonyMirror : Transport { }
}

namespace Mirror.PiaMirror
{
    public class PiaMirror : Transport { }
}

namespace Mirror.XboxLiveMirror
{
    public class XboxLiveMirror : Transport { }
}
