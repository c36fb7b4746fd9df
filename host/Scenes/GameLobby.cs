// "GameLobby", the online scene of a LAN game (MyMasterServer hosts and joins with it): the local "system" the
// UI reads (input, sounds), "UI_Root" with the lobby's list of players, the pause menu whose BackToMainMenu a lost
// connection calls, the disconnect notice and the scene-change cover; and GameLobbyCtrl, which starts the game
// once the second player is in.
using UnityEngine;

namespace Solvenex.Host
{
	internal static class GameLobbyScene
	{
		public const string Name = "GameLobby";

		public static void Register()
		{
			EngineHost.RegisterScene(Name, Create);
		}

		static void Create()
		{
			MainMenuScene.MainCamera();

			GameObject system = new GameObject("system");
			system.AddComponent<DDSystem>();
			MainMenuScene.SingleSystem(system.transform);
			MainMenuScene.AudioMgr(system.transform);

			GameObject uiRoot = new GameObject("UI_Root");
			uiRoot.AddComponent<UIMgr>();
			uiRoot.AddComponent<ResolutionMgr>();
			Build.Child(uiRoot.transform, "UI_Camera").AddComponent<Camera>();
			GameObject panel = Build.Child(uiRoot.transform, "GameLobby");
			Build.Background(panel.transform);
			Build.Text(panel.transform, "title", "Lobby", 0f, 300f);
			MainMenuScene.PauseMenu(Build.At(uiRoot.transform, "Menu_Canvas").transform);
			MainMenuScene.OffLineUI(uiRoot.transform);
			MainMenuScene.SceneChangeAnim(Build.At(uiRoot.transform, "Forward_Canvas").transform);

			GameLobbyCtrl lobby = new GameObject("GameLobbyCtrl").AddComponent<GameLobbyCtrl>();
			lobby.players_text = Build.Text(panel.transform, "players", "", 0f, 100f);
			lobby.player_str = Build.Lang("Player {0}", "玩家 {0}");
		}
	}
}
