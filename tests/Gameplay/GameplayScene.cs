using BrataDor.Utils;
using SolvaVo.AssetsManager;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using UnityEngine;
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
        FlowScene.MenuCanvas(new System.Collections.Generic.Dictionary<string, GameObject>(), startWithGameHud: true);
        // The canvas starts MassPack, and with it Steam and its licence check.
        Assert.True(EngineLoop.QuitRequested);
        EngineLoop.Frame();
        var hud = (GameHudMenu)MainMenuCanvas.ShowMenu(MenuPrefab<GameHudMenu>("GameHudMenu"), null, true);
        Run(3);
        return hud;
    }

    // A weapon of the attacker, as its prefab holds it, that hits for the given damage.
    protected static WeaponHitbox Weapon(GameCharacter owner, float damage)
    {
        var hitbox = FlowScene.Child<WeaponHitbox>(owner, owner.name + " weapon");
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

    // A hitbox given its trigger collider, tagged as the hit colliders of the game are.
    protected static WeaponHitbox Trigger(WeaponHitbox hitbox)
    {
        hitbox.gameObject.tag = "HitCollider";
        hitbox.HitBox = hitbox.gameObject.AddComponent<BoxCollider>();
        return hitbox;
    }

    // A weapon's trigger collider.
    protected static Collider Blade(GameCharacter owner)
    {
        return Trigger(Weapon(owner, 10f)).HitBox;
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
