using System.Linq;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using SolvaVo.Networking.Internal;
using Steamworks;
using UnityEngine;
using Xunit;

public class SteamInviteTests : FlowTest
{
    public override void Dispose()
    {
        Mirror.BasicNetworkManager.singleton?.StopHost();
        OnlineNetworkManager.Instance?.Shutdown();
        base.Dispose();
    }

    [Fact]
    public void AnInviteFromALobbyOpensSteamsInviteDialogAndAJoinRequestTakesTheMenuToJoinThatLobby()
    {
        UnityEngine.InputSystem.Gamepad pad = Pad();
        MenuScene();
        // The menu scene's one-button popup and its network manager, which hosts over Telepathy.
        PopupMenu popup = FlowScene.PopupPrefab().GetComponent<PopupMenu>();
        popup.buttons = popup.buttons.Take(1).ToArray();
        FlowScene.Set(MainMenuCanvas.Instance, "popupMenuWithOneButtonAsset_", FlowScene.Asset(popup.gameObject));
        MirrorNetworkManager.LocalAddressProbeHost = "127.0.0.1";
        FlowScene.Make<FreeBladesNetworkManager>("NetworkManager", m => { m.gameObject.AddComponent<Mirror.TelepathyTransport>(); m.autoCreatePlayer = false; });
        SteamTests.PastLicenceCheck();
        Map(pad);
        bool created = false, invited = false;
        int error = 0;

        Assert.True(MassPartyManager.CreateParty(MassPartyManager.PartyType.PUBLIC, 0, () => created = true, code => error = code));
        Assert.True(RunUntil(() => created, 600), "create party error " + error);
        Assert.True(MassPartyManager.InviteFriendsToParty(() => invited = true, code => error = code));
        Assert.True(RunUntil(() => invited, 10), "invite error " + error);
        // Steam's invite dialog opened for the party's lobby, which this machine is in.
        Assert.Equal(1, SteamMatchmaking.GetNumLobbyMembers(SteamFriends.InvitedLobby));

        // A friend's game, in Steam's place, has its invite-only lobby publish its version and host address.
        CSteamID friend = CSteamID.Nil;
        CallResult<LobbyCreated_t>.Create((r, _) => friend = new CSteamID(r.m_ulSteamIDLobby)).Set(SteamMatchmaking.CreateLobby(ELobbyType.k_ELobbyTypePrivate, 4));
        Assert.True(RunUntil(() => friend.m_SteamID != 0, 10));
        SteamMatchmaking.SetLobbyData(friend, "version", OnlineNetworkManager.Version());
        SteamMatchmaking.SetLobbyData(friend, "ip", "127.0.0.1");
        SteamMatchmaking.SetLobbyData(friend, "port", "7780");

        // The player accepts the friend's invite in Steam's overlay: Steam asks the game to join that lobby.
        SteamAPI.Post(new GameLobbyJoinRequested_t { m_steamIDLobby = friend });
        // The menu's join popup is up while the game enters the friend's lobby and takes its host address.
        Assert.True(RunUntil(() => OnlineNetworkManager.GetCurrentPartyPort() == 7780, 120));
        Assert.Equal("127.0.0.1", OnlineNetworkManager.GetCurrentPartyIp());
        Assert.Equal(2, SteamMatchmaking.GetNumLobbyMembers(friend));
        PopupMenu join = (PopupMenu)MainMenuCanvas.ActiveMenu;
        Assert.Equal(MassText.Text(MassTextCache.PARTY_PACK_ID, MassTextCache.PARTY_JOIN_PARTY), join.texts[0].text.text);
        Assert.Equal(MassText.Text(MassTextCache.SYSTEM_PACK_ID, MassTextCache.SYSTEM_CONNECTING_PROGRESS), join.texts[1].text.text);
        Assert.False(OnlineNetworkManager.IsJoinPartyInviteNotification());
    }
}
