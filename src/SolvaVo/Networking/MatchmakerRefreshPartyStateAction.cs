/*
 * Refreshes the matchmaker's party state as a CustomAction. Neither the start call nor the cancel
 * call takes arguments, so the action carries no request data. The reply is message 45 for Success
 * or message 44 for an error.
 */
using ProjectBrataDor.Utils;

namespace SolvaVo.Networking
{
    public class MatchmakerRefreshPartyStateAction : CustomAction
    {
        private int controllerId;

        public MatchmakerRefreshPartyStateAction()
        {
        }

        public override string Info()
        {
            return "MatchmakerRefreshPartyStateAction";
        }

        /// <summary>
        /// This only starts the refresh; the action ends when message 45 or 44 reaches a handler.
        /// </summary>
        public override void InitAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.MatchmakerRefreshPartyState();
        }

        /// <summary>
        /// Sends the cancel without arguments, matching the argument-free start.
        /// </summary>
        public override void CancelAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.CancelMatchmakerRefreshPartyState();
        }

        public override void RegisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler(45, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler(44, ActionError);
        }

        public override void UnregisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler(45, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler(44, ActionError);
        }

        private void ActionSuccess(EngineMessage msg)
        {
            Success();
        }

        /// <summary>
        /// With an ErrorEngineMessage, the server's code is logged with its text and passed to
        /// Error. Otherwise only the action name is logged and the code is 0.
        /// </summary>
        private void ActionError(EngineMessage msg)
        {
            ErrorEngineMessage error = msg as ErrorEngineMessage;
            if (error != null)
            {
                DeveloperLog.Log("MatchmakerRefreshPartyStateAction error.errorCode: " + error.errorCode + " error.errorText: " + error.errorText, DeveloperLog.LogType.COMMON);
                Error(error.errorCode);
            }
            else
            {
                DeveloperLog.Log("MatchmakerRefreshPartyStateAction", DeveloperLog.LogType.COMMON);
                Error(0);
            }
        }
    }
}
