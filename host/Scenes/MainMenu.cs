// The "MainMenu" scene: a MainCamera; the local "system" (DDSystem, SingleSystem with InputController,
// InputMapping and JoystickCtrl, AudioMgr); "UI_Root" (UIMgr, ResolutionMgr) with the menu and the screens it
// opens; MainMenuCtrl with the inactive "NetworkManager" and "InControl" it switches on; MainMenuAnim, whose
// clip's event slides the menu in; MenuInputCtrl. Only what the code looks up, with the inspector values it
// needs. The UI pieces the later scenes' "UI_Root" also hold are internal methods here, for their builders.
using System;
using System.Collections.Generic;
using InControl;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Solvenex.Host
{
	internal static class MainMenuScene
	{
		public const string Name = "MainMenu";

		/// <summary>The 14 actions the key settings rebind, in InputController.KeyType order.</summary>
		static readonly string[] ActionNames =
		{
			"Up", "上", "Down", "下", "Left", "左", "Right", "右",
			"Attack", "攻击", "Special attack", "特殊攻击", "Jump", "跳跃", "Skill", "技能",
			"Use item", "使用道具", "Drop item", "丢弃道具", "Next item", "下一个道具", "Previous item", "上一个道具",
			"Pick up", "拾取", "Status", "属性"
		};

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates("MainMenuAnim",
				new EngineHost.AnimState("mainMenuStartAnim", 1f).Event(1f, "ShowMainMenu"));
			EngineHost.RegisterAnimatorStates("SceneChange",
				new EngineHost.AnimState("empty", 1f, true),
				new EngineHost.AnimState("cover", 1f).Event(0.5f, "OnCover").Event(1f, "LoadStage"),
				new EngineHost.AnimState("change", 1f, false, "default"),
				new EngineHost.AnimState("default", 1f, true));
			EngineHost.RegisterScene(Name, Create);
		}

		static void Create()
		{
			MainCamera();

			GameObject system = new GameObject("system");
			system.AddComponent<DDSystem>();
			SingleSystem(system.transform);
			AudioMgr(system.transform);

			GameObject uiRoot = new GameObject("UI_Root");
			uiRoot.AddComponent<UIMgr>();
			uiRoot.AddComponent<ResolutionMgr>();
			Build.Child(uiRoot.transform, "UI_Camera").AddComponent<Camera>();
			MainMenu(uiRoot.transform);
			LocalCoopUI(uiRoot.transform);
			LanCoopUI(uiRoot.transform);
			PauseMenu(Build.At(uiRoot.transform, "Menu_Canvas").transform);
			SettingUI(Build.At(uiRoot.transform, "Menu_Canvas").transform);
			OffLineUI(uiRoot.transform);
			SceneChangeAnim(Build.At(uiRoot.transform, "Forward_Canvas").transform);

			MainMenuCtrl ctrl = new GameObject("MainMenuCtrl").AddComponent<MainMenuCtrl>();
			GameObject networkManager = new GameObject("NetworkManager");
			networkManager.AddComponent<MyNetworkManager>().playerPrefab = EngineHost.Prefab(HeroPrefab.Path);
			networkManager.AddComponent<NetworkManagerHUD>();
			networkManager.SetActive(false);
			GameObject inControl = new GameObject("InControl");
			inControl.AddComponent<InControlManager>();
			inControl.SetActive(false);
			ctrl.networkManagerObj = networkManager;
			ctrl.inControlObj = inControl;

			GameObject anim = new GameObject("MainMenuAnim");
			Build.Animator(anim, "MainMenuAnim");
			anim.AddComponent<MainMenuAnim>();

			new GameObject("MenuInputCtrl").AddComponent<MenuInputCtrl>();
			TestToolsScene.MenuTools();
		}

		/// <summary>The camera tagged MainCamera that DDSystem.Awake asks for.</summary>
		internal static GameObject MainCamera()
		{
			GameObject camera = new GameObject("MainCamera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			return camera;
		}

		/// <summary>"SingleSystem": input (devices, bindings with a picture and name for every key and pad
		/// control, vibration).</summary>
		internal static GameObject SingleSystem(Transform system)
		{
			GameObject single = Build.Child(system, "SingleSystem");
			single.AddComponent<InputController>();
			InputMapping mapping = single.AddComponent<InputMapping>();
			List<Key> keys = new List<Key>();
			List<KeyBoardInfo> keyInfos = new List<KeyBoardInfo>();
			foreach (Key key in Enum.GetValues(typeof(Key)))
			{
				// None, and the either-side modifiers, which name no key of their own
				if (key == Key.None || key == Key.Shift || key == Key.Alt || key == Key.Command || key == Key.Control)
					continue;
				keys.Add(key);
				keyInfos.Add(new KeyBoardInfo { sprite = Build.Sprite("key_" + key), name = key.ToString() });
			}
			List<InputControlType> controls = new List<InputControlType>();
			List<Sprite> controlSprites = new List<Sprite>();
			foreach (InputControlType control in Enum.GetValues(typeof(InputControlType)))
			{
				if (control == InputControlType.None)
					continue;
				controls.Add(control);
				controlSprites.Add(Build.Sprite("pad_" + control));
			}
			Build.Set(mapping, "keyBoard_list", keys);
			Build.Set(mapping, "keyBoardInfo_list", keyInfos);
			Build.Set(mapping, "joystick_list", controls);
			Build.Set(mapping, "joystickSprite_list", controlSprites);
			single.AddComponent<JoystickCtrl>();
			return single;
		}

		/// <summary>"AudioMgr": a silent clip for every sound the code names.</summary>
		internal static AudioMgr AudioMgr(Transform system)
		{
			AudioMgr audio = Build.Child(system, "AudioMgr").AddComponent<AudioMgr>();
			audio.clip_dict_keys = new List<string>(Enum.GetNames(typeof(AudioCategory)));
			audio.clip_dict_values = new List<AudioClip>();
			foreach (string key in audio.clip_dict_keys)
				audio.clip_dict_values.Add(Build.Clip(key));
			return audio;
		}

		/// <summary>The five entries, below the screen until the intro slides them up.</summary>
		static void MainMenu(Transform uiRoot)
		{
			MainMenu menu = Build.Child(uiRoot, "MainMenu").AddComponent<MainMenu>();
			menu.move_transform = Build.Child(menu.transform, "move", 0f, -800f).transform;
			menu.menu_name_list = Build.Langs("Single player", "单人游戏", "Local co-op", "本地合作", "LAN co-op", "局域网合作",
				"Settings", "设置", "Quit", "退出游戏");
			menu.menuList = new List<GameObject>();
			for (int i = 0; i < menu.menu_name_list.Count; i++)
			{
				Text entry = Build.Text(menu.move_transform, "entry" + i, menu.menu_name_list[i][GameLanguage.English], 0f, -60f * i);
				menu.menuList.Add(Build.Highlight(entry.transform, "selected", false));
				int index = i;
				Pointer.On(entry.gameObject, () => menu.MenuOver(index), () => menu.MenuClick(index));
			}
		}

		/// <summary>Local co-op: a device picker per player (as many rows as devices plus the keyboard, at
		/// most 2 shown), the picked pad's name, start and back.</summary>
		static void LocalCoopUI(Transform uiRoot)
		{
			GameObject panel = Build.Child(uiRoot, "LocalCoopUI", 0f, 0f, false);
			Build.Background(panel.transform);
			LocalCoopUI coop = panel.AddComponent<LocalCoopUI>();
			coop.menu_string_list = Build.Langs("Player 1", "玩家 1", "Player 2", "玩家 2", "Player 3", "玩家 3", "Player 4", "玩家 4",
				"Start", "开始游戏", "Back", "返回");
			coop.controller_list = new List<GameObject>();
			for (int i = 0; i < 4; i++)
			{
				Text row = Build.Text(panel.transform, "player" + (i + 1), coop.menu_string_list[i][GameLanguage.English], -300f, 200f - 80f * i);
				Build.Highlight(row.transform, "selected", false);
				ControllerUnitUI unit = row.gameObject.AddComponent<ControllerUnitUI>();
				unit.controller_name_list = Build.Langs("Keyboard", "键盘", "Controller 1", "手柄 1", "Controller 2", "手柄 2",
					"Controller 3", "手柄 3", "Controller 4", "手柄 4");
				unit.controller_text = Build.Text(row.transform, "controller", "", 600f, 0f);
				coop.controller_list.Add(row.gameObject);
			}
			coop.controller_name_text = Build.Text(panel.transform, "controller_name", "", 0f, -150f);
			foreach (GameObject row in coop.controller_list)
				row.GetComponent<ControllerUnitUI>().controller_name_text = coop.controller_name_text;
			coop.menu_list = new List<GameObject>();
			for (int i = 0; i < 2; i++)
			{
				Text entry = Build.Text(panel.transform, i == 0 ? "start" : "back", coop.menu_string_list[4 + i][GameLanguage.English], 0f, -250f - 70f * i);
				Build.Highlight(entry.transform, "selected", false);
				int index = 4 + i;
				Pointer.On(entry.gameObject, null, () => coop.OnClickMenu(index));
				coop.menu_list.Add(entry.gameObject);
			}
		}

		/// <summary>LAN co-op (reached by mouse): server and player name fields, host, join, refresh, back,
		/// the found servers, an error tip, and the discovery object it switches on.</summary>
		static void LanCoopUI(Transform uiRoot)
		{
			GameObject panel = Build.Child(uiRoot, "LanCoopUI", 0f, 0f, false);
			Build.Background(panel.transform);
			LanCoopUI lan = panel.AddComponent<LanCoopUI>();
			lan.menu_name_str_list = Build.Langs("Server name", "服务器名", "Host", "创建", "Join", "加入", "Refresh", "刷新",
				"Back", "返回", "Player name", "玩家名", "Rooms", "房间列表");
			lan.menu_list = new List<GameObject>();
			lan.server_name_text = NameField(panel.transform, "server_name", -300f, 250f, lan.menu_list);
			string[] buttons = { "host", "join", "refresh", "back" };
			for (int i = 0; i < buttons.Length; i++)
			{
				Text button = Build.Text(panel.transform, buttons[i], lan.menu_name_str_list[i + 1][GameLanguage.English], -300f, 150f - 70f * i);
				lan.menu_list.Add(Build.Highlight(button.transform, "selected", false));
				int index = i + 1;
				Pointer.On(button.gameObject, () => lan.MenuOver(index), lan.MenuClick);
			}
			lan.player_name_text = NameField(panel.transform, "player_name", 300f, 250f, lan.menu_list);
			lan.room_list_text = Build.Text(panel.transform, "rooms", lan.menu_name_str_list[6][GameLanguage.English], 300f, 150f);
			lan.server_list_transform = Build.Child(panel.transform, "server_list", 300f, 80f).transform;
			lan.server_unit_prefab = EngineHost.Prefab(ServerUnitPrefab.Path);
			GameObject error = Build.Child(panel.transform, "error_tips", 0f, 0f, false);
			lan.error_tips_obj = error.transform;
			lan.error_text = Build.Text(error.transform, "error_text", "");
			lan.client_error_str = Build.Lang("Enter a player name.", "请输入玩家名。");
			lan.server_error_stri = Build.Lang("Enter a server name and a player name.", "请输入服务器名和玩家名。");
			lan.client_no_selected_str = Build.Lang("Choose a server first.", "请先选择服务器。");
			lan.server_full_str = Build.Lang("That server is full.", "该服务器已满。");
			lan.connecting2Server_str = Build.Lang("Connecting...", "正在连接……");
			lan.connectTimeOut_str = Build.Lang("Connection timed out.", "连接超时。");
			foreach (int index in new[] { 0, 5 })
			{
				int field = index;
				Pointer.On(lan.menu_list[field], () => lan.MenuOver(field), lan.MenuClick);
			}
			// the discovery goes on while the host waits in the lobby, so it is kept across the scene load; it
			// sends to the address LAN_DISCOVERY_ADDRESS names, this machine unless it is set
			GameObject master = new GameObject("MasterServer");
			master.SetActive(false);
			master.AddComponent<DontDestroyChangedScene>();
			lan.masterServer = master.AddComponent<MyMasterServer>();
			lan.masterServer.lanCoopUI = lan;
			Build.Set(lan.masterServer, "ip_broadcast", Environment.GetEnvironmentVariable("LAN_DISCOVERY_ADDRESS") ?? "127.0.0.1");
		}

		static InputField NameField(Transform panel, string name, float x, float y, List<GameObject> menu)
		{
			Text label = Build.Text(panel, name, "", x, y);
			label.gameObject.AddComponent<TextColorTransition>().to_color = Color.yellow;
			menu.Add(label.gameObject);
			return Build.Child(label.transform, "input", 250f, 0f).AddComponent<InputField>();
		}

		/// <summary>The pause menu, off screen until a game pauses: resume, main menu, settings, quit.</summary>
		internal static PauseMenu PauseMenu(Transform canvas)
		{
			GameObject panel = Build.Child(canvas, "PauseMenu", -5000f, -5000f);
			Build.Background(panel.transform);
			PauseMenu pause = panel.AddComponent<PauseMenu>();
			pause.pause_image = Build.Image(panel.transform, "title", "pause_title_en", 0f, 250f);
			pause.pause_image_list = Build.Sprites("pause_title_en", "pause_title_zh");
			pause.menu_name_list = Build.Langs("Resume", "继续游戏", "Main menu", "返回主菜单", "Settings", "设置", "Quit", "退出游戏");
			pause.menuList = new List<GameObject>();
			for (int i = 0; i < pause.menu_name_list.Count; i++)
			{
				Text entry = Build.Text(panel.transform, "entry" + i, pause.menu_name_list[i][GameLanguage.English], 0f, 100f - 70f * i);
				pause.menuList.Add(Build.Highlight(entry.transform, "selected", false));
				int index = i;
				Pointer.On(entry.gameObject, () => pause.MenuOver(index), () => pause.MenuClick(index));
			}
			return pause;
		}

		/// <summary>The settings hub (game settings, keyboard, controller, back) and its three panels.</summary>
		internal static SettingUI SettingUI(Transform canvas)
		{
			GameObject panel = Build.Child(canvas, "SettingUI", 5000f, 5000f, false);
			Build.Background(panel.transform);
			SettingUI setting = panel.AddComponent<SettingUI>();
			setting.setting_image = Build.Image(panel.transform, "title", "setting_title_en", 0f, 300f);
			setting.setting_image_list = Build.Sprites("setting_title_en", "setting_title_zh");
			setting.menu_name_list = Build.Langs("Game settings", "游戏设置", "Keyboard", "键盘设置", "Controller", "手柄设置", "Back", "返回");
			GameObject menu = Build.Child(panel.transform, "menu");
			setting.menu_list = new List<GameObject>();
			for (int i = 0; i < setting.menu_name_list.Count; i++)
			{
				Text entry = Build.Text(menu.transform, "entry" + i, setting.menu_name_list[i][GameLanguage.English], 0f, 150f - 80f * i);
				setting.menu_list.Add(Build.Highlight(entry.transform, "selected", false));
				int index = i;
				Pointer.On(entry.gameObject, () => setting.OnOverItem(index), () => setting.OnClickItem(index));
			}
			GameSettingUI(panel.transform);
			KeyboardInputCtrl(panel.transform);
			JoystickInputCtrl(panel.transform);
			return setting;
		}

		/// <summary>Game settings: music and sound volume, vibration, language, resolution, save, back.</summary>
		static void GameSettingUI(Transform setting)
		{
			GameObject panel = Build.Child(setting, "gameSetting", 0f, 0f, false);
			Build.Background(panel.transform);
			GameSettingUI game = panel.AddComponent<GameSettingUI>();
			game.menu_name_list = Build.Langs("Music", "音乐", "Sound", "音效", "Vibration", "手柄震动", "Language", "语言",
				"Resolution", "分辨率", "Save", "保存", "Back", "返回");
			game.menu_list = new List<GameObject>();
			for (int i = 0; i < game.menu_name_list.Count; i++)
			{
				// Save and back share the last line.
				GameObject row = i < 6 ? Build.Child(panel.transform, "row" + i, 0f, 250f - 70f * i) : Build.Child(panel.transform, "row" + i, 300f, 250f - 70f * 5);
				Text name = Build.Text(row.transform, "name", game.menu_name_list[i][GameLanguage.English], i < 5 ? -300f : 0f, 0f);
				name.gameObject.AddComponent<TextColorTransition>().to_color = Color.yellow;
				game.menu_list.Add(row);
			}
			game.music_slider = Build.Child(game.menu_list[0].transform, "slider", 100f, 0f).AddComponent<Slider>();
			game.music_text = Build.Text(game.menu_list[0].transform, "value", "", 300f, 0f);
			game.sound_slider = Build.Child(game.menu_list[1].transform, "slider", 100f, 0f).AddComponent<Slider>();
			game.sound_text = Build.Text(game.menu_list[1].transform, "value", "", 300f, 0f);
			game.shake_toggle = Build.Child(game.menu_list[2].transform, "toggle", 300f, 0f).AddComponent<Toggle>();
			game.language_text = Choice(game.menu_list[3].transform);
			game.resolution_text = Choice(game.menu_list[4].transform);
			game.language_sprite = Build.Sprites("arrow_end", "arrow");
			// the language names, as shown while English (0) or Chinese (1) is in use
			game.language_name_list = new List<DictionaryOfGameLanguageAndString>
			{
				Build.Lang("English", "Chinese"),
				Build.Lang("英语", "简体中文")
			};
			game.resolution_name_list = Build.Langs("Full screen", "全屏", "1920 x 1080", "1920 x 1080", "1600 x 900", "1600 x 900",
				"1280 x 720", "1280 x 720", "960 x 540", "960 x 540", "640 x 360", "640 x 360");
			game.tips_obj = Build.Child(panel.transform, "tips", 0f, -300f, false);
			Build.Text(game.tips_obj.transform, "text", "");
			game.tips_string = Build.Lang("Settings saved.", "设置已保存。");
		}

		/// <summary>A row's value between its left and right arrows.</summary>
		static Text Choice(Transform row)
		{
			Build.Image(row, "L_image", "arrow", 150f, 0f);
			Text value = Build.Text(row, "value", "", 300f, 0f);
			Build.Image(row, "R_image", "arrow", 450f, 0f);
			return value;
		}

		/// <summary>Key settings: 14 action rows (key picture and name), reset, save, back; the "press a key"
		/// tip and the already-bound prompt.</summary>
		static void KeyboardInputCtrl(Transform setting)
		{
			GameObject panel = Build.Child(setting, "keyboard_control", 0f, 0f, false);
			Build.Background(panel.transform);
			KeyboardInputCtrl keyboard = panel.AddComponent<KeyboardInputCtrl>();
			keyboard.menu_list = BindingRows(panel.transform);
			keyboard.menu_name_list = Build.Langs(ActionNames);
			keyboard.menu_name_list.AddRange(Build.Langs("Reset", "恢复默认", "Save", "保存", "Back", "返回"));
			keyboard.tips_name = Build.Lang("Press a key.", "请按下新的按键。");
			SameKeyTips(panel.transform);
		}

		/// <summary>Controller settings, laid out as the key settings.</summary>
		static void JoystickInputCtrl(Transform setting)
		{
			GameObject panel = Build.Child(setting, "joystick_control", 0f, 0f, false);
			Build.Background(panel.transform);
			JoystickInputCtrl joystick = panel.AddComponent<JoystickInputCtrl>();
			joystick.menu_list = BindingRows(panel.transform);
			joystick.menu_name_list = Build.Langs(ActionNames);
			joystick.menu_name_list.AddRange(Build.Langs("Reset", "恢复默认", "Save", "保存", "Back", "返回"));
			joystick.tips_name = Build.Lang("Press a button.", "请按下新的手柄按键。");
			SameKeyTips(panel.transform);
		}

		/// <summary>Rows 0-13 in two columns of seven (action name, key picture with the key's name), then
		/// reset, save and back on one line, each with its highlight; the hidden "tips" line.</summary>
		static List<GameObject> BindingRows(Transform panel)
		{
			List<GameObject> rows = new List<GameObject>();
			for (int i = 0; i < 14; i++)
			{
				GameObject row = Build.Child(panel, "row" + i, i < 7 ? -450f : 150f, 250f - 60f * (i % 7));
				Build.Text(row.transform, "action_name", "");
				Image key = Build.Image(row.transform, "key_image", "key", 250f, 0f);
				Build.Text(key.transform, "key_name", "");
				row.AddComponent<KeyInfoUI>();
				rows.Add(row);
			}
			string[] buttons = { "reset", "save", "back" };
			for (int i = 0; i < buttons.Length; i++)
			{
				GameObject row = Build.Child(panel, buttons[i], -300f + 300f * i, -250f);
				Build.Text(row.transform, "action_name", "");
				Build.Highlight(row.transform, "Image", false);
				rows.Add(row);
			}
			GameObject tips = Build.Child(panel, "tips", 0f, -350f, false);
			Build.Text(tips.transform, "tips_str", "");
			return rows;
		}

		/// <summary>The prompt for a key that another action holds: the question, no and yes.</summary>
		static void SameKeyTips(Transform panel)
		{
			GameObject dialog = Build.Child(panel, "sameKey_tips", 0f, 0f, false);
			SameKeyTips tips = dialog.AddComponent<SameKeyTips>();
			tips.tips_text = Build.Text(dialog.transform, "tips_text", "", 0f, 60f);
			tips.no_text = Build.Text(dialog.transform, "no_text", "", -100f, -20f);
			tips.yes_text = Build.Text(dialog.transform, "yes_text", "", 100f, -20f);
			tips.tips_string = Build.Lang("That key is already in use. Use it here instead?", "该按键已被占用，是否改用于此处？");
			tips.no_string = Build.Lang("No", "否");
			tips.yes_string = Build.Lang("Yes", "是");
		}

		/// <summary>The disconnect notice (shown after a lost connection): the reason, and the key to go on.</summary>
		internal static OffLineUI OffLineUI(Transform uiRoot)
		{
			GameObject panel = Build.Child(uiRoot, "OffLineUI", 0f, 0f, false);
			Build.Background(panel.transform);
			OffLineUI offLine = panel.AddComponent<OffLineUI>();
			offLine.tipsText = Build.Text(panel.transform, "tips", "", 0f, 100f);
			offLine.continuesText = Build.Text(panel.transform, "continue", "", -50f, -100f);
			KeySpriteUI key = Build.Child(panel.transform, "key", 150f, -100f).AddComponent<KeySpriteUI>();
			key.key_image = key.gameObject.AddComponent<Image>();
			key.key_text = Build.Text(key.transform, "key_name", "");
			offLine.keyInfo = key;
			offLine.tipsTextStr = Build.Lang("The connection was lost.", "连接已断开。");
			offLine.continuesStr = Build.Lang("Press to go back to the main menu", "按键返回主菜单");
			return offLine;
		}

		/// <summary>The scene-change cover (off screen until used) with its tip line; its clips' events load
		/// the next scene.</summary>
		internal static SceneChange SceneChangeAnim(Transform canvas)
		{
			GameObject cover = Build.Child(canvas, "SceneChangeAnim", 5000f, 5000f);
			SceneChange change = cover.AddComponent<SceneChange>();
			change.animator = Build.Animator(cover, "SceneChange");
			change.loadDataStr = Build.Lang("Loading records...", "正在读取存档……");
			Build.Text(cover.transform, "TipsText", "", 0f, -400f);
			return change;
		}
	}
}
