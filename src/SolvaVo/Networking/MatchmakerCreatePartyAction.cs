/*
 * Asks the matchmaker to create a party as a CustomAction. The controller, party type and
 * crossplay value given to the constructor are passed unchanged to both MatchmakerCreateParty and
 * CancelMatchmakerCreateParty, so a cancel names the same request that was started. The reply is
 * message 21 for success or message 20 for an error, routed through the handlers added in
 * RegisterMessages.
 */
using ProjectBrataDor.Utils;
using SolvaVo.Networking.Internal;

namespace SolvaVo.Networking
{
    public class MatchmakerCreatePartyAction : CustomAction
    {
        private int controllerId;
        private MassPartyManager.PartyType partyType;
        /// <summary>
        /// Held as an int and forwarded as is; this class gives its values no meaning of its own.
        /// </summary>
        private int crossplay;

        public MatchmakerCreatePartyAction(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            this.controllerId = controllerId;
            this.partyType = partyType;
            this.crossplay = crossplay;
        }

        public override string Info()
        {
            return "MatchmakerCreatePartyAction " + "controllerId: " + controllerId + " partyType: " + partyType + " crossplay: " + crossplay;
        }

        public override void InitAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.MatchmakerCreateParty(controllerId, partyType, crossplay);
        }

        public override void CancelAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.CancelMatchmakerCreateParty(controllerId, partyType, crossplay);
        }

        public override void RegisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler(21, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler(20, ActionError);
        }

        public override void UnregisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler(21, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler(20, ActionError);
        }

        private void ActionSuccess(EngineMessage msg)
        {
            Success();
        }

        /// <summary>
        /// An ErrorEngineMessage with errorCode 12 is logged with its text and ends the action as
        /// Error(12). A reply of another type, or null, gives Error(0).
        /// </summary>
        private void ActionError(EngineMessage msg)
        {
            ErrorEngineMessage error = msg as ErrorEngineMessage;
            if (error != null)
            {
                DeveloperLog.Log("MatchmakerCreatePartyAction error.errorCode: " + error.errorCode + " error.errorText: " + error.errorText, DeveloperLog.LogType.COMMON);
                Error(error.errorCode);
            }
            else
            {
                DeveloperLog.Log("MatchmakerCreatePartyAction", DeveloperLog.LogType.COMMON);
                Error(0);
            }
        }
    }
}
