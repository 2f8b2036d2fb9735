/*
 * Exercises the level's props as the level graph and the physics engine drive them: fire pits and
 * a geyser in a hazard group, a switch that swings a bridge, a lever, a lift, a chicken flock, an
 * arrow trap and crates that break in a blast. Each test builds its props with FlowScene, often
 * with a PlayMakerFSM whose states hold the gameplay action under test. It then sends the graph an
 * event, steps the engine loop and reads back states, positions and the hero's HP. Contacts are
 * played through Touch, so each one lands on a fixed step before the check that follows it.
 */
using BrataDor.Utils;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using SolvaVo.FreeBlades;
using SolvaVo.FreeBlades.Environment;
using UnityEngine;
using Xunit;

public class PropTests : GameplayTest
{
    // A fire pit of the level: it waits until the level graph lights it; its flames are a trigger hitbox.
    static FirePit Pit(string name, Vector3 position, float damage)
    {
        return FlowScene.Make<FirePit>(name, pit =>
        {
            pit.gameObject.AddComponent<BuffComponent>();
            pit.transform.position = position;
            pit.Mood = GameCharacter.PlayerMood.Enemy;
            pit.HitAlly = true;
            pit.HitEnemy = true;
            pit.MaxHP = 1f;
            pit.waitingInfiniteTime = true;
            pit.HitData.Damage = damage;
            pit.HitData.Stagger = 0.5f;
            pit.HitData.HitBloodFXid = -1;
            pit.HitData.HitAlly = true;
            pit.WeaponHitBox = Trigger(FlowScene.Child<WeaponHitbox>(pit, "Flames"));
        });
    }

