using System;
using System.Collections.Generic;
using System.Reflection;
using BrataDor.Utils;
using SolvaVo.AssetsManager;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>
/// A level as the Core_Gameplay scene and its level scenes hold it, built piece by piece on the
/// input part of a level (party, input modules, game input manager).
/// </summary>
public abstract class GameplayTest : InputTest
{
    protected Gamepad Pad;

    protected GameplayTest()
    {
        ZalteVioInstance.Init();
    }

    // A menu prefab: its view with the canvas group it fades.
    protected static GameObject MenuPrefab<T>(string name) where T : StandardMenuView
    {
        return FlowScene.Prefab<T>(name, m => m.usePoolManager = false);
    }

    /// <summary>
    /// The gameplay canvas started straight into the game HUD, over the level's input part and a
    /// local party of one on a pad; returns the HUD menu.
    /// </summary>
    protected GameHudMenu GameHud(params GameCharacter[] heroes)
    {
        FlowScene.Levels();
        BuildLevel(heroes);
        Pad = Plug<DualSenseGamepadHID>();
        MassPartyManager.CreateLocalParty(0);
        FlowScene.Make<MainMenuCanvas>("MainMenuCanvas", c =>
        {
            c.startWithGameHud = true;
            c.MenuPivot = new GameObject("MenuPivot");
            c.MenuPivot.transform.SetParent(c.transform, false);
            c.disabledCanvas = FlowScene.Child<RectTransform>(c, "Disabled");
            c.menuCanvas = new Canvas[6];
            for (int i = 0; i < c.menuCanvas.Length; i++)
            {
                c.menuCanvas[i] = FlowScene.Child<Canvas>(c, "Canvas" + i);
            }
        });
        // The canvas starts MassPack, and with it Steam and its licence check.
        Assert.True(EngineLoop.QuitRequested);
        EngineLoop.Frame();
        var hud = (GameHudMenu)MainMenuCanvas.ShowMenu(MenuPrefab<GameHudMenu>("GameHudMenu"), null, true);
        Run(3);
        return hud;
    }

