// Stand-in for Steamworks.NET's value types, enums and callback structs (Unity-era field names).
namespace Steamworks
{
    public struct CSteamID : System.IEquatable<CSteamID>
    {
        public ulong m_SteamID;
        public CSteamID(ulong id) { m_SteamID = id; }
        public void Clear() { m_SteamID = 0; }
        public static bool operator ==(CSteamID a, CSteamID b) { return a.m_SteamID == b.m_SteamID; }
        public static bool operator !=(CSteamID a, CSteamID b) { return a.m_SteamID != b.m_SteamID; }
        public bool Equals(CSteamID other) { return m_SteamID == other.m_SteamID; }
        public override bool Equals(object o) { return o is CSteamID && Equals((CSteamID)o); }
        public override int GetHashCode() { return m_SteamID.GetHashCode(); }
        public override string ToString() { return m_SteamID.ToString(); }
    }

    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;
        public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
        public override string ToString() { return m_SteamAPICall.ToString(); }
    }

    /// <summary>
    /// Only two codes here; Steamworks.NET's EResult defines many more.
    /// </summary>
    public enum EResult { k_EResultOK = 1, k_EResultFail = 2 }
    public enum ELobbyType { k_ELobbyTypePrivate = 0, k_ELobbyTypeFriendsOnly = 1, k_ELobbyTypePublic = 2, k_ELobbyTypeInvisible = 3 }
    public enum ELobbyComparison
    {
        k_ELobbyComparisonEqualToOrLessThan = -2, k_ELobbyComparisonLessThan = -1, k_ELobbyComparisonEqual = 0,
        k_ELobbyComparisonGreaterThan = 1, k_ELobbyComparisonEqualToOrGreaterThan = 2, k_ELobbyComparisonNotEqual = 3
    }
    public enum EChatRoomEnterResponse
    {
        k_EChatRoomEnterResponseSuccess = 1, k_EChatRoomEnterResponseDoesntExist = 2, k_EChatRoomEnterResponseNotAllowed = 3,
        k_EChatRoomEnterResponseFull = 4, k_EChatRoomEnterResponseError = 5
    }
    public enum EChatMemberStateChange
    {
        /// <summary>
        /// This stub lacks the Kicked and Banned flags that Steamworks.NET defines.
        /// </summary>
        k_EChatMemberStateChangeEntered = 0x0001, k_EChatMemberStateChangeLeft = 0x0002, k_EChatMemberStateChangeDisconnected = 0x0004
    }
    public enum EFriendFlags { k_EFriendFlagNone = 0x00, k_EFriendFlagImmediate = 0x04, k_EFriendFlagAll = 0xFFFF }
    /// <summary>
    /// Busy, Away and Steamworks.NET's other persona states are absent here.
    /// </summary>
    public enum EPersonaState { k_EPersonaStateOffline = 0, k_EPersonaStateOnline = 1 }

    public struct LobbyCreated_t { public EResult m_eResult; public ulong m_ulSteamIDLobby; }
    public struct LobbyEnter_t { public ulong m_ulSteamIDLobby; public uint m_EChatRoomEnterResponse; }
    public struct LobbyMatchList_t { public uint m_nLobbiesMatching; }
    public struct LobbyDataUpdate_t { public ulong m_ulSteamIDLobby; public ulong m_ulSteamIDMember; public byte m_bSuccess; }
    public struct LobbyChatUpdate_t { public ulong m_ulSteamIDLobby; public ulong m_ulSteamIDUserChanged; public ulong m_ulSteamIDMakingChange; public uint m_rgfChatMemberStateChange; }
    /// <summary>
    /// Empty here; in Steamworks.NET the invite carries the IDs of the inviter, the lobby and the
    /// game.
    /// </summary>
    public struct LobbyInvite_t { }
    public struct GameLobbyJoinRequested_t { public CSteamID m_steamIDLobby; }
    public struct UserStatsStored_t { public EResult m_eResult; }
}
