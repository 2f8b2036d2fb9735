/*
 * Wraps one asynchronous OnlineNetworkManager request as a CustomAction. InitAction starts the
 * request and CancelAction calls its cancel counterpart. RegisterMessages binds ActionSuccess and
 * ActionError to the matching success and error message types, and UnregisterMessages removes
 * those same bindings. The reply then completes the action through the base class's Success or
 * Error.
 */
using ProjectBrataDor.Utils;

namespace SolvaVo.Networking
{
    public class MatchmakerCheckNatTraversalRequired : CustomAction
    {
        public MatchmakerCheckNatTraversalRequired()
        {
        }

        /// <summary>
        /// The action takes no parameters, so its description is just the fixed name.
        /// </summary>
        public override string Info()
        {
            return "MatchmakerCheckNatTraversalRequired";
        }

        public override void InitAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.MatchmakerCheckNatTraversalRequired();
        }

        public override void CancelAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.CancelMatchmakerCheckNatTraversalRequired();
        }

        public override void RegisterMessages()
        {
            // The same instance methods are passed to UnregisterHandler, so registration and
            // removal name identical delegates.
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler((short)MsgType.AsyncMatchmakerCheckNatTraversalRequiredSuccess, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler((short)MsgType.AsyncMatchmakerCheckNatTraversalRequiredError, ActionError);
        }

        public override void UnregisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler((short)MsgType.AsyncMatchmakerCheckNatTraversalRequiredSuccess, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler((short)MsgType.AsyncMatchmakerCheckNatTraversalRequiredError, ActionError);
        }

        // ------------------------------------

        void ActionSuccess(EngineMessage msg)
        {
            // The payload is ignored; any success reply completes the action.
            Success();
        }

        void ActionError(EngineMessage msg)
        {
            // An ErrorEngineMessage has its code logged and passed to Error(int). Any other
            // message type is logged by name only and ends in the parameterless Error().
            ErrorEngineMessage em = msg as ErrorEngineMessage;
            if (em != null)
            {
                DeveloperLog.Log("MatchmakerCheckNatTraversalRequired error.errorCode: " + em.errorCode + " error.errorText: " + em.errorText, DeveloperLog.LogType.COMMON);
                Error(em.errorCode);
            }
            else
            {
                DeveloperLog.Log("MatchmakerCheckNatTraversalRequired", DeveloperLog.LogType.COMMON);
                Error();
            }
        }
    }
}
