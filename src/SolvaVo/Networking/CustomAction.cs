/*
 * Base class for one step in an action chain. Start hooks the step's message handlers before
 * InitAction runs, so replies raised during InitAction are still caught. The step finishes by
 * calling Success or Error. Both unhook the handlers and only flag the owning queue, which
 * advances on its next Update.
 */
namespace SolvaVo.Networking
{
    public abstract class CustomAction
    {
        public const int ERROR_CODE_DEFAULT = 0;
        public const int ERROR_CODE_USER_CANCEL = -110;

        protected CustomActionQueue customActionQueue;

        public void SetQueue(CustomActionQueue customActionQueue)
        {
            this.customActionQueue = customActionQueue;
        }

        public void Start()
        {
            RegisterMessages();
            InitAction();
        }

        public void Clear()
        {
            UnregisterMessages();
        }

        public void Cancel()
        {
            CancelAction();
        }

        public abstract void InitAction();
        public abstract void RegisterMessages();
        public abstract void UnregisterMessages();
        public abstract void CancelAction();
        public abstract string Info();

        /// <summary>
        /// Needs the queue set beforehand; CustomActionQueue.AddAction does that.
        /// </summary>
        public void Success()
        {
            UnregisterMessages();
            customActionQueue.Success();
        }

        public void Error(int errorCode = ERROR_CODE_DEFAULT)
        {
            UnregisterMessages();
            customActionQueue.Error(errorCode);
        }

        public virtual void Update(float time)
        {
        }
    }
}
