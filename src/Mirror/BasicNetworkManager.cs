using System;
using System.Collections.Generic;
using SolvaVo.Networking.Internal;

namespace Mirror
{
    /// <summary>
    /// The project's network manager: party states, the game synchronization led by the server,
    /// JSON messages and the hook for custom spawn handlers. The server sends a target state; each
    /// peer that waits for a synchronization gets it through the registered start action, reaches
    /// it and reports back with FinishGameSynchronization.
    /// </summary>
    public class BasicNetworkManager : NetworkManager
    {
        public enum PartyStates : byte
        {
            Invalid = 0,
            MenuMap = 1,
            MenuRooster = 2,
            MenuGameOver = 3,
            MenuSummary = 4,
            GameLoadLevel = 5,
            GameInProgress = 6
        }

        /// <summary>
        /// The party states that FSM actions pick as a synchronization target.
        /// </summary>
        public enum StateEnum
        {
            Invalid = 0,
            MenuMap = 1,
            MenuRooster = 2,
            MenuGameOver = 3,
            MenuSummary = 4,
            GameLoadLevel = 5,
            GameInProgress = 6
        }

        /// <summary>
        /// State and option pairs of the story extra menus: (Gameplay, Menu) goes back to the map
        /// menu, (GameplayMenu, MenuLoading*) reloads the level in game or at the story.
        /// </summary>
        public enum CustomGameState
        {
            Menu = 0,
            Gameplay = 1,
            GameplayMenu = 5,
            MenuLoadingIngame = 6,
            MenuLoadingStory = 7
        }

        private static Action<GameSynchronizationMessage, GameSynchronizationMessage> startGameSynchronizationAction;
        private static Action setCustomPrefabsAction;
        private static Action<NetworkConnection, JsonMessage> serverJsonMessageAction;
        private static Action<NetworkConnection, JsonMessage> clientJsonMessageAction;

        private GameSynchronizationMessage currentMessage = new GameSynchronizationMessage();
        private GameSynchronizationMessage targetMessage = new GameSynchronizationMessage();
        private GameSynchronizationMessage serverTargetMessage = new GameSynchronizationMessage();
        private bool serverTargetReceived;
        private bool serverTargetChanged;
        private bool waitingForSynchronization;

        // on the server: the target each client connection reported as reached
        private readonly Dictionary<int, GameSynchronizationMessage> finishedMessages = new Dictionary<int, GameSynchronizationMessage>();

        public static new BasicNetworkManager singleton
        {
            get { return NetworkManager.singleton as BasicNetworkManager; }
        }

        #region states
        public byte GetCurrentState()
        {
            return currentMessage.state;
        }

        public void SetCurrentState(byte state)
        {
            currentMessage.Refresh(state);
        }

        public void SetTargetState(byte state, bool refreshData)
        {
            if (refreshData)
            {
                targetMessage.Refresh(state);
            }
            else
            {
                targetMessage.state = state;
            }
        }

        public void ResetCurrentOption()
        {
            currentMessage.ResetOption();
        }

        public void ResetTargetOption()
        {
            targetMessage.ResetOption();
        }

        public static GameSynchronizationMessage GetCurrentMessage()
        {
            return singleton != null ? singleton.currentMessage : null;
        }

        public static GameSynchronizationMessage GetServerTargetMessage()
        {
            return singleton != null ? singleton.serverTargetMessage : null;
        }
        #endregion

        #region game synchronization
        public static void RegisterStartGameSynchronizationAction(Action<GameSynchronizationMessage, GameSynchronizationMessage> action)
        {
            startGameSynchronizationAction -= action;
            startGameSynchronizationAction += action;
        }

        public static void UnregisterStartGameSynchronizationAction(Action<GameSynchronizationMessage, GameSynchronizationMessage> action)
        {
            startGameSynchronizationAction -= action;
        }

        public static void ServerGameSynchronization(byte state)
        {
            ServerGameSynchronization(state, SyncOption.None);
        }

        /// <summary>
        /// Server only: sends the target state, with the game data of that state, to every client.
        /// </summary>
        public static void ServerGameSynchronization(int state, int option)
        {
            if (singleton == null || !NetworkServer.active)
            {
                return;
            }
            GameSynchronizationMessage message = new GameSynchronizationMessage((byte)state);
            message.SetOption((byte)option);
            singleton.finishedMessages.Clear();
            singleton.SetServerTarget(message);
            NetworkServer.SendToAll(new GameSynchronizationMessageData { message = message });
        }

        /// <summary>
        /// Lets the start action run once more: at once for a new target or one this peer has
        /// not reached, otherwise when the next target arrives. Also turns the transport back on.
        /// </summary>
        public static void WaitForSupportedGameSynchronization()
        {
            if (singleton != null)
            {
                singleton.waitingForSynchronization = true;
                if (singleton.transport != null)
                {
                    singleton.transport.enabled = true;
                }
            }
        }

