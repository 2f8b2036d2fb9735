/*
 * Numeric identifiers for the results of online service and matchmaker requests, declared as short
 * constants instead of an enum so they can be passed wherever a short message type is expected.
 * Most requests have an Error and a Success value. The numbers are unique but not in declaration
 * order, so a new value must be checked against the whole list and kept below Highest.
 */
namespace SolvaVo.Networking.Internal
{
    public class OnlineMsgType
    {
        //All messages here need to declared in GetOfflineMessage MIRROR.
        public const short RegisterServerError = 1;
        public const short RegisterServerSuccess = 2;

        /// <summary>
        /// 9 and 10 are declared before 3 and 4, so reading the list from the top does not show the
        /// next free number; the largest value in use is 53.
        /// </summary>
        public const short UpdateServerError = 9;
        public const short UpdateServerSuccess = 10;

        public const short UnregisterServerError = 3;
        public const short UnregisterServerSuccess = 4;

        public const short FindServersError = 5;
        public const short FindServersSuccess = 6;

        public const short RegisterClientError = 7;
        public const short RegisterClientSuccess = 8;

        public const short UnregisterClientError = 11;
        public const short UnregisterClientSuccess = 12;

        public const short InviteClientError = 13;
        public const short InviteClientSuccess = 14;
        /// <summary>
        /// A received invite has only a success value; there is no matching error constant.
        /// </summary>
        public const short InviteReceivedSuccess = 15;

        public const short FindUserPlatformDataError = 16;
        public const short FindUserPlatformDataSuccess = 17;

        public const short LoginUserError = 18;
        public const short LoginUserSuccess = 19;

        // Matchmaker messages

        public const short MatchmakerCreatePartyError = 20;
        public const short MatchmakerCreatePartySuccess = 21;

        public const short MatchmakerFindPartyError = 22;
        public const short MatchmakerFindPartySuccess = 23;

        public const short MatchmakerStartPartyLobbyError = 24;
        public const short MatchmakerStartPartyLobbySuccess = 25;

        public const short MatchmakerUpdatePartyTypeError = 26;
        public const short MatchmakerUpdatePartyTypeSuccess = 27;

        public const short MatchmakerFinishPartyError = 28;
        public const short MatchmakerFinishPartySuccess = 29;

        public const short MatchmakerJoinPartyError = 30;
        public const short MatchmakerJoinPartySuccess = 31;

        public const short MatchmakerRefreshServerConnectionError = 32;
        public const short MatchmakerRefreshServerConnectionSuccess = 33;

        // Start Nat request for negotiate a UDP connection over NAT Internet
        public const short MatchmakerStartNatTraversalError = 34;
        public const short MatchmakerStartNatTraversalSuccess = 35;

        // End Nat request for negotiate a UDP connection over NAT Internet
        public const short MatchmakerStopNatTraversalError = 36;
        public const short MatchmakerStopNatTraversalSuccess = 37;

        public const short MatchmakerGetNatTraversalDataError = 38;
        public const short MatchmakerGetNatTraversalDataSuccess = 39;

        // Check if firewall is available
        public const short MatchmakerCheckNatTraversalRequiredError = 40;
        public const short MatchmakerCheckNatTraversalRequiredSuccess = 41;

        public const short MatchmakerLeavePartyError = 42;
        public const short MatchmakerLeavePartySuccess = 43;

        public const short MatchmakerRefreshPartyStateError = 44;
        public const short MatchmakerRefreshPartyStateSuccess = 45;

        public const short MatchmakerStartPartyLevelError = 46;
        public const short MatchmakerStartPartyLevelSuccess = 47;

        public const short MatchmakerInviteFriendsToPartyError = 48;
        public const short MatchmakerInviteFriendsToPartySuccess = 49;

        public const short CheckFeatureAvaliableError = 50;
        public const short CheckFeatureAvaliableSuccess = 51;

        // Join party when party alredy started
        public const short MatchmakerJoinCurrentPartyError = 52;
        public const short MatchmakerJoinCurrentPartySuccess = 53;

        /// <summary>
        /// Highest is not a result of any request. It sits above every assigned value, the largest
        /// of which is 53, so 54 to 99 remain unused.
        /// </summary>
        public const short Highest = 100;
    }
}
