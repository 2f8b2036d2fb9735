using SolvaVo.FreeBlades;
using SolvaVo.FreeBlades.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BossTests : GameplayTest
{
    // The boss bar prefab: a main HUD over a hero info bar with its portrait, name and fill.
    static GameObject BossBar()
    {
        return FlowScene.Prefab<GameCharacterMainHud>("BossBar", bar =>
        {
            HeroInfoBar info = bar.HeroInfo = FlowScene.Child<HeroInfoBar>(bar, "Info");
            info.AvatarImg = FlowScene.Child<Image>(info, "Avatar");
            info.Fill = FlowScene.Child<Image>(info, "Fill");
            info.FillRemove = FlowScene.Child<Image>(info, "FillRemove");
            info.PlayerColor = FlowScene.Child<Image>(info, "Color");
            info.ComboColor = FlowScene.Child<Image>(info, "ComboColor");
            info.HeroName = new TextMeshProWithOutline { text = FlowScene.Child<TextMeshProUGUI>(info, "Name") };
            info.PlayerId = new TextMeshProWithOutline { text = FlowScene.Child<TextMeshProUGUI>(info, "Id") };
        });
    }

    /// <summary>
    /// Each leg has 100 HP, an empty hit list, the "Hit" layer and its own animator parameter,
    /// LegDestroyed plus its index, which the drillbot sets when that leg breaks.
    /// </summary>
    static GameEnemyDrillbotLeg Leg(GameEnemyDrillbot drillbot, int i)
    {
        var leg = FlowScene.Child<GameEnemyDrillbotLeg>(drillbot, "Leg" + i);
        leg.gameObject.AddComponent<BuffComponent>();
        leg.MaxHP = 100f;
        FlowScene.Set(leg, "hit", new string[0]);
        FlowScene.Set(leg, "hitLayer", "Hit");
        FlowScene.Set(leg, "legDestroyParameter", "LegDestroyed" + i);
        return leg;
    }

    [Fact]
    public void BreakingALegMakesTheDrillbotDizzyWhileItsBossBarFollowsItsHealth()
    {
        GameHud();
        var hud = FlowScene.Make<Hud>("Hud", h =>
        {
            h.bossMainHudPrefabs = new[] { BossBar() };
            h.BossMainHydsRectTransform = new[] { FlowScene.Child<RectTransform>(h, "BossSlot") };
        });
        var hero = Level.Hero(GamePlayer.PlayerName.Tetsuo, new Vector3(0f, 0f, -3f));
        var drillbot = Level.Character<GameEnemyDrillbot>("Drillbot", GameCharacter.PlayerMood.Enemy, Vector3.zero, prefab: true);
        drillbot.MaxHP = 1000f;
        var legs = new GameEnemyDrillbotLeg[4];
        for (int i = 0; i < legs.Length; i++)
        {
            legs[i] = Leg(drillbot, i);
        }
        FlowScene.Set(drillbot, "DrillbotLegs", legs);
        FlowScene.Set(drillbot, "DrillbotCentral", FlowScene.Child<GameEnemyDrillbotCentral>(drillbot, "Core"));
        // The drillbot graph needs a Fight state and the dizzy state; it starts in Fight.
        drillbot.FSM.Fsm.AddState("Fight");
        drillbot.FSM.Fsm.AddState(GameEnemyDrillbot.FSM_STATE_DIZZY);
        drillbot.gameObject.SetActive(true);
        Run(3);

        // A cutscene event on the drillbot adds its boss bar to the HUD, so the bar can be looked
        // up only after the cutscene has finished.
        var cutscene = CutsceneTest.NewCutscene(CutsceneTest.Track(CutsceneTest.GameObjectTrack, drillbot.gameObject, CutsceneTest.Event(CTE_TargetableAddBossMainHud_Factory.ID, 0f, 0f)));
        CutsceneBase.StartCutscene(cutscene, cutscene.gameObject);
        Assert.True(RunUntil(() => CutsceneBase.IsCutsceneFinished(cutscene), 30));
        GameCharacterMainHud bar = hud.GetComponentInChildren<GameCharacterMainHud>();
        Assert.Same(drillbot, bar.Targetable);
        Assert.Equal(1000f, bar.HeroInfo.CurrentValue);

        WeaponHitbox sword = Weapon(hero, 60f);
        // A 60 hit on 100 HP leaves 40, and the drillbot stays in Fight.
        Hit(legs[0], sword);
        Assert.Equal(40f, legs[0].HP);
        Assert.Equal("Fight", drillbot.FSM.ActiveStateName);
        Hit(legs[0], Weapon(hero, 60f));
        // The second 60 hit stops at 0 rather than -20, and the broken leg sends the drillbot into
        // the dizzy state.
        Assert.Equal(0f, legs[0].HP);
        Assert.Equal(GameEnemyDrillbot.FSM_STATE_DIZZY, drillbot.FSM.ActiveStateName);
        // Only the broken leg's parameter is set to 1; the others stay at 0.
        Assert.Equal(1f, drillbot.AnimationGetFloat(legs[0].GetLegDestroyParameterHash()));
        Assert.Equal(0f, drillbot.AnimationGetFloat(legs[1].GetLegDestroyParameterHash()));

        // Leg hits never touched the drillbot's own HP: a 250 hit on 1000 leaves 750, and the bar
        // shows the same value.
        Hit(drillbot, Weapon(hero, 250f));
        Assert.Equal(750f, drillbot.HP);
        Assert.Equal(750f, bar.HeroInfo.CurrentValue);
    }
}
