using SolvaVo.FreeBlades;
using UnityEngine;
using Xunit;

public class ScoreTests : EngineTest
{
    readonly GamePlayer tetsuo;
    readonly GameEnemy kappa;
    readonly GameInputManager players;

    // One local player on Tetsuo against a kappa worth 400 points of style over its health, and
    // the level's style tricks.
    public ScoreTests()
    {
        Level.Party(GamePlayer.PlayerName.Tetsuo);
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

        Assert.Equal(1.5f, Score.PersonalStyleMultiplier());
        Assert.Equal(2, Score.GetScore());
        Assert.Equal(0f, Score.PersonalStylePoints(), 3);
        Assert.Equal(2, GameInputManager.GetGroupScore());
    }

    [Fact]
    public void AKillAtOneHealthPointAwardsTheTricksPointsToTheGroup()
    {
        tetsuo.SetHp(1f);
        kappa.SetHp(0f);
        tetsuo.EventHitTarget(kappa, 10f);

        Assert.Equal(5, GameInputManager.GetGroupScore());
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
        Run(90);
        Assert.Equal(3, combo);
        Assert.Equal(1.5f, Score.PersonalStyleMultiplier());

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
        for (int i = 0; i < 10; i++)
        {
            tetsuo.ActionStartProvocation(1, 1);
        }

        Assert.Equal(4f, Score.PersonalStyleMultiplier());
        Hits(1);
        Assert.Equal(300f, Score.PersonalStylePoints() + 100f * Score.GetScore(), 3);
    }

    [Fact]
    public void HitsFillRageUpToItsMaximumAndItDrainsAfterAPause()
    {
        Hits(4);
        Assert.Equal(40f, Score.GetRage(), 3);
        Hits(8);
        Assert.True(Score.IsRaged());
        Assert.Equal(100f, Score.GetRage());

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

        GameConfig.Instance.ActionRestartCheckpoint();
        Assert.Equal(2, Score.GetScore());
        Assert.Equal(2, GameInputManager.GetGroupScore());
        Assert.Equal(1, Score.GetContinueCount());
    }
}
