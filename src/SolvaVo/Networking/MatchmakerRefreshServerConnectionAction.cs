/*
 * Wraps the OnlineNetworkManager request to refresh the matchmaker server connection as a
 * CustomAction. InitAction starts the refresh and CancelAction calls its cancel counterpart.
 * RegisterMessages binds ActionSuccess and ActionError to the matching success and error message
 * types, and UnregisterMessages removes the same bindings. The reply completes the action through
 * the base class's Success or Error.
 */
using ProjectBrataDor.Utils;

namespace SolvaVo.Networking
{
    public class MatchmakerRefreshServerConnectionAction : CustomAction
    {
        public MatchmakerRefreshServerConnectionAction()
        {
        }

        /// <summary>
        /// The action takes no parameters, so the description is the fixed name alone.
        /// </summary>
        public override string Info()
        {
            return "MatchmakerRefreshServerConnectionAction";
        }

        public override void InitAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.MatchmakerRefreshServerConnection();
        }

        public override void CancelAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.CancelMatchmakerRefreshServerConnection();
        }

        public override void RegisterMessages()
        {
            // UnregisterMessages passes these same methods, so a change to one list must be
            // mirrored in the other.
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler((short)MsgType.AsyncMatchmakerRefreshServerConnectionSuccess, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler((short)MsgType.AsyncMatchmakerRefreshServerConnectionError, ActionError);
        }

        public override void UnregisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler((short)MsgType.AsyncMatchmakerRefreshServerConnectionSuccess, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler((short)MsgType.AsyncMatchmakerRefreshServerConnectionError, ActionError);
        }

        // ------------------------------------

        void ActionSuccess(EngineMessage msg)
        {
            // The payload is ignored; any success reply completes the action.
            Success();
        }

        void ActionError(EngineMessage msg)
        {
            // An ErrorEngineMessage has its code logged and handed to Error(int). Any other
            // message type is logged by name and ends in the parameterless Error().
            ErrorEngineMessage em = msg as ErrorEngineMessage;
            if (em != null)
            {
                DeveloperLog.Log("MatchmakerRefreshServerConnectionAction error.errorCode: " + em.errorCode + " error.errorText: " + em.errorText, DeveloperLog.LogType.COMMON);
                Error(em.errorCode);
            }
            else
            {
                DeveloperLog.Log("MatchmakerRefreshServerConnectionAction", DeveloperLog.LogType.COMMON);
                Error();
            }
        }
    }
}
