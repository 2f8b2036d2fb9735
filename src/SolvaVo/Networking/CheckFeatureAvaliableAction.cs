/*
 * Wraps one feature-availability check for a controller as a CustomAction. InitAction asks
 * OnlineNetworkManager to start the check, and the result arrives later as a message: id 51 goes
 * to ActionSuccess and id 50 to ActionError, and each reports to the base class through Success or
 * Error. CancelAction withdraws the check for the same controllerId.
 */
using ProjectBrataDor.Utils;

namespace SolvaVo.Networking
{
    public class CheckFeatureAvaliableAction : CustomAction
    {
        private int controllerId;

        public CheckFeatureAvaliableAction(int controllerId)
        {
            this.controllerId = controllerId;
        }

        public override string Info()
        {
            return "CheckFeatureAvaliableAction " + "controllerId: " + controllerId;
        }

        public override void InitAction()
        {
            Internal.OnlineNetworkManager.CheckFeatureAvaliable(controllerId);
        }

        public override void CancelAction()
        {
            Internal.OnlineNetworkManager.CancelCheckFeatureAvaliable(controllerId);
        }

        public override void RegisterMessages()
        {
            Internal.OnlineNetworkManager.RegisterHandler(51, ActionSuccess);
            Internal.OnlineNetworkManager.RegisterHandler(50, ActionError);
        }

        public override void UnregisterMessages()
        {
            Internal.OnlineNetworkManager.UnregisterHandler(51, ActionSuccess);
            Internal.OnlineNetworkManager.UnregisterHandler(50, ActionError);
        }

        private void ActionSuccess(EngineMessage msg)
        {
            Success();
        }

        /// <summary>
        /// A reply that is not an ErrorEngineMessage, including null, has no code of its own, so it
        /// is logged by name only and reported as Error(0). An ErrorEngineMessage with errorCode 7
        /// is logged with its text and passed on as Error(7).
        /// </summary>
        private void ActionError(EngineMessage msg)
        {
            ErrorEngineMessage error = msg as ErrorEngineMessage;
            if (error != null)
            {
                DeveloperLog.Log("CheckFeatureAvaliableAction error.errorCode: " + error.errorCode + " error.errorText: " + error.errorText, DeveloperLog.LogType.COMMON);
                Error(error.errorCode);
            }
            else
            {
                DeveloperLog.Log("CheckFeatureAvaliableAction", DeveloperLog.LogType.COMMON);
                Error(0);
            }
        }
    }
}