    // The level graph's eruption: on ERUPT the group anticipates for 0.5 s, then attacks for 1 s.
    static PlayMakerFSM Eruption(HazardGroup group)
    {
        var level = new GameObject("Level").AddComponent<PlayMakerFSM>();
        // Only the ERUPT event leads from Calm into Erupt, whose action starts the group's attack
        // with the timings given.
        level.Fsm.AddState("Calm").AddTransition("ERUPT", "Erupt");
        level.Fsm.AddState("Erupt", new FsmHazardGroupStartAttack
        {
            hazardGroup = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = group.gameObject },
            anticipationTime = 0.5f, attackTime = 1f,
        });
        return level;
    }

    [Fact]
    public void TheLevelGraphLightsAFirePitGroupThatBurnsTheHeroOnlyWhileAttacking()
    {
        Effects();
        var hero = Level.Hero(GamePlayer.PlayerName.Tetsuo, Vector3.zero);
        FirePit left = Pit("Pit L", new Vector3(-2f, 0f, 0f), 20f), right = Pit("Pit R", new Vector3(2f, 0f, 0f), 20f);
        // The group lists both pits, so one start from the graph moves both; the test touches the
        // left pit while the group attacks and the right pit once the group is waiting again.
        var group = FlowScene.Make<HazardGroup>("Pits", g => FlowScene.Set(g, "hazards", new Hazard[] { left, right }));
        PlayMakerFSM level = Eruption(group);
        Run(2);
        // Before any event the group is in Waiting, and a touch from its flames does nothing: HP
        // stays at the full 100.
        Assert.True(group.IsInState(Hazard.State.Waiting));
        Touch(hero.gameObject, left.WeaponHitBox.HitBox);
        Assert.Equal(100f, hero.HP);

        level.SendEvent("ERUPT");
        // Sending the event moves the group into Anticipation within the same call, before any
        // frame runs.
        Assert.True(group.IsInState(Hazard.State.Anticipation));
        Assert.True(RunUntil(() => group.IsInState(Hazard.State.Attacking), 40));
        Touch(hero.gameObject, left.WeaponHitBox.HitBox);
        // While attacking, the same touch deals the pit's 20 damage: 100 − 20 = 80.
        Assert.Equal(80f, hero.HP);

        Assert.True(RunUntil(() => group.IsInState(Hazard.State.Waiting), 70));
        // Waiting out the stagger first keeps the hero's stagger out of the last check.
        Assert.True(RunUntil(() => !hero.IsStagger(), 60));
        Touch(hero.gameObject, right.WeaponHitBox.HitBox);
        // Back in Waiting, the right pit's flames leave HP at 80, so the group's state governs
        // both pits.
        Assert.Equal(80f, hero.HP);
    }

    [Fact]
    public void AGroupHoldingAPlainGeyserStillLightsItsFirePit()
    {
        Effects();
        // The geyser sits first in the group's list, ahead of the pit, so starting the group has
        // to reach past it to the pit.
        var geyser = FlowScene.Make<Geyser>("Geyser", g => { g.gameObject.AddComponent<BuffComponent>(); g.waitingInfiniteTime = true; });
        FirePit pit = Pit("Pit", new Vector3(2f, 0f, 0f), 20f);
        var group = FlowScene.Make<HazardGroup>("Pits", g => FlowScene.Set(g, "hazards", new Hazard[] { geyser, pit }));
        PlayMakerFSM level = Eruption(group);
        Run(2);

        level.SendEvent("ERUPT");
        Assert.True(pit.IsInState(Hazard.State.Anticipation));
    }

    [Fact]
    public void UsingTheSwitchSwingsTheBridgeAcrossAndFreesTheSwitchAgain()
    {
        var hero = Level.Hero(GamePlayer.PlayerName.Tetsuo, Vector3.zero);
        GameHud(hero);
        // The bridge starts at the origin, as the closed point does, so its z grows only once it
        // moves toward the open point at z 6.
        var bridge = new GameObject("Bridge");
        var open = new GameObject("Bridge open");
        open.transform.position = new Vector3(0f, 0f, 6f);
        var move = FlowScene.Make<PuzzleSwitchMove>("Bridge winch", m =>
        {
            m.moveObject = bridge;
            m.moveType = PuzzleSwitchMove.MoveType.ONCE;
            // Two points: closed at the origin with a time of 1, and open at z 6.
            m.moveTransform = new[]
            {
                new PuzzleSwitchMove.MoveTransform { transform = new GameObject("Bridge closed").transform, time = 1f },
                new PuzzleSwitchMove.MoveTransform { transform = open.transform },
            };
        });
        var lever = FlowScene.Make<EAPressTrigger>("Lever", t => t.useAnimation.animationTime = 0.5f);
        FlowScene.Make<PuzzleSwitch>("Switch", s =>
        {
            s.puzzleExternalAction = lever;
            s.switchTarget = move.gameObject;
            s.textTarget = lever.transform;
        });
        EngineLoop.Frame();
        // The lever is activated, and then the hero's walk collider touches it, which puts the
        // hero in reach.
        lever.Activate();
        Touch(lever.gameObject, hero.WalkCollider);

        // The east button is held for exactly one frame, a single press.
        Pad.buttonEast.SetValue(1f);
        EngineLoop.Frame();
        Pad.buttonEast.SetValue(0f);
        Assert.True(lever.IsOccupant());
        Assert.True(RunUntil(() => bridge.transform.position.z > 0f, 60));
        // While the bridge moves the winch can't be used; it frees again only once the bridge
        // rests at the open point.
        Assert.False(move.CanUse());
        Assert.True(RunUntil(() => move.CanUse(), 90));
        Assert.Equal(open.transform.position, bridge.transform.position);
        EngineLoop.Frame();
        // With move type ONCE, a further Use after the trip returns false, even though CanUse was
        // true.
        Assert.False(move.Use());
    }

    [Fact]
    public void ALeverSwitchedOffBeforeAnyoneUsedItEndsWithoutAUser()
    {
        var lever = FlowScene.Make<EAPressTrigger>("Lever", t => t.useAnimation.animationTime = 0.5f);
        var raised = new System.Collections.Generic.List<int>();
        // The callback records only the action type; the user argument is dropped.
        lever.RegisterActionExternal((type, user) => raised.Add(type));
        EngineLoop.Frame();
        lever.Activate();
        // Deactivate follows Activate with no frame between them, so nobody could have used the
        // lever.
        lever.Deactivate();
        EngineLoop.Frame();
        // Only two types are raised, initialize and then completed, with nothing for a use in
        // between.
        Assert.Equal(new[] { ExternalAction.ACTION_EXTERNAL_INITIALIZE, ExternalAction.ACTION_EXTERNAL_COMPLETED }, raised);
        Assert.False(lever.IsOccupant());
    }

    [Fact]
    public void TheLiftSpeedsUpDescendsThenHoldsWhileTheShaftScrollsPast()
    {
        Transform shaft = null, start = null;
        Transform[] tiles = new Transform[3];
        var lift = FlowScene.Make<Lift>("Lift", l =>
        {
            l.LiftTransform = FlowScene.Child<Transform>(l, "Cage");
            // The cage starts at y 10; the test expects it to stop at LoopBegin, y 8, while the
            // shaft keeps scrolling.
            l.LiftTransform.position = l.StartPos = new Vector3(0f, 10f, 0f);
            l.EndPos = -100f;
            l.MoveSpeed = 2f;
            l.AccelerationSpeed = 4f;
            l.LoopBegin = 8f;
            l.LoopLength = 30f;
            l.LoopTileOffset = -10f;
            l.UnloadBegin = 5f;
            l.MoveClamp = 1000f;
            l.Chains = FlowScene.Child<Animator>(l, "Chains");
            l.Enviro = shaft = FlowScene.Child<Transform>(l, "Shaft");
            l.EnviroBegin = start = FlowScene.Child<Transform>(l, "Shaft top");
            for (int i = 0; i < tiles.Length; i++)
            {
                tiles[i] = FlowScene.Obj(shaft, "Tile" + i).transform;
                // The tiles sit 10 apart down the shaft, at local y 0, −10 and −20.
                tiles[i].localPosition = Vector3.down * (10f * i);
            }
            l.EnviroLoops = tiles;
        });

        Run(15);
        // After 15 frames the cage has only begun to drop, 0.05 to 0.3 below its start, and the
        // chains run at half animation speed while it gathers speed.
        Assert.InRange(lift.LiftTransform.position.y, 9.7f, 9.95f);
        Assert.Equal(0.5f, lift.Chains.GetFloat("AnimSpeed"), 2);
        // The shaft scrolls up past 31, beyond one LoopLength of 30, while the cage holds at 8 and
        // the shaft top is hidden.
        Assert.True(RunUntil(() => shaft.localPosition.y > 31f, 900));
        Assert.Equal(8f, lift.LiftTransform.position.y);
        Assert.False(start.gameObject.activeSelf);
        Assert.Equal(1f, lift.Chains.GetFloat("AnimSpeed"));
        for (int i = 0; i < tiles.Length; i++)
        {
            // Each tile ends one LoopLength of 30 below where it started: tile 0 goes from 0 to
            // −30, tile 1 from −10 to −40 and tile 2 from −20 to −50.
            Assert.Equal(-10f * i - 30f, tiles[i].localPosition.y, 3);
        }
    }

    [Fact]
    public void CuttingDownTenChickensUnlocksTheHiddenEncounter()
    {
        GameHud();
        var hero = Level.Hero(GamePlayer.PlayerName.Tetsuo, Vector3.zero);
        LANSALIX.Chicken[] chickens = Flock(10);
        var level = new GameObject("Village").AddComponent<PlayMakerFSM>();
        level.Fsm.AddState("Roam").AddTransition("GATE", "Gate");
        // FsmStartBassan raises one of two events: BASSAN leads to Bassan and NO BASSAN back to
        // Roam, so the active state shows which one it raised.
        level.Fsm.AddState("Gate", new FsmStartBassan { Success = FsmEvent.GetFsmEvent("BASSAN"), Failure = FsmEvent.GetFsmEvent("NO BASSAN") })
            .AddTransition("BASSAN", "Bassan").AddTransition("NO BASSAN", "Roam");
        level.Fsm.AddState("Bassan");
        EngineLoop.Frame();

        // One blade, a 10-damage trigger owned by the hero, is reused for every chicken.
        Collider blade = Blade(hero);
        foreach (LANSALIX.Chicken chicken in chickens)
        {
            Touch(chicken.gameObject, blade);
            // Each chicken is gone right after its own touch.
            Assert.False(chicken.gameObject.activeSelf);
        }
        level.SendEvent("GATE");
        Assert.Equal("Bassan", level.ActiveStateName);
        // Reaching Bassan also sets the find-encounter stat to 1 and leaves the global chicken
        // counter at 0.
        Assert.Equal(1f, ZalteVio.GetFloat(AchievementsManager.ACHIEVEMENT_FIND_ENCOUNTER, -1f));
        Assert.Equal(0, ChickenCounter.GetGlobalCounter());
    }

    // An arrow prefab: a body, its ground and hit colliders and the hitbox that deals its damage.
    static GameObject Arrow()
    {
        return FlowScene.Prefab<ArrowProjectile>("Arrow", a =>
        {
            a.gameObject.AddComponent<BuffComponent>();
            a.Rigidbody = a.gameObject.AddComponent<Rigidbody>();
            a.GroundCollider = a.gameObject.AddComponent<CapsuleCollider>();
            a.WeaponHitBox = Trigger(FlowScene.Child<WeaponHitbox>(a, "Tip"));
            a.HitCollider = a.WeaponHitBox.HitBox;
        });
    }

    [Fact]
    public void ATrapShootsAnArrowThatSticksInTheHeroItHits()
    {
        Effects();
        var hero = Level.Hero(GamePlayer.PlayerName.Tetsuo, new Vector3(0f, 0f, 6f));
        var muzzle = new GameObject("Muzzle");
        muzzle.transform.position = new Vector3(0f, 1f, 0f);
        var trap = FlowScene.Make<ProjectileSpawner>("Arrow trap", t =>
        {
            t.gameObject.AddComponent<BuffComponent>();
            // A single projectile config; ProjectileId 0 in the Shoot action picks it.
            t.projectileConfigs = new[] { new AttacksConfig.Projectile { Prefab = Arrow(), Speed = 12f, Damage = 15f, Stagger = 0.5f, DestroyOnTarget = true, HitStopframe = new AttacksConfig.HitStopframeParam() } };
            var fsm = t.gameObject.AddComponent<PlayMakerFSM>();
            fsm.Fsm.AddState("Armed").AddTransition("SHOOT", "Shoot");
            fsm.Fsm.AddState("Shoot", new FsmProjectileSpawnerSpawn
            {
                ProjectileId = 0, SpawnPosition = muzzle, SpawnDistance = 0.5f,
                SuccessEvent = FsmEvent.GetFsmEvent("SHOT"), FailedEvent = FsmEvent.GetFsmEvent("JAMMED"),
            }).AddTransition("SHOT", "Reload").AddTransition("JAMMED", "Armed");
            fsm.Fsm.AddState("Reload");
        });
        EngineLoop.Frame();
        var graph = trap.GetComponent<PlayMakerFSM>();
        graph.SendEvent("SHOOT");
        Assert.Equal("Reload", graph.ActiveStateName);
        var arrow = Object.FindObjectOfType<ArrowProjectile>();
        // The arrow spawns SpawnDistance 0.5 ahead of the muzzle at (0, 1, 0) along a new object's
        // forward, +z, giving (0, 1, 0.5). It flies that way at the config's Speed of 12.
        Assert.Equal(new Vector3(0f, 1f, 0.5f), arrow.transform.position);
        Assert.Equal(new Vector3(0f, 0f, 12f), arrow.GetVelocity());

        Run(5);
        Touch(hero.gameObject, arrow.HitCollider);
        // The config's 15 damage: 100 − 15 = 85. DestroyOnTarget ends the arrow at once, and its
        // object turns off within 300 frames.
        Assert.Equal(85f, hero.HP);
        Assert.False(arrow.IsActive());
        Assert.True(RunUntil(() => !arrow.gameObject.activeSelf, 300));
    }

    // A crate that breaks in a blast: one loose piece whose body rests until the crate breaks.
    static Rigidbody Crate(string name, Vector3 position)
    {
        Rigidbody body = null;
        FlowScene.Make<LANSALIX.StaticCutComponent>(name, c =>
        {
            c.transform.position = position;
            c.DestroyAtExplosion = true;
            // With no statics and a single piece, only the plank's body tells whether the crate
            // broke.
            c.Statics = new GameObject[0];
            var piece = FlowScene.Child<LANSALIX.StaticCutPiece>(c, "Plank");
            piece.mf = piece.gameObject.AddComponent<MeshFilter>();
            body = piece.rb = piece.gameObject.AddComponent<Rigidbody>();
            // The body stays kinematic until the crate breaks; the tests read isKinematic false as
            // broken.
            body.isKinematic = true;
            c.Childs = new[] { piece };
        });
        return body;
    }

    // The level graph's blast at the origin: it breaks what its curve reaches, 5 units.
    static PlayMakerFSM Blast()
    {
        var level = new GameObject("Level").AddComponent<PlayMakerFSM>();
        level.Fsm.AddState("Calm").AddTransition("BLAST", "Blast");
        level.Fsm.AddState("Blast", new RunLansalixEvent
        {
            EventPoint = level.gameObject, EventType = LANSALIX.StaticCutComponent.EventTypes.Explosion, StaticCut = true,
            DistanceCurve = new FsmAnimationCurve { curve = AnimationCurve.Linear(0f, 1f, 5f, 0f) },
        });
        return level;
    }

    [Fact]
    public void ABlastBreaksTheCratesWithinItsReachOnly()
    {
        Effects();
        Rigidbody near = Crate("Crate near", new Vector3(2f, 0f, 0f)), far = Crate("Crate far", new Vector3(20f, 0f, 0f));
        PlayMakerFSM level = Blast();
        EngineLoop.Frame();

        level.SendEvent("BLAST");
        Assert.False(near.isKinematic);
        Assert.True(far.isKinematic);
    }

    [Fact]
    public void ACrateSwitchedOffAndOnAgainStillBreaksInABlast()
    {
        Effects();
        Rigidbody crate = Crate("Crate", new Vector3(2f, 0f, 0f));
        PlayMakerFSM level = Blast();
        EngineLoop.Frame();
        // The area is the plank's parent, the StaticCutComponent object that Crate made.
        GameObject area = crate.transform.parent.gameObject;
        // The area is off for one frame and back on for one frame, so its disable and enable both
        // run before the blast.
        area.SetActive(false);
        EngineLoop.Frame();
        area.SetActive(true);
        EngineLoop.Frame();

        level.SendEvent("BLAST");
        Assert.False(crate.isKinematic);
    }
}
