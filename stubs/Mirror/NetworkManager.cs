// Stand-in for Mirror's NetworkManager and its frame hook (not the library): starts and stops host, server and client and relays their callbacks.
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    static class NetworkLoop
    {
        static bool hooked;

        internal static void Hook()
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.OnUpdate += Receive;
                EngineLoop.OnLateUpdate += NetworkServer.Broadcast;
            }
        }

        static void Receive()
        {
            if (NetworkServer.active)
            {
                Transport.activeTransport?.ServerEarlyUpdate();
            }
            NetworkClient.Receive();
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton { get; private set; }

        public bool dontDestroyOnLoad = true;
        public string networkAddress = "localhost";
        public int maxConnections = 100;
        public Transport transport;
        public GameObject playerPrefab;
        public bool autoCreatePlayer = true;
        public List<GameObject> spawnPrefabs = new List<GameObject>();

        public virtual void Awake()
        {
            InitializeSingleton();
        }

        bool InitializeSingleton()
        {
            if (singleton != null && singleton != this && dontDestroyOnLoad)
            {
                Destroy(gameObject);
                return false;
            }
            singleton = this;
            if (dontDestroyOnLoad)
            {
                DontDestroyOnLoad(gameObject);
            }
            if (transport == null)
            {
                transport = GetComponent<Transport>();
            }
            if (transport != null)
            {
                Transport.activeTransport = transport;
            }
            return true;
        }

        bool SetupServer()
        {
            InitializeSingleton();
            NetworkServer.OnConnectedEvent = OnServerConnect;
            NetworkServer.OnDisconnectedEvent = OnServerDisconnect;
            NetworkServer.Listen(maxConnections);
            RegisterServerMessages();
            RegisterPrefabs();
            return NetworkServer.active;
        }

        protected void RegisterServerMessages()
        {
            NetworkServer.RegisterHandler<ReadyMessage>((conn, msg) => OnServerReady(conn));
            NetworkServer.RegisterHandler<AddPlayerMessage>((conn, msg) => OnServerAddPlayer(conn));
        }

        void RegisterClientMessages()
        {
            NetworkClient.OnConnectedEvent = OnClientConnect;
            NetworkClient.OnDisconnectedEvent = OnClientDisconnect;
        }

        // the server stamps the same asset ids on the prefabs as the client does
        void RegisterPrefabs()
        {
            if (playerPrefab != null)
            {
                ClientScene.RegisterPrefab(playerPrefab);
            }
            foreach (GameObject prefab in spawnPrefabs)
            {
                if (prefab != null)
                {
                    ClientScene.RegisterPrefab(prefab);
                }
            }
        }

        public void StartServer()
        {
            if (NetworkServer.active || !SetupServer())
            {
                return;
            }
            OnStartServer();
        }

        public void StartHost()
        {
            if (NetworkServer.active || !SetupServer())
            {
                return;
            }
            OnStartServer();
            RegisterClientMessages();
            NetworkClient.ConnectHost();
            OnStartHost();
            OnStartClient();
            NetworkClient.ConnectLocalServer();
        }

        public void StartClient()
        {
            InitializeSingleton();
            RegisterClientMessages();
            RegisterPrefabs();
            NetworkClient.Connect(networkAddress);
            if (NetworkClient.active)
            {
                OnStartClient();
            }
        }

        public void StopHost()
        {
            OnStopHost();
            StopClient();
            StopServer();
        }

        public void StopServer()
        {
            if (!NetworkServer.active)
            {
                return;
            }
            OnStopServer();
            NetworkServer.Shutdown();
        }

        public void StopClient()
        {
            OnStopClient();
            NetworkClient.Shutdown();
        }

        public virtual void OnServerConnect(NetworkConnection conn) { }

        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
            NetworkServer.DestroyPlayerForConnection(conn);
        }

        public virtual void OnServerReady(NetworkConnection conn)
        {
            NetworkServer.SetClientReady(conn);
        }

        public virtual void OnServerAddPlayer(NetworkConnection conn)
        {
            if (playerPrefab == null)
            {
                // Spawns the player at the prefab's own position and rotation in this stub, with
                // no start position chosen, unlike Mirror, which places a new player at a
                // registered start position when there is one.
                Debug.LogError("NetworkManager: no playerPrefab to add for " + conn);
                return;
            }
            NetworkServer.AddPlayerForConnection(conn, Instantiate(playerPrefab));
        }

        public virtual void OnClientConnect(NetworkConnection conn)
        {
            if (!NetworkClient.ready)
            {
                ClientScene.Ready(conn);
            }
            if (autoCreatePlayer)
            {
                ClientScene.AddPlayer(conn);
            }
        }

        public virtual void OnClientDisconnect(NetworkConnection conn)
        {
            StopClient();
        }

        public virtual void OnClientNotReady(NetworkConnection conn) { }
        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartHost() { }
        public virtual void OnStopHost() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }
    }
}
