/*
 * Starts the network client against the current party server as a CustomAction. ConnectToClient
 * reads the party address, port and VPort from OnlineNetworkManager and hands them to
 * MirrorNetworkManager.StartClient. The outcome comes back as MirrorNetworkManager messages: ids 8
 * and 28 both end in Success, ids 35, 15 and 11 go through RetryConnection, and id 9 ends in an
 * error whose code depends on VersionAuthenticator.
 */
using ProjectBrataDor.Utils;

namespace SolvaVo.Networking
{
    public class InitNetworkClientAction : CustomAction
    {
        /// <summary>
        /// Counts ConnectToClient calls since the last InitAction. InitAction resets it before
        /// connecting, so after one start it holds 1.
        /// </summary>
        private int connectionCounter;
        private const int ConnectionCounterMax = 4;

        public override string Info()
        {
            return "InitNetworkClientAction";
        }

        public override void InitAction()
        {
            connectionCounter = 0;
            ConnectToClient();
        }

        // Connect to server
        private void ConnectToClient()
        {
            // All three values are read fresh on each call, so a change to the current party
            // between calls is picked up.
            connectionCounter++;
            var serverIp = Internal.OnlineNetworkManager.GetCurrentPartyIp();
            var serverPort = Internal.OnlineNetworkManager.GetCurrentPartyPort();
            var serverVPort = Internal.OnlineNetworkManager.GetCurrentPartyVPort();
            
            Internal.MirrorNetworkManager.StartClient(serverIp, 
                                                      serverPort, 
                                                      serverVPort);
        }

        public override void CancelAction()
        {
            Internal.MirrorNetworkManager.CancelStartClient();
        }

        public override void RegisterMessages()
        {
            Internal.MirrorNetworkManager.RegisterHandler(28, NetworkClientAlreadyActiveError);
            Internal.MirrorNetworkManager.RegisterHandler(35, NetworkClientConfigureError);
            Internal.MirrorNetworkManager.RegisterHandler(8, NetworkClientConnectedInternal);
            Internal.MirrorNetworkManager.RegisterHandler(9, ClientDisconnectedInternal);
            Internal.MirrorNetworkManager.RegisterHandler(15, ClientErrorInternal);
            Internal.MirrorNetworkManager.RegisterHandler(11, NetworkClientShutdown);
        }

        public override void UnregisterMessages()
        {
            Internal.MirrorNetworkManager.UnregisterHandler(28, NetworkClientAlreadyActiveError);
            Internal.MirrorNetworkManager.UnregisterHandler(35, NetworkClientConfigureError);
            Internal.MirrorNetworkManager.UnregisterHandler(8, NetworkClientConnectedInternal);
            Internal.MirrorNetworkManager.UnregisterHandler(9, ClientDisconnectedInternal);
            Internal.MirrorNetworkManager.UnregisterHandler(15, ClientErrorInternal);
            Internal.MirrorNetworkManager.UnregisterHandler(11, NetworkClientShutdown);
        }

        /// <summary>
        /// Handler for id 28: a client that is already active counts as a finished start, not as a
        /// failure.
        /// </summary>
        private void NetworkClientAlreadyActiveError(EngineMessage msg)
        {
            Success();
        }

        private void NetworkClientConfigureError(EngineMessage msg)
        {
            RetryConnection();
        }

        private void ClientErrorInternal(EngineMessage msg)
        {
            RetryConnection();
        }

        private void NetworkClientConnectedInternal(EngineMessage msg)
        {
            Success();
        }

        /// <summary>
        /// If VersionAuthenticator.IsInvalid() returns true, the action fails with -120; otherwise
        /// it fails with 0. The message content itself is not read.
        /// </summary>
        private void ClientDisconnectedInternal(EngineMessage msg)
        {
            if (Internal.VersionAuthenticator.IsInvalid())
                Error(-120);
            else
                Error(0);
        }

        private void NetworkClientShutdown(EngineMessage msg)
        {
            RetryConnection();
        }

        /// <summary>
        /// Ids 35, 15 and 11 all end here, and each reports Error(0).
        /// </summary>
        private void RetryConnection()
        {
            Error(0);
        }
    }
}
