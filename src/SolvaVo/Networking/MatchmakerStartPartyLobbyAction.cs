/*
 * Asks the matchmaker to start a party lobby as a CustomAction. InitAction sends
 * MatchmakerStartPartyLobby and CancelAction sends CancelMatchmakerStartPartyLobby, both with the
 * controller, party type and crossplay value fixed at construction. Message 25 reports Success and
 * message 24 reports an error, each through the handlers that RegisterMessages adds.
 */
using ProjectBrataDor.Utils;
using SolvaVo.Networking.Internal;

namespace SolvaVo.Networking
{
    public class MatchmakerStartPartyLobbyAction : CustomAction
    {
        /// <summary>
        /// These three fields are set once in the constructor and are the only inputs to both the
        /// start call and the cancel call.
        /// </summary>
        private int controllerId;
        private MassPartyManager.PartyType partyType;
        private int crossplay;

        public MatchmakerStartPartyLobbyAction(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            this.controllerId = controllerId;
            this.partyType = partyType;
            this.crossplay = crossplay;
        }

        public override string Info()
        {
            return "MatchmakerStartPartyLobbyAction " + "controllerId: " + controllerId + " partyType: " + partyType + " crossplay: " + crossplay;
        }

        public override void InitAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.MatchmakerStartPartyLobby(controllerId, partyType, crossplay);
        }

        public override void CancelAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.CancelMatchmakerStartPartyLobby(controllerId, partyType, crossplay);
        }

        public override void RegisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler(25, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler(24, ActionError);
        }

        public override void UnregisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler(25, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler(24, ActionError);
        }

        private void ActionSuccess(EngineMessage msg)
        {
            Success();
        }

        /// <summary>
        /// When the reply is an ErrorEngineMessage, its errorCode and errorText are logged and the
        /// code goes to Error, so the caller sees the server's value. Other replies are logged by
        /// name and end with code 0.
        /// </summary>
        private void ActionError(EngineMessage msg)
        {
            ErrorEngineMessage error = msg as ErrorEngineMessage;
            if (error != null)
            {
                DeveloperLog.Log("MatchmakerStartPartyLobbyAction error.errorCode: " + error.errorCode + " error.errorText: " + error.errorText, DeveloperLog.LogType.COMMON);
                Error(error.errorCode);
            }
            else
            {
                DeveloperLog.Log("MatchmakerStartPartyLobbyAction", DeveloperLog.LogType.COMMON);
                Error(0);
            }
        }
    }
}
