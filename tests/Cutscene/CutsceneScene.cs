using SolvaVo.Ecs;
using SolvaVo.FreeBlades;
using SolvaVo.FreeBlades.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The row layout of the subtitle prefab (a uGUI layout group that src does not name).
public class SubtitleRowLayout : LayoutGroup
{
    public override void CalculateLayoutInputVertical()
    {
    }

    public override void SetLayoutHorizontal()
    {
    }

    public override void SetLayoutVertical()
    {
    }
}

/// <summary>
/// A level's cutscene part as its scene holds it: the game systems, cutscene timelines whose tracks
/// hold serialized events, and the subtitle UI. A fault logged by the frame loop fails the test.
/// </summary>
public abstract class CutsceneTest : EngineTest
{
    public const int GameObjectTrack = 60, SubtitlesTrack = 30, LogicTrack = 100, CutsceneTrack = 110;
    public const int MoveTo = 110, MoveBy = 140, Enable = 120, Subtitle = 0x32, Loop = 180, While = 450, Skip = 0x154;
    public const int StartCutscene = 190, StopCutscene = 200;

    protected CutsceneTest()
    {
        _ = MassGameSystems.Instance;
    }

    public static CutsceneTimeline.TimelineEvent Event(int factoryId, float start, float length)
    {
        return new CutsceneTimeline.TimelineEvent { factoryId = factoryId, start = start, length = length };
    }

    protected static CutsceneTimeline.TimelineEvent MoveEvent(int factoryId, float start, float length, Vector3 position)
    {
        var move = Event(factoryId, start, length);
        move.vectorValues = new[] { position };
        move.intValues = new[] { 0 };
        return move;
    }

    protected static CutsceneTimeline.TimelineEvent Repeat(int factoryId, float start, float length, int count)
    {
        var repeat = Event(factoryId, start, length);
        repeat.intValues = new[] { count };
        return repeat;
    }

    protected static void AssertAt(Vector3 expected, GameObject go)
    {
        Assert.True(Vector3.Distance(expected, go.transform.position) < 1e-4f, go.name + " is at " + go.transform.position);
    }

    public static CutsceneTimeline.Timeline Track(int factoryId, GameObject gameObject, params CutsceneTimeline.TimelineEvent[] events)
    {
        return new CutsceneTimeline.Timeline { factoryId = factoryId, gameObject = gameObject, timelineEvents = events };
    }

    public static CutsceneTimeline NewCutscene(params CutsceneTimeline.Timeline[] tracks)
    {
        return NewCutscene(CutsceneTimeline.TimelineTimeType.TimeDeltaTime, tracks);
    }

    public static CutsceneTimeline NewCutscene(CutsceneTimeline.TimelineTimeType timeType, params CutsceneTimeline.Timeline[] tracks)
    {
        return FlowScene.Make<CutsceneTimeline>("Cutscene", cutscene =>
        {
            cutscene.timeType = timeType;
            cutscene.timelines = tracks;
        });
    }

    protected static bool Play(CutsceneTimeline cutscene, int maxFrames)
    {
        return RunUntil(() => CutsceneBase.IsCutsceneFinished(cutscene), maxFrames);
    }

    /// <summary>
    /// The level's input, whose skip hold time is 1 s. A key press makes the keyboard the active
    /// device, as a player at the keyboard has.
    /// </summary>
    protected static void BuildInput()
    {
        Level.Party();
        Level.Input();
        Level.Players();
        Input.SimulateKey(KeyCode.Q, true);
        EngineLoop.Frame();
        Input.SimulateKey(KeyCode.Q, false);
        EngineLoop.Frame();
    }

    /// <summary>
    /// The in-game subtitle canvas: SubtitlesText over a one-slot UiSubtitles, and the UiManager
    /// that ticks it. Returns the slot's text.
    /// </summary>
    protected static TextMeshProUGUI BuildSubtitles()
    {
        var canvas = new GameObject("HudCanvas");
        canvas.SetActive(false);
        canvas.AddComponent<UiManager>();
        var subs = new GameObject("Subtitles", typeof(RectTransform));
        subs.transform.SetParent(canvas.transform);
        var row = new GameObject("Row", typeof(RectTransform));
        row.transform.SetParent(subs.transform);
        var label = new GameObject("Text", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
        label.transform.SetParent(row.transform);
        var avatar = new GameObject("Avatar", typeof(RectTransform)).AddComponent<Image>();
        avatar.transform.SetParent(row.transform);
        var icon = new GameObject("AudioIcon");
        icon.transform.SetParent(row.transform);
        var slot = new UiSubtitles.TextElement
        {
            text = new TextMeshProWithOutline { text = label },
            Avatar = avatar,
            AudioIcon = icon,
            lg = row.AddComponent<SubtitleRowLayout>(),
            csf = row.AddComponent<ContentSizeFitter>(),
            Bg = (RectTransform)row.transform,
            cv = canvas.AddComponent<Canvas>(),
        };
        var ui = subs.AddComponent<UiSubtitles>();
        ui.texts = new[] { slot };
        var subtitles = canvas.AddComponent<SubtitlesText>();
        subtitles.Subs = ui;
        canvas.SetActive(true);
        return label;
    }
}
