/*
 * Names the matchmaker replies in the Networking namespace by aliasing OnlineMsgType members one
 * for one. Each name carries the same short value the online layer uses.
 */
using SolvaVo.Networking.Internal;

namespace SolvaVo.Networking
{
    /// <summary>
    /// The replies of the asynchronous matchmaker requests, under the online layer's message ids.
    /// </summary>
    public enum MsgType : short
    {
        /// <summary>
        /// Each operation has an Error and a Success member. A value changed in OnlineMsgType
        /// changes here too, with no second numbering to keep in step.
        /// </summary>
        AsyncMatchmakerJoinPartyError = OnlineMsgType.MatchmakerJoinPartyError,
        AsyncMatchmakerJoinPartySuccess = OnlineMsgType.MatchmakerJoinPartySuccess,
        AsyncMatchmakerRefreshServerConnectionError = OnlineMsgType.MatchmakerRefreshServerConnectionError,
        AsyncMatchmakerRefreshServerConnectionSuccess = OnlineMsgType.MatchmakerRefreshServerConnectionSuccess,
        AsyncMatchmakerStartNatTraversalError = OnlineMsgType.MatchmakerStartNatTraversalError,
        AsyncMatchmakerStartNatTraversalSuccess = OnlineMsgType.MatchmakerStartNatTraversalSuccess,
        AsyncMatchmakerStopNatTraversalError = OnlineMsgType.MatchmakerStopNatTraversalError,
        AsyncMatchmakerStopNatTraversalSuccess = OnlineMsgType.MatchmakerStopNatTraversalSuccess,
        AsyncMatchmakerGetNatTraversalDataError = OnlineMsgType.MatchmakerGetNatTraversalDataError,
        AsyncMatchmakerGetNatTraversalDataSuccess = OnlineMsgType.MatchmakerGetNatTraversalDataSuccess,
        AsyncMatchmakerCheckNatTraversalRequiredError = OnlineMsgType.MatchmakerCheckNatTraversalRequiredError,
        AsyncMatchmakerCheckNatTraversalRequiredSuccess = OnlineMsgType.MatchmakerCheckNatTraversalRequiredSuccess,
        /// <summary>
        /// Every value is assigned explicitly, so the order of members here has no effect on their
        /// values.
        /// </summary>
        AsyncMatchmakerLeavePartyError = OnlineMsgType.MatchmakerLeavePartyError,
        AsyncMatchmakerLeavePartySuccess = OnlineMsgType.MatchmakerLeavePartySuccess,
        AsyncMatchmakerInviteFriendsToPartyError = OnlineMsgType.MatchmakerInviteFriendsToPartyError,
        AsyncMatchmakerInviteFriendsToPartySuccess = OnlineMsgType.MatchmakerInviteFriendsToPartySuccess
    }
}
