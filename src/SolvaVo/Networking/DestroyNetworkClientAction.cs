/*
 * Stops the network client as a CustomAction. InitAction calls
 * MirrorNetworkManager.MassStopClient, and the outcome arrives as a message: id 11 reports Success
 * and id 15 reports Error(0).
 */
using ProjectBrataDor.Utils;

namespace SolvaVo.Networking
{
    public class DestroyNetworkClientAction : CustomAction
    {
        public override string Info()
        {
            return "DestroyNetworkClientAction";
        }

        public override void InitAction()
        {
            Internal.MirrorNetworkManager.MassStopClient();
        }

        public override void CancelAction()
        {
            Internal.MirrorNetworkManager.CancelMassStopClient();
        }

        public override void RegisterMessages()
        {
            Internal.MirrorNetworkManager.RegisterHandler(11, NetworkClientShutdown);
            Internal.MirrorNetworkManager.RegisterHandler(15, ClientErrorInternal);
        }


        /// <summary>
        /// Removes exactly the two handlers that RegisterMessages added. Method-group delegates
        /// made from the same instance and method compare equal, so each removal matches its
        /// registration.
        /// </summary>
        public override void UnregisterMessages()
        {
            Internal.MirrorNetworkManager.UnregisterHandler(11, NetworkClientShutdown);
            Internal.MirrorNetworkManager.UnregisterHandler(15, ClientErrorInternal);
        }

        private void NetworkClientShutdown(EngineMessage msg)
        {
            Success();
        }

        private void ClientErrorInternal(EngineMessage msg)
        {
            // The message body is not read, so every id 15 reply produces the same code 0.
            Error(0);
        }
    }
}
