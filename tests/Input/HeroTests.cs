using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using UnityEngine;
using Xunit;

public class HeroTests : InputTest
{
    [Fact]
    public void ThePadStickWalksThePlayersHeroAndTheJumpButtonLiftsIt()
    {
        Ground();
        var hero = Hero(GamePlayer.PlayerName.Tetsuo);
        BuildLevel(hero);
        MassPartyManager.CreateLocalParty(0);
        var pad = Plug<DualSenseGamepadHID>();
        Assert.Same(hero, Game.GetPlayerInput(0).gameInput.Player);

        pad.leftStick.x.SetValue(1f);
        Frames(30);
        Assert.True(hero.IsLocomotionStateWalk());
        Assert.InRange(hero.RigBody.velocity.z, 0.9f * hero.WalkMovement.speedMax, hero.WalkMovement.speedMax);
        Assert.Equal(0f, hero.transform.position.y);

        pad.buttonSouth.SetValue(1f);
        Frames(2);
        Assert.True(hero.Air());
        float height = hero.GetHeight();
        Frames(10);
        Assert.True(hero.GetHeight() > height + 1f);
        Assert.Equal(hero.transform.position.y, hero.GetHeight(), 3);
    }

    [Fact]
    public void TheDashButtonEvadesTheHeroForTheEvadeTimeAndNotAgainUntilItsCooldownIsOver()
    {
        Ground();
        var hero = Hero(GamePlayer.PlayerName.Tetsuo);
        BuildLevel(hero);
        MassPartyManager.CreateLocalParty(0);
        var pad = Plug<DualSenseGamepadHID>();

        pad.rightTrigger.SetValue(1f);
        float start = Time.time;
        Frames(2);
        Assert.False(hero.IsLocomotionStateWalk());
        Assert.Equal(hero.Evade_Speed_Forward, hero.RigBody.velocity.z);
        Assert.True(Until(hero.IsLocomotionStateWalk, 60));
        Assert.InRange(Time.time - start, hero.Evade_Time, hero.Evade_Time + 0.05f);
        Assert.Equal(0f, hero.RigBody.velocity.z, 3);

        pad.rightTrigger.SetValue(0f);
        EngineLoop.Frame();
        pad.rightTrigger.SetValue(1f);
        Frames(2);
        Assert.True(hero.IsLocomotionStateWalk());

        pad.rightTrigger.SetValue(0f);
        Frames(20);
        pad.rightTrigger.SetValue(1f);
        Frames(2);
        Assert.False(hero.IsLocomotionStateWalk());
    }
}
