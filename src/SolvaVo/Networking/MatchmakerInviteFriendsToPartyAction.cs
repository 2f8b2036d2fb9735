/*
 * Wraps the OnlineNetworkManager request to invite friends to a party, for one controller, as a
 * CustomAction. InitAction starts the request and CancelAction cancels it, both for the stored
 * controllerId. RegisterMessages binds ActionSuccess and ActionError to the matching success and
 * error message types, and UnregisterMessages removes the same bindings. The reply completes the
 * action through Success or Error.
 */
using ProjectBrataDor.Utils;

namespace SolvaVo.Networking
{
    public class MatchmakerInviteFriendsToPartyAction : CustomAction
    {
        /// <summary>
        /// Set once in the constructor. It is passed unchanged to both the request and its cancel
        /// call, so cancel targets the same controller.
        /// </summary>
        private int controllerId;

        public MatchmakerInviteFriendsToPartyAction(int controllerId)
        {
            this.controllerId = controllerId;
        }

        public override string Info()
        {
            // Example: controllerId 2 gives "MatchmakerInviteFriendsToPartyAction controllerId:
            // 2".
            return "MatchmakerInviteFriendsToPartyAction controllerId: " + controllerId;
        }

        public override void InitAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.MatchmakerInviteFriendsToParty(controllerId);
        }

        public override void CancelAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.CancelMatchmakerInviteFriendsToParty(controllerId);
        }

        public override void RegisterMessages()
        {
            // Removal in UnregisterMessages uses these same methods and message types.
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler((short)MsgType.AsyncMatchmakerInviteFriendsToPartySuccess, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler((short)MsgType.AsyncMatchmakerInviteFriendsToPartyError, ActionError);
        }

        public override void UnregisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler((short)MsgType.AsyncMatchmakerInviteFriendsToPartySuccess, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler((short)MsgType.AsyncMatchmakerInviteFriendsToPartyError, ActionError);
        }

        // ------------------------------------

        void ActionSuccess(EngineMessage msg)
        {
            // The payload is ignored; any success reply completes the action.
            Success();
        }

        void ActionError(EngineMessage msg)
        {
            // An ErrorEngineMessage has its code logged and passed to Error(int); any other type
            // leads to the parameterless Error(). A null errorText prints as empty in the log.
            ErrorEngineMessage em = msg as ErrorEngineMessage;
            if (em != null)
            {
                DeveloperLog.Log("MatchmakerInviteFriendsToPartyAction error.errorCode: " + em.errorCode + " error.errorText: " + em.errorText, DeveloperLog.LogType.COMMON);
                Error(em.errorCode);
            }
            else
            {
                DeveloperLog.Log("MatchmakerInviteFriendsToPartyAction", DeveloperLog.LogType.COMMON);
                Error();
            }
        }
    }
}
