/*
 * Message type codes for the connection handshake, 101 to 106. Highest is 100, below every code
 * here.
 */
namespace SolvaVo.Networking
{
    public class ConnectingMsgType
    {
        public const short Connect = 101;
        public const short Disconnect = 102;
        public const short ServerScene = 103;
        public const short Error = 104;
        public const short AskServerScene = 105;
        public const short SendClientScene = 106;

        public const short Highest = 100;
    }
}
