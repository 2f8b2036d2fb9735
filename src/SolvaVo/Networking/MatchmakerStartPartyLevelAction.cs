/*
 * Asks the matchmaker to start a party level as a CustomAction. The controller, party type,
 * crossplay value and level_id given to the constructor go unchanged to both
 * MatchmakerStartPartyLevel and CancelMatchmakerStartPartyLevel, so the cancel refers to the same
 * request. Message 47 ends the action with Success and message 46 ends it with an error.
 */
using ProjectBrataDor.Utils;
using SolvaVo.Networking.Internal;

namespace SolvaVo.Networking
{
    public class MatchmakerStartPartyLevelAction : CustomAction
    {
        private int controllerId;
        private MassPartyManager.PartyType partyType;
        private int crossplay;
        /// <summary>
        /// Passed through exactly as given; this class does no validation on it before it reaches
        /// OnlineNetworkManager.
        /// </summary>
        private string level_id;

        public MatchmakerStartPartyLevelAction(int controllerId, MassPartyManager.PartyType partyType, int crossplay, string level_id)
        {
            this.controllerId = controllerId;
            this.partyType = partyType;
            this.crossplay = crossplay;
            this.level_id = level_id;
        }

        public override string Info()
        {
            return "MatchmakerStartPartyLevelAction " + "controllerId: " + controllerId + " partyType: " + partyType + " crossplay: " + crossplay + " level_id: " + level_id;
        }

        /// <summary>
        /// This only sends the request; completion depends on a later message 47 or 46.
        /// </summary>
        public override void InitAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.MatchmakerStartPartyLevel(controllerId, partyType, crossplay, level_id);
        }

        public override void CancelAction()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.CancelMatchmakerStartPartyLevel(controllerId, partyType, crossplay, level_id);
        }

        public override void RegisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler(47, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.RegisterHandler(46, ActionError);
        }

        public override void UnregisterMessages()
        {
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler(47, ActionSuccess);
            SolvaVo.Networking.Internal.OnlineNetworkManager.UnregisterHandler(46, ActionError);
        }

        private void ActionSuccess(EngineMessage msg)
        {
            Success();
        }

        /// <summary>
        /// An ErrorEngineMessage with errorCode 5 is logged with its text and reported as Error(5).
        /// A message of another type, or null, gives Error(0).
        /// </summary>
        private void ActionError(EngineMessage msg)
        {
            ErrorEngineMessage error = msg as ErrorEngineMessage;
            if (error != null)
            {
                DeveloperLog.Log("MatchmakerStartPartyLevelAction error.errorCode: " + error.errorCode + " error.errorText: " + error.errorText, DeveloperLog.LogType.COMMON);
                Error(error.errorCode);
            }
            else
            {
                DeveloperLog.Log("MatchmakerStartPartyLevelAction", DeveloperLog.LogType.COMMON);
                Error(0);
            }
        }
    }
}
