/*
 * Drives combat on the scene that the constructor loads: a weapon hit that lowers health and
 * staggers unless the hero guards, a buff that scales damage, an enemy state graph that picks the
 * hero and starts an attack, pad presses that step through a two-attack combo, and a blended sword
 * that follows its owner. Each test moves the frame loop on itself with EngineLoop.Frame, Run or
 * RunUntil and checks character state between frames. The order of input changes and frames is
 * therefore part of what is tested.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using SolvaVo.FreeBlades;
using UnityEngine;
using Xunit;

public class CombatTests : GameplayTest
{
    public CombatTests()
    {
        // xUnit builds a new instance of the class for each test, so every test starts from a
        // freshly built levels scene.
        FlowScene.Levels();
    }

    /// <summary>
    /// Builds a 0.5 s attack whose AnimationName is its AttackName and whose Hits and Projectiles
    /// arrays are empty. In AllowCut, ComboHit opens at 0.2, before the other cuts at 0.4.
    /// </summary>
    static AttacksConfig.Attack Attack(int id, string name)
    {
        return new AttacksConfig.Attack
        {
            UnicalId = id,
            AttackName = name,
            AnimationName = name,
            Length = 0.5f,
            AllowCut = new AttacksConfig.AllowCutSetting { ComboHit = 0.2f, NewCombo = 0.4f, Move = 0.4f, Guard = 0.4f, Evade = 0.4f, Jump = 0.4f },
            Anticipation = new AttacksConfig.AnticipationSetting(),
            Hits = new AttacksConfig.Hit[0],
            Projectiles = new AttacksConfig.Projectile[0],
        };
    }

    // A fighter with its sword and two attacks, a slash and a cut.
    static void Armed(GameCharacter character)
    {
        // The hitbox comes from the blade that Blade builds for this character.
        character.WeaponHitBox = Blade(character).GetComponent<WeaponHitbox>();
        // AiAttack's AttackId and the combo's ComboAttack Ids refer to these ids, 1 and 2.
        character.AttacksKonfig.Attacks = new[] { Attack(1, "Slash"), Attack(2, "Cut") };
    }

    [Fact]
    public void AHitLowersTheHerosHealthAndStaggersHimUnlessHeGuards()
    {
        var hero = Level.Character<GamePlayer>("Hero", GameCharacter.PlayerMood.Player, Vector3.zero);
        var enemy = Level.Character<GameCharacter>("Enemy", GameCharacter.PlayerMood.Enemy, new Vector3(0f, 0f, 1f));
        Effects();
        EngineLoop.Frame();
        // One frame after spawning, the hero is at full health of 100.
        Assert.Equal(100f, hero.HP);

        // A 25-point hit from the enemy standing one unit ahead takes 100 down to 75 and leaves
        // the hero staggered.
        Hit(hero, Weapon(enemy, 25f));
        Assert.Equal(75f, hero.HP);
        Assert.True(hero.IsStagger());
        // the weapon's hit has no hit-stop
        EngineLoop.Frame();
        Assert.Equal(1f, hero.GetAnimationSpeed());

        // The guard is tried only after the stagger has worn off, within at most 120 frames.
        Assert.True(RunUntil(() => !hero.IsStagger(), 120));
        Assert.True(hero.GuardHold(true));
        Assert.True(hero.IsGuardActive());
        // The same 25-point hit against an active guard leaves health at 75 and takes guard
        // stamina instead.
        Hit(hero, Weapon(enemy, 25f));
        Assert.Equal(75f, hero.HP);
        Assert.True(hero.GuardStamina < hero.GuardStamina_Max);
    }

    [Fact]
    public void ADamageResistanceBuffHalvesTheDamageTaken()
    {
        var hero = Level.Character<GamePlayer>("Hero", GameCharacter.PlayerMood.Player, Vector3.zero);
        var enemy = Level.Character<GameCharacter>("Enemy", GameCharacter.PlayerMood.Enemy, new Vector3(0f, 0f, 1f));
        Effects();
        EngineLoop.Frame();

        // A 20-point hit takes 100 down to 80.
        Hit(hero, Weapon(enemy, 20f));
        Assert.Equal(80f, hero.HP);

        // The cut-damage resistance buff gets 0.5 in its parameter slot and 10 in its timer slot;
        // both indices come from Buff_DamageResistance. The next 20-point hit is halved to 10, so
        // 80 becomes 70.
        BuffElement resistance = hero.buffComponent.AddBuffCached(Buff_CutDamageResistance.ID);
        resistance.f[Buff_DamageResistance.parameterFloatParameter] = 0.5f;
        resistance.f[Buff_DamageResistance.timerFloatParameter] = 10f;
        Hit(hero, Weapon(enemy, 20f));
        Assert.Equal(70f, hero.HP);
    }

    [Fact]
    public void AnEnemyAiFindsTheHeroAndStartsAnAttackOnHim()
    {
        // The hero carries a commitment buffer, and the enemy stands 2 units away along z.
        var hero = Level.Character<GamePlayer>("Hero", GameCharacter.PlayerMood.Player, Vector3.zero, parts: h => h.gameObject.AddComponent<GamePlayerCommitmentBuffer>());
        var enemy = Level.Character<GameCharacter>("Enemy", GameCharacter.PlayerMood.Enemy, new Vector3(0f, 0f, 2f), parts: e =>
        {
            Armed(e);
            var config = new GameEnemyCommitment.DifficultyConfig { CommitmentWait = 2, CommitmentAttack = 1 };
            e.gameObject.AddComponent<GameEnemyCommitment>().difficultyConfig = new[] { config, config, config, config };
            // the graph starts before the enemy can be controlled, so it looks once it is up
            e.FSM.Fsm.AddState("Wait", new AiWait { IdleTime = 0.1f, FinishEvent = FsmEvent.GetFsmEvent("DONE") }).AddTransition("DONE", "Search");
            // A SeeArea of 10 by 5 by 10 takes in the hero 2 units away. ATTACK leads to Attack
            // and FAIL leads to Idle.
            e.FSM.Fsm.AddState("Search", new AiSearchEnemy
            {
                SeeArea = new Vector3(10f, 5f, 10f),
                DistanceFromCharacters = 0.2f,
                ForceNewPosition = false,
                RandomTargetWaitPosition = false,
                PreferFarPosition = false,
                AttackEvent = FsmEvent.GetFsmEvent("ATTACK"),
                FailEvent = FsmEvent.GetFsmEvent("FAIL"),
            }).AddTransition("ATTACK", "Attack").AddTransition("FAIL", "Idle");
            // The attack uses id 1, the Slash that Armed gives. Whether it finishes or fails, the
            // graph goes to Idle.
            e.FSM.Fsm.AddState("Attack", new AiAttack
            {
                AttackId = 1,
                Anticipation = 0.1f,
                Stand = true,
                Move = true,
                Run = true,
                Guard = false,
                Air = false,
                ParryFinisher = 0,
                FinishedEvent = FsmEvent.GetFsmEvent("FINISHED"),
                FailedEvent = FsmEvent.GetFsmEvent("FAIL"),
            }).AddTransition("FINISHED", "Idle").AddTransition("FAIL", "Idle");
            // Idle has no action and no transition, so the graph comes to rest there.
            e.FSM.Fsm.AddState("Idle");
        });
        // The graph has at most 30 frames to pass from Wait, after its 0.1 s idle, through Search
        // into Attack.
        Assert.True(RunUntil(() => enemy.FSM.ActiveStateName == "Attack", 30));

        var ai = enemy.GetComponent<GameEnemyAiController>();
        Assert.Same(hero, ai.GetAttackTarget());
        Assert.True(ai.IsInAttackArea(enemy.transform.position, enemy.GetGroundPosition(), 0f));
        Assert.True(enemy.IsAttackActive());
        // With the hero at z 0 and the enemy at z 2, the test expects the enemy to face left once
        // it attacks.
        Assert.True(enemy.IsFacingLeft());
    }

    [Fact]
    public void AComboAdvancesToItsNextAttackOnlyInsideTheComboWindow()
    {
        var hero = Level.Character<GamePlayer>("Hero", GameCharacter.PlayerMood.Player, Vector3.zero, parts: h =>
        {
            Armed(h);
            var combo = new GameObject("Hero combos").AddComponent<ComboConfig>();
            combo.ComboSequences = new[]
            {
                new ComboConfig.ComboSequence
                {
                    // Both steps use the horizontal-direction button, and the sequence can start
                    // while standing or moving.
                    Name = "Slash, cut",
                    Stand = true,
                    Move = true,
                    Combos = new[]
                    {
                        new ComboConfig.ComboAttack { Id = 1, ButtonId = ComboConfig.BUTTON_ID_HORIZONTAL_DIRECTION },
                        new ComboConfig.ComboAttack { Id = 2, ButtonId = ComboConfig.BUTTON_ID_HORIZONTAL_DIRECTION },
                    },
                },
            };
            combo.AttacksKonfig = h.AttacksKonfig;
            h.ComboKonfig = combo;
        });
        var pad = PlayOnPad(hero);
        // The weapon has to be shown and active before West presses start attacks.
        Assert.True(hero.ShowWeaponWarp());
        EngineLoop.Frame();
        Assert.True(hero.WeaponActive());

        pad.buttonWest.SetValue(1f);
        EngineLoop.Frame();
        Assert.True(hero.IsAttackActive());
        // This check passes 0 for the sequence's first attack, whose ComboAttack Id is 1.
        Assert.True(hero.IsCurrentAttackWithId(0));

        // A release and a fresh press before the combo window opens do not advance the combo. The
        // first attack stays current, and its timer keeps growing instead of restarting.
        pad.buttonWest.SetValue(0f);
        EngineLoop.Frame();
        float firstElapsed = hero.GetAttackTimerFromAttackStart();
        pad.buttonWest.SetValue(1f);
        EngineLoop.Frame();
        Assert.True(hero.IsCurrentAttackWithId(0));
        Assert.True(hero.GetAttackTimerFromAttackStart() > firstElapsed);

        pad.buttonWest.SetValue(0f);
        // With the button up, the test waits up to 120 frames for the combo window. A press then
        // switches to the second attack.
        Assert.True(RunUntil(hero.CanStartNextComboHit, 120));
        pad.buttonWest.SetValue(1f);
        EngineLoop.Frame();
        Assert.True(hero.IsCurrentAttackWithId(1));
    }

    // A sword that its animated Data bone holds half-way between two of the hero's slots is placed in world space, but
    // stays in the hero's hierarchy and goes with him.
    [Fact]
    public void ASwordBetweenItsSlotsStaysOnTheHeroAndGoesWithHim()
    {
        GamePlayer hero = Level.Hero(GamePlayer.PlayerName.Tetsuo, new Vector3(3f, 0f, 0f));
        GameObject sword = new GameObject("Sword");
        // Keeping the sword inactive while WeaponBlendPositions is filled in holds back its Awake
        // and OnEnable until SetActive(true), so they see every field already set.
        sword.SetActive(false);
        sword.transform.SetParent(hero.transform, false);
        var blend = sword.AddComponent<WeaponBlendPositions>();
        blend.Max = 1f;
        blend.Data = FlowScene.Obj(hero, "Data").transform;
        // A Data offset of -0.5 with a Max of 1 puts the blend half-way between the first two
        // slots.
        blend.Data.localPosition = new Vector3(-0.5f, 0f, 0f);
        blend.Position0 = FlowScene.Obj(hero, "Back").transform;
        blend.Position1 = FlowScene.Obj(hero, "Hand").transform;
        blend.Position1.localPosition = Vector3.forward;
        blend.Position2 = FlowScene.Obj(hero, "Hip").transform;
        blend.Position3 = FlowScene.Obj(hero, "Side").transform;
        sword.SetActive(true);
        Run(2);
        Assert.Same(hero.transform, sword.transform.parent);
        // The expected (3, 0, 0.5) is the hero's position (3, 0, 0) plus half of Hand's local
        // offset (0, 0, 1).
        Assert.True(Vector3.Distance(new Vector3(3f, 0f, 0.5f), sword.transform.position) < 1e-4f);

        // Destroying the hero destroys its children, and the sword is still one. One frame later
        // Unity's == null reports the sword as destroyed.
        Object.Destroy(hero.gameObject);
        Run(1);
        Assert.True(sword == null);
    }
}
