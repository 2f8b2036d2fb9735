/*
 * Wraps the OnlineNetworkManager request to stop NAT traversal as a CustomAction. InitAction
 * starts it and CancelAction calls the matching cancel method. RegisterMessages binds
 * ActionSuccess and ActionError to the stop request's success and error message types, and
 * UnregisterMessages removes that same pair. The reply completes the action through Success or
 * Error.
 */
using ProjectBrataDor.Utils;

namespace SolvaVo.Networking
{
    public class MatchmakerStopNatTraversal : CustomAction
    {
        public MatchmakerStopNatTraversal()
        {
        }

        /// <summary>
        /// The action has no parameters, so its description is the fixed name.
        /// </summary>
        public override string Info()
        {
            return "MatchmakerStopNatTraversal";
        }

        public override void InitAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.MatchmakerStopNatTraversal();
        }

        public override void CancelAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.CancelMatchmakerStopNatTraversal();
        }

        public override void RegisterMessages()
        {
            // UnregisterMessages removes exactly these bindings, using the same methods.
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler((short)MsgType.AsyncMatchmakerStopNatTraversalSuccess, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler((short)MsgType.AsyncMatchmakerStopNatTraversalError, ActionError);
        }

        public override void UnregisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler((short)MsgType.AsyncMatchmakerStopNatTraversalSuccess, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler((short)MsgType.AsyncMatchmakerStopNatTraversalError, ActionError);
        }

        // ------------------------------------

        void ActionSuccess(EngineMessage msg)
        {
            // The payload is ignored; any success reply completes the action.
            Success();
        }

        void ActionError(EngineMessage msg)
        {
            // An ErrorEngineMessage has its code handed to Error(int); any other message type
            // falls back to Error() with no code. Both paths log first.
            ErrorEngineMessage em = msg as ErrorEngineMessage;
            if (em != null)
            {
                DeveloperLog.Log("MatchmakerStopNatTraversal error.errorCode: " + em.errorCode + " error.errorText: " + em.errorText, DeveloperLog.LogType.COMMON);
                Error(em.errorCode);
            }
            else
            {
                DeveloperLog.Log("MatchmakerStopNatTraversal", DeveloperLog.LogType.COMMON);
                Error();
            }
        }
    }
}
