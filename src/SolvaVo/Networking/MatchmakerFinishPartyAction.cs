/*
 * Asks the matchmaker to finish a party as a CustomAction. InitAction sends MatchmakerFinishParty
 * and CancelAction sends CancelMatchmakerFinishParty, both with the controller, party type and
 * crossplay values stored by the constructor. The result is message 29, which reports Success, or
 * message 28, which reports an error carrying the server code when one is present.
 */
using ProjectBrataDor.Utils;
using SolvaVo.Networking.Internal;

namespace SolvaVo.Networking
{
    public class MatchmakerFinishPartyAction : CustomAction
    {
        private int controllerId;
        private MassPartyManager.PartyType partyType;
        private int crossplay;

        public MatchmakerFinishPartyAction(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            this.controllerId = controllerId;
            this.partyType = partyType;
            this.crossplay = crossplay;
        }

        public override string Info()
        {
            return "MatchmakerFinishPartyAction " + "controllerId: " + controllerId + " partyType: " + partyType + " crossplay: " + crossplay;
        }

        public override void InitAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.MatchmakerFinishParty(controllerId, partyType, crossplay);
        }

        public override void CancelAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.CancelMatchmakerFinishParty(controllerId, partyType, crossplay);
        }

        public override void RegisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler(29, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler(28, ActionError);
        }

        /// <summary>
        /// Drops the pair added in RegisterMessages; the ids and methods here must match that list
        /// one for one.
        /// </summary>
        public override void UnregisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler(29, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler(28, ActionError);
        }

        private void ActionSuccess(EngineMessage msg)
        {
            Success();
        }

        /// <summary>
        /// An ErrorEngineMessage with errorCode 3 ends the action with Error(3) after its code and
        /// text are logged. A message of another type ends it with Error(0).
        /// </summary>
        private void ActionError(EngineMessage msg)
        {
            ErrorEngineMessage error = msg as ErrorEngineMessage;
            if (error != null)
            {
                DeveloperLog.Log("MatchmakerFinishPartyAction error.errorCode: " + error.errorCode + " error.errorText: " + error.errorText, DeveloperLog.LogType.COMMON);
                Error(error.errorCode);
            }
            else
            {
                DeveloperLog.Log("MatchmakerFinishPartyAction", DeveloperLog.LogType.COMMON);
                Error(0);
            }
        }
    }
}
