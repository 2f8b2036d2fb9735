
/*
 * Runs MassNetworkManager.InitLocalPlayerPrefab synchronously and reports Success at once. Because
 * it waits for no message, its register, unregister and cancel steps are empty.
 */
namespace SolvaVo.Networking
{
    public class InitLocalPlayerPrefabAction : CustomAction
    {
        public override void InitAction()
        {
            MassNetworkManager.InitLocalPlayerPrefab();
            Success();
        }

        public override string Info()
        {
            return "InitLocalPlayerPrefabAction";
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
