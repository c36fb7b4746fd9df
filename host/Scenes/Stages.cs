// The stages after the start stage's hall, every scene that Stages_List and GameStageCtrl can pick: for each level
// (1 to 5) a stage per side it is entered from (level_N_stage_LEFT_Right, _UP_Right, _DOWN_Right: entered from the
// left, from above or from below, with a way out on the right and one up or down) and a side room per side
// (level_N_room_LEFT, _UP, _DOWN: a dead end, left by the way in); the ten boss rooms of the fixed boss chain,
// each with a "BossStageCtrl" object where the bosses' builder puts its controller, and a way out (to the next
// level, except on level 4's chain); and the final room. Each has the camera, "stage" (GameStage) with its ways,
// blank views and GameSceneChange, which moves the heroes in; GameStageCtrl picks where each way out leads as the
// stage loads. A stage's way out to the right opens once its monsters are gone (ExitActiveWhenEnemiesOver); its
// ways up and down stand behind gates that open a while after the last monster falls (GateOpenWhenEnemiesOver),
// except the first stage's way up, behind a locked gate (GateLockedDetector) that the key lying in that stage
// opens. A stage plays its level's music (AudioBkgMusicPlay); a side room shows its tips (RoomTips). Also the
// level-change animation (GameStageCtrl.ToNextLevel_prefab).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class StagesScene
	{
		/// <summary>Where the ways stand: left and right at the ends, up and down in the middle.</summary>
		public const float HalfWidth = 8f;
		public const float HalfHeight = 4f;

		public const string GateController = "Gate";
		public const string ToNextLevelController = "ToNextLevel";
		public const string ToNextLevelPath = "UI/ToNextLevel";

		/// <summary>The stage with the locked gate (on its way up) and the key lying before it.</summary>
		public const string LockedGateStage = "level_1_stage_LEFT_Right";
		public static readonly Vector3 KeyPosition = new Vector3(-3f, 2f, 0f);

		/// <summary>The levels' names, as a stage shows them.</summary>
		static readonly string[] levelNames = { "The goblin tower", "哥布林塔", "The courtyard", "庭院", "The skull dungeon", "骷髅地牢",
			"The demon castle", "恶魔城", "The abyss", "深渊" };

		/// <summary>Each level's music (level 5 has none of its own: the castle's goes on).</summary>
		static readonly AudioCategory[] levelMusic = { AudioCategory.sceneBGM_goblinTower, AudioCategory.sceneBGM_courtyard,
			AudioCategory.sceneBGM_skullDungeon, AudioCategory.sceneBGM_demonCastle, AudioCategory.sceneBGM_demonCastle };

		/// <summary>The boss rooms: scene name, level, the side the room is entered from, its name, and whether its
		/// way out leads to the next level.</summary>
		static readonly object[][] bossRooms =
		{
			new object[] { "boss_goblin_king", StageLevel.level_1, DIR.UP, "The goblin king's hall", "哥布林王的大厅", true },
			new object[] { "boss_the_puppy", StageLevel.level_1, DIR.LEFT, "The kennel", "狗窝", true },
			new object[] { "boss_the_puppy_level2", StageLevel.level_2, DIR.LEFT, "The big kennel", "大狗窝", true },
			new object[] { "boss_devil_spider", StageLevel.level_2, DIR.LEFT, "The spider's nest", "魔蛛巢穴", true },
			new object[] { "boss_death_lord", StageLevel.level_3, DIR.LEFT, "The crypt of death", "死亡墓室", true },
			new object[] { "boss_demon_Beettarius_C", StageLevel.level_4, DIR.LEFT, "The nightmare gate", "梦魇之门", false },
			new object[] { "boss_demon_Beettarius_D", StageLevel.level_4, DIR.LEFT, "The nightmare gate", "梦魇之门", false },
			new object[] { "boss_demon_Beettarius_CD", StageLevel.level_4, DIR.LEFT, "The nightmare gate", "梦魇之门", false },
			new object[] { "boss_demon_after_guard_1", StageLevel.level_4, DIR.LEFT, "Behind the gate", "门后", false },
			new object[] { "boss_demon_lord", StageLevel.level_4, DIR.LEFT, "The demon lord's throne", "魔王王座", false },
		};

		public const string FinalRoom = "chapterFinal_dukeSecretRoom_firstRound";

		public static void Register()
		{
			for (int level = 1; level <= 5; level++)
			{
				StageLevel stageLevel = (StageLevel)(level - 1);
				foreach (DIR side in new[] { DIR.LEFT, DIR.UP, DIR.DOWN })
				{
					DIR entry = side;
					EngineHost.RegisterScene(StageName(stageLevel, side), () => LevelStage(stageLevel, entry));
					EngineHost.RegisterScene("level_" + level + "_room_" + side, () => SideRoom(stageLevel, entry));
				}
			}
			foreach (object[] room in bossRooms)
			{
				object[] boss = room;
				EngineHost.RegisterScene((string)boss[0], () => BossRoom(boss));
			}
			EngineHost.RegisterScene(FinalRoom, FinalRoomScene);

			EngineHost.RegisterAnimatorStates(GateController,
				new EngineHost.AnimState("closed", 1f, true),
				new EngineHost.AnimState("locked", 1f, true),
				new EngineHost.AnimState("opened", 1f, true),
				new EngineHost.AnimState("open", 0.5f, false, "opened").Event(0.45f, "HasOpened"),
				new EngineHost.AnimState("unlock", 0.5f, false, "opened").Event(0.45f, "HasOpened"),
				new EngineHost.AnimState("close", 0.3f, false, "closed"));
			EngineHost.RegisterAnimatorStates(ToNextLevelController,
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("stageChange1", 2f, false, "idle").Event(1.95f, "EvtAnimEnd"),
				new EngineHost.AnimState("stageChange2", 2f, false, "idle").Event(1.95f, "EvtAnimEnd"),
				new EngineHost.AnimState("stageChange3", 2f, false, "idle").Event(1.95f, "EvtAnimEnd"));
			EngineHost.RegisterPrefab(ToNextLevelPath, ToNextLevelAnimPrefab);
		}

		/// <summary>The scene name a stage of that level and side has (GameStageCtrl's lists name them so).</summary>
		public static string StageName(StageLevel level, DIR side)
		{
			return "level_" + ((int)level + 1) + "_stage_" + side + "_Right";
		}

		/// <summary>GameStageCtrl.ToNextLevel_prefab: the level change's picture, one clip per level left.</summary>
		public static Animator ToNextLevelAnim()
		{
			return EngineHost.Prefab(ToNextLevelPath).GetComponent<Animator>();
		}

		/// <summary>A stage of a level: in from side, out to the right and, up or down, away from the way in (a
		/// stage entered from the left has both).</summary>
		static void LevelStage(StageLevel level, DIR side)
		{
			string part = side == DIR.LEFT ? "corridor" : side == DIR.UP ? "lower floor" : "upper floor";
			string partZh = side == DIR.LEFT ? "走廊" : side == DIR.UP ? "下层" : "上层";
			string scene = StageName(level, side);
			GameStage stage = Stage(level, side, Build.Lang(levelNames[2 * (int)level] + ": " + part, levelNames[2 * (int)level + 1] + "·" + partZh));
			Exit(stage, DIR.RIGHT, false).gameObject.AddComponent<ExitActiveWhenEnemiesOver>();
			if (side != DIR.DOWN)
				GateOn(Exit(stage, DIR.DOWN, false), Solvenex.Gate.GateType.Closed);
			if (side != DIR.UP)
				GateOn(Exit(stage, DIR.UP, false), scene == LockedGateStage ? Solvenex.Gate.GateType.Locked : Solvenex.Gate.GateType.Closed);
			Build.Child(stage.transform, "bkg_music").AddComponent<AudioBkgMusicPlay>().bkgMusic_str = levelMusic[(int)level].ToString();
			Finish(scene, stage);
			// the key comes alive after GameSceneChange, which makes this stage the current one, so it lies in this stage
			if (scene == LockedGateStage)
				Object.Instantiate(KeyPrefabs.List()[0]).transform.position = KeyPosition;
		}

		/// <summary>A side room: only the way in, which leads back, and the room's tips.</summary>
		static void SideRoom(StageLevel level, DIR side)
		{
			string name = "level_" + ((int)level + 1) + "_room_" + side;
			GameStage stage = Stage(level, side, Build.Lang(levelNames[2 * (int)level] + ": side room", levelNames[2 * (int)level + 1] + "·密室"));
			GameObject tips = Build.Child(stage.transform, "room_tips", 0f, 2f);
			tips.AddComponent<SpriteRenderer>().sprite = Build.Sprite("room_tips");
			tips.AddComponent<RoomTips>();
			tips.AddComponent<RoomTipsUI>();
			Finish(name, stage);
		}

		/// <summary>A boss room: the way in, the "BossStageCtrl" object (the bosses' builder adds the controller, the
		/// bosses, the gold chest's place and the gate that holds the way out until they are dead), and the way out
		/// to the right.</summary>
		static void BossRoom(object[] boss)
		{
			string name = (string)boss[0];
			GameStage stage = Stage((StageLevel)boss[1], (DIR)boss[2], Build.Lang((string)boss[3], (string)boss[4]));
			GameObject ctrl = new GameObject("BossStageCtrl");
			Build.Child(ctrl.transform, "born_gold_chest_pos", 2f, 0f);
			Exit(stage, DIR.RIGHT, (bool)boss[5]);
			Finish(name, stage);
		}

		/// <summary>The final room, after the demon lord: only the way in; what happens there comes from the final
		/// room's own builder.</summary>
		static void FinalRoomScene()
		{
			Finish(FinalRoom, Stage(StageLevel.level_4, DIR.LEFT, Build.Lang("The duke's secret room", "公爵密室")));
		}

		/// <summary>The camera, and "stage" of a level, entered from side, with its blank views.</summary>
		static GameStage Stage(StageLevel level, DIR side, DictionaryOfGameLanguageAndString shownName)
		{
			LoadDataScene.GameCamera();
			GameStage stage = LoadDataScene.Stage("stage", shownName);
			stage.level = level;
			stage.camera_min_x = -HalfWidth;
			stage.camera_max_x = HalfWidth;
			stage.camera_min_y = -HalfHeight;
			stage.up_ground_y = HalfHeight;
			stage.entry_way = Way(stage, "entry_way", side);
			// after a level change the stage left is gone: the way in leads nowhere and is no way
			GameStageCtrl ctrl = GameObject.Find("system").GetComponent<DDSystem>().stageCtrl;
			if (ctrl.cur_stage != null && ctrl.cur_stage.lasted_activated_stageWay != null && ctrl.cur_stage.lasted_activated_stageWay.isToNextLayer)
				stage.entry_way.GetComponent<Collider2D>().enabled = false;
			Views(stage.transform, level);
			return stage;
		}

		/// <summary>The blank parallax layers and the stage's bounds: its walls, 1.9 beyond its ways left and right and
		/// 0.8 beyond them up and down (the ways' triggers within reach); the nearby layer's own walls, 1 thick, stand
		/// inside the bounds' sides, out of reach. Under the sky (the courtyard) also the sky and the view outside.</summary>
		static void Views(Transform stage, StageLevel level)
		{
			Transform views = Build.Child(stage, "views").transform;
			View<DistantView>(views, "distant_view").width = 4f * HalfWidth;
			View<MiddleView>(views, "middle_view").width = 3f * HalfWidth;
			Bounds(views, -HalfWidth - 1.9f, HalfWidth + 1.9f, -HalfHeight - 0.8f, HalfHeight + 0.8f);
			NearbyView nearby = View<NearbyView>(views, "nearby_view");
			nearby.width = 2f * (HalfWidth + 1.9f + WallThickness / 2f) - 0.8f;
			nearby.height = 2f * HalfHeight;
			if (level != StageLevel.level_2)
				return;
			View<SkyView>(views, "sky_view").width = 4f * HalfWidth;
			StageOutsideView outside = View<StageOutsideView>(views, "outside_view");
			outside.outside_sky = View<Transform>(outside.transform, "outside_sky").gameObject;
			outside.outside_tree = View<Transform>(outside.transform, "outside_tree").gameObject;
			outside.sky_move_speed_factor = 0.9f;
			outside.tree_move_speed_factor = 0.5f;
		}

		/// <summary>How thick the bounds' walls are: a body flung into one is stopped (MoveCollideDetector) before it is
		/// past the wall's middle, where it would count as on the far side.</summary>
		const float WallThickness = 4f;

		/// <summary>Walls (tag "wall", on a kinematic body as NearbyView's) around the box from (minX, minY) to (maxX,
		/// maxY) in the parent's space, the sides long enough to close the corners.</summary>
		internal static void Bounds(Transform parent, float minX, float maxX, float minY, float maxY)
		{
			GameObject bounds = Build.Child(parent, "bounds");
			bounds.tag = "wall";
			bounds.AddComponent<Rigidbody2D>().isKinematic = true;
			float t = WallThickness, midX = (minX + maxX) / 2f, midY = (minY + maxY) / 2f;
			Vector2 across = new Vector2(maxX - minX + 2f * t, t), along = new Vector2(t, maxY - minY + 2f * t);
			Wall(bounds, new Vector2(midX, maxY + t / 2f), across);
			Wall(bounds, new Vector2(midX, minY - t / 2f), across);
			Wall(bounds, new Vector2(minX - t / 2f, midY), along);
			Wall(bounds, new Vector2(maxX + t / 2f, midY), along);
		}

		static void Wall(GameObject bounds, Vector2 center, Vector2 size)
		{
			BoxCollider2D wall = bounds.AddComponent<BoxCollider2D>();
			wall.offset = center;
			wall.size = size;
		}

		static T View<T>(Transform parent, string name) where T : Component
		{
			GameObject view = Build.Child(parent, name);
			view.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			return view.GetComponent<T>() ?? view.AddComponent<T>();
		}

		/// <summary>A way out toward dir.</summary>
		static StageWay Exit(GameStage stage, DIR dir, bool toNextLevel)
		{
			StageWay way = Way(stage, "exit_" + dir.ToString().ToLower(), dir);
			way.isToNextLayer = toNextLevel;
			stage.exit_ways.Add(way);
			return way;
		}

		/// <summary>A way at the stage's edge toward dir: the heroes appear where it stands and walk in; its trigger
		/// lies just beyond, where walking back out takes them through.</summary>
		static StageWay Way(GameStage stage, string name, DIR dir)
		{
			Vector2 toward = new Vector2(dir == DIR.LEFT ? -1f : dir == DIR.RIGHT ? 1f : 0f, dir == DIR.UP ? 1f : dir == DIR.DOWN ? -1f : 0f);
			GameObject go = Build.Child(stage.transform, name, toward.x * HalfWidth, toward.y * HalfHeight);
			Trigger(go, toward.x != 0f ? new Vector2(0.5f, 2f) : new Vector2(2f, 0.5f)).offset = toward * 0.8f;
			StageWay way = go.AddComponent<StageWay>();
			way.wayType = StageWayType.StageExit;
			way.inputToMove = dir;
			return way;
		}

		/// <summary>A gate before the way: it lets no one through until it has opened. A closed one opens a while
		/// after the stage's monsters are gone; a locked one opens for a hero with a key who stands before it and
		/// presses the pick-up key.</summary>
		static Gate GateOn(StageWay way, Gate.GateType type)
		{
			GameObject go = Build.Child(way.transform.parent, way.name + "_gate", way.transform.localPosition.x, way.transform.localPosition.y);
			go.AddComponent<NetworkIdentity>();
			go.AddComponent<SpriteRenderer>().sprite = Build.Sprite("gate");
			Build.Animator(go, GateController);
			GameObject block = Build.Child(go.transform, "move_collide");
			block.tag = "move_collider";
			Gate gate = go.AddComponent<Gate>();
			gate.stageWay = way;
			gate.gateType = type;
			gate.move_collide = block.AddComponent<BoxCollider2D>();
			gate.move_collide.size = way.GetComponent<BoxCollider2D>().size;
			gate.move_collide.offset = way.GetComponent<BoxCollider2D>().offset;
			if (type == Solvenex.Gate.GateType.Locked)
			{
				Trigger(Build.Child(go.transform, "locked_detector"), new Vector2(2f, 2f)).gameObject.AddComponent<GateLockedDetector>();
			}
			else
				go.AddComponent<GateOpenWhenEnemiesOver>();
			return gate;
		}

		static BoxCollider2D Trigger(GameObject go, Vector2 size)
		{
			BoxCollider2D area = go.AddComponent<BoxCollider2D>();
			area.isTrigger = true;
			area.size = size;
			return area;
		}

		/// <summary>GameSceneChange, then the parts the other builders add to this scene.</summary>
		static void Finish(string scene, GameStage stage)
		{
			new GameObject("GameSceneChange").AddComponent<GameSceneChange>();
			StageContents.Fill(scene, stage);
		}

		/// <summary>The level change's picture: it follows the camera; at the end of its clip it moves the game on
		/// to the next level (EvtAnimEnd).</summary>
		static GameObject ToNextLevelAnimPrefab()
		{
			GameObject go = new GameObject("ToNextLevel");
			go.AddComponent<SpriteRenderer>().sprite = Build.Sprite("to_next_level");
			Build.Animator(go, ToNextLevelController);
			go.AddComponent<ToNextLevelAnim>();
			return go;
		}
	}
}
