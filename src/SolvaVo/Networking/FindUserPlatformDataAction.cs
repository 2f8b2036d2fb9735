/*
 * Requests a user's platform data for one controller as a CustomAction, with the refresh flag
 * passed along. InitAction hands both stored values to OnlineNetworkManager.FindUserPlatformData.
 * The answer arrives as message 17 for success or message 16 for an error, through the handlers
 * that RegisterMessages installs.
 */
using ProjectBrataDor.Utils;

namespace SolvaVo.Networking
{
    public class FindUserPlatformDataAction : CustomAction
    {
        private int controllerId;
        private bool refresh;

        public FindUserPlatformDataAction(int controllerId, bool refresh)
        {
            this.controllerId = controllerId;
            this.refresh = refresh;
        }

        public override string Info()
        {
            return "FindUserPlatformDataAction " + "controllerId: " + controllerId + " refresh: " + refresh;
        }

        public override void InitAction()
        {
            Internal.OnlineNetworkManager.FindUserPlatformData(controllerId, refresh);
        }

        /// <summary>
        /// This is empty, so unlike the other online actions here, a cancel sends no cancel request
        /// to OnlineNetworkManager.
        /// </summary>
        public override void CancelAction()
        {
        }

        public override void RegisterMessages()
        {
            Internal.OnlineNetworkManager.RegisterHandler(17, ActionSuccess);
            Internal.OnlineNetworkManager.RegisterHandler(16, ActionError);
        }

        public override void UnregisterMessages()
        {
            Internal.OnlineNetworkManager.UnregisterHandler(17, ActionSuccess);
            Internal.OnlineNetworkManager.UnregisterHandler(16, ActionError);
        }

        private void ActionSuccess(EngineMessage msg)
        {
            Success();
        }

        /// <summary>
        /// The as cast gives null for any other message type. In that case only the action name is
        /// logged and code 0 is reported instead of a server code.
        /// </summary>
        private void ActionError(EngineMessage msg)
        {
            ErrorEngineMessage error = msg as ErrorEngineMessage;
            if (error != null)
            {
                DeveloperLog.Log("FindUserPlatformDataAction error.errorCode: " + error.errorCode + " error.errorText: " + error.errorText, DeveloperLog.LogType.COMMON);
                Error(error.errorCode);
            }
            else
            {
                DeveloperLog.Log("FindUserPlatformDataAction", DeveloperLog.LogType.COMMON);
                Error(0);
            }
        }
    }
}
