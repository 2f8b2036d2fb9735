// Stand-in for Steamworks.NET's SteamUser, SteamFriends and SteamUtils (not the platform service): one signed-in local user, an overlay that only records the lobby of its invite dialog, no Steam Deck.
namespace Steamworks
{
    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            return new CSteamID(76561197960265729UL);
        }
    }

    public static class SteamFriends
    {
        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            return steamIDFriend.m_SteamID == SteamUser.GetSteamID().m_SteamID ? "Player" : SteamStore.Current.names.TryGetValue(steamIDFriend.m_SteamID, out string name) ? name : "[unknown]";
        }

        public static void ActivateGameOverlay(string pchDialog)
        {
        }

        // the lobby whose invite dialog was opened last
        public static CSteamID InvitedLobby { get; private set; }

        public static void ActivateGameOverlayInviteDialog(CSteamID steamIDLobby)
        {
            InvitedLobby = steamIDLobby;
        }
    }

    // Steam's answer to an invite accepted in its overlay.
    public struct GameLobbyJoinRequested_t
    {
        public CSteamID m_steamIDLobby;
    }

    public static class SteamUtils
    {
        public static bool IsSteamRunningOnSteamDeck()
        {
            return false;
        }

        public static string GetSteamUILanguage()
        {
            return "english";
        }

        public static bool IsOverlayEnabled()
        {
            return false;
        }

        public static bool ShowGamepadTextInput(EGamepadTextInputMode eInputMode, EGamepadTextInputLineMode eLineInputMode, string pchDescription, uint unCharMax, string pchExistingText)
        {
            return false;
        }

        public static uint GetEnteredGamepadTextLength()
        {
            return 0;
        }

        public static bool GetEnteredGamepadTextInput(out string pchText, uint cchText)
        {
            pchText = "";
            return false;
        }
    }
}
