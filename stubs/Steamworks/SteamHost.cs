// Host-only helpers for the in-process Steam (not Steam API): the test or the example plays the
// other Steam users with these, and resets the service between runs.
namespace Steamworks
{
    public static class SteamHost
    {
        /// <summary>The language that SteamApps.GetCurrentGameLanguage reports ("english" by default).</summary>
        public static string gameLanguage { get { return SteamService.language; } set { SteamService.language = value; } }

        /// <summary>Forgets every user but the local one, every lobby, callback, achievement and stat.</summary>
        public static void Reset() { SteamAPI.Reset(); SteamService.Reset(); }

        /// <summary>Adds another Steam user (online), a friend of the local user or not.</summary>
        public static CSteamID AddUser(string name, bool friend = true)
        {
            var id = new CSteamID(SteamService.nextUser++);
            SteamService.users[id.m_SteamID] = new SteamService.User { name = name, friend = friend };
            return id;
        }

        /// <summary>A lobby created by another user, who is its owner and first member.</summary>
        public static CSteamID CreateLobby(CSteamID owner, ELobbyType type, int maxMembers)
        {
            return SteamService.NewLobby(owner, type, maxMembers).id;
        }

        /// <summary>Sets data in any lobby as its owner would.</summary>
        public static void SetLobbyData(CSteamID lobby, string key, string value) { SteamService.SetData(SteamService.Find(lobby), key, value); }

        /// <summary>Another user enters a lobby; a local member hears of it (LobbyChatUpdate_t).</summary>
        public static void Join(CSteamID lobby, CSteamID user)
        {
            SteamService.Lobby l = SteamService.Find(lobby);
            l.members.Add(user);
            if (SteamService.LocalIn(l))
                SteamAPI.Post(new LobbyChatUpdate_t { m_ulSteamIDLobby = lobby.m_SteamID, m_ulSteamIDUserChanged = user.m_SteamID, m_ulSteamIDMakingChange = user.m_SteamID, m_rgfChatMemberStateChange = (uint)EChatMemberStateChange.k_EChatMemberStateChangeEntered });
        }

        /// <summary>Another user leaves a lobby (ownership passes on, as in Steam).</summary>
        public static void Leave(CSteamID lobby, CSteamID user)
        {
            SteamService.RemoveMember(SteamService.Find(lobby), user, EChatMemberStateChange.k_EChatMemberStateChangeLeft);
        }

        public static CSteamID GetLobbyOwner(CSteamID lobby) { return SteamService.Find(lobby).owner; }
        public static bool IsAchieved(string name) { bool done; SteamUserStats.GetAchievement(name, out done); return done; }
    }
}
