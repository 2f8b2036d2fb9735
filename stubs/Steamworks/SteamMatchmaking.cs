// Stand-in for Steamworks.NET's SteamMatchmaking (not the platform service): lobbies kept in this process, for the one local user.
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
    public enum ELobbyType
    {
        k_ELobbyTypePrivate = 0,
        k_ELobbyTypeFriendsOnly = 1,
        k_ELobbyTypePublic = 2,
    }

    public enum EChatRoomEnterResponse
    {
        k_EChatRoomEnterResponseSuccess = 1,
        k_EChatRoomEnterResponseDoesntExist = 2,
        k_EChatRoomEnterResponseFull = 4,
    }

    public struct LobbyCreated_t
    {
        public EResult m_eResult;
        public ulong m_ulSteamIDLobby;
    }

    public struct LobbyEnter_t
    {
        public ulong m_ulSteamIDLobby;
        public uint m_EChatRoomEnterResponse;
    }

    public struct LobbyMatchList_t
    {
        public uint m_nLobbiesMatching;
    }

    public static class SteamMatchmaking
    {
        sealed class Lobby
        {
            public ELobbyType type;
            public int memberLimit;
            public readonly List<ulong> members = new List<ulong>();
            public readonly Dictionary<string, string> data = new Dictionary<string, string>();
        }

        static readonly Dictionary<ulong, Lobby> lobbies = new Dictionary<ulong, Lobby>();
        static ulong lastLobby = 109775240917090304UL;
        static int resultCountFilter = int.MaxValue;
        static ulong[] found = new ulong[0];

        public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
        {
            Lobby lobby = new Lobby { type = eLobbyType, memberLimit = cMaxMembers };
            lobby.members.Add(SteamUser.GetSteamID().m_SteamID);
            lobbies[++lastLobby] = lobby;
            // Only the call result is queued here; Steam also sends a LobbyEnter_t callback to the
            // creator, which this stub never posts.
            return SteamAPI.Call(new LobbyCreated_t { m_eResult = EResult.k_EResultOK, m_ulSteamIDLobby = lastLobby });
        }

        public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby)
        {
            EChatRoomEnterResponse response = EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess;
            if (!lobbies.TryGetValue(steamIDLobby.m_SteamID, out Lobby lobby))
            {
                response = EChatRoomEnterResponse.k_EChatRoomEnterResponseDoesntExist;
            }
            else if (lobby.members.Count >= lobby.memberLimit)
            {
                response = EChatRoomEnterResponse.k_EChatRoomEnterResponseFull;
            }
            else
            {
                lobby.members.Add(SteamUser.GetSteamID().m_SteamID);
            }
            return SteamAPI.Call(new LobbyEnter_t { m_ulSteamIDLobby = steamIDLobby.m_SteamID, m_EChatRoomEnterResponse = (uint)response });
        }

        // the lobby goes with its last member
        public static void LeaveLobby(CSteamID steamIDLobby)
        {
            if (lobbies.TryGetValue(steamIDLobby.m_SteamID, out Lobby lobby))
            {
                lobby.members.Remove(SteamUser.GetSteamID().m_SteamID);
                if (lobby.members.Count == 0)
                {
                    lobbies.Remove(steamIDLobby.m_SteamID);
                }
            }
        }

        public static bool SetLobbyData(CSteamID steamIDLobby, string pchKey, string pchValue)
        {
            if (!lobbies.TryGetValue(steamIDLobby.m_SteamID, out Lobby lobby))
            {
                return false;
            }
            lobby.data[pchKey] = pchValue;
            return true;
        }

        public static string GetLobbyData(CSteamID steamIDLobby, string pchKey)
        {
            return lobbies.TryGetValue(steamIDLobby.m_SteamID, out Lobby lobby) && lobby.data.TryGetValue(pchKey, out string value) ? value : "";
        }

        public static bool SetLobbyType(CSteamID steamIDLobby, ELobbyType eLobbyType)
        {
            if (!lobbies.TryGetValue(steamIDLobby.m_SteamID, out Lobby lobby))
            {
                return false;
            }
            lobby.type = eLobbyType;
            return true;
        }

        public static int GetNumLobbyMembers(CSteamID steamIDLobby)
        {
            return lobbies.TryGetValue(steamIDLobby.m_SteamID, out Lobby lobby) ? lobby.members.Count : 0;
        }

        public static int GetLobbyMemberLimit(CSteamID steamIDLobby)
        {
            return lobbies.TryGetValue(steamIDLobby.m_SteamID, out Lobby lobby) ? lobby.memberLimit : 0;
        }

        public static void AddRequestLobbyListResultCountFilter(int cMaxResults)
        {
            resultCountFilter = cMaxResults;
        }

        // private lobbies are not listed; the filter holds for one request
        public static SteamAPICall_t RequestLobbyList()
        {
            // Friends-only lobbies are listed here too, unlike Steam, where they do not show in
            // lobby searches.
            found = lobbies.Where(l => l.Value.type != ELobbyType.k_ELobbyTypePrivate).Select(l => l.Key).Take(resultCountFilter).ToArray();
            resultCountFilter = int.MaxValue;
            return SteamAPI.Call(new LobbyMatchList_t { m_nLobbiesMatching = (uint)found.Length });
        }

        public static CSteamID GetLobbyByIndex(int iLobby)
        {
            return iLobby >= 0 && iLobby < found.Length ? new CSteamID(found[iLobby]) : CSteamID.Nil;
        }
    }
}
