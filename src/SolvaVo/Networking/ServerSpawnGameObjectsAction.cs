
/*
 * Reports Success as soon as it starts and does no other work. Because it waits for no message,
 * its cancel, register and unregister steps are empty.
 */
namespace SolvaVo.Networking
{
    public class ServerSpawnGameObjectsAction : CustomAction
    {
        public override void InitAction()
        {
            Success();
        }

        public override string Info()
        {
            return "ServerSpawnGameObjectsAction";
        }

        public override void CancelAction()
        {
        }

        public override void RegisterMessages()
        {
        }

        public override void UnregisterMessages()
        {
        }
    }
}
