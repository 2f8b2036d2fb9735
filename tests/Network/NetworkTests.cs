using System;
using System.Threading;
using Mirror;
using SolvaVo.FreeBlades;
using SolvaVo.Networking.Internal;
using UnityEngine;
using Xunit;

public class NetworkTests : EngineTest
{
    /// <summary>
    /// Each test passes its own port (47801 to 47803) so their sockets don't clash.
    /// </summary>
    static FreeBladesNetworkManager StartManager(ushort port, GameObject playerPrefab)
    {
        MirrorNetworkManager.LocalAddressProbeHost = "127.0.0.1";
        GameObject managerObject = new GameObject("NetworkManager");
        managerObject.AddComponent<TelepathyTransport>().port = port;
        FreeBladesNetworkManager manager = managerObject.AddComponent<FreeBladesNetworkManager>();
        manager.playerPrefab = playerPrefab;
        // Players are only created automatically when a prefab is given.
        manager.autoCreatePlayer = playerPrefab != null;
        // One frame lets the manager start before the transport type is set.
        EngineLoop.Frame();
        MirrorNetworkManager.SetTransportType(MirrorNetworkManager.TransportType.TelepathyTransport);
        return manager;
    }

    // sockets answer in real time, frames don't wait for them
    static bool RunUntil(Func<bool> done)
    {
        // Sleeping 1 ms per frame makes 3000 frames last at least 3 s of real time.
        return RunUntil(() => { Thread.Sleep(1); return done(); }, 3000);
    }

    public override void Dispose()
    {
        BasicNetworkManager.singleton?.StopHost();
        OnlineNetworkManager.Instance?.Shutdown();
        base.Dispose();
    }

    [Fact]
    public void HostModeRpcChangesTheLocalClient()
    {
        GameObject playerPrefab = new GameObject("FreeBladesNetworkPlayer");
        playerPrefab.AddComponent<NetworkIdentity>();
        playerPrefab.AddComponent<FreeBladesNetworkPlayer>();
        Level.Party();
        StartManager(47801, playerPrefab);
        MirrorNetworkManager.StartHost();
        // A non-zero connection id means the host's local client has connected.
        Assert.True(RunUntil(() => FreeBladesNetworkPlayer.GetConnectionId() != 0));

        FreeBladesNetworkPlayer.DisableGlobalGameInput(SynchronizationType.Server);
        // Input stays enabled right after the call and turns off only once the RPC reaches the
        // local client.
        Assert.True(GameConfig.IsGlobalGameInputEnabled());
        Assert.True(RunUntil(() => !GameConfig.IsGlobalGameInputEnabled()));
    }

    [Fact]
    public void ClientJoinsServerOverTcp()
    {
        FreeBladesNetworkManager manager = StartManager(47802, null);
        manager.gameObject.AddComponent<NoOnlineNetworkManager>().Initialize();
        int serverConnects = 0, clientConnects = 0;
        MirrorNetworkManager.RegisterHandler(MirrorMsgType.ServerConnected, msg => serverConnects++);
        MirrorNetworkManager.RegisterHandler(MirrorMsgType.ClientConnected, msg => clientConnects++);
        manager.StartServer();

        MirrorNetworkManager.StartClient(MirrorNetworkManager.GetLocalIPAddress(), MirrorNetworkManager.ListenPort(), 0);
        // the server's answer to the client's version closes the join
        Assert.True(RunUntil(() => serverConnects == 1 && clientConnects == 1 && VersionAuthenticator.serverVersion == OnlineNetworkManager.Version()));
        // The client takes the server's version as valid.
        Assert.False(VersionAuthenticator.IsInvalid());
    }

    [Fact]
    public void CancellingAClientThatIsStillConnectingStopsIt()
    {
        StartManager(47803, null).gameObject.AddComponent<NoOnlineNetworkManager>().Initialize();

        MirrorNetworkManager.StartClient(MirrorNetworkManager.GetLocalIPAddress(), MirrorNetworkManager.ListenPort(), 0);
        Assert.True(NetworkClient.active);
        // Cancelling stops a client that is still connecting at once, with no frame run.
        MirrorNetworkManager.CancelStartClient();

        Assert.False(NetworkClient.active);
    }
}
