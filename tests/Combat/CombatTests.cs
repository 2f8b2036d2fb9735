using SolvaVo.FreeBlades;
using UnityEngine;
using Xunit;

public class CombatTests : EngineTest
{
    static T NewCharacter<T>(string name, GameCharacter.PlayerMood mood, Vector3 position) where T : GameCharacter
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
        character.Mood = mood;
        character.MaxHP = 100f;
        character.MaxStamina = 100f;
        character.GuardStamina_Max = 100f;
        // No ground is simulated, so a landing height above the search distance keeps it standing.
        character.LandHeight = 2f * GameCharacter.GroundSearchDistance;
        character.AttacksKonfig = new GameObject(name + " attacks").AddComponent<AttacksConfig>();
        go.SetActive(true);
        return character;
    }

    // The level's effect manager, with the standard hit effects only (its particle pools stay ungenerated).
    static void UseHitEffects()
    {
        var fx = new GameObject("FX");
        fx.SetActive(false);
        FXManager.Instance = fx.AddComponent<FXManager>();
        FXManager.Instance.StandardHitEffect = ScriptableObject.CreateInstance<HitEffect>();
    }

    public override void Dispose()
    {
        FXManager.Instance = null;
        base.Dispose();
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

    [Fact]
    public void AHitLowersTheHerosHealthAndStaggersHimUnlessHeGuards()
    {
        var hero = NewCharacter<GamePlayer>("Hero", GameCharacter.PlayerMood.Player, Vector3.zero);
        var enemy = NewCharacter<GameCharacter>("Enemy", GameCharacter.PlayerMood.Enemy, new Vector3(0f, 0f, 1f));
        EngineLoop.Frame();
        Assert.Equal(100f, hero.HP);
        UseHitEffects();

        WeaponHitboxOwnerHitSystem.Register(hero, NewHitbox(enemy, 25f));
        EngineLoop.Frame();
        Assert.Equal(75f, hero.HP);
        Assert.True(hero.IsStagger());

        for (int i = 0; i < 120 && hero.IsStagger(); i++)
            EngineLoop.Frame();
        Assert.True(hero.GuardHold(true));
        Assert.True(hero.IsGuardActive());
        WeaponHitboxOwnerHitSystem.Register(hero, NewHitbox(enemy, 25f));
        EngineLoop.Frame();
        Assert.Equal(75f, hero.HP);
        Assert.True(hero.GuardStamina < hero.GuardStamina_Max);
    }
}
