// The "LoadData" scene, StartHost's onlineScene: where the records are read and a slot is chosen. It builds the
// two objects that live from here to the end of a game, networked (spawned by the server as the scene loads) and
// kept across scene loads (DontDestroyChangedScene): "UI_Root" with every screen of a game (GameUI, the record
// screen, the talent screen, the pause and game-over menus, settings, the scene-change cover) and "system" with
// DDSystem and the managers (GameDataMgr with the RecordMgr prefab, the item catalogues, bags, drops, network
// messages). Also a camera and the "stage" that GameStageCtrl starts on. UI_Root comes first: the record screen
// has to be started when GameDataMgr, starting, hands it the records.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Solvenex.Host
{
	internal static class LoadDataScene
	{
		public const string Name = "LoadData";

		/// <summary>The data version the records are saved under.</summary>
		public const string Version = "1.0";

		public static void Register()
		{
			EngineHost.RegisterScene(Name, Create);
		}

		static void Create()
		{
			GameCamera();
			UIRoot();
			GameSystem();
			Stage("stage", Build.Lang("Loading", "读取中"));
			new GameObject("MenuInputCtrl").AddComponent<MenuInputCtrl>(); // the record screen's devices, one a player
		}

		/// <summary>The main camera of a game scene: CameraCtrl follows the heroes, CameraEffectCtrl runs the
		/// screen effects, which sit beside it.</summary>
		internal static GameObject GameCamera()
		{
			GameObject camera = MainMenuScene.MainCamera();
			camera.transform.position = new Vector3(0f, 0f, -30f);
			camera.AddComponent<BlurOptimized>();
			camera.AddComponent<CameraMotionBlur>();
			camera.AddComponent<TiltShift>();
			camera.AddComponent<Twirl>();
			camera.AddComponent<ScreenOverlay>();
			camera.AddComponent<VignetteAndChromaticAberration>();
			camera.AddComponent<Fisheye>();
			camera.AddComponent<CameraEffectCtrl>();
			camera.AddComponent<CameraCtrl>();
			return camera;
		}

		/// <summary>A GameStage named name with its entity layers; its exits are added by the caller.</summary>
		internal static GameStage Stage(string name, DictionaryOfGameLanguageAndString shownName)
		{
			GameObject go = new GameObject(name);
			Transform entity = Build.Child(go.transform, "entity").transform;
			foreach (string layer in new[] { "hero", "monster", "other", "item", "effect", "props", "temp_objs" })
				Build.Child(entity, layer);
			GameStage stage = go.AddComponent<GameStage>();
			stage.level = StageLevel.level_1;
			stage.stage_name = shownName;
			stage.camera_min_x = -1000f;
			stage.camera_max_x = 1000f;
			stage.camera_min_y = -24f;
			stage.exit_ways = new List<StageWay>();
			// the layers the builders place things in, as the stage's Awake (after the scene is built) finds them
			stage.monster_layer = entity.Find("monster");
			stage.other_layer = entity.Find("other");
			return stage;
		}

		/// <summary>"UI_Root": every screen a game shows, each off screen or hidden until it is used.</summary>
		static void UIRoot()
		{
			GameObject uiRoot = new GameObject("UI_Root");
			uiRoot.AddComponent<NetworkIdentity>();
			uiRoot.AddComponent<UIMgr>();
			uiRoot.AddComponent<ResolutionMgr>();
			uiRoot.AddComponent<DontDestroyChangedScene>();
			Build.Child(uiRoot.transform, "UI_Camera").AddComponent<Camera>();

			Transform gameCanvas = Build.Child(uiRoot.transform, "GameUI_Canvas").transform;
			GameObject gameUI = Build.Child(gameCanvas, "GameUI", 5000f, 5000f);
			gameUI.AddComponent<RectTransform>();
			gameUI.AddComponent<GameUI>();
			Text stageName = Build.Text(gameUI.transform, "stage_name", "", 0f, 300f);
			stageName.gameObject.AddComponent<StageName>().start_stage_name = Build.Lang("The castle gate", "城堡大门");

			Transform otherCanvas = Build.Child(uiRoot.transform, "Other_Canvas").transform;
			Build.Child(otherCanvas, "Dialog");
			ItemPrefabs.Screens(otherCanvas);

			Transform menuCanvas = Build.Child(uiRoot.transform, "Menu_Canvas").transform;
			MainMenuScene.PauseMenu(menuCanvas);
			MainMenuScene.SettingUI(menuCanvas);

			MainMenuScene.SceneChangeAnim(Build.At(uiRoot.transform, "Forward_Canvas").transform).startStageName = StartStageScene.Name;

			Transform recordCanvas = Build.Child(uiRoot.transform, "Record_Canvas").transform;
			RecordUI(recordCanvas);
			GeniusScene.GeniusUI(recordCanvas);

			MainMenuScene.OffLineUI(uiRoot.transform);
			GameOverUI.Add(uiRoot.transform);
			BossUI.Add(uiRoot.transform);
		}

		/// <summary>The record screen, off screen until the records are read: four slots (name, round,
		/// talent level and date of saving, or "new game"), back, and the slot menu (delete with its
		/// confirmation, cancel, start).</summary>
		static void RecordUI(Transform canvas)
		{
			GameObject panel = Build.Child(canvas, "RecordUI", 10000f, 10000f);
			Build.Background(panel.transform);
			RecordUI records = panel.AddComponent<RecordUI>();
			Build.Text(panel.transform, "title", "Choose a record", 0f, 400f);
			records.itemName_str_list = Build.Langs("Record 1", "存档 1", "Record 2", "存档 2", "Record 3", "存档 3", "Record 4", "存档 4",
				"Back", "返回");
			records.player_sprite = Build.Sprites("player_1p", "player_2p");
			records.player_name = Build.Image(panel.transform, "player", "player_1p", -700f, 400f);
			records.player_name.enabled = false;
			records.item_list = new List<GameObject>();
			for (int i = 0; i < 4; i++)
			{
				GameObject slot = Build.Child(panel.transform, "record" + (i + 1), -400f, 250f - 120f * i);
				RecordUnitUI unit = slot.AddComponent<RecordUnitUI>();
				Text name = Build.Text(slot.transform, "name", "");
				name.gameObject.AddComponent<TextColorTransition>().to_color = Color.yellow;
				unit.selected_img = Build.Image(slot.transform, "selected", Build.HighlightSprite);
				unit.selected_img.enabled = false;
				unit.game_round_menu_text = Build.Text(slot.transform, "round", "", 200f, 0f);
				unit.game_round_text = Build.Text(unit.game_round_menu_text.transform, "value", "", 100f, 0f);
				unit.level_menu_text = Build.Text(slot.transform, "level", "", 400f, 0f);
				unit.level_text = Build.Text(unit.level_menu_text.transform, "value", "", 100f, 0f);
				unit.time_text = Build.Text(slot.transform, "time", "", 700f, 0f);
				unit.new_record_text = Build.Text(slot.transform, "new", "", 200f, 0f);
				unit.menu_str = Build.Langs("Round", "周目", "Level", "等级", "New game", "新游戏");
				records.item_list.Add(slot);
			}
			Text back = Build.Text(panel.transform, "back", "", 0f, -300f);
			records.item_list.Add(Build.Highlight(back.transform, "selected", false));
			records.selectedUI = SelectedRecordUI(panel.transform);
		}

		static SelectedRecordUI SelectedRecordUI(Transform recordUI)
		{
			GameObject dialog = Build.Child(recordUI, "SelectedRecordUI", 0f, -400f, false);
			SelectedRecordUI selected = dialog.AddComponent<SelectedRecordUI>();
			selected.tips_text = Build.Text(dialog.transform, "tips", "", 0f, 50f);
			selected.tips_string = Build.Lang("What do you want to do with this record?", "要如何处理这个存档？");
			selected.menu_name_list = Build.Langs("Delete", "删除", "Cancel", "取消", "Start", "开始");
			selected.menu_list = new List<GameObject>();
			for (int i = 0; i < selected.menu_name_list.Count; i++)
			{
				Text entry = Build.Text(dialog.transform, "entry" + i, "", -300f + 300f * i, -20f);
				selected.menu_list.Add(Build.Highlight(entry.transform, "selected", false));
			}
			GameObject confirm = Build.Child(dialog.transform, "sameKeyTips", 0f, -80f, false);
			SameKeyTips tips = confirm.AddComponent<SameKeyTips>();
			tips.tips_text = Build.Text(confirm.transform, "tips_text", "", 0f, 0f);
			tips.no_text = Build.Text(confirm.transform, "no_text", "", -100f, -50f);
			tips.yes_text = Build.Text(confirm.transform, "yes_text", "", 100f, -50f);
			tips.tips_string = Build.Lang("Delete this record for good?", "确定要永久删除这个存档吗？");
			tips.no_string = Build.Lang("No", "否");
			tips.yes_string = Build.Lang("Yes", "是");
			selected.sameKeyTips = tips;
			return selected;
		}

		/// <summary>"system": DDSystem and every manager a game runs on.</summary>
		static void GameSystem()
		{
			GameObject system = new GameObject("system");
			system.AddComponent<NetworkIdentity>();
			system.AddComponent<DDSystem>();
			system.AddComponent<DontDestroyChangedScene>();

			GameObject single = MainMenuScene.SingleSystem(system.transform);
			single.AddComponent<SortingOrderCtrl>();
			single.AddComponent<AnimatorCtrlSystem>();
			single.AddComponent<BeAttackedColorSystem>();
			single.AddComponent<GameStageCtrl>().level = StageLevel.level_1;
			single.GetComponent<GameStageCtrl>().ToNextLevel_prefab = StagesScene.ToNextLevelAnim();
			Flying.Debuffs(Build.Child(single.transform, "DebuffMgr").AddComponent<DebuffMgr>());
			PrefabsInNetwork inNet = Build.Child(single.transform, "PrefabsInNetwork").AddComponent<PrefabsInNetwork>();
			inNet.monster_prefab = new List<GameObject>();
			inNet.other_entity_prefab = new List<GameObject>();
			inNet.character_summon_prefab = new List<GameObject>();
			inNet.character_skill_prefab = new List<GameObject>();
			PlantPrefabs.Animals(inNet);
			Transformations.Fill(inNet);
			Build.Child(single.transform, "PrefabsNotInNetwork").AddComponent<PrefabsNotInNetwork>();

			WeaponPrefabs.Catalogue(system.transform);

			Build.Child(system.transform, "EffectsMgr").AddComponent<EffectsMgr>().effects_prefab = MonsterEffects.With(SkillPrefabs.Effects(Flying.WithEffects(HitEffects.List())));
			ItemPrefabs.Catalogues(system.transform);
			PropPrefabs.Catalogue(system.transform, inNet);
			Build.Child(system.transform, "KeyMgr").AddComponent<KeyMgr>().key_prefab_list = KeyPrefabs.List();
			SoulMgr souls = Build.Child(system.transform, "SoulMgr").AddComponent<SoulMgr>();
			souls.soul_prefab = EngineHost.Prefab(SoulPrefab.SoulPath).GetComponent<Soul>();
			souls.soul_big_prefab = EngineHost.Prefab(SoulPrefab.BigSoulPath).GetComponent<Soul>();
			MainMenuScene.AudioMgr(system.transform);
			NpcPrefabs.SystemParts(system.transform);

			GameObject bags = Build.Child(system.transform, "BagMgr");
			Build.Child(bags.transform, "temp_props_layer");
			Build.Child(bags.transform, "temp_teammate_layer");
			BagMgr bagMgr = bags.AddComponent<BagMgr>();
			bagMgr.bagSystem_prefab = EngineHost.Prefab(BagSystemPrefab.Path);
			bagMgr.bagFullDialog = Build.Lang("My bag is full.", "我的背包满了。");
			bagMgr.commonPropFullDialog = Build.Lang("I can't carry more {0}.", "我带不了更多的{0}了。");
			bagMgr.treaturePropHadDialog = Build.Lang("I already have {0}.", "我已经有{0}了。");

			Build.Child(system.transform, "ItemDropSys").AddComponent<ItemDropSys>();
			Build.Child(system.transform, "EquipmentDropSys").AddComponent<EquipmentDropSys>();
			// a kill drops a gem at PropsDropSys's own chance; potions, coins and food drop at their own chances
			Build.Child(system.transform, "PotionDropSys").AddComponent<PotionDropSys>();
			Build.Child(system.transform, "CoinDropSys").AddComponent<CoinDropSys>();
			Build.Child(system.transform, "PropsDropSys").AddComponent<PropsDropSys>();
			Build.Child(system.transform, "SuppliesDropSys").AddComponent<SuppliesDropSys>();
			Build.Child(system.transform, "KeyDropSys").AddComponent<KeyDropSys>();

			GameDataMgr data = Build.Child(system.transform, "GameDataMgr").AddComponent<GameDataMgr>();
			data.recordMgr_prefab = EngineHost.Prefab(RecordMgrPrefab.Path);
			data.versionData = new VersionData { version = Version, isNeedClearData = false };
			Build.Child(system.transform, "AchievementMgr").AddComponent<AchievementMgr>();
			Build.Child(system.transform, "DamageValueMgr").AddComponent<DamageValueMgr>();
			Build.Child(system.transform, "NetworkMgr").AddComponent<NetworkMgr>();
			Build.Child(system.transform, "NetworkMessageReceiver").AddComponent<NetworkMessageReceiver>();
			Build.Child(system.transform, "KeepSyncRandomSeed").AddComponent<KeepSyncRandomSeed>();
			TestToolsScene.SystemTools(system);
		}
	}
}
