using System.Collections.Generic;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using UnityEngine;
using Xunit;

public class ScoreTests : InputTest
{
    readonly GamePlayer tetsuo;
    readonly GameEnemy kappa;
    readonly GameInputManager players;

    // One local player on Tetsuo against a kappa worth 400 points of style over its health, and
    // the level's style tricks.
    public ScoreTests()
    {
        Level.Party(GamePlayer.PlayerName.Tetsuo);
        // The KillAt1Hp trick is worth 5 points.
        FlowScene.Make<KillAt1HpGroupStyleListener>("GroupStyle", l => JsonUtility.FromJsonOverwrite("{\"id\":\"KillAt1Hp\",\"score\":5}", l));
        tetsuo = Level.Hero(GamePlayer.PlayerName.Tetsuo, Vector3.zero);
        kappa = Level.Enemy(Vector3.forward);
        kappa.scorePerHealth = 400;
        players = Level.Players(tetsuo);
        EngineLoop.Frame();
    }

    GamePlayerScore Score
    {
        get { return players.GetPlayerInput(0).gamePlayerScore; }
    }

    [Fact]
    public void ComboHitsTurnStylePointsIntoPlayerAndGroupScore()
    {
        Assert.Same(tetsuo, players.GetPlayerInput(0).controlledCharacter);
        Hits(4);

        // Four hits leave the multiplier at 1.5 and score 2 with no style points left over; the
        // lone player's score is the group score.
        Assert.Equal(1.5f, Score.PersonalStyleMultiplier());
        Assert.Equal(2, Score.GetScore());
        Assert.Equal(0f, Score.PersonalStylePoints(), 3);
        Assert.Equal(2, GameInputManager.GetGroupScore());
    }

    [Fact]
    public void AKillAtOneHealthPointAwardsTheTricksPointsToTheGroupAndTheEndScreenShowsThemAsTeamEffort()
    {
        Hits(6);
        tetsuo.SetHp(1f);
        kappa.SetHp(0f);
        tetsuo.EventHitTarget(kappa, 10f);
        Assert.True(Score.GetScore() > 0);
        // The trick's 5 points go to the group score but not to the player.
        Assert.Equal(Score.GetScore() + 5, GameInputManager.GetGroupScore());

        ScoreBarField bar = EndScreen();
        StoryData.LevelDataSave save = StoryData.GetLevelDataSave("Chapter0Level1");
        // The total shown is the group score saved for this level at the current difficulty.
        Assert.Equal(save.difficultySave[StoryData.GetLevelDiffculty()].groupScore.ToString(), bar.TotalPoints.text);
        // The row after the last party member slot shows the trick points as team effort.
        Assert.Equal("Team effort", bar.PlayerNames[Party.PARTY_MEMBER_NUMBER_MAX].text);
        Assert.Equal("5", bar.PlayerScores[Party.PARTY_MEMBER_NUMBER_MAX].text);
    }

    // The first story level ends on a pad (the canvas drops a player with no controller): the game HUD gives way to the
    // end screen, whose score bar counts up to its total.
    ScoreBarField EndScreen()
    {
        Level.Input();
        Plug<DualSenseGamepadHID>();
        FlowScene.Levels();
        StoryData.SetStoryLevel("Chapter0Level1");
        FlowScene.Sounds();
        FlowScene.MenuCanvas(new Dictionary<string, GameObject>
        {
            { "summaryMenuAsset_", FlowScene.Prefab<ScoreMenu>("ScoreMenu", m => m.groupScoreBar = FlowScene.ScoreBar(m, "GroupScore")) },
        }, startWithGameHud: true);
        EngineLoop.Frame();
        MainMenuCanvas.ShowMenu(FlowScene.Prefab<GameHudMenu>("GameHudMenu"), null, true);
        Run(3);
        GameHudMenu.StartGameSummaryMenu();
        // Waits, up to 300 frames, until the bar shows its required points.
        Assert.True(RunUntil(() => MainMenuCanvas.ActiveMenu is ScoreMenu menu && menu.groupScoreBar.RequiredPoints.gameObject.activeSelf, 300));
        return ((ScoreMenu)MainMenuCanvas.ActiveMenu).groupScoreBar;
    }

    void Hits(int count)
    {
        for (int hit = 0; hit < count; hit++)
        {
            tetsuo.EventHitTarget(kappa, 10f);
        }
    }

    [Fact]
    public void ALapsedComboStartsOverAndTheStyleMultiplierFallsBack()
    {
        int combo = -1;
        Score.RegisterActionSetComboCounter((counter, timer, timerMax) => combo = counter);
        Hits(3);
        // 90 frames after three hits the combo still counts 3 at a 1.5 multiplier.
        Run(90);
        Assert.Equal(3, combo);
        Assert.Equal(1.5f, Score.PersonalStyleMultiplier());

        // By 240 frames the combo has lapsed; a new hit then starts at 1 with no bonus.
        Run(150);
        Assert.Equal(0, combo);
        Assert.Equal(1f, Score.PersonalStyleMultiplier());
        Hits(1);
        Assert.Equal(1, combo);
        Assert.Equal(1f, Score.PersonalStyleMultiplier());
    }

    [Fact]
    public void TheStyleMultiplierStopsAtItsMaximum()
    {
        Hits(3);
        // Repeated provocations raise the multiplier but it stops at 4.
        for (int i = 0; i < 10; i++)
        {
            tetsuo.ActionStartProvocation(1, 1);
        }

        Assert.Equal(4f, Score.PersonalStyleMultiplier());
        Hits(1);
        // Counting each score point as 100 style points, the points earned so far come to 300.
        Assert.Equal(300f, Score.PersonalStylePoints() + 100f * Score.GetScore(), 3);
    }

    [Fact]
    public void HitsFillRageUpToItsMaximumAndItDrainsAfterAPause()
    {
        Hits(4);
        // Each hit gives 10 rage: 4 hits make 40.
        Assert.Equal(40f, Score.GetRage(), 3);
        // 12 hits would make 120, but rage stops at 100 and turns on.
        Hits(8);
        Assert.True(Score.IsRaged());
        Assert.Equal(100f, Score.GetRage());

        // After 360 idle frames it has partly drained (50 to 80) and after 510 it is empty.
        Run(360);
        Assert.InRange(Score.GetRage(), 50f, 80f);
        Run(150);
        Assert.Equal(0f, Score.GetRage());
    }

    [Fact]
    public void RestartingFromACheckpointGivesBackTheScoreSavedThere()
    {
        Hits(4);
        GameConfig.Instance.ActionSaveCheckpoint();
        Hits(6);
        Assert.True(GameInputManager.GetGroupScore() > 2);

        // The restart brings back the score of 2 saved at the checkpoint and counts one continue.
        GameConfig.Instance.ActionRestartCheckpoint();
        Assert.Equal(2, Score.GetScore());
        Assert.Equal(2, GameInputManager.GetGroupScore());
        Assert.Equal(1, Score.GetContinueCount());
    }
}