        /// <summary>
        /// A client reports the server target as reached and takes it as its current state. The
        /// server succeeds only once every client has reported the current target.
        /// </summary>
        public static bool FinishGameSynchronization()
        {
            BasicNetworkManager manager = singleton;
            if (manager == null || !manager.serverTargetReceived)
            {
                return false;
            }
            GameSynchronizationMessage target = manager.serverTargetMessage;
            if (NetworkServer.active)
            {
                foreach (NetworkConnectionToClient conn in NetworkServer.connections.Values)
                {
                    if (conn != NetworkServer.localConnection &&
                        !(manager.finishedMessages.TryGetValue(conn.connectionId, out GameSynchronizationMessage finished) && finished.state == target.state && finished.option == target.option))
                    {
                        return false;
                    }
                }
            }
            else if (NetworkClient.isConnected)
            {
                NetworkClient.Send(new GameSynchronizationMessageData { message = target });
            }
            else
            {
                return false;
            }
            manager.currentMessage.Refresh(target.state);
            manager.currentMessage.SetOption(target.option);
            return true;
        }

        /// <summary>
        /// Stops the transport until the next WaitForSupportedGameSynchronization, so that no
        /// message is taken in during a menu transition.
        /// </summary>
        public static void DisableTransport()
        {
            if (singleton != null && singleton.transport != null)
            {
                singleton.transport.enabled = false;
            }
        }

        private void SetServerTarget(GameSynchronizationMessage message)
        {
            serverTargetMessage = message;
            serverTargetReceived = true;
            serverTargetChanged = true;
        }

        private void Update()
        {
            if (waitingForSynchronization && serverTargetReceived && (serverTargetChanged || currentMessage.state != serverTargetMessage.state))
            {
                waitingForSynchronization = false;
                serverTargetChanged = false;
                startGameSynchronizationAction?.Invoke(currentMessage, serverTargetMessage);
            }
        }
        #endregion

        #region custom prefabs
        public static void RegisterSetCustomPrefabs(Action action)
        {
            setCustomPrefabsAction -= action;
            setCustomPrefabsAction += action;
        }

        public static void UnregisterSetCustomPrefabs(Action action)
        {
            setCustomPrefabsAction -= action;
        }
        #endregion

        #region json messages
        public static void RegisterServerJsonMessage(Action<NetworkConnection, JsonMessage> action)
        {
            serverJsonMessageAction -= action;
            serverJsonMessageAction += action;
        }

        public static void UnregisterServerJsonMessage(Action<NetworkConnection, JsonMessage> action)
        {
            serverJsonMessageAction -= action;
        }

        public static void RegisterClientJsonMessage(Action<NetworkConnection, JsonMessage> action)
        {
            clientJsonMessageAction -= action;
            clientJsonMessageAction += action;
        }

        public static void UnregisterClientJsonMessage(Action<NetworkConnection, JsonMessage> action)
        {
            clientJsonMessageAction -= action;
        }

        public static void SendClientJsonMessage(JsonMessage message)
        {
            if (NetworkClient.isConnected)
            {
                NetworkClient.Send(message);
            }
        }

        public static void SendServerJsonMessageToAll(JsonMessage message)
        {
            if (NetworkServer.active)
            {
                NetworkServer.SendToAll(message);
            }
        }
        #endregion

        #region callbacks
        public override void OnStartServer()
        {
            base.OnStartServer();
            finishedMessages.Clear();
            NetworkServer.RegisterHandler<JsonMessage>((conn, msg) => serverJsonMessageAction?.Invoke(conn, msg));
            NetworkServer.RegisterHandler<GameSynchronizationMessageData>((conn, msg) => finishedMessages[conn.connectionId] = msg.message);
            VersionAuthenticator.RegisterServerHandler();
        }

        /// <summary>
        /// Spawn handlers are set before the first spawn message can arrive.
        /// </summary>
        public override void OnStartClient()
        {
            base.OnStartClient();
            serverTargetReceived = false;
            NetworkClient.RegisterHandler<JsonMessage>((conn, msg) => clientJsonMessageAction?.Invoke(conn, msg));
            // a host has set the target already when it sent it
            NetworkClient.RegisterHandler<GameSynchronizationMessageData>((conn, msg) =>
            {
                if (!NetworkServer.active)
                {
                    SetServerTarget(msg.message);
                }
            });
            VersionAuthenticator.RegisterClientHandler();
            setCustomPrefabsAction?.Invoke();
        }

        public override void OnClientConnect(NetworkConnection conn)
        {
            VersionAuthenticator.SendClientVersion(conn);
            base.OnClientConnect(conn);
        }

        public override void OnServerAddPlayer(NetworkConnection conn)
        {
            OnServerAddPlayer(conn, new AddPlayerMessage());
        }

        public virtual void OnServerAddPlayer(NetworkConnection conn, AddPlayerMessage extraMessage)
        {
            base.OnServerAddPlayer(conn);
        }

        public virtual void OnClientError(NetworkConnection conn, int errorCode)
        {
        }
        #endregion
    }
}
