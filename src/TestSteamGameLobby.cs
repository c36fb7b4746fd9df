/*
 * Drives Steam lobby actions from key presses and logs the results. Start registers handlers for
 * lobby creation, joining and chat messages. Pressing C creates a friends-only lobby; its result
 * handler joins that lobby and saves its id in lobbyId, which the leave and invite keys then use.
 * A successful join registers a member-change callback that logs players entering and leaving. S
 * requests a lobby list, and L opens the friends overlay.
 */
using UnityEngine;
using Steamworks;

namespace Solvenex
{
	public class TestSteamGameLobby : MonoBehaviour
	{

		protected CallResult<LobbyCreated_t> createLobbyCallResult;
		protected Callback<LobbyChatUpdate_t> userLeaveOrInLobbyCallBack;
		protected CallResult<LobbyEnter_t> joinLobbyCallResult;
		protected CallResult<LobbyMatchList_t> searchLobbyCallResult;
		protected Callback<LobbyChatMsg_t> chatMsgCallBack;
		protected CSteamID lobbyId;
		protected CSteamID selfID;

		// Use this for initialization
		void Start()
		{
			createLobbyCallResult = CallResult<LobbyCreated_t>.Create(OnCreateLobbyCallResult);
			joinLobbyCallResult = CallResult<LobbyEnter_t>.Create (OnJoinLobbyCallBack);
			chatMsgCallBack = Callback<LobbyChatMsg_t>.Create (ChatMsgCallBack);
			// selfID holds the app owner's id; nothing else in this class reads it.
			selfID = SteamApps.GetAppOwner ();

			string[] args = System.Environment.GetCommandLineArgs();
			Debug.Log (System.Environment.CommandLine);
			for (int i = 0; i != args.Length; ++i)
			{
				Debug.Log (args[i]);
			}

		}

		// Update is called once per frame
		void Update()
		{

			if (Input.GetKeyDown (KeyCode.C)) 
			{
				// The second argument caps the lobby at two members.
				SteamAPICall_t handle = SteamMatchmaking.CreateLobby (ELobbyType.k_ELobbyTypeFriendsOnly, 2);
				createLobbyCallResult.Set (handle);
			}

			if (Input.GetKeyDown (KeyCode.D)) 
			{
				SteamMatchmaking.LeaveLobby (lobbyId);
				Debug.Log ("leave");
			}

			if (Input.GetKeyDown (KeyCode.I)) 
			{
				int cFriends = SteamFriends.GetFriendCount (EFriendFlags.k_EFriendFlagAll);
				Debug.Log ("cFriends : " + cFriends);
				for (int i = 0; i < cFriends; ++i) 
				{
					FriendGameInfo_t friendGameInfo;
					CSteamID friendId = SteamFriends.GetFriendByIndex (i, EFriendFlags.k_EFriendFlagAll);
					Debug.Log ("cFriends ID : " + friendId.m_SteamID);
					// Sends an invite to every friend in the list, with no filter on whether they
					// are online or playing.
					SteamMatchmaking.InviteUserToLobby (lobbyId, friendId);
					Debug.Log ("Invite");
				}
			}

			if (Input.GetKeyDown (KeyCode.S)) 
			{
				// Each press makes a new CallResult, replacing the one from the previous search.
				searchLobbyCallResult = CallResult<LobbyMatchList_t>.Create (OnSearchLobbyCallBack);
				SteamAPICall_t handle = SteamMatchmaking.RequestLobbyList ();
				searchLobbyCallResult.Set (handle);
			}

			if (Input.GetKeyDown (KeyCode.L)) 
			{
				SteamFriends.ActivateGameOverlay ("Friends");
				Debug.Log ("LobbyInvite");
			}

		}

		private void OnCreateLobbyCallResult(LobbyCreated_t pCallBack, bool isIODFailure)
		{
			if (pCallBack.m_eResult == EResult.k_EResultOK) 
			{
				Debug.Log ("OnCreateLobbyCallResult" + pCallBack.m_ulSteamIDLobby);
				lobbyId = new CSteamID (pCallBack.m_ulSteamIDLobby);
				// The creator joins its own lobby right away, and the join result is delivered to
				// OnJoinLobbyCallBack.
				SteamAPICall_t handle = SteamMatchmaking.JoinLobby (lobbyId);
				joinLobbyCallResult.Set (handle);
			}
		}

		private void OnJoinLobbyCallBack(LobbyEnter_t pCallBack, bool isIODFailure)
		{
			// The response arrives as a uint and is compared against the success value cast the
			// same way.
			if (pCallBack.m_EChatRoomEnterResponse == (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess) 
			{
				Debug.Log ("OnJoinLobbyCallBack");
				// The member-change callback is registered only after a successful join, so lobby
				// updates before that point are not handled here.
				userLeaveOrInLobbyCallBack = Callback<LobbyChatUpdate_t>.Create (OnPlayerInOrOutLobbyCallBack);
			}
		}

		private void OnPlayerInOrOutLobbyCallBack(LobbyChatUpdate_t pCallBack)
		{
			Debug.Log ("player enter ");
			// Each check is an exact match against one state, entered or left, and every other
			// value gets only the first log line.
			if (pCallBack.m_rgfChatMemberStateChange == (uint)EChatMemberStateChange.k_EChatMemberStateChangeEntered)
			{
				Debug.Log ("player enter " + pCallBack.m_ulSteamIDUserChanged + "," + pCallBack.m_ulSteamIDMakingChange);
			}
			if (pCallBack.m_rgfChatMemberStateChange == (uint)EChatMemberStateChange.k_EChatMemberStateChangeLeft) 
			{
				Debug.Log ("player leave " + pCallBack.m_ulSteamIDUserChanged + "," + pCallBack.m_ulSteamIDMakingChange);
			}

		}

		private void OnSearchLobbyCallBack(LobbyMatchList_t pCallBack, bool isIODFailure)
		{
			uint cLobbies = pCallBack.m_nLobbiesMatching;
			Debug.Log ("search call back " + cLobbies);
			for (int i = 0; i < cLobbies; ++i) 
			{
				// GetLobbyByIndex reads from the results of the most recent RequestLobbyList, for
				// indexes 0 up to the matching count.
				Debug.Log (SteamMatchmaking.GetLobbyByIndex (i).m_SteamID);
			}

		}

		private void  GetFrisendServer()
		{
			int cFriends = SteamFriends.GetFriendCount (EFriendFlags.k_EFriendFlagAll);
			for (int i = 0; i < cFriends; ++i) 
			{
				FriendGameInfo_t friendGameInfo;
				CSteamID friendId = SteamFriends.GetFriendByIndex (i, EFriendFlags.k_EFriendFlagAll);
				if (SteamFriends.GetFriendGamePlayed (friendId, out friendGameInfo)
					&& friendGameInfo.m_steamIDLobby.IsValid())
				{	
				}

			}
		}

		private void SendMsg(string data)
		{
			byte[] bytBufffer = System.Text.Encoding.Default.GetBytes (data);
			SteamMatchmaking.SendLobbyChatMsg (lobbyId, bytBufffer, bytBufffer.Length + 1);
		}

		private  void ChatMsgCallBack(LobbyChatMsg_t pCallBack )
		{
			CSteamID userId;
			byte[] text ;
			EChatEntryType chatType;
		}

	}
}
