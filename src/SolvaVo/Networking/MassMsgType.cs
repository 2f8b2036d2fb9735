/*
 * Message type codes for invites and offline level starts. Highest is 100, above every code here.
 */
namespace SolvaVo.Networking
{
    public class MassMsgType
    {
        public const short InviteReceivedSuccess = 21;
        public const short StartOfflineGameLevelError = 24;
        public const short StartOfflineGameLevelSuccess = 25;
        public const short Highest = 100;
    }
}
