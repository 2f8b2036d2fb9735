/*
 * Acts as the active online manager when there is no online service: Initialize registers it as
 * the shared instance and Shutdown clears it. Each request it receives (user data lookup, login
 * and every matchmaker operation) replies at once through SendMessage with an ErrorEngineMessage
 * carrying ERROR_CODE_NOT_IMPLEMENTED, on a message type fixed per request. Because the reply is
 * synchronous, a handler registered for that type runs before the static call returns. Cancel
 * methods send nothing, the party address is null with port 0, and the feature check keeps the
 * base reply on type 51.
 */
namespace SolvaVo.Networking.Internal
{
    /// <summary>
    /// Handlers are stored on the base instance, so callers must call RegisterHandler after
    /// Initialize for these errors to reach anyone. A reply whose type has no handler is dropped.
    /// </summary>
    public class NoOnlineNetworkManager : OnlineNetworkManager
    {
        /// <summary>
        /// SetInstance also runs the base SetVersion, so Version() still returns the application
        /// version in this mode.
        /// </summary>
        public override void Initialize()
        {
            SetInstance(this);
        }

        /// <summary>
        /// The instance is cleared only if it is still this object, so shutting this down after
        /// another manager registered leaves that one active.
        /// </summary>
        public override void Shutdown()
        {
            RemoveInstance(this);
        }

        public override bool _IsJoinPartyInviteNotification()
        {
            return false;
        }
        
        public override void _JoinPartyFromNotification()
        {
        }

        /// <summary>
        /// This replaces the base lookup entirely, so even data already cached through
        /// RefreshUserPlatformData yields the error on type 16, the type the base uses when the
        /// local user lookup fails.
        /// </summary>
        protected override void _FindUserPlatformData(int controllerId, bool refresh)
        {
            SendMessage(16, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_NOT_IMPLEMENTED));
        }

        /// <summary>
        /// Replies on type 18, the base login-failure type, without calling
        /// MassPack.GameCenterInitialize.
        /// </summary>
        protected override void _LoginUser(int controllerId)
        {
            SendMessage(18, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_NOT_IMPLEMENTED));
        }

        /// <summary>
        /// Sends nothing, unlike the base version, which reports a failure on type 18.
        /// </summary>
        protected override void _CancelLoginUser(int controllerId)
        {
        }

        /// <summary>
        /// Each matchmaker request below answers on its own type (20 here, then 22, 24, 46, 26, 44,
        /// 28, 30, 42, 48, 32, 34, 36, 38, 40) and ignores its arguments.
        /// </summary>
        protected override void _MatchmakerCreateParty(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            SendMessage(20, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_NOT_IMPLEMENTED));
        }

        /// <summary>
        /// Cancels are no-ops because the request has already replied synchronously, so nothing is
        /// pending.
        /// </summary>
        protected override void _CancelMatchmakerCreateParty(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
        }

        protected override void _MatchmakerFindParty(int countMax, int controllerId, MassPartyManager.PartyType partyType, int crossplay, MassPartyManager.PartyFilter partyFilter)
        {
            SendMessage(22, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_NOT_IMPLEMENTED));
        }

        protected override void _CancelMatchmakerFindParty(int controllerId, MassPartyManager.PartyType partyType, int crossplay, MassPartyManager.PartyFilter partyFilter)
        {
        }

        protected override void _MatchmakerStartPartyLobby(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            SendMessage(24, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_NOT_IMPLEMENTED));
        }

        protected override void _CancelMatchmakerStartPartyLobby(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
        }

        protected override void _MatchmakerStartPartyLevel(int controllerId, MassPartyManager.PartyType partyType, int crossplay, string levelID)
        {
            SendMessage(46, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_NOT_IMPLEMENTED));
        }

        protected override void _CancelMatchmakerStartPartyLevel(int controllerId, MassPartyManager.PartyType partyType, int crossplay, string levelID)
        {
        }

        protected override void _MatchmakerUpdatePartyType(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            SendMessage(26, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_NOT_IMPLEMENTED));
        }

        protected override void _CancelMatchmakerUpdatePartyType(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
        }

        protected override void _MatchmakerRefreshPartyState()
        {
            SendMessage(44, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_NOT_IMPLEMENTED));
        }

        protected override void _CancelMatchmakerRefreshPartyState()
        {
        }

        protected override void _MatchmakerFinishParty(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            SendMessage(28, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_NOT_IMPLEMENTED));
        }

        protected override void _CancelMatchmakerFinishParty(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
        }

        protected override void _MatchmakerJoinParty(int controllerId, string key_id)
        {
            SendMessage(30, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_NOT_IMPLEMENTED));
        }

        protected override void _CancelMatchmakerJoinParty(int controllerId, string key_id)
        {
        }

        protected override void _MatchmakerLeaveParty(int controllerId)
        {
            SendMessage(42, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_NOT_IMPLEMENTED));
        }

        protected override void _CancelMatchmakerLeaveParty(int controllerId)
        {
        }

        protected override void _MatchmakerInviteFriendsToParty(int controllerId)
        {
            SendMessage(48, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_NOT_IMPLEMENTED));
        }

        protected override void _CancelMatchmakerInviteFriendsToParty(int controllerId)
        {
        }

        protected override void _MatchmakerRefreshServerConnection()
        {
            SendMessage(32, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_NOT_IMPLEMENTED));
        }

        protected override void _CancelMatchmakerRefreshServerConnection()
        {
        }

        protected override void _MatchmakerStartNatTraversal()
        {
            SendMessage(34, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_NOT_IMPLEMENTED));
        }

        protected override void _CancelMatchmakerStartNatTraversal()
        {
        }

        protected override void _MatchmakerStopNatTraversal()
        {
            SendMessage(36, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_NOT_IMPLEMENTED));
        }

        protected override void _CancelMatchmakerStopNatTraversal()
        {
        }

        protected override void _MatchmakerGetNatTraversalData()
        {
            SendMessage(38, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_NOT_IMPLEMENTED));
        }

        protected override void _CancelMatchmakerGetNatTraversalData()
        {
        }

        protected override void _MatchmakerCheckNatTraversalRequired()
        {
            SendMessage(40, new ErrorEngineMessage(ServerErrorCode.ERROR_CODE_NOT_IMPLEMENTED));
        }

        protected override void _CancelMatchmakerCheckNatTraversalRequired()
        {
        }

        /// <summary>
        /// Callers of GetCurrentPartyIp get null here and must handle it. The port is 0, the same
        /// as the base default for the virtual port.
        /// </summary>
        protected override string _GetCurrentPartyIp()
        {
            return null;
        }

        protected override int _GetCurrentPartyPort()
        {
            return 0;
        }
    }
}
