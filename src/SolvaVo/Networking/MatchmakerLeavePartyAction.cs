/*
 * Wraps the OnlineNetworkManager request to leave a party, for one controller, as a CustomAction.
 * InitAction starts the request and CancelAction cancels it, both with the stored controllerId.
 * RegisterMessages binds ActionSuccess and ActionError to the matching success and error message
 * types, and UnregisterMessages removes the same pair. The reply completes the action through
 * Success or Error.
 */
using ProjectBrataDor.Utils;

namespace SolvaVo.Networking
{
    public class MatchmakerLeavePartyAction : CustomAction
    {
        /// <summary>
        /// Set in the constructor and passed unchanged to both the leave call and its cancel call.
        /// </summary>
        private int controllerId;

        public MatchmakerLeavePartyAction(int controllerId)
        {
            this.controllerId = controllerId;
        }

        public override string Info()
        {
            // Example: controllerId 1 gives "MatchmakerLeavePartyAction controllerId: 1".
            return "MatchmakerLeavePartyAction controllerId: " + controllerId;
        }

        public override void InitAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.MatchmakerLeaveParty(controllerId);
        }

        public override void CancelAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.CancelMatchmakerLeaveParty(controllerId);
        }

        public override void RegisterMessages()
        {
            // The same methods and types are passed to UnregisterHandler, keeping the pairs
            // matched.
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler((short)MsgType.AsyncMatchmakerLeavePartySuccess, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler((short)MsgType.AsyncMatchmakerLeavePartyError, ActionError);
        }

        public override void UnregisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler((short)MsgType.AsyncMatchmakerLeavePartySuccess, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler((short)MsgType.AsyncMatchmakerLeavePartyError, ActionError);
        }

        // ------------------------------------

        void ActionSuccess(EngineMessage msg)
        {
            // The payload is ignored; any success reply completes the action.
            Success();
        }

        void ActionError(EngineMessage msg)
        {
            // An ErrorEngineMessage has its code forwarded to Error(int). Any other message type
            // falls back to the parameterless Error(). A null errorText prints as empty.
            ErrorEngineMessage em = msg as ErrorEngineMessage;
            if (em != null)
            {
                DeveloperLog.Log("MatchmakerLeavePartyAction error.errorCode: " + em.errorCode + " error.errorText: " + em.errorText, DeveloperLog.LogType.COMMON);
                Error(em.errorCode);
            }
            else
            {
                DeveloperLog.Log("MatchmakerLeavePartyAction", DeveloperLog.LogType.COMMON);
                Error();
            }
        }
    }
}
