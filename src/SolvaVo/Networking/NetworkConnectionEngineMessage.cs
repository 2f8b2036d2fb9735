/*
 * An engine message that carries a Mirror NetworkConnection reference to its handlers.
 */
using Mirror;

namespace SolvaVo.Networking
{
    public class NetworkConnectionEngineMessage : EngineMessage
    {
        public NetworkConnection conn;

        public NetworkConnectionEngineMessage(NetworkConnection conn)
        {
            this.conn = conn;
        }
    }
}
