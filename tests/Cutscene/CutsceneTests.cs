/*
 * Drives cutscene timelines frame by frame and checks what they visibly do: objects moved or
 * enabled, subtitle and lore labels shown, and the running, skipped and finished states that
 * CutsceneBase reports. Each test builds tracks of timed events with the CutsceneTest helpers and
 * starts the cutscene against a target object. It then advances the engine with Run, RunUntil or
 * Play and asserts positions, activity and elapsed time. The two numbers after each event kind act
 * as start time and length in seconds, which the asserted positions and times bear out.
 */
using SolvaVo.FreeBlades;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CutsceneTests : CutsceneTest
{
    [Fact]
    public void ACutsceneMovesActivatesAndSubtitlesThenFinishes()
    {
        // The subtitle's text keys are resolved in English, so the label is expected to read
        // "Restart".
        MassText.SetLanguage("English");
        var label = BuildSubtitles();
        var door = new GameObject("Door");
        var lamp = new GameObject("Lamp");
        // The lamp starts inactive, so only its Enable event can turn it on.
        lamp.SetActive(false);
        var line = Event(Subtitle, 0.25f, 0.5f);
        line.stringValues = new[] { "RESTART_TITLE", "POPUP" };
        var cutscene = NewCutscene(
            Track(GameObjectTrack, door, MoveEvent(MoveTo, 0f, 1f, new Vector3(3f, 0f, 0f))),
            Track(GameObjectTrack, lamp, Event(Enable, 0.5f, 0f)),
            Track(SubtitlesTrack, null, line));

        Assert.True(CutsceneBase.StartCutscene(cutscene, door));
        Assert.True(CutsceneBase.IsCutsceneRunning(cutscene));
        // Waits for the subtitle at 0.25 s. By then the lamp's 0.5 s event has not fired, and the
        // door, moving to x = 3 over one second, is still partway, hence the 0.5 to 2.5 range.
        Assert.True(RunUntil(() => label.gameObject.activeInHierarchy, 30));
        Assert.Equal("Restart", label.text);
        Assert.False(lamp.activeSelf);
        Assert.InRange(door.transform.position.x, 0.5f, 2.5f);

        Assert.True(Play(cutscene, 120));
        Assert.False(CutsceneBase.IsCutsceneRunning(cutscene));
        // After the end the move sits exactly on its target, and the half-second subtitle hides a
        // little later.
        AssertAt(new Vector3(3f, 0f, 0f), door);
        Assert.True(lamp.activeSelf);
        Assert.True(RunUntil(() => !label.gameObject.activeInHierarchy, 120));
    }

    [Fact]
    public void ALoopReplaysItsSpanTheConfiguredNumberOfTimes()
    {
        var door = new GameObject("Door");
        var lamp = new GameObject("Lamp");
        lamp.SetActive(false);
        // The up move takes no time and runs once, giving y = 1. The right move lies inside the
        // loop's span from 0.5 s to 1 s, which plays three times in all, so x ends at 3. The two
        // replays add 1 s, so the lamp's event at 1.2 s fires at about 2.2 s.
        var cutscene = NewCutscene(
            Track(GameObjectTrack, door, MoveEvent(MoveBy, 0.1f, 0f, Vector3.up), MoveEvent(MoveBy, 0.5f, 0.25f, Vector3.right)),
            Track(LogicTrack, null, Repeat(Loop, 0.5f, 0.5f, 3)),
            Track(GameObjectTrack, lamp, Event(Enable, 1.2f, 0f)));

        CutsceneBase.StartCutscene(cutscene, door);

        Assert.True(Play(cutscene, 300));
        AssertAt(new Vector3(3f, 1f, 0f), door);
        Assert.True(lamp.activeSelf);
        Assert.InRange(Time.time, 2.2f, 2.3f);
    }

    [Fact]
    public void AWhileReplaysItsSpanButLetsRunningEventsGoOn()
    {
        var door = new GameObject("Door");
        // The While spans 0.5 to 0.75 s and repeats three times. The instant right move inside it
        // runs each time, for x = 3. The one-second up move begun at 0.5 s keeps running through
        // the repeats instead of restarting, so y ends at 1, not 3.
        var cutscene = NewCutscene(
            Track(GameObjectTrack, door, MoveEvent(MoveBy, 0.5f, 0f, Vector3.right), MoveEvent(MoveBy, 0.5f, 1f, Vector3.up)),
            Track(LogicTrack, null, Repeat(While, 0.5f, 0.25f, 3)));

        CutsceneBase.StartCutscene(cutscene, door);

        Assert.True(Play(cutscene, 300));
        AssertAt(new Vector3(3f, 1f, 0f), door);
    }

    [Fact]
    public void HoldingUseSkipsToTheEndOfTheSkipWindowWithTheSkippedEventsEndStates()
    {
        // Input is built because the skip is held on the E key.
        BuildInput();
        var door = new GameObject("Door");
        var lamp = new GameObject("Lamp");
        lamp.SetActive(false);
        var exit = new GameObject("Exit");
        exit.SetActive(false);
        var cutscene = NewCutscene(
            Track(GameObjectTrack, door, MoveEvent(MoveTo, 0.5f, 2f, Vector3.right)),
            Track(GameObjectTrack, lamp, Event(Enable, 2f, 0f)),
            Track(LogicTrack, null, Event(Skip, 0f, 3f)),
            Track(GameObjectTrack, exit, Event(Enable, 3.5f, 0f)));
        CutsceneBase.StartCutscene(cutscene, door);
        // One frame lets the cutscene start before the key goes down, so the hold is timed from
        // here.
        EngineLoop.Frame();

        float pressed = Time.time;
        Input.SimulateKey(KeyCode.E, true);
        // The skip completes after about one second of holding, and the cutscene jumps to the
        // window's end at 3 s. The door takes its move's end state, the lamp's 2 s event inside
        // the window has applied, and the exit's 3.5 s event beyond it has not.
        Assert.True(RunUntil(cutscene.IsSkipped, 120));
        Assert.InRange(Time.time - pressed, 1f, 1.1f);
        AssertAt(Vector3.right, door);
        Assert.True(lamp.activeSelf);
        Assert.False(exit.activeSelf);

        Input.SimulateKey(KeyCode.E, false);
        // Releasing the key lets the rest play normally, up to the exit's event.
        Assert.True(Play(cutscene, 60));
        Assert.True(exit.activeSelf);
    }

    [Fact]
    public void EventsThatCannotRunAreDroppedAndTheRestPlaysOn()
    {
        var door = new GameObject("Door");
        var lamp = new GameObject("Lamp");
        lamp.SetActive(false);
        // The door's track holds a ten-second move and a 99999 event, and the second track has no
        // target. The lamp's event must still fire and the cutscene still finish.
        var cutscene = NewCutscene(
            Track(GameObjectTrack, door, MoveEvent(MoveTo, 0f, 10f, Vector3.right), Event(99999, 0.2f, 1f)),
            Track(GameObjectTrack, null, MoveEvent(MoveTo, 0f, 1f, Vector3.right)),
            Track(GameObjectTrack, lamp, Event(Enable, 0.5f, 0f)));
        CutsceneBase.StartCutscene(cutscene, door);
        Run(30);

        // Destroying the door after 30 frames removes the target from under its still-running
        // move.
        Object.Destroy(door);

        Assert.True(Play(cutscene, 120));
        Assert.True(lamp.activeSelf);
    }

    [Fact]
    public void ACutsceneStoppedByAnotherLeavesItsLaterEventsAndReplaysFromTheStart()
    {
        var door = new GameObject("Door");
        var lamp = new GameObject("Lamp");
        lamp.SetActive(false);
        var scene = NewCutscene(
            Track(GameObjectTrack, door, MoveEvent(MoveTo, 0f, 2f, Vector3.right)),
            Track(GameObjectTrack, lamp, Event(Enable, 1f, 0f)));
        // The director starts the scene at 0 s and stops it at 0.5 s. The door's two-second move
        // to x = 1 is then a quarter done, so x is near 0.25, and the lamp's event at 1 s never
        // comes.
        var director = NewCutscene(Track(CutsceneTrack, scene.gameObject, Event(StartCutscene, 0f, 0f), Event(StopCutscene, 0.5f, 0f)));
        CutsceneBase.StartCutscene(director, door);

        Assert.True(Play(director, 60));
        Assert.True(CutsceneBase.IsCutsceneFinished(scene));
        float stoppedAt = door.transform.position.x;
        Assert.InRange(stoppedAt, 0.2f, 0.3f);
        // Ninety more frames show the stopped scene leaves its later events unplayed: the door
        // holds still and the lamp stays off.
        Run(90);
        Assert.Equal(stoppedAt, door.transform.position.x);
        Assert.False(lamp.activeSelf);

        // Starting it again plays from time zero, so the full two seconds pass and both the move
        // and the lamp complete.
        CutsceneBase.StartCutscene(scene, door);
        float replayed = Time.time;
        Assert.True(Play(scene, 180));
        Assert.InRange(Time.time - replayed, 2f, 2.1f);
        AssertAt(Vector3.right, door);
        Assert.True(lamp.activeSelf);
    }

    [Fact]
    public void ACutsceneRestartedByItsOwnEventPlaysAgainFromTheStart()
    {
        var door = new GameObject("Door");
        var go = new GameObject("Cutscene");
        // The object is inactive while the component is added and its tracks assigned, so the
        // timeline wakes with them already set.
        go.SetActive(false);
        var cutscene = go.AddComponent<CutsceneTimeline>();
        // The second track starts this same cutscene at 1 s, after the door's half-second step
        // right, so each pass adds one to x.
        cutscene.timelines = new[] { Track(GameObjectTrack, door, MoveEvent(MoveBy, 0.5f, 0f, Vector3.right)), Track(CutsceneTrack, go, Event(StartCutscene, 1f, 0f)) };
        go.SetActive(true);
        CutsceneBase.StartCutscene(cutscene, door);

        // Three passes within 200 frames put the door at x = 3, and the cutscene still counts as
        // running because it keeps restarting.
        Run(200);
        Assert.True(CutsceneBase.IsCutsceneRunning(cutscene));
        AssertAt(new Vector3(3f, 0f, 0f), door);
    }

    [Fact]
    public void EachCutsceneRunsOnTheClockItAsksFor()
    {
        var menu = new GameObject("Menu");
        var door = new GameObject("Door");
        var gate = new GameObject("Gate");
        var unscaled = NewCutscene(CutsceneTimeline.TimelineTimeType.TimeUnscaledDeltaTime, Track(GameObjectTrack, menu, MoveEvent(MoveTo, 0f, 0.5f, Vector3.right)));
        var scaled = NewCutscene(Track(GameObjectTrack, door, MoveEvent(MoveTo, 0f, 0.5f, Vector3.right)));
        var fixedStep = NewCutscene(CutsceneTimeline.TimelineTimeType.TimeFixedDeltaTime, Track(GameObjectTrack, gate, MoveEvent(MoveTo, 0f, 0.5f, Vector3.right)));
        // At time scale 0 only the cutscene on unscaled delta time advances; the scaled and
        // fixed-step ones stay at the origin.
        Time.timeScale = 0f;
        CutsceneBase.StartCutscene(unscaled, menu);
        CutsceneBase.StartCutscene(scaled, door);
        CutsceneBase.StartCutscene(fixedStep, gate);

        Assert.True(Play(unscaled, 60));
        AssertAt(Vector3.right, menu);
        AssertAt(Vector3.zero, door);
        AssertAt(Vector3.zero, gate);

        // Back at scale 1, both remaining cutscenes play out their half-second moves.
        Time.timeScale = 1f;
        Assert.True(Play(scaled, 60));
        Assert.True(Play(fixedStep, 60));
        AssertAt(Vector3.right, door);
        AssertAt(Vector3.right, gate);
    }

    [Fact]
    public void SkippingASpeakersNextLineFromItsNewVoiceEndsThatSubtitle()
    {
        var label = BuildSubtitles();
        // One speaker gets two lines on different audio sources, and the later line replaces the
        // earlier one on the label.
        var hero = Level.Hero(GamePlayer.PlayerName.Tetsuo, Vector3.zero);
        var voice = FlowScene.Child<AudioSource>(hero, "Voice").gameObject.AddComponent<SFX.SFXManagerSource>();
        var radio = FlowScene.Child<AudioSource>(hero, "Radio").gameObject.AddComponent<SFX.SFXManagerSource>();
        SubtitlesText.Show(hero, voice, 5f, "Over here!");
        Run(10);
        SubtitlesText.Show(hero, radio, 5f, "Follow me.");
        Assert.True(RunUntil(() => label.gameObject.activeInHierarchy, 10));
        Assert.Equal("Follow me.", label.text);

        // Skipping through the radio source, which voiced the shown line, is expected to hide the
        // label.
        SubtitlesText.Skip(hero, radio);

        Assert.True(RunUntil(() => !label.gameObject.activeInHierarchy, 30));
    }

    [Fact]
    public void ASwitchOfPositionsMeantForCharactersNobodyControlsLeavesAPlayedHeroWhereHeStands()
    {
        // Only Tetsuo is a party member on a local controller, so player 0 controls him and Aiko
        // is uncontrolled.
        Level.Party(GamePlayer.PlayerName.Tetsuo);
        var tetsuo = Level.Hero(GamePlayer.PlayerName.Tetsuo, Vector3.zero);
        var aiko = Level.Hero(GamePlayer.PlayerName.Aiko, new Vector3(2f, 0f, 0f));
        var players = Level.Players(tetsuo, aiko);
        EngineLoop.Frame();
        Assert.Same(tetsuo, players.GetPlayerInput(0).controlledCharacter);
        var swap = Event(CTE_GameCharacterSwitchPositions_Factory.ID, 0f, 0f);
        swap.intValues = new[] { (int)CutsceneTimeline.TimelineGameObjectType.UseExistingGameObject, 0 };
        swap.gameObjectValues = new[] { tetsuo.gameObject };
        // With its bool set, the switch is expected to touch only uncontrolled characters. So
        // played Tetsuo stays at the origin and Aiko stays at x = 2.
        swap.boolValues = new[] { true };
        var cutscene = NewCutscene(Track(CT_GameCharacter_Factory.ID, aiko.gameObject, swap));

        CutsceneBase.StartCutscene(cutscene, aiko.gameObject);

        Assert.True(Play(cutscene, 30));
        AssertAt(Vector3.zero, tetsuo.gameObject);
        AssertAt(new Vector3(2f, 0f, 0f), aiko.gameObject);
    }

    [Fact]
    public void ALoreButtonEventShowsAButtonForItsLoreEntryWithItsText()
    {
        MassText.SetLanguage("English");
        // A HUD with its canvas, cameras and dynamic parent, under which the lore button is
        // expected to appear as a dynamic HUD element.
        FlowScene.Make<Hud>("Hud", h =>
        {
            h.hudCanvas = h.gameObject.AddComponent<Canvas>();
            h.hudCanvas.worldCamera = new GameObject("HudCamera").AddComponent<Camera>();
            h.gameplayCamera = new GameObject("GameplayCamera").AddComponent<Camera>();
            h.dynamicHudParent = FlowScene.Child<RectTransform>(h, "Dynamic");
        });
        // The button prefab as the lore event uses it: a dynamic HUD element, the lore button, its
        // button and a label whose text comes from a text id.
        var prefab = FlowScene.Prefab<RectTransform>("LoreButton");
        prefab.AddComponent<DynamicHudElement>();
        var lore = prefab.AddComponent<LoreButton>();
        lore.button = prefab.AddComponent<EnchancedButton>();
        lore.buttonText = FlowScene.Child<MassTextMeshProUpdate>(lore, "Label");
        lore.buttonText.massText = new MassTextId();
        lore.buttonText.text = new TextMeshProWithOutline { text = lore.buttonText.gameObject.AddComponent<TMPro.TextMeshProUGUI>() };
        var scroll = new GameObject("Scroll");
        var show = Event(CTE_GameObjectStartDynamicLoreButton_Factory.ID, 0f, 1f);
        show.gameObjectValues = new GameObject[] { null, prefab };
        show.intValues = new[] { 1, 5, 0 };
        show.vectorValues = new[] { Vector3.up };
        // The first string is the lore id the button is registered under; the text keys resolve to
        // "Restart" in English.
        show.stringValues = new[] { "LoreScroll1", "POPUP", "RESTART_TITLE" };
        var cutscene = NewCutscene(Track(GameObjectTrack, scroll, show));

        CutsceneBase.StartCutscene(cutscene, scroll);
        // One frame is enough for the event at 0 s to create the button.
        EngineLoop.Frame();

        LoreButton button = LoreButtonManager.GetButton("LoreScroll1");
        Assert.NotNull(button);
        // The button found by its lore id must be the dynamic HUD element attached to the scroll.
        Assert.Same(Hud.GetDynamicHudElement(scroll.transform, 1).gameObject, button.gameObject);
        Assert.Equal("Restart", button.buttonText.text.Text);
    }
}
