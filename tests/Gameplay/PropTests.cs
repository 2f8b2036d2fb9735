using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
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
            pit.WeaponHitBox = FlowScene.Child<WeaponHitbox>(pit, "Flames");
            pit.WeaponHitBox.gameObject.tag = "HitCollider";
            pit.WeaponHitBox.HitBox = pit.WeaponHitBox.gameObject.AddComponent<BoxCollider>();
        });
    }

    [Fact]
    public void TheLevelGraphLightsAFirePitGroupThatBurnsTheHeroOnlyWhileAttacking()
    {
        Effects();
        var hero = Character<GamePlayer>("Tetsuo", GameCharacter.PlayerMood.Player, Vector3.zero);
        FirePit left = Pit("Pit L", new Vector3(-2f, 0f, 0f), 20f), right = Pit("Pit R", new Vector3(2f, 0f, 0f), 20f);
        var group = FlowScene.Make<HazardGroup>("Pits", g => FlowScene.Set(g, "hazards", new Hazard[] { left, right }));
        var level = new GameObject("Level").AddComponent<PlayMakerFSM>();
        level.Fsm.AddState("Calm").AddTransition("ERUPT", "Erupt");
        level.Fsm.AddState("Erupt", new FsmHazardGroupStartAttack
        {
            hazardGroup = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = group.gameObject },
            anticipationTime = 0.5f, attackTime = 1f,
        });
        EngineLoop.Run(2);
        Assert.True(group.IsInState(Hazard.State.Waiting));
        Touch(hero.gameObject, left.WeaponHitBox.HitBox);
        Assert.Equal(100f, hero.HP);

        level.SendEvent("ERUPT");
        Assert.True(group.IsInState(Hazard.State.Anticipation));
        Assert.True(EngineLoop.RunUntil(() => group.IsInState(Hazard.State.Attacking), 40));
        Touch(hero.gameObject, left.WeaponHitBox.HitBox);
        Assert.Equal(80f, hero.HP);

        Assert.True(EngineLoop.RunUntil(() => group.IsInState(Hazard.State.Waiting), 70));
        for (int i = 0; i < 60 && hero.IsStagger(); i++)
            EngineLoop.Frame();
        Touch(hero.gameObject, right.WeaponHitBox.HitBox);
        Assert.Equal(80f, hero.HP);
    }
}
