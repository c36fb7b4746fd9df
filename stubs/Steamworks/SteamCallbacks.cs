// Stand-in for Steamworks.NET's Callback<T>, CallResult<T> and the callback structs the game reads. Without
// a Steam client no callback or call result ever arrives, so the handlers are kept and never called.
namespace Steamworks
{
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		private DispatchDelegate m_Func;

		public static Callback<T> Create(DispatchDelegate func)
		{
			Callback<T> callback = new Callback<T>();
			callback.m_Func = func;
			return callback;
		}
	}

	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		private APIDispatchDelegate m_Func;
		private SteamAPICall_t m_hAPICall = SteamAPICall_t.Invalid;

		public static CallResult<T> Create(APIDispatchDelegate func = null)
		{
			CallResult<T> result = new CallResult<T>();
			result.m_Func = func;
			return result;
		}

		/// <summary>
		/// Steamworks.NET's Set throws when no handler was ever given and registers the call with
		/// its dispatcher; this stub only stores the handle and the handler.
		/// </summary>
		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
		{
			if (func != null)
			{
				m_Func = func;
			}
			m_hAPICall = hAPICall;
		}
	}

	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserStatsStored_t
	{
		public EResult m_eResult;
	}

	public struct UserAchievementStored_t
	{
		public string m_rgchAchievementName;
		public uint m_nCurProgress;
		public uint m_nMaxProgress;
	}

	public struct GameOverlayActivated_t
	{
		public byte m_bActive;
	}

	public struct LobbyCreated_t
	{
		public EResult m_eResult;
		public ulong m_ulSteamIDLobby;
	}

	public struct LobbyEnter_t
	{
		public uint m_EChatRoomEnterResponse;
	}

	public struct LobbyChatUpdate_t
	{
		public ulong m_ulSteamIDUserChanged;
		public ulong m_ulSteamIDMakingChange;
		public uint m_rgfChatMemberStateChange;
	}

	public struct LobbyChatMsg_t
	{
	}

	public struct LobbyMatchList_t
	{
		public uint m_nLobbiesMatching;
	}

	public struct FriendGameInfo_t
	{
		public CSteamID m_steamIDLobby;
	}
}
