using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using SolvaVo.AssetsManager;
using SolvaVo.FreeBlades;
using UnityEngine;
using Xunit;

public class EnemyTests : GameplayTest
{
    [Fact]
    public void TheEnemyManagerPoolsEnemiesAtStartAndGrowsWhenAllAreOut()
    {
        var kappa = Level.Character<GameEnemyKappa>("Kappa", GameCharacter.PlayerMood.Enemy, Vector3.zero, prefab: true);
        var manager = FlowScene.Make<EnemyManager>("EnemyManager", m =>
        {
            m.gameObject.AddComponent<SkinCutManager>().SkinCuts = new SkinCutManager.SkinCutSceleton[0];
            // MaxCount sets how many Kappas are pooled at start.
            m.Enemys = new[] { new EnemyManager.EnemySpawn { Prefab = kappa.gameObject, MaxCount = 2 } };
        });
        // One frame builds the pool: two inactive children with their navigation agents off.
        EngineLoop.Frame();

        Assert.Equal(2, manager.transform.childCount);
        foreach (Transform pooled in manager.transform)
        {
            Assert.False(pooled.gameObject.activeSelf);
            Assert.False(pooled.GetComponent<GameCharacter>().Agent.enabled);
        }
        // A handed-out character stays under the manager, and availability follows activeSelf, so
        // each one is activated before the next request.
        GameObject first = EnemyManager.GetAvailableGameCharacter("Kappa");
        Assert.Same(manager.transform, first.transform.parent);
        first.SetActive(true);
        GameObject second = EnemyManager.GetAvailableGameCharacter("Kappa");
        Assert.NotSame(first, second);
        second.SetActive(true);
        // With both pooled Kappas active, the pool grows past MaxCount to a third child.
        GameObject third = EnemyManager.GetAvailableGameCharacter("Kappa");
        Assert.Equal(3, manager.transform.childCount);
        Assert.NotSame(first, third);
        third.SetActive(true);
        first.SetActive(false);
        // Deactivating a character returns it to the pool for the next request.
        Assert.Same(first, EnemyManager.GetAvailableGameCharacter("Kappa"));
        // An id with no pool entry yields null.
        Assert.Null(EnemyManager.GetAvailableGameCharacter("Tengu"));
    }

    [Fact]
    public void ALevelGraphRunsASpawnWaveAndGoesOnOnceItIsBeaten()
    {
        var hero = Level.Hero(GamePlayer.PlayerName.Tetsuo, new Vector3(0f, 0f, -3f));
        var kappa = Level.Character<GameEnemyKappa>("Kappa", GameCharacter.PlayerMood.Enemy, Vector3.zero, prefab: true);
        FlowScene.Make<PreloadManager>("GameCharacters", p =>
        {
            p.id = PreloadManager.GAME_CHARACTER_MANAGER_ID;
            // This preload entry supplies the prefab that the spawn action names through
            // prefabId_.
            p.config = new[] { new PreloadManager.Config { id = "Kappa", maxCount = 3, asset = new NetworkGameObjectAssetReference { asset = kappa.gameObject } } };
        });
        var point = FlowScene.Make<SpawnPoint>("SpawnPoint");
        point.transform.position = new Vector3(5f, 0f, 0f);
        var group = FlowScene.Make<SpawnGroup>("SpawnGroup", g => g.spawnNodes_ = new SpawnNode[] { point });
        // The first action spawns 3 Kappas with no begin condition; the second, once no action is
        // active, waits until no enemy is left.
        var wave = FlowScene.Make<SpawnManager>("Wave", m => m.spawnActions_ = new[]
        {
            new SpawnAction { beginConditions_ = new SpawnAction.BeginCondition[0], type_ = SpawnAction.SpawnType.Spawn, value_ = 3, prefabId_ = "Kappa", spawnGroup_ = group },
            new SpawnAction { beginConditions_ = new[] { SpawnAction.BeginCondition.NoActiveAction }, type_ = SpawnAction.SpawnType.WaitForNoEnemy },
        });
        var level = new GameObject("Level").AddComponent<PlayMakerFSM>();
        // When the wave is beaten, the spawn-manager action sends WAVE BEATEN, which moves the
        // level graph to Gate open.
        level.Fsm.AddState("Arena", new FsmRunSpawnManager { SpawnManagerGameObject = wave.gameObject, FinishedEvent = FsmEvent.GetFsmEvent("WAVE BEATEN") })
            .AddTransition("WAVE BEATEN", "Gate open");
        level.Fsm.AddState("Gate open");
        Run(3);

        Assert.Equal(3, GameManager.GetActiveEnemyCount());
        var enemies = GameManager.GetActiveEnemyCharacters().ConvertAll(t => (GameCharacter)t);
        // Every spawned enemy stands within half a unit of the single spawn point.
        Assert.All(enemies, e => Assert.InRange(Vector3.Distance(e.transform.position, point.transform.position), 0f, 0.5f));
        Assert.Equal("Arena", level.ActiveStateName);

        // 200 damage takes each enemy down in one hit.
        WeaponHitbox sword = Weapon(hero, 200f);
        foreach (GameCharacter enemy in enemies)
        {
            Hit(enemy, sword);
        }
        Assert.Equal(0, GameManager.GetActiveEnemyCount());
        // The graph leaves Arena a few frames after the last kill, not in the same frame.
        Assert.True(RunUntil(() => level.ActiveStateName == "Gate open", 10));
        Assert.True(wave.IsFinished());
    }

    [Fact]
    public void AnEnemyGraphPicksARoamingPointInItsAreaAndKeepsItUntilForced()
    {
        var kappa = Level.Character<GameEnemyKappa>("Kappa", GameCharacter.PlayerMood.Enemy, new Vector3(10f, 0f, 0f), prefab: true);
        var ai = kappa.GetComponent<PlayMakerFSM>();
        // The area bounds are offsets from the enemy, so a waypoint lies 2 to 4 units away on both
        // x and z, on either side; from x = 10 this gives x between 6 and 8 or between 12 and 14.
        var roam = new AiFindRandomWaypoint
        {
            FoundEvent = FsmEvent.GetFsmEvent("FOUND"), FailEvent = FsmEvent.GetFsmEvent("LOST"),
            MinArea = new Vector3(2f, 0f, 2f), MaxArea = new Vector3(4f, 1f, 4f), ForceNewPosition = false,
        };
        ai.Fsm.AddState("Roam", roam).AddTransition("FOUND", "Idle").AddTransition("LOST", "Idle");
        ai.Fsm.AddState("Idle", new AiWait { IdleTime = 0.1f, FinishEvent = FsmEvent.GetFsmEvent("DONE") }).AddTransition("DONE", "Roam");
        kappa.gameObject.SetActive(true);
        var controller = kappa.GetComponent<AiController>();
        // the graph starts before the enemy has spawned and can be controlled
        Assert.True(RunUntil(controller.IsWaypointTarget, 60));

        Vector3 waypoint = controller.GetWaypointTarget();
        Assert.InRange(Mathf.Abs(waypoint.x - 10f), 2f, 4f);
        Assert.InRange(Mathf.Abs(waypoint.z), 2f, 4f);
        Run(20);
        // With ForceNewPosition off, going back to Roam after each Idle keeps the same waypoint.
        Assert.Equal(waypoint, controller.GetWaypointTarget());

        // Turning it on makes the next pass through Roam pick a different point.
        roam.ForceNewPosition.Value = true;
        Run(20);
        Assert.NotEqual(waypoint, controller.GetWaypointTarget());
    }
}
