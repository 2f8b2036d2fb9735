/*
 * Logs in the user on one controller as a CustomAction. InitAction sends LoginUser to
 * OnlineNetworkManager, and CancelAction sends CancelLoginUser for the same controllerId. The
 * answer is message 19, which reports Success, or message 18, which reports an error.
 */
using ProjectBrataDor.Utils;

namespace SolvaVo.Networking
{
    public class LoginUserAction : CustomAction
    {
        /// <summary>
        /// Identifies which local controller the login and its cancel refer to.
        /// </summary>
        private int controllerId;

        public LoginUserAction(int controllerId)
        {
            this.controllerId = controllerId;
        }

        public override string Info()
        {
            return "LoginUserAction " + "controllerId: " + controllerId;
        }

        public override void InitAction()
        {
            Internal.OnlineNetworkManager.LoginUser(controllerId);
        }

        public override void CancelAction()
        {
            Internal.OnlineNetworkManager.CancelLoginUser(controllerId);
        }

        public override void RegisterMessages()
        {
            Internal.OnlineNetworkManager.RegisterHandler(19, ActionSuccess);
            Internal.OnlineNetworkManager.RegisterHandler(18, ActionError);
        }

        public override void UnregisterMessages()
        {
            Internal.OnlineNetworkManager.UnregisterHandler(19, ActionSuccess);
            Internal.OnlineNetworkManager.UnregisterHandler(18, ActionError);
        }

        private void ActionSuccess(EngineMessage msg)
        {
            Success();
        }

        /// <summary>
        /// A typed ErrorEngineMessage has its errorCode and text written to the log and its code
        /// passed to Error. Anything else, null included, is logged by name only and becomes
        /// Error(0).
        /// </summary>
        private void ActionError(EngineMessage msg)
        {
            ErrorEngineMessage error = msg as ErrorEngineMessage;
            if (error != null)
            {
                DeveloperLog.Log("LoginUserAction error.errorCode: " + error.errorCode + " error.errorText: " + error.errorText, DeveloperLog.LogType.COMMON);
                Error(error.errorCode);
            }
            else
            {
                DeveloperLog.Log("LoginUserAction", DeveloperLog.LogType.COMMON);
                Error(0);
            }
        }
    }
}
