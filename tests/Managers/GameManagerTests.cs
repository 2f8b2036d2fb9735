using SolvaVo.FreeBlades;
using UnityEngine;
using Xunit;

public class GameManagerTests : EngineTest
{
    [Fact]
    public void TheNearestPlayerAndTheActiveEnemiesAreTheLiveActiveRegisteredCharacters()
    {
        var tetsuo = Level.Hero(GamePlayer.PlayerName.Tetsuo, new Vector3(0f, 0f, 10f));
        var aiko = Level.Hero(GamePlayer.PlayerName.Aiko, new Vector3(0f, 0f, -3f));
        var bichiko = Level.Hero(GamePlayer.PlayerName.Bichiko, new Vector3(0f, 0f, 1f));
        var kappas = new[] { Level.Enemy(Vector3.zero), Level.Enemy(Vector3.right), Level.Enemy(Vector3.left) };
        EngineLoop.Frame();
        // From the origin Bichiko is 1 m away, Aiko 3 m and Tetsuo 10 m.
        Assert.Same(bichiko, GameManager.GetNearestPlayerCharacter(kappas[0].transform.position));
        // From z = 8 Tetsuo is 2 m away and beats Bichiko at 7 m.
        Assert.Same(tetsuo, GameManager.GetNearestPlayerCharacter(new Vector3(0f, 0f, 8f)));
        Assert.Equal(3, GameManager.GetActiveEnemyCount());

        // Killed, destroyed and deactivated characters all drop out after a frame.
        bichiko.ForceKill();
        Object.Destroy(aiko.gameObject);
        kappas[0].ForceKill();
        kappas[1].gameObject.SetActive(false);
        EngineLoop.Frame();
        // Only Tetsuo is left, so he is the nearest though 10 m away.
        Assert.Same(tetsuo, GameManager.GetNearestPlayerCharacter(Vector3.zero));
        Assert.Equal(new ITargetable[] { kappas[2] }, GameManager.GetActiveEnemyCharacters());
        Assert.Equal(1, GameManager.GetActiveEnemyCount());

        Object.Destroy(kappas[2].gameObject);
        EngineLoop.Frame();
        // With no enemy left the list is empty rather than null.
        Assert.Empty(GameManager.GetActiveEnemyCharacters());
    }

    [Fact]
    public void AProvocationReachesEveryLiveEnemyAimedAtTheProvoker()
    {
        Level.Party(GamePlayer.PlayerName.Aiko, GamePlayer.PlayerName.Tetsuo);
        var tetsuo = Level.Hero(GamePlayer.PlayerName.Tetsuo, Vector3.zero);
        var kappas = new[] { Level.Enemy(Vector3.right), Level.Enemy(Vector3.left), Level.Enemy(Vector3.forward) };
        EngineLoop.Frame();
        // The dead enemy must not take the provocation.
        kappas[2].ForceKill();

        GameManager.ProvokeEnemies(tetsuo);

        Assert.True(kappas[0].IsProvoked());
        Assert.True(kappas[1].IsProvoked());
        Assert.False(kappas[2].IsProvoked());
        // The buff's target id is 1 for Tetsuo, the second party member.
        Assert.Equal(1, kappas[0].buffComponent.GetBuffCached(Buff_Provocation.ID).i[Buff_Provocation.targetIdIntParameter]);
    }
}
