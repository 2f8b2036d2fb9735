using SolvaVo.FreeBlades;
using UnityEngine;
using Xunit;

public class CutsceneTests : CutsceneTest
{
    [Fact]
    public void ACutsceneMovesActivatesAndSubtitlesThenFinishes()
    {
        MassText.SetLanguage("English");
        var label = BuildSubtitles();
        var door = new GameObject("Door");
        var lamp = new GameObject("Lamp");
        lamp.SetActive(false);
        var move = Event(MoveTo, 0f, 1f);
        move.vectorValues = new[] { new Vector3(3f, 0f, 0f) };
        move.intValues = new[] { 0 };
        var line = Event(Subtitle, 0.25f, 0.5f);
        line.stringValues = new[] { "RESTART_TITLE", "POPUP" };
        var cutscene = NewCutscene(
            Track(GameObjectTrack, door, move),
            Track(GameObjectTrack, lamp, Event(Enable, 0.5f, 0f)),
            Track(SubtitlesTrack, null, line));

        Assert.True(CutsceneBase.StartCutscene(cutscene, door));
        Assert.True(CutsceneBase.IsCutsceneRunning(cutscene));
        Assert.True(RunUntil(() => label.gameObject.activeInHierarchy, 30));
        Assert.Equal("Restart", label.text);
        Assert.False(lamp.activeSelf);
        Assert.InRange(door.transform.position.x, 0.5f, 2.5f);

        Assert.True(Play(cutscene, 120));
        Assert.False(CutsceneBase.IsCutsceneRunning(cutscene));
        Assert.Equal(new Vector3(3f, 0f, 0f), door.transform.position);
        Assert.True(lamp.activeSelf);
        Assert.True(RunUntil(() => !label.gameObject.activeInHierarchy, 120));
    }
}
