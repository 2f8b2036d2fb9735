/*
 * Each test starts a FreeBladesNetworkManager with a Telepathy transport on its own loopback port,
 * then runs frames until real sockets answer. StartManager adds the transport and manager, runs
 * one frame, then picks the transport type; each test then starts a host, server or client on top
 * of it. Dispose stops any host and online manager before the base teardown resets the loop and
 * fails on logged errors. The tests cover a host-mode RPC, a TCP join with version check,
 * cancelling a connecting client, and an AI move synchronized from the local player.
 */
using System;
using System.Threading;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Mirror;
using SolvaVo.FreeBlades;
using SolvaVo.Networking.Internal;
using UnityEngine;
using Xunit;

public class NetworkTests : EngineTest
{
    static FreeBladesNetworkManager StartManager(ushort port, GameObject playerPrefab)
    {
        MirrorNetworkManager.LocalAddressProbeHost = "127.0.0.1";
        GameObject managerObject = new GameObject("NetworkManager");
        managerObject.AddComponent<TelepathyTransport>().port = port;
        FreeBladesNetworkManager manager = managerObject.AddComponent<FreeBladesNetworkManager>();
        manager.playerPrefab = playerPrefab;
        // A player is created on connect only when a prefab is given; tests passing null get no
        // player objects.
        manager.autoCreatePlayer = playerPrefab != null;
        // One frame runs first, so the new components have started before the transport type is
        // set.
        EngineLoop.Frame();
        MirrorNetworkManager.SetTransportType(MirrorNetworkManager.TransportType.TelepathyTransport);
        return manager;
    }

    // sockets answer in real time, frames don't wait for them
    static bool RunUntil(Func<bool> done)
    {
        // Each check sleeps 1 ms, so the 3000-frame cap gives the sockets at least about three
        // seconds of real time; this uses the base RunUntil, which stops on a quit request.
        return RunUntil(() => { Thread.Sleep(1); return done(); }, 3000);
    }

    public override void Dispose()
    {
        // Null-conditional because not every test starts a host or online manager.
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
        // A non-zero connection id means the host's local player has connected and spawned.
        Assert.True(RunUntil(() => FreeBladesNetworkPlayer.GetConnectionId() != 0));

        FreeBladesNetworkPlayer.DisableGlobalGameInput(SynchronizationType.Server);
        // The call made on the server side leaves input enabled at once; only after more frames
        // does the RPC reach the local client and disable it.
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
        Assert.False(VersionAuthenticator.IsInvalid());
    }

    [Fact]
    public void CancellingAClientThatIsStillConnectingStopsIt()
    {
        StartManager(47803, null).gameObject.AddComponent<NoOnlineNetworkManager>().Initialize();

        MirrorNetworkManager.StartClient(MirrorNetworkManager.GetLocalIPAddress(), MirrorNetworkManager.ListenPort(), 0);
        Assert.True(NetworkClient.active);
        // Cancelled before any frame runs, while the client is still connecting.
        MirrorNetworkManager.CancelStartClient();

        Assert.False(NetworkClient.active);
    }

    [Fact]
    public void AnAiMoveSynchronizedFromTheLocalPlayerIsNotAppliedByTheServer()
    {
        StartManager(47805, null).StartServer();
        var hero = Level.Character<GamePlayer>("Hero", GameCharacter.PlayerMood.Player, new Vector3(4f, 0f, 0f));
        GameObject platform = null;
        var enemy = Level.Character<GameCharacter>("Enemy", GameCharacter.PlayerMood.Enemy, new Vector3(0f, 0f, 2f), parts: e =>
        {
            // a platform that follows the enemy's target along a rail: the hero stands half-way along his
            platform = FlowScene.Obj(e, "Platform");
            GameObject Point(string name, Vector3 position)
            {
                GameObject point = new GameObject(name);
                point.transform.position = position;
                return point;
            }
            FsmOwnerDefault Owner(GameObject go)
            {
                return new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = go };
            }
            e.FSM.Fsm.AddState("Wait", new AiWait { IdleTime = 0.1f, FinishEvent = FsmEvent.GetFsmEvent("DONE") }).AddTransition("DONE", "Search");
            e.FSM.Fsm.AddState("Search", new AiSearchEnemy
            {
                SeeArea = new Vector3(10f, 5f, 10f),
                DistanceFromCharacters = 0.2f,
                AttackEvent = FsmEvent.GetFsmEvent("ATTACK"),
                FailEvent = FsmEvent.GetFsmEvent("FAIL"),
            }).AddTransition("ATTACK", "Follow").AddTransition("FAIL", "Idle");
            // The hero at x = 4 is half-way along the 0 to 8 target path, so an applied move would
            // put the platform half-way along the rail, at (0, 5, 5).
            e.FSM.Fsm.AddState("Follow", new AiSynchronizeMoveWithTarget
            {
                SuccessEvent = FsmEvent.GetFsmEvent("MOVED"),
                FailEvent = FsmEvent.GetFsmEvent("FAIL"),
                MovePosition = Owner(platform),
                StartMovePosition = Owner(Point("Rail start", new Vector3(0f, 5f, 0f))),
                EndMovePosition = Owner(Point("Rail end", new Vector3(0f, 5f, 10f))),
                StartTargetPosition = Owner(Point("Path start", Vector3.zero)),
                EndTargetPosition = Owner(Point("Path end", new Vector3(8f, 0f, 0f))),
                synchronization = SynchronizationType.FromLocalPlayer,
            }).AddTransition("MOVED", "Idle").AddTransition("FAIL", "Idle");
            e.FSM.Fsm.AddState("Idle");
        });
        // Wait idles 0.1 s, Search finds the hero inside SeeArea and fires ATTACK, then Follow
        // ends in Idle.
        Assert.True(RunUntil(() => enemy.FSM.ActiveStateName == "Idle", 60));

        // the server reached the move, which the local player's side applies and sends
        Assert.Same(hero, enemy.GetComponent<GameEnemyAiController>().GetTarget());
        // The platform keeps the enemy's start position because a FromLocalPlayer move is not
        // applied on the server.
        Assert.Equal(new Vector3(0f, 0f, 2f), platform.transform.position);
    }
}
