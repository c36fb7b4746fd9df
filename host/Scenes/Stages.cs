// The stages after the start stage's hall, every scene that Stages_List and GameStageCtrl can pick: for each level
// (1 to 5) a stage per side it is entered from (level_N_stage_LEFT_Right, _UP_Right, _DOWN_Right: entered from the
// left, from above or from below, with a way out on the right and one up or down) and a side room per side
// (level_N_room_LEFT, _UP, _DOWN: a dead end, left by the way in); the ten boss rooms of the fixed boss chain,
// each with a "BossStageCtrl" object where the bosses' builder puts its controller, and a way out (to the next
// level, except on level 4's chain); and the final room. Each has the camera, "stage" (GameStage) with its ways,
// and GameSceneChange, which moves the heroes in; GameStageCtrl picks where each way out leads as the stage loads.
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex.Host
{
	internal static class StagesScene
	{
		/// <summary>Where the ways stand: left and right at the ends, up and down in the middle.</summary>
		public const float HalfWidth = 8f;
		public const float HalfHeight = 4f;

		/// <summary>The levels' names, as a stage shows them.</summary>
		static readonly string[] levelNames = { "The goblin tower", "哥布林塔", "The courtyard", "庭院", "The skull dungeon", "骷髅地牢",
			"The demon castle", "恶魔城", "The abyss", "深渊" };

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
					EngineHost.RegisterScene("level_" + level + "_stage_" + side + "_Right", () => LevelStage(stageLevel, entry));
					EngineHost.RegisterScene("level_" + level + "_room_" + side, () => SideRoom(stageLevel, entry));
				}
			}
			foreach (object[] room in bossRooms)
			{
				object[] boss = room;
				EngineHost.RegisterScene((string)boss[0], () => BossRoom(boss));
			}
			EngineHost.RegisterScene(FinalRoom, FinalRoomScene);
		}

		/// <summary>The scene name a stage of that level and side has (GameStageCtrl's lists name them so).</summary>
		public static string StageName(StageLevel level, DIR side)
		{
			return "level_" + ((int)level + 1) + "_stage_" + side + "_Right";
		}

		/// <summary>A stage of a level: in from side, out to the right and, up or down, away from the way in (a
		/// stage entered from the left has both).</summary>
		static void LevelStage(StageLevel level, DIR side)
		{
			string part = side == DIR.LEFT ? "corridor" : side == DIR.UP ? "lower floor" : "upper floor";
			string partZh = side == DIR.LEFT ? "走廊" : side == DIR.UP ? "下层" : "上层";
			GameStage stage = Stage(StageName(level, side), level, part, partZh, side);
			Exit(stage, DIR.RIGHT, false);
			if (side != DIR.DOWN)
				Exit(stage, DIR.DOWN, false);
			if (side != DIR.UP)
				Exit(stage, DIR.UP, false);
			Finish(StageName(level, side), stage);
		}

		/// <summary>A side room: only the way in, which leads back.</summary>
		static void SideRoom(StageLevel level, DIR side)
		{
			string name = "level_" + ((int)level + 1) + "_room_" + side;
			Finish(name, Stage(name, level, "side room", "密室", side));
		}

		/// <summary>A boss room: the way in, the "BossStageCtrl" object (the bosses' builder adds the controller, the
		/// bosses and the gold chest's place), and the way out to the right.</summary>
		static void BossRoom(object[] boss)
		{
			string name = (string)boss[0];
			GameStage stage = Stage(name, (StageLevel)boss[1], null, null, (DIR)boss[2], (string)boss[3], (string)boss[4]);
			GameObject ctrl = new GameObject("BossStageCtrl");
			Build.Child(ctrl.transform, "born_gold_chest_pos", 2f, 0f);
			Exit(stage, DIR.RIGHT, (bool)boss[5]);
			Finish(name, stage);
		}

		/// <summary>The final room, after the demon lord: only the way in; what happens there comes from the final
		/// room's own builder.</summary>
		static void FinalRoomScene()
		{
			Finish(FinalRoom, Stage(FinalRoom, StageLevel.level_4, null, null, DIR.LEFT, "The duke's secret room", "公爵密室"));
		}

		/// <summary>The camera and "stage" of a level's level (named "level name: part"), or with a name of its own,
		/// entered from side.</summary>
		static GameStage Stage(string scene, StageLevel level, string part, string partZh, DIR side, string english = null,
			string chinese = null)
		{
			LoadDataScene.GameCamera();
			int l = (int)level;
			if (english == null)
			{
				english = levelNames[2 * l] + ": " + part;
				chinese = levelNames[2 * l + 1] + "·" + partZh;
			}
			GameStage stage = LoadDataScene.Stage("stage", Build.Lang(english, chinese));
			stage.level = level;
			stage.camera_min_x = -HalfWidth;
			stage.camera_max_x = HalfWidth;
			stage.camera_min_y = -HalfHeight;
			stage.entry_way = Way(stage, "entry_way", side);
			return stage;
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
			BoxCollider2D area = go.AddComponent<BoxCollider2D>();
			area.isTrigger = true;
			area.offset = toward * 0.8f;
			area.size = toward.x != 0f ? new Vector2(0.5f, 2f) : new Vector2(2f, 0.5f);
			StageWay way = go.AddComponent<StageWay>();
			way.wayType = StageWayType.StageExit;
			way.inputToMove = dir;
			return way;
		}

		/// <summary>GameSceneChange, then the parts the other builders add to this scene.</summary>
		static void Finish(string scene, GameStage stage)
		{
			new GameObject("GameSceneChange").AddComponent<GameSceneChange>();
			StageContents.Fill(scene, stage);
		}
	}
}
