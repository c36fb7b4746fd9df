// Stand-in for Steamworks.NET's id types and enums used by the game (CSteamID, AccountID_t, SteamAPICall_t,
// EResult, ELobbyType, EFriendFlags, EChatEntryType, EChatRoomEnterResponse, EChatMemberStateChange), with
// Steam's own numbers.
namespace Steamworks
{
	public struct CSteamID
	{
		public static readonly CSteamID Nil = new CSteamID();

		public ulong m_SteamID;

		public CSteamID(ulong ulSteamID)
		{
			m_SteamID = ulSteamID;
		}

		// the low 32 bits of a Steam id
		public AccountID_t GetAccountID()
		{
			return new AccountID_t((uint)(m_SteamID & 0xFFFFFFFFul));
		}

		// an id is valid when its universe (top 8 bits) and account type (next 4 bits) are set
		public bool IsValid()
		{
			return (m_SteamID >> 56) != 0 && ((m_SteamID >> 52) & 0xF) != 0;
		}
	}

	public struct AccountID_t
	{
		public uint m_AccountID;

		public AccountID_t(uint value)
		{
			m_AccountID = value;
		}
	}

	public struct SteamAPICall_t
	{
		public static readonly SteamAPICall_t Invalid = new SteamAPICall_t();

		public ulong m_SteamAPICall;
	}

	public enum EResult
	{
		k_EResultOK = 1,
	}

	public enum ELobbyType
	{
		k_ELobbyTypeFriendsOnly = 1,
	}

	public enum EFriendFlags
	{
		k_EFriendFlagAll = 0xFFFF,
	}

	public enum EChatEntryType
	{
	}

	public enum EChatRoomEnterResponse
	{
		k_EChatRoomEnterResponseSuccess = 1,
	}

	public enum EChatMemberStateChange
	{
		k_EChatMemberStateChangeEntered = 0x0001,
		k_EChatMemberStateChangeLeft = 0x0002,
	}
}
