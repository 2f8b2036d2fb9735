using SolvaVo.FreeBlades;
using SolvaVo.Networking;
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
}
