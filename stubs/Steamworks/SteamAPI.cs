// Stand-in for Steamworks.NET's API classes (SteamAPI, SteamApps, SteamFriends, SteamMatchmaking,
// SteamRemoteStorage, SteamUserStats), as called by the game. The Steam client is a host these machines lack,
// so every call answers as it does where Steam is not running: Init fails, queries give false, 0, empty
// strings and invalid ids, and no request is ever sent.
namespace Steamworks
{
	public static class SteamAPI
	{
		public static bool Init()
		{
			return false;
		}

		public static void Shutdown()
		{
		}
	}

	public static class SteamApps
	{
		public static CSteamID GetAppOwner()
		{
			return CSteamID.Nil;
		}

		public static string GetCurrentGameLanguage()
		{
			return string.Empty;
		}
	}

	public static class SteamFriends
	{
		public static void ActivateGameOverlay(string pchDialog)
		{
		}

		public static CSteamID GetFriendByIndex(int iFriend, EFriendFlags iFriendFlags)
		{
			return CSteamID.Nil;
		}

		public static int GetFriendCount(EFriendFlags iFriendFlags)
		{
			return 0;
		}

		public static bool GetFriendGamePlayed(CSteamID steamIDFriend, out FriendGameInfo_t pFriendGameInfo)
		{
			pFriendGameInfo = default(FriendGameInfo_t);
			return false;
		}

		public static string GetPersonaName()
		{
			return string.Empty;
		}
	}

	public static class SteamMatchmaking
	{
		public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
		{
			return SteamAPICall_t.Invalid;
		}

		public static CSteamID GetLobbyByIndex(int iLobby)
		{
			return CSteamID.Nil;
		}

		public static bool InviteUserToLobby(CSteamID steamIDLobby, CSteamID steamIDInvitee)
		{
			return false;
		}

		public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby)
		{
			return SteamAPICall_t.Invalid;
		}

		public static void LeaveLobby(CSteamID steamIDLobby)
		{
		}

		public static SteamAPICall_t RequestLobbyList()
		{
			return SteamAPICall_t.Invalid;
		}

		public static bool SendLobbyChatMsg(CSteamID steamIDLobby, byte[] pvMsgBody, int cubMsgBody)
		{
			return false;
		}
	}

	public static class SteamRemoteStorage
	{
		public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
		{
			return 0;
		}

		public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
		{
			return false;
		}
	}

	public static class SteamUserStats
	{
		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = false;
			return false;
		}

		public static bool GetStat(string pchName, out int pData)
		{
			pData = 0;
			return false;
		}

		public static bool RequestCurrentStats()
		{
			return false;
		}

		public static bool SetAchievement(string pchName)
		{
			return false;
		}

		public static bool SetStat(string pchName, int nData)
		{
			return false;
		}

		public static bool StoreStats()
		{
			return false;
		}
	}
}
