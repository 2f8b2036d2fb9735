using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using SolvaVo.FreeBlades;
using UnityEngine;
using Xunit;

public class CombatTests : EngineTest
{
    public CombatTests()
    {
        _ = SolvaVo.Ecs.MassGameSystems.Instance;
        // The level's config manager, here without any game mode configs.
        new GameObject("Game configs").AddComponent<GameConfigManager>();
    }

    static T NewCharacter<T>(string name, GameCharacter.PlayerMood mood, Vector3 position, Action<GameObject> setup = null) where T : GameCharacter
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = position;
        go.AddComponent<BuffComponent>();
        var character = go.AddComponent<T>();
        go.AddComponent<FX.CharacterFxManager>();
        character.SkinCuter = go.AddComponent<SkinCut>();
        character.RigBody = go.AddComponent<Rigidbody>();
        character.Anim = go.AddComponent<Animator>();
        var capsule = go.AddComponent<CapsuleCollider>();
        character.WalkCollider = capsule;
        character.CharacterCollider = capsule;
        var weapon = new GameObject(name + " sword");
        weapon.transform.SetParent(go.transform);
        character.WeaponHitBox = weapon.AddComponent<WeaponHitbox>();
        character.WeaponHitBox.HitBox = weapon.AddComponent<BoxCollider>();
        character.Mood = mood;
        character.MaxHP = 100f;
        character.MaxStamina = 100f;
        character.GuardStamina_Max = 100f;
        // No ground is simulated, so a landing height above the search distance keeps it standing.
        character.LandHeight = 2f * GameCharacter.GroundSearchDistance;
        character.AttacksKonfig = new GameObject(name + " attacks").AddComponent<AttacksConfig>();
        character.AttacksKonfig.Attacks = new[] { NewAttack(1, "Slash"), NewAttack(2, "Cut") };
        setup?.Invoke(go);
        go.SetActive(true);
        return character;
    }

    static AttacksConfig.Attack NewAttack(int id, string name)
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

    // The level's effect manager, with the standard hit effects only (its particle pools stay ungenerated).
    static void UseHitEffects()
    {
        var fx = new GameObject("FX");
        fx.SetActive(false);
        FXManager.Instance = fx.AddComponent<FXManager>();
        FXManager.Instance.StandardHitEffect = ScriptableObject.CreateInstance<HitEffect>();
    }

    static WeaponHitbox NewHitbox(GameCharacter owner, float damage)
    {
        var hitbox = new GameObject(owner.name + " weapon").AddComponent<WeaponHitbox>();
        hitbox.transform.SetParent(owner.transform);
        hitbox.Owner = owner;
        hitbox.Damage = damage;
        hitbox.GuardDmg = damage;
        hitbox.Stagger = 0.5f;
        hitbox.HitEnemy = true;
        hitbox.HitFxBloodId = -1;
        return hitbox;
    }

    static void Hit(GameCharacter target, GameCharacter attacker, float damage)
    {
        WeaponHitboxOwnerHitSystem.Register(target, NewHitbox(attacker, damage));
        EngineLoop.Frame();
    }

    [Fact]
    public void AHitLowersTheHerosHealthAndStaggersHimUnlessHeGuards()
    {
        var hero = NewCharacter<GamePlayer>("Hero", GameCharacter.PlayerMood.Player, Vector3.zero);
        var enemy = NewCharacter<GameCharacter>("Enemy", GameCharacter.PlayerMood.Enemy, new Vector3(0f, 0f, 1f));
        EngineLoop.Frame();
        Assert.Equal(100f, hero.HP);
        UseHitEffects();

        Hit(hero, enemy, 25f);
        Assert.Equal(75f, hero.HP);
        Assert.True(hero.IsStagger());

        for (int i = 0; i < 120 && hero.IsStagger(); i++)
            EngineLoop.Frame();
        Assert.True(hero.GuardHold(true));
        Assert.True(hero.IsGuardActive());
        Hit(hero, enemy, 25f);
        Assert.Equal(75f, hero.HP);
        Assert.True(hero.GuardStamina < hero.GuardStamina_Max);
    }

    [Fact]
    public void ADamageResistanceBuffHalvesTheDamageTaken()
    {
        var hero = NewCharacter<GamePlayer>("Hero", GameCharacter.PlayerMood.Player, Vector3.zero);
        var enemy = NewCharacter<GameCharacter>("Enemy", GameCharacter.PlayerMood.Enemy, new Vector3(0f, 0f, 1f));
        EngineLoop.Frame();
        UseHitEffects();

        Hit(hero, enemy, 20f);
        Assert.Equal(80f, hero.HP);

        BuffElement resistance = hero.buffComponent.AddBuffCached(Buff_CutDamageResistance.ID);
        resistance.f[Buff_DamageResistance.parameterFloatParameter] = 0.5f;
        resistance.f[Buff_DamageResistance.timerFloatParameter] = 10f;
        Hit(hero, enemy, 20f);
        Assert.Equal(70f, hero.HP);
    }

    [Fact]
    public void AnEnemyAiFindsTheHeroAndStartsAnAttackOnHim()
    {
        var hero = NewCharacter<GamePlayer>("Hero", GameCharacter.PlayerMood.Player, Vector3.zero, go => go.AddComponent<GamePlayerCommitmentBuffer>());
        PlayMakerFSM fsm = null;
        var enemy = NewCharacter<GameCharacter>("Enemy", GameCharacter.PlayerMood.Enemy, new Vector3(0f, 0f, 2f), go =>
        {
            var commitment = go.AddComponent<GameEnemyCommitment>();
            var config = new GameEnemyCommitment.DifficultyConfig { CommitmentWait = 2, CommitmentAttack = 1 };
            commitment.difficultyConfig = new[] { config, config, config, config };
            go.AddComponent<GameEnemyAiController>();
            fsm = go.AddComponent<PlayMakerFSM>();
            fsm.Fsm.AddState("Search", new AiSearchEnemy
            {
                SeeArea = new Vector3(10f, 5f, 10f),
                DistanceFromCharacters = 0.2f,
                ForceNewPosition = false,
                RandomTargetWaitPosition = false,
                PreferFarPosition = false,
                AttackEvent = FsmEvent.GetFsmEvent("ATTACK"),
                FailEvent = FsmEvent.GetFsmEvent("FAIL"),
            }).AddTransition("ATTACK", "Attack").AddTransition("FAIL", "Idle");
            fsm.Fsm.AddState("Attack", new AiAttack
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
            fsm.Fsm.AddState("Idle");
        });
        enemy.FSM = fsm;
        EngineLoop.Frame();

        var ai = enemy.GetComponent<GameEnemyAiController>();
        Assert.Equal("Attack", fsm.ActiveStateName);
        Assert.Same(hero, ai.GetAttackTarget());
        Assert.True(ai.IsInAttackArea(enemy.transform.position, enemy.GetGroundPosition(), 0f));
        Assert.True(enemy.IsAttackActive());
        Assert.True(enemy.IsFacingLeft());
    }

    [Fact]
    public void AComboAdvancesToItsNextAttackOnlyInsideTheComboWindow()
    {
        var hero = NewCharacter<GamePlayer>("Hero", GameCharacter.PlayerMood.Player, Vector3.zero, go =>
        {
            var combo = new GameObject("Hero combos").AddComponent<ComboConfig>();
            combo.ComboSequences = new[]
            {
                new ComboConfig.ComboSequence
                {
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
            combo.AttacksKonfig = go.GetComponent<GamePlayer>().AttacksKonfig;
            go.GetComponent<GamePlayer>().ComboKonfig = combo;
        });
        EngineLoop.Frame();
        Assert.True(hero.ShowWeaponWarp());
        EngineLoop.Frame();
        Assert.True(hero.WeaponActive());
        ComboConfig config = hero.ComboKonfig;
        var pressed = new List<ComboConfig.ComboAttack>();
        int button = ComboConfig.BUTTON_ID_HORIZONTAL_DIRECTION;

        hero.RefreshPlayerComboStateReset();
        int first = config.GetNextCombo(pressed, button, hero.GetPlayerComboState(), 0);
        Assert.Equal(0, first);
        Assert.True(hero.BeginBuferedAttack(first, 0f, false, false));
        pressed.Add(new ComboConfig.ComboAttack { Id = first, ButtonId = button });

        int sequence = config.NextIsCombo(pressed, button, hero.GetPlayerComboState());
        Assert.Equal(0, sequence);
        int second = config.GetNextCombo(pressed, button, hero.GetPlayerComboState(), sequence);
        Assert.Equal(1, second);
        Assert.False(hero.CanStartNextComboHit());

        for (int i = 0; i < 120 && !hero.CanStartNextComboHit(); i++)
            EngineLoop.Frame();
        Assert.True(hero.IsAttackActive());
        float firstElapsed = hero.GetAttackTimerFromAttackStart();
        Assert.True(hero.BeginBuferedAttack(second, 0f, false, true));
        EngineLoop.Frame();
        Assert.True(hero.IsAttackActive());
        Assert.True(hero.GetAttackTimerFromAttackStart() < firstElapsed);
    }
}
