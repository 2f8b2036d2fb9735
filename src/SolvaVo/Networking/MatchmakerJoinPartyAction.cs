/*
 * Wraps the OnlineNetworkManager request to join a party as a CustomAction, using a controller id
 * and a key string. InitAction starts the join and CancelAction cancels it with the same
 * arguments. RegisterMessages binds ActionSuccess and ActionError to the join's success and error
 * message types, and UnregisterMessages removes that same pair. The reply finishes the action
 * through Success or Error.
 */
using ProjectBrataDor.Utils;

namespace SolvaVo.Networking
{
    public class MatchmakerJoinPartyAction : CustomAction
    {
        /// <summary>
        /// Both fields are set once in the constructor. They go unchanged to the join call and to
        /// its cancel call, and both appear in Info.
        /// </summary>
        private int controllerId;
        private string key_id;

        public MatchmakerJoinPartyAction(int controllerId, string key_id)
        {
            this.controllerId = controllerId;
            this.key_id = key_id;
        }

        public override string Info()
        {
            // Example: controllerId 0 and key_id "abc" give "MatchmakerJoinPartyAction
            // controllerId: 0 key_id: abc".
            return "MatchmakerJoinPartyAction controllerId: " + controllerId + " key_id: " + key_id;
        }

        public override void InitAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.MatchmakerJoinParty(controllerId, key_id);
        }

        public override void CancelAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.CancelMatchmakerJoinParty(controllerId, key_id);
        }

        public override void RegisterMessages()
        {
            // UnregisterMessages removes exactly these two bindings, with the same methods.
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler((short)MsgType.AsyncMatchmakerJoinPartySuccess, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler((short)MsgType.AsyncMatchmakerJoinPartyError, ActionError);
        }

        public override void UnregisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler((short)MsgType.AsyncMatchmakerJoinPartySuccess, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler((short)MsgType.AsyncMatchmakerJoinPartyError, ActionError);
        }

        // ------------------------------------

        void ActionSuccess(EngineMessage msg)
        {
            // The success payload is not read; the reply alone completes the action.
            Success();
        }

        void ActionError(EngineMessage msg)
        {
            // An ErrorEngineMessage has its code logged and passed to Error(int). Any other
            // message type is logged by name and ends in Error() with no code.
            ErrorEngineMessage em = msg as ErrorEngineMessage;
            if (em != null)
            {
                DeveloperLog.Log("MatchmakerJoinPartyAction error.errorCode: " + em.errorCode + " error.errorText: " + em.errorText, DeveloperLog.LogType.COMMON);
                Error(em.errorCode);
            }
            else
            {
                DeveloperLog.Log("MatchmakerJoinPartyAction", DeveloperLog.LogType.COMMON);
                Error();
            }
        }
    }
}
