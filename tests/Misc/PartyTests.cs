using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using SolvaVo.Networking.Internal;
using UnityEngine;
using Xunit;

public class PartyTests : EngineTest
{
    public override void Dispose()
    {
        OnlineNetworkManager.Instance?.Shutdown();
        base.Dispose();
    }

    static T SceneObject<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        if (component is MassPartyManager manager)
        {
            manager.party = go.AddComponent<Party>();
            JsonUtility.FromJsonOverwrite("{\"members\":[{},{},{},{}]}", manager.party);
            manager.party.networkParty = go.AddComponent<NetworkParty>();
        }
        go.SetActive(true);
        return component;
    }

    [Fact]
    public void AnOnlinePartyOverSteamStopsAtTheSignInThatTheLicenceCheckPrevented()
    {
        FlowScene.Input();
        SceneObject<MassNetworkManager>("MassNetworkManager");
        SceneObject<MassPartyManager>("MassPartyManager");
        MassPartyManager.CreateLocalParty(0);
        MassNetworkManager.InitializeOnlineNetworkManager(MassNetworkManager.OnlineNetworkManagerType.Steam);
        Assert.IsType<SteamOnlineNetworkManager>(OnlineNetworkManager.Instance);
        bool created = false;
        int error = 0;

        Assert.True(MassPartyManager.CreateParty(MassPartyManager.PartyType.PUBLIC, 0, () => created = true, code => error = code));
        for (int i = 0; i < 60 && error == 0 && !created; i++)
        {
            EngineLoop.Frame();
        }

        // signing in starts Steam, whose licence check asks the game to quit; the failed sign-in answers 1000
        Assert.True(EngineLoop.QuitRequested);
        Assert.False(created);
        Assert.Equal(1000, error);
        Assert.True(MassPartyManager.IsStateNone());
        Assert.Null(OnlineNetworkManager.GetCurrentPartyIp());

        bool left = false;
        Assert.True(MassPartyManager.LeaveParty(MassPartyManager.PartyType.PUBLIC, 0, () => left = true, code => error = code));
        EngineLoop.Frame();
        EngineLoop.Frame();
        Assert.True(left);
        Assert.True(MassPartyManager.IsStateNone());
    }
}
