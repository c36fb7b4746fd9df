/*
 * Customizes UNET's NetworkManager. On the server, it spawns a player object chosen from the
 * playerControllerId. On any client or server disconnect or error, it records an offline reason on
 * the UI and returns to the main menu. DDSystem and UIMgr are found by GameObject name the first
 * time they are needed and then cached in fields.
 */
using System.Net.Sockets;

using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;

namespace Solvenex
{
	public class MyNetworkManager : NetworkManager
	{
		DDSystem ddSystem;
		UIMgr uiMgr;

		public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
		{
			// The lookup runs only while ddSystem is still null and an object named "system"
			// exists, so later calls reuse the cached component.
			if(ddSystem == null && GameObject.Find("system") != null)
			{
				ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
			}
			GameObject player = null;
			// The remainder after dividing by 8 picks the PlayerType. For example, ids 1 and 9
			// both give 1 and spawn the same kind of player. A value that matches no case adds no
			// player.
			int playerType = playerControllerId % 8;
			switch ((PlayerType)playerType)
			{
			case PlayerType.Character:
				// Character uses the base implementation, which spawns the manager's configured
				// playerPrefab, rather than one of the DDSystem prefabs below.
				base.OnServerAddPlayer(conn, playerControllerId);
				break;
			case PlayerType.CharaCocoon:
				player = GameObject.Instantiate<GameObject>(ddSystem.prefabsInNet.character_cocoon_prefab);
				NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
				break;
			case PlayerType.CharaDog:
				player = GameObject.Instantiate<GameObject>(ddSystem.prefabsInNet.character_dog_prefab);
				NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
				break;
			case PlayerType.CharaFrog:
				player = GameObject.Instantiate<GameObject>(ddSystem.prefabsInNet.character_frog_prefab);
				NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
				break;
			case PlayerType.CharaWerewolf:
				player = GameObject.Instantiate<GameObject>(ddSystem.prefabsInNet.character_werewolf_prefab);
				NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
				break;
			}
		}

		public override void OnClientDisconnect(NetworkConnection conn)
		{
			Debug.Log("OnClientDisconnect");
			// UIMgr is found once by the "UI_Root" object name and kept for every later disconnect
			// or error callback.
			if(uiMgr == null && GameObject.Find("UI_Root") != null)
			{
				uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
			}
			// The reason is stored before BackToMainMenu runs, so it is already set when that call
			// proceeds. The client-side cases differ only in the reason: PlayerDisconnect here,
			// NetworkError for errors.
			uiMgr.offLineUI.reason = OffLineReason.PlayerDisconnect;
			uiMgr.pauseMenu.BackToMainMenu();
		}

		public override void OnClientError(NetworkConnection conn, int errorCode)
		{
			Debug.Log("OnClientError");
			if(uiMgr == null && GameObject.Find("UI_Root") != null)
			{
				uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
			}
			// The errorCode argument is not used; every client error reports the same NetworkError
			// reason.
			uiMgr.offLineUI.reason = OffLineReason.NetworkError;
			uiMgr.pauseMenu.BackToMainMenu();
		}

		public override void OnServerDisconnect(NetworkConnection conn)
		{
			Debug.Log("OnServerDisconnect");
			if(uiMgr == null && GameObject.Find("UI_Root") != null)
			{
				uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
			}
			uiMgr.offLineUI.reason = OffLineReason.PlayerDisconnect;
			uiMgr.pauseMenu.BackToMainMenu();
		}

		public override void OnServerError(NetworkConnection conn, int errorCode)
		{
			Debug.Log("OnServerError");
			if(uiMgr == null && GameObject.Find("UI_Root") != null)
			{
				uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
			}
			uiMgr.offLineUI.reason = OffLineReason.NetworkError;
			uiMgr.pauseMenu.BackToMainMenu();
		}
	}
}
