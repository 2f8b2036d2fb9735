/*
 * Wraps the asynchronous OnlineNetworkManager request for NAT traversal data as a CustomAction.
 * InitAction starts the request and CancelAction calls its cancel counterpart. RegisterMessages
 * binds ActionSuccess and ActionError to the matching success and error message types, and
 * UnregisterMessages removes the same pair. The reply completes the action through Success or
 * Error.
 */
using ProjectBrataDor.Utils;

namespace SolvaVo.Networking
{
    public class MatchmakerGetNatTraversalData : CustomAction
    {
        public MatchmakerGetNatTraversalData()
        {
        }

        /// <summary>
        /// The action has no parameters, so its description is just the fixed name.
        /// </summary>
        public override string Info()
        {
            return "MatchmakerGetNatTraversalData";
        }

        public override void InitAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.MatchmakerGetNatTraversalData();
        }

        public override void CancelAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.CancelMatchmakerGetNatTraversalData();
        }

        public override void RegisterMessages()
        {
            // Unregistering uses these same handler methods, so the pairs must stay in step when
            // message types change.
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler((short)MsgType.AsyncMatchmakerGetNatTraversalDataSuccess, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler((short)MsgType.AsyncMatchmakerGetNatTraversalDataError, ActionError);
        }

        public override void UnregisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler((short)MsgType.AsyncMatchmakerGetNatTraversalDataSuccess, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler((short)MsgType.AsyncMatchmakerGetNatTraversalDataError, ActionError);
        }

        // ------------------------------------

        void ActionSuccess(EngineMessage msg)
        {
            // The reply's payload is not read here; success only completes the action.
            Success();
        }

        void ActionError(EngineMessage msg)
        {
            // An ErrorEngineMessage has its code forwarded to Error(int). Any other message type
            // falls back to the parameterless Error(). Both paths log first.
            ErrorEngineMessage em = msg as ErrorEngineMessage;
            if (em != null)
            {
                DeveloperLog.Log("MatchmakerGetNatTraversalData error.errorCode: " + em.errorCode + " error.errorText: " + em.errorText, DeveloperLog.LogType.COMMON);
                Error(em.errorCode);
            }
            else
            {
                DeveloperLog.Log("MatchmakerGetNatTraversalData", DeveloperLog.LogType.COMMON);
                Error();
            }
        }
    }
}
