/*
 * Asks the matchmaker to change the party type as a CustomAction. The party type, controller and
 * crossplay value stored by the constructor are sent with MatchmakerUpdatePartyType on start and
 * with CancelMatchmakerUpdatePartyType on cancel. Message 27 reports Success and message 26
 * reports an error.
 */
using ProjectBrataDor.Utils;
using SolvaVo.Networking.Internal;

namespace SolvaVo.Networking
{
    public class MatchmakerUpdatePartyTypeAction : CustomAction
    {
        private int controllerId;
        /// <summary>
        /// The party type sent with the update request; the cancel call repeats the same value.
        /// </summary>
        private MassPartyManager.PartyType partyType;
        private int crossplay;

        public MatchmakerUpdatePartyTypeAction(int controllerId, MassPartyManager.PartyType partyType, int crossplay)
        {
            this.controllerId = controllerId;
            this.partyType = partyType;
            this.crossplay = crossplay;
        }

        public override string Info()
        {
            return "MatchmakerUpdatePartyTypeAction " + "controllerId: " + controllerId + " partyType: " + partyType + " crossplay: " + crossplay;
        }

        public override void InitAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.MatchmakerUpdatePartyType(controllerId, partyType, crossplay);
        }

        public override void CancelAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.CancelMatchmakerUpdatePartyType(controllerId, partyType, crossplay);
        }

        public override void RegisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler(27, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler(26, ActionError);
        }

        /// <summary>
        /// Removes the handlers for ids 27 and 26 that RegisterMessages installed; both lists must
        /// name the same ids and methods.
        /// </summary>
        public override void UnregisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler(27, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler(26, ActionError);
        }

        private void ActionSuccess(EngineMessage msg)
        {
            Success();
        }

        /// <summary>
        /// An ErrorEngineMessage with errorCode 9 is logged with its text and ends the action as
        /// Error(9). Any other reply type, or null, is logged by name and ends it as Error(0).
        /// </summary>
        private void ActionError(EngineMessage msg)
        {
            ErrorEngineMessage error = msg as ErrorEngineMessage;
            if (error != null)
            {
                DeveloperLog.Log("MatchmakerUpdatePartyTypeAction error.errorCode: " + error.errorCode + " error.errorText: " + error.errorText, DeveloperLog.LogType.COMMON);
                Error(error.errorCode);
            }
            else
            {
                DeveloperLog.Log("MatchmakerUpdatePartyTypeAction", DeveloperLog.LogType.COMMON);
                Error(0);
            }
        }
    }
}
