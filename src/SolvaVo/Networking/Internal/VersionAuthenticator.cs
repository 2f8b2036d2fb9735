/*
 * Checks on connect that client and server share OnlineNetworkManager.Version(). The client sends
 * a VersionMessage, and the server replies with its own version and an accepted flag, then
 * disconnects on a mismatch.
 */
using Mirror;

namespace SolvaVo.Networking.Internal
{
    /// <summary>
    /// Version check on connect: the client sends its version, the server answers with its own
    /// and drops a client of another version, which then reads as invalid.
    /// </summary>
    public static class VersionAuthenticator
    {
        public struct VersionMessage : NetworkMessage
        {
            public string version;
            public bool accepted;
        }

        /// <summary>
        /// Client-side results, reset by RegisterClientHandler, so each connection starts valid
        /// with an empty server version until the reply arrives.
        /// </summary>
        public static string serverVersion = "";
        private static bool invalid;

        public static bool IsInvalid()
        {
            return invalid;
        }

        public static void RegisterServerHandler()
        {
            // Passing false lets Mirror handle this message on a connection that is not yet
            // authenticated.
            NetworkServer.RegisterHandler<VersionMessage>(OnServerVersion, false);
        }

        public static void RegisterClientHandler()
        {
            serverVersion = "";
            invalid = false;
            NetworkClient.RegisterHandler<VersionMessage>(OnClientVersion, false);
        }

        public static void SendClientVersion(NetworkConnection conn)
        {
            conn.Send(new VersionMessage { version = OnlineNetworkManager.Version() });
        }

        private static void OnServerVersion(NetworkConnection conn, VersionMessage msg)
        {
            bool accepted = msg.version == OnlineNetworkManager.Version();
            // The reply goes out before Disconnect, so a rejected client can still record the
            // server's version and the refusal.
            conn.Send(new VersionMessage { version = OnlineNetworkManager.Version(), accepted = accepted });
            if (!accepted)
            {
                conn.Disconnect();
            }
        }

        private static void OnClientVersion(NetworkConnection conn, VersionMessage msg)
        {
            serverVersion = msg.version;
            invalid = !msg.accepted;
        }
    }
}