    /// <summary>
    /// A character as its prefab holds it: body, animator, colliders, buffs and attacks; an enemy
    /// also has its navigation agent, AI controller and the PlayMaker graph that drives it. The
    /// parts of its kind are added before it wakes; a prefab stays asleep.
    /// </summary>
    protected static T Character<T>(string name, GameCharacter.PlayerMood mood, Vector3 position, bool prefab = false, Action<T> parts = null) where T : GameCharacter
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (prefab)
        {
            UnityEngine.Object.DontDestroyOnLoad(go);
        }
        go.transform.position = position;
        go.AddComponent<BuffComponent>();
        if (mood == GameCharacter.PlayerMood.Enemy)
        {
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<PlayMakerFSM>().FsmName = "AI";
            go.AddComponent<GameEnemyAiController>();
        }
        var character = go.AddComponent<T>();
        character.FSM = go.GetComponent<PlayMakerFSM>();
        character.id = name;
        character.RigBody = go.AddComponent<Rigidbody>();
        character.Anim = go.AddComponent<Animator>();
        character.Agent = go.GetComponent<NavMeshAgent>();
        character.SkinCuter = FlowScene.Child<SkinCut>(character, "Skin");
        character.SkinCuter.gameObject.AddComponent<FX.CharacterFxManager>();
        character.BodyCollider = go.AddComponent<BoxCollider>();
        var capsule = go.AddComponent<CapsuleCollider>();
        character.WalkCollider = capsule;
        character.CharacterCollider = capsule;
        character.Mood = mood;
        character.MaxHP = 100f;
        character.MaxStamina = 100f;
        character.GuardStamina_Max = 100f;
        // No ground is simulated, so a landing height above the search distance keeps it standing.
        character.LandHeight = 2f * GameCharacter.GroundSearchDistance;
        character.AttacksKonfig = new GameObject(name + " attacks").AddComponent<AttacksConfig>();
        character.AttacksKonfig.transform.SetParent(go.transform, false);
        parts?.Invoke(character);
        if (!prefab)
        {
            go.SetActive(true);
        }
        return character;
    }

    // A weapon of the attacker, as its prefab holds it, that hits for the given damage.
    protected static WeaponHitbox Weapon(GameCharacter owner, float damage)
    {
        var hitbox = new GameObject(owner.name + " weapon").AddComponent<WeaponHitbox>();
        hitbox.transform.SetParent(owner.transform, false);
        hitbox.Owner = owner;
        hitbox.Damage = damage;
        hitbox.GuardDmg = damage;
        hitbox.Stagger = 0.5f;
        hitbox.HitEnemy = true;
        hitbox.HitFxBloodId = -1;
        return hitbox;
    }

    // The physics engine's part: the weapon's trigger touched the target, which registers the hit.
    protected static void Hit(IWeaponHitTarget target, WeaponHitbox weapon)
    {
        Contact(() => WeaponHitboxOwnerHitSystem.Register(target, weapon));
    }

    // The physics engine's part: other's trigger collider starts touching go.
    protected static void Touch(GameObject go, Collider other)
    {
        Contact(() => go.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver));
    }

    // Trigger callbacks come after a fixed step's scripts; the next fixed step handles them.
    static void Contact(System.Action callback)
    {
        int steps = 0;
        System.Action step = () =>
        {
            if (steps++ == 0)
            {
                callback();
            }
        };
        EngineLoop.OnFixedUpdate += step;
        RunUntil(() => steps > 1, 10);
        EngineLoop.OnFixedUpdate -= step;
    }

    // The level's effects manager: no effect set up for any hit, a pickup prefab for each collectable.
    protected static FXManager Effects()
    {
        return FlowScene.Make<FXManager>("FXManager", f =>
        {
            f.StandardHitEffect = ScriptableObject.CreateInstance<HitEffect>();
            FXManager.CollectablesInstances c = f.Collectables;
            c.ElectrifiedWeapon = Pickup("ElectrifiedWeapon");
            c.Grenade = Pickup("Grenade");
            c.Fortify = Pickup("Fortify");
            c.Haste = Pickup("Haste");
            c.Overcharge = Pickup("Overcharge");
            c.HP = Pickup("HP");
        });
    }

    static CollectableInstanceConfig Pickup(string name)
    {
        var config = ScriptableObject.CreateInstance<CollectableInstanceConfig>();
        config.asset = new NetworkGameObjectAssetReference { asset = FlowScene.Prefab<Transform>(name) };
        return config;
    }

    // A weapon's trigger collider, tagged as the hit colliders of the game are.
    protected static Collider Blade(GameCharacter owner)
    {
        WeaponHitbox sword = Weapon(owner, 10f);
        sword.gameObject.tag = "HitCollider";
        return sword.HitBox = sword.gameObject.AddComponent<BoxCollider>();
    }

    // A flock of chickens under the level's chicken counter.
    protected static LANSALIX.Chicken[] Flock(int count)
    {
        var chickens = new LANSALIX.Chicken[count];
        FlowScene.Make<ChickenCounter>("Chickens", flock =>
        {
            for (int i = 0; i < count; i++)
            {
                var chicken = chickens[i] = FlowScene.Child<LANSALIX.Chicken>(flock, "Chicken" + i);
                chicken.Anim = chicken.gameObject.AddComponent<Animator>();
                chicken.AS = chicken.gameObject.AddComponent<SFX.SFXManagerSource>();
                FlowScene.Set(chicken.AS, "Source", chicken.gameObject.AddComponent<AudioSource>());
                chicken.Col = chicken.gameObject.AddComponent<SphereCollider>();
                chicken.Rigid = chicken.gameObject.AddComponent<Rigidbody>();
                chicken.IdleAnimations = new[] { "Peck" };
            }
        });
        return chickens;
    }
}
