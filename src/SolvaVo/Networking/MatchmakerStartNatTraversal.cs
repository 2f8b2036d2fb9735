/*
 * Wraps the OnlineNetworkManager request to start NAT traversal as a CustomAction. InitAction
 * starts it and CancelAction calls the matching cancel method. RegisterMessages binds
 * ActionSuccess and ActionError to the start request's success and error message types, and
 * UnregisterMessages removes the same pair. The reply completes the action through Success or
 * Error.
 */
using ProjectBrataDor.Utils;

namespace SolvaVo.Networking
{
    public class MatchmakerStartNatTraversal : CustomAction
    {
        public MatchmakerStartNatTraversal()
        {
        }

        /// <summary>
        /// The action has no parameters, so its description is the fixed name.
        /// </summary>
        public override string Info()
        {
            return "MatchmakerStartNatTraversal";
        }

        public override void InitAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.MatchmakerStartNatTraversal();
        }

        public override void CancelAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.CancelMatchmakerStartNatTraversal();
        }

        public override void RegisterMessages()
        {
            // These two bindings are removed in UnregisterMessages with the same methods.
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler((short)MsgType.AsyncMatchmakerStartNatTraversalSuccess, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler((short)MsgType.AsyncMatchmakerStartNatTraversalError, ActionError);
        }

        public override void UnregisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler((short)MsgType.AsyncMatchmakerStartNatTraversalSuccess, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler((short)MsgType.AsyncMatchmakerStartNatTraversalError, ActionError);
        }

        // ------------------------------------

        void ActionSuccess(EngineMessage msg)
        {
            // The success payload is not read; the reply only completes the action.
            Success();
        }

        void ActionError(EngineMessage msg)
        {
            // An ErrorEngineMessage has its code passed to Error(int); any other message type
            // leads to the parameterless Error(). Each path logs before completing.
            ErrorEngineMessage em = msg as ErrorEngineMessage;
            if (em != null)
            {
                DeveloperLog.Log("MatchmakerStartNatTraversal error.errorCode: " + em.errorCode + " error.errorText: " + em.errorText, DeveloperLog.LogType.COMMON);
                Error(em.errorCode);
            }
            else
            {
                DeveloperLog.Log("MatchmakerStartNatTraversal", DeveloperLog.LogType.COMMON);
                Error();
            }
        }
    }
}
