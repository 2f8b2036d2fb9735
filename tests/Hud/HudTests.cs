/*
 * Checks the dynamic HUD elements that the Hud keeps per character and layer: the health bar made
 * for each character, markers made on request that follow their character on screen, the priority
 * rule within a layer, the chain linking a character's elements, and their removal when the
 * character or the HUD goes away. The constructor builds one Hud with its cameras, the dynamic
 * parent and the health bar prefab. Each test looks elements up through the static Hud calls by
 * character transform and layer.
 */
using SolvaVo.FreeBlades;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests : EngineTest
{
    readonly Hud hud;

    // The gameplay HUD as the level's canvas holds it: a HUD camera, a gameplay camera behind the
    // heroes and the health bar prefab for standard characters.
    public HudTests()
    {
        // Built before any character, so the health bar appears for each character made later, by
        // the next frame.
        hud = FlowScene.Make<Hud>("Hud", h =>
        {
            h.hudCanvas = h.gameObject.AddComponent<Canvas>();
            h.hudCanvas.worldCamera = new GameObject("HudCamera").AddComponent<Camera>();
            h.hudCanvas.worldCamera.orthographic = true;
            h.gameplayCamera = new GameObject("GameplayCamera").AddComponent<Camera>();
            h.gameplayCamera.transform.position = new Vector3(0f, 2f, -10f);
            h.dynamicHudParent = FlowScene.Child<RectTransform>(h, "Dynamic");
            h.gameCharacterHudPrefabs = new[] { HealthBar() };
        });
    }

    static GameObject HealthBar()
    {
        var go = new GameObject("GameCharacterHud");
        go.SetActive(false);
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(160f, 20f);
        var bar = go.AddComponent<GameCharacterHud>();
        bar.canvasGroup = go.AddComponent<CanvasGroup>();
        bar.Mask = FlowScene.Child<RectTransform>(bar, "Mask");
        // The mask is 160 wide; the fill's offsetMax checks below are measured against that width.
        bar.Mask.sizeDelta = new Vector2(160f, 20f);
        bar.Fill = FlowScene.Child<RectTransform>(bar.Mask, "Fill");
        bar.FillImg = bar.Fill.gameObject.AddComponent<Image>();
        bar.Death = FlowScene.Obj(bar, "Death");
        bar.buffImage = FlowScene.Child<Image>(bar, "Buff");
        return go;
    }

    static GameObject Marker(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(40f, 40f);
        go.AddComponent<DynamicHudElement>();
        return go;
    }

    [Fact]
    public void AHealthBarIsCreatedOverACharacterAndDestroyedWithIt()
    {
        var kappa = Level.Enemy(Vector3.zero);
        EngineLoop.Frame();

        var bar = Hud.GetDynamicHudElement(kappa.transform, GameCharacterHud.GAME_CHARACTER_HUD_LAYER) as GameCharacterHud;
        Assert.NotNull(bar);
        Assert.Same(hud.dynamicHudParent, bar.transform.parent);
        // A fresh bar under the dynamic parent starts hidden, with alpha 0.
        Assert.Equal(0f, bar.canvasGroup.alpha);

        Object.Destroy(kappa.gameObject);
        Run(2);
        // Unity's == null is true for a destroyed object, which is how the test sees that the bar
        // went with its character.
        Assert.True(bar == null);
        Assert.Null(Hud.GetDynamicHudElement(kappa.transform, GameCharacterHud.GAME_CHARACTER_HUD_LAYER));
    }

    [Fact]
    public void AnElementFollowsItsCharacterOnTheScreenAndIsDestroyedOnRequest()
    {
        var tetsuo = Level.Hero(GamePlayer.PlayerName.Tetsuo, Vector3.zero);
        EngineLoop.Frame();
        // Layer 1, priority 5, 2 units above the character's origin; the last argument is 1 in
        // every call here.
        var marker = Hud.CreateDynamicHudElement(tetsuo.transform, Marker("Join"), Vector3.up * 2f, 1, 5, 1);
        EngineLoop.Frame();
        Vector3 before = marker.transform.localPosition;

        tetsuo.transform.position = new Vector3(3f, 0f, 0f);
        Run(10);
        // Moving the hero 3 units to the right moves the marker right on the canvas.
        Assert.True(marker.transform.localPosition.x > before.x);
        Assert.Same(marker, Hud.GetDynamicHudElement(tetsuo.transform, 1));

        Hud.DestroyDynamicHudElement(tetsuo.transform, 1, 5);
        EngineLoop.Frame();
        Assert.True(marker == null);
        Assert.Null(Hud.GetDynamicHudElement(tetsuo.transform, 1));
        // Destroying layer 1 leaves the health bar on its own layer.
        Assert.NotNull(Hud.GetDynamicHudElement(tetsuo.transform, GameCharacterHud.GAME_CHARACTER_HUD_LAYER));
    }

    [Fact]
    public void AHealthBarShowsWhileItsCharacterIsHurtAndFadesOutOnDeath()
    {
        var kappa = Level.Enemy(Vector3.zero);
        EngineLoop.Frame();
        var bar = (GameCharacterHud)Hud.GetDynamicHudElement(kappa.transform, GameCharacterHud.GAME_CHARACTER_HUD_LAYER);

        kappa.SetHp(25f);
        Run(150);
        Assert.True(bar.canvasGroup.alpha > 0.99f);
        // 25 health leaves the fill's right edge 120 in from the mask's 160, so a quarter of the
        // width shows; after death it sits 160 in, empty, and the bar has faded to 0.
        Assert.Equal(-120f, bar.Fill.offsetMax.x, 3);

        kappa.ForceKill();
        Run(90);
        Assert.Equal(0f, bar.canvasGroup.alpha);
        Assert.Equal(-160f, bar.Fill.offsetMax.x, 3);
    }

    [Fact]
    public void ALayerKeepsItsElementAgainstALowerPriorityAndGivesWayToAHigherOne()
    {
        var aiko = Level.Hero(GamePlayer.PlayerName.Aiko, Vector3.zero);
        EngineLoop.Frame();
        var prompt = Hud.CreateDynamicHudElement(aiko.transform, Marker("Prompt"), Vector3.zero, 1, 5, 1);
        var name = Hud.CreateDynamicHudElement(aiko.transform, Marker("Name"), Vector3.zero, 2, 0, 1);

        // On a taken layer, an equal priority 5 or a lower priority 3 returns null and keeps the
        // prompt.
        Assert.Null(Hud.CreateDynamicHudElement(aiko.transform, Marker("Hint"), Vector3.zero, 1, 5, 1));
        Assert.Null(Hud.CreateDynamicHudElement(aiko.transform, Marker("Hint"), Vector3.zero, 1, 3, 1));
        // Destroying with priority 4, which is not the prompt's 5, leaves the prompt in place.
        Hud.DestroyDynamicHudElement(aiko.transform, 1, 4);
        EngineLoop.Frame();
        Assert.Same(prompt, Hud.GetDynamicHudElement(aiko.transform, 1));

        // A higher priority of 7 replaces the prompt on layer 1.
        var revive = Hud.CreateDynamicHudElement(aiko.transform, Marker("Revive"), Vector3.zero, 1, 7, 1);
        EngineLoop.Frame();
        Assert.True(prompt == null);
        Assert.Same(revive, Hud.GetDynamicHudElement(aiko.transform, 1));
        Assert.Same(name, Hud.GetDynamicHudElement(aiko.transform, 2));
        // The previous links chain the character's elements: the name on layer 2 points to the
        // revive, and the revive points to the health bar, with the replaced prompt gone from the
        // chain.
        Assert.Same(revive, name.previous);
        Assert.IsType<GameCharacterHud>(revive.previous);
    }

    [Fact]
    public void AHiddenHudTakesAllItsElementsAlong()
    {
        var aiko = Level.Hero(GamePlayer.PlayerName.Aiko, Vector3.zero);
        EngineLoop.Frame();
        var bar = Hud.GetDynamicHudElement(aiko.transform, GameCharacterHud.GAME_CHARACTER_HUD_LAYER);
        var prompt = Hud.CreateDynamicHudElement(aiko.transform, Marker("Prompt"), Vector3.zero, 1, 5, 1);

        hud.gameObject.SetActive(false);
        EngineLoop.Frame();
        // Turning the HUD off destroys every element it holds.
        Assert.True(bar == null && prompt == null);

        hud.gameObject.SetActive(true);
        Assert.NotNull(Hud.GetDynamicHudElement(aiko.transform, GameCharacterHud.GAME_CHARACTER_HUD_LAYER));
        // Turning it back on brings the health bar back at once, but not the prompt, which only a
        // new request would create.
        Assert.Null(Hud.GetDynamicHudElement(aiko.transform, 1));
    }
}
