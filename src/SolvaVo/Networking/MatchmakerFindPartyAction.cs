/*
 * Searches the matchmaker for a party as a CustomAction. InitAction passes countMax, controller,
 * party type, crossplay and filter to MatchmakerFindParty. CancelAction passes the same values,
 * except countMax, to CancelMatchmakerFindParty. The outcome arrives as message 23, reported as
 * Success, or message 22, reported as an error.
 */
using ProjectBrataDor.Utils;
using SolvaVo.Networking.Internal;

namespace SolvaVo.Networking
{
    public class MatchmakerFindPartyAction : CustomAction
    {
        /// <summary>
        /// Forwarded only to the start call; the cancel call does not take it.
        /// </summary>
        private int countMax;
        private int controllerId;
        private MassPartyManager.PartyType partyType;
        private MassPartyManager.PartyFilter partyFilter;
        private int crossplay;

        /// <summary>
        /// The parameter order differs from the field order: crossplay comes before partyFilter
        /// here, so callers must pass them in this order.
        /// </summary>
        public MatchmakerFindPartyAction(int countMax, int controllerId, MassPartyManager.PartyType partyType, int crossplay, MassPartyManager.PartyFilter partyFilter)
        {
            this.countMax = countMax;
            this.controllerId = controllerId;
            this.partyType = partyType;
            this.crossplay = crossplay;
            this.partyFilter = partyFilter;
        }

        public override string Info()
        {
            return "MatchmakerFindPartyAction " + "countMax: " + countMax + " controllerId: " + controllerId + " partyType: " + partyType + " crossplay: " + crossplay + " partyFilter: " + partyFilter;
        }

        public override void InitAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.MatchmakerFindParty(countMax, controllerId, partyType, crossplay, partyFilter);
        }

        public override void CancelAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.CancelMatchmakerFindParty(controllerId, partyType, crossplay, partyFilter);
        }

        public override void RegisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler(23, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler(22, ActionError);
        }

        public override void UnregisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler(23, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler(22, ActionError);
        }

        private void ActionSuccess(EngineMessage msg)
        {
            Success();
        }

        /// <summary>
        /// When the reply is an ErrorEngineMessage, the log line carries the server's errorCode and
        /// errorText. Any other reply, or null, is logged with the action name only and reported as
        /// Error(0).
        /// </summary>
        private void ActionError(EngineMessage msg)
        {
            ErrorEngineMessage error = msg as ErrorEngineMessage;
            if (error != null)
            {
                DeveloperLog.Log("MatchmakerFindPartyAction error.errorCode: " + error.errorCode + " error.errorText: " + error.errorText, DeveloperLog.LogType.COMMON);
                Error(error.errorCode);
            }
            else
            {
                DeveloperLog.Log("MatchmakerFindPartyAction", DeveloperLog.LogType.COMMON);
                Error(0);
            }
        }
    }
}
