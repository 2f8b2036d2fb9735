using SolvaVo.Networking;
using SolvaVo.Networking.Internal;
using UnityEngine;
using Xunit;

public class PartyTests : EngineTest
{
    public override void Dispose()
    {
        // Instance is static, so without this the Steam manager would carry into the next test.
        OnlineNetworkManager.Instance?.Shutdown();
        base.Dispose();
    }

    [Fact]
    public void AnOnlinePartyOverSteamStopsAtTheSignInThatTheLicenceCheckPrevented()
    {
        Level.Input();
        FlowScene.Make<MassNetworkManager>("MassNetworkManager");
        Level.Party();
        MassPartyManager.CreateLocalParty(0);
        MassNetworkManager.InitializeOnlineNetworkManager(MassNetworkManager.OnlineNetworkManagerType.Steam);
        Assert.IsType<SteamOnlineNetworkManager>(OnlineNetworkManager.Instance);
        bool created = false;
        int error = 0;

        Assert.True(MassPartyManager.CreateParty(MassPartyManager.PartyType.PUBLIC, 0, () => created = true, code => error = code));
        // The result is not asserted; the outcome is checked below instead.
        RunUntil(() => error != 0 || created, 60);

        // signing in starts Steam, whose licence check asks the game to quit; the failed sign-in answers 1000
        Assert.True(EngineLoop.QuitRequested);
        Assert.False(created);
        Assert.Equal(1000, error);
        // A failed create leaves the party state at none and no party address.
        Assert.True(MassPartyManager.IsStateNone());
        Assert.Null(OnlineNetworkManager.GetCurrentPartyIp());

        bool left = false;
        // Leaving with no party still calls back with success, within two frames.
        Assert.True(MassPartyManager.LeaveParty(MassPartyManager.PartyType.PUBLIC, 0, () => left = true, code => error = code));
        EngineLoop.Frame();
        EngineLoop.Frame();
        Assert.True(left);
        Assert.True(MassPartyManager.IsStateNone());
    }
}
