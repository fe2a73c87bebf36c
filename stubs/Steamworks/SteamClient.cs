// Stand-in for Steamworks.NET's client interfaces (SteamUser, SteamFriends, SteamApps,
// SteamUserStats, SteamMatchmaking) over an in-process Steam: one signed-in local user, the users
// and lobbies that the host adds (SteamHost), achievements and stats kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
    /// <summary>The in-process Steam service's records. Not Steam API.</summary>
    internal static class SteamService
    {
        internal class User { public string name; public bool friend; public bool online = true; }
        internal class Lobby
        {
            public CSteamID id, owner;
            public ELobbyType type;
            public int maxMembers;
            public bool joinable = true;
            public readonly Dictionary<string, string> data = new Dictionary<string, string>();
            public readonly List<CSteamID> members = new List<CSteamID>();
        }

        internal const ulong LocalId = 76561198000000001UL;
        internal static readonly Dictionary<ulong, User> users = new Dictionary<ulong, User>();
        internal static readonly Dictionary<ulong, Lobby> lobbies = new Dictionary<ulong, Lobby>();
        internal static ulong nextUser, nextLobby;
        internal static string language;
        internal static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        internal static readonly Dictionary<string, float> stats = new Dictionary<string, float>();

        static SteamService() { Reset(); }

        internal static void Reset()
        {
            users.Clear(); lobbies.Clear(); achievements.Clear(); stats.Clear();
            // The local persona name is the operating system's user name here, not the Steam
            // profile name that Steamworks reports.
            users[LocalId] = new User { name = Environment.UserName };
            nextUser = LocalId + 1; nextLobby = 109775241000000001UL;
            language = "english";
        }

        internal static CSteamID Local { get { return new CSteamID(LocalId); } }
        internal static Lobby Find(CSteamID id) { Lobby l; return lobbies.TryGetValue(id.m_SteamID, out l) ? l : null; }
        internal static bool LocalIn(Lobby l) { return l != null && l.members.Contains(Local); }

        internal static Lobby NewLobby(CSteamID owner, ELobbyType type, int max)
        {
            var l = new Lobby { id = new CSteamID(nextLobby++), owner = owner, type = type, maxMembers = max };
            l.members.Add(owner);
            lobbies[l.id.m_SteamID] = l;
            return l;
        }

        /// <summary>A member leaves: the next member becomes owner; an empty lobby ends. The local
        /// user, if still inside, hears of it.</summary>
        internal static void RemoveMember(Lobby l, CSteamID user, EChatMemberStateChange how)
        {
            if (l == null || !l.members.Remove(user)) return;
            if (l.members.Count == 0) { lobbies.Remove(l.id.m_SteamID); return; }
            if (l.owner == user) l.owner = l.members[0];
            if (LocalIn(l))
                SteamAPI.Post(new LobbyChatUpdate_t { m_ulSteamIDLobby = l.id.m_SteamID, m_ulSteamIDUserChanged = user.m_SteamID, m_ulSteamIDMakingChange = user.m_SteamID, m_rgfChatMemberStateChange = (uint)how });
        }

        internal static void SetData(Lobby l, string key, string value)
        {
            string old;
            if (l.data.TryGetValue(key, out old) && old == value) return;
            l.data[key] = value;
            if (LocalIn(l)) SteamAPI.Post(new LobbyDataUpdate_t { m_ulSteamIDLobby = l.id.m_SteamID, m_ulSteamIDMember = l.id.m_SteamID, m_bSuccess = 1 });
        }
    }

    public static class SteamUser
    {
        /// <summary>
        /// Returns the fixed local id set up in Reset, whereas Steamworks returns the signed-in
        /// account's id.
        /// </summary>
        public static CSteamID GetSteamID() { return SteamService.Local; }
    }

    public static class SteamApps
    {
        /// <summary>The game's language as Steam names it: "english" unless SteamHost.gameLanguage says otherwise.</summary>
        public static string GetCurrentGameLanguage() { return SteamService.language; }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() { return SteamService.users[SteamService.LocalId].name; }

        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            SteamService.User u;
            return SteamService.users.TryGetValue(steamIDFriend.m_SteamID, out u) ? u.name : "[unknown]";
        }

        /// <summary>Returns false: every user's name is already known.</summary>
        public static bool RequestUserInformation(CSteamID steamIDUser, bool bRequireNameOnly) { return false; }

        public static EPersonaState GetFriendPersonaState(CSteamID steamIDFriend)
        {
            SteamService.User u;
            return SteamService.users.TryGetValue(steamIDFriend.m_SteamID, out u) && u.online ? EPersonaState.k_EPersonaStateOnline : EPersonaState.k_EPersonaStateOffline;
        }

        /// <summary>
        /// The iFriendFlags argument is ignored, so any user marked as a friend counts; Steamworks
        /// checks the relationship against those flags.
        /// </summary>
        public static bool HasFriend(CSteamID steamIDFriend, EFriendFlags iFriendFlags)
        {
            SteamService.User u;
            return SteamService.users.TryGetValue(steamIDFriend.m_SteamID, out u) && u.friend;
        }

        /// <summary>The overlay is not shown; invitations are made by the host (SteamHost.Invite).</summary>
        public static void ActivateGameOverlayInviteDialog(CSteamID steamIDLobby) { }
    }

    public static class SteamUserStats
    {
        /// <summary>
        /// Nothing is written anywhere: this always returns true and posts a UserStatsStored_t with
        /// k_EResultOK, whereas Steamworks returns false until the current stats have been
        /// received.
        /// </summary>
        public static bool StoreStats()
        {
            SteamAPI.Post(new UserStatsStored_t { m_eResult = EResult.k_EResultOK });
            return true;
        }
        /// <summary>
        /// Any name is accepted: an unknown one reads as not achieved and true is still returned,
        /// and SetAchievement likewise records any name; Steamworks returns false for an
        /// achievement name it does not know or before stats have arrived.
        /// </summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            SteamService.achievements.TryGetValue(pchName, out pbAchieved);
            return true;
        }
        public static bool SetAchievement(string pchName) { SteamService.achievements[pchName] = true; return true; }
    }

    public static class SteamMatchmaking
    {
        static readonly List<KeyValuePair<string, string>> s_equal = new List<KeyValuePair<string, string>>();
        static readonly List<KeyValuePair<string, string>> s_notEqual = new List<KeyValuePair<string, string>>();
        static List<CSteamID> s_listed = new List<CSteamID>();

        public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
        {
            SteamService.Lobby l = SteamService.NewLobby(SteamService.Local, eLobbyType, cMaxMembers);
            SteamAPI.Post(new LobbyEnter_t { m_ulSteamIDLobby = l.id.m_SteamID, m_EChatRoomEnterResponse = (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess });
            return SteamAPI.Call(new LobbyCreated_t { m_eResult = EResult.k_EResultOK, m_ulSteamIDLobby = l.id.m_SteamID });
        }

        /// <summary>String filters compare for equality (k_ELobbyComparisonNotEqual: inequality).</summary>
        public static void AddRequestLobbyListStringFilter(string pchKeyToMatch, string pchValueToMatch, ELobbyComparison eComparisonType)
        {
            (eComparisonType == ELobbyComparison.k_ELobbyComparisonNotEqual ? s_notEqual : s_equal).Add(new KeyValuePair<string, string>(pchKeyToMatch, pchValueToMatch));
        }

        /// <summary>Lists the public, joinable lobbies that pass the filters added since the last request.</summary>
        public static SteamAPICall_t RequestLobbyList()
        {
            s_listed = SteamService.lobbies.Values
                .Where(l => l.type == ELobbyType.k_ELobbyTypePublic && l.joinable
                    && s_equal.All(f => GetLobbyData(l.id, f.Key) == f.Value) && s_notEqual.All(f => GetLobbyData(l.id, f.Key) != f.Value))
                .Take(50).Select(l => l.id).ToList();
            s_equal.Clear(); s_notEqual.Clear();
            return SteamAPI.Call(new LobbyMatchList_t { m_nLobbiesMatching = (uint)s_listed.Count });
        }

        public static CSteamID GetLobbyByIndex(int iLobby) { return iLobby >= 0 && iLobby < s_listed.Count ? s_listed[iLobby] : new CSteamID(0); }

        public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby)
        {
            SteamService.Lobby l = SteamService.Find(steamIDLobby);
            var response = EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess;
            if (l == null) response = EChatRoomEnterResponse.k_EChatRoomEnterResponseDoesntExist;
            else if (!l.joinable) response = EChatRoomEnterResponse.k_EChatRoomEnterResponseNotAllowed;
            else if (!SteamService.LocalIn(l) && l.members.Count >= l.maxMembers) response = EChatRoomEnterResponse.k_EChatRoomEnterResponseFull;
            else if (!SteamService.LocalIn(l)) l.members.Add(SteamService.Local);
            return SteamAPI.Call(new LobbyEnter_t { m_ulSteamIDLobby = steamIDLobby.m_SteamID, m_EChatRoomEnterResponse = (uint)response });
        }

        public static void LeaveLobby(CSteamID steamIDLobby)
        {
            SteamService.RemoveMember(SteamService.Find(steamIDLobby), SteamService.Local, EChatMemberStateChange.k_EChatMemberStateChangeLeft);
        }

        internal static void LeaveAll()
        {
            foreach (SteamService.Lobby l in SteamService.lobbies.Values.Where(SteamService.LocalIn).ToArray())
                LeaveLobby(l.id);
        }

        /// <summary>Empty when the lobby or the key is unknown.</summary>
        public static string GetLobbyData(CSteamID steamIDLobby, string pchKey)
        {
            SteamService.Lobby l = SteamService.Find(steamIDLobby);
            string value;
            return l != null && l.data.TryGetValue(pchKey, out value) ? value : string.Empty;
        }

        /// <summary>Only the owner may set lobby data; members hear of a change through LobbyDataUpdate_t.</summary>
        public static bool SetLobbyData(CSteamID steamIDLobby, string pchKey, string pchValue)
        {
            SteamService.Lobby l = SteamService.Find(steamIDLobby);
            if (l == null || l.owner != SteamService.Local) return false;
            SteamService.SetData(l, pchKey, pchValue);
            return true;
        }

        /// <summary>Members are known only to members: 0 for a lobby that the local user is not in.</summary>
        public static int GetNumLobbyMembers(CSteamID steamIDLobby)
        {
            SteamService.Lobby l = SteamService.Find(steamIDLobby);
            return SteamService.LocalIn(l) ? l.members.Count : 0;
        }

        public static CSteamID GetLobbyMemberByIndex(CSteamID steamIDLobby, int iMember)
        {
            SteamService.Lobby l = SteamService.Find(steamIDLobby);
            return SteamService.LocalIn(l) && iMember >= 0 && iMember < l.members.Count ? l.members[iMember] : new CSteamID(0);
        }
    }
}
