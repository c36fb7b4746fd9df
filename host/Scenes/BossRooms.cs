// What the boss rooms (StagesScene's rooms) hold: on their "BossStageCtrl" object the room's BossStageCtrl (the
// intro's timers: the camera turns to the boss, the boss's own opening, the painting, then the heroes get their
// input back; when the bosses are dead the gold chest falls at the place Boss_GoldChestPosition keeps away from
// the boss) and BossStageUI (the boss list and its art for the boss screen); the bosses in the monster layer; and
// before the way out a gate per boss, which GateOpenWhenBossDie opens once its boss is dead (each holds one boss,
// so the way opens when the room's last boss falls). Rooms whose boss's code walks farther than a stage's ends
// are widened to it: the spider's nest (its rampage to x ±16, stage_width_half 21) and the demon lord's throne
// (his exit moved to x 18); the goblin king's hall is a chase to the left, its floor looping under the tank
// (GoblinKing_TileLooping) and things to pass lying on each new tile.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class BossRooms
	{
		public const string GateController = "BossGate";

		public static void Register()
		{
			BossUI.Register();
			BossPrefabs.Register();
			FinalRoom.Register();
			DemonLordRoom.Register();
			EngineHost.RegisterAnimatorStates(GateController,
				new EngineHost.AnimState("closed", 1f, true),
				new EngineHost.AnimState("open", 0.5f, false, "opened").Event(0.45f, "HasOpened"),
				new EngineHost.AnimState("opened", 1f, true));
			StageContents.Add("boss_devil_spider", stage =>
			{
				Room(stage, Boss(stage, BossPrefabs.DevilSpiderPath, 5f, 0f));
				Wide(stage, 21f);
			});
			StageContents.Add("boss_goblin_king", GoblinKingRoom);
			StageContents.Add("boss_demon_after_guard_1", SlimeKingRoom);
			StageContents.Add("boss_death_lord", stage => Room(stage, Boss(stage, BossPrefabs.DeathLordPath, 4f, 0f)));
			StageContents.Add("boss_the_puppy", PuppyRoom);
			StageContents.Add("boss_the_puppy_level2", stage => Room(stage, Boss(stage, BossPrefabs.PuppyLevel2Path, 4f, 0f)));
			StageContents.Add("boss_demon_Beettarius_C", stage => Room(stage, Boss(stage, BossPrefabs.BeettariusCPath, 4f, 0f)));
			StageContents.Add("boss_demon_Beettarius_D", stage => Room(stage, Boss(stage, BossPrefabs.BeettariusDPath, 4f, 0f)));
			StageContents.Add("boss_demon_Beettarius_CD", stage => Room(stage, Boss(stage, BossPrefabs.BeettariusCPath, 4f, 1f),
				Boss(stage, BossPrefabs.BeettariusDPath, 4f, -1f)));
			BossExtras.Register();
		}

		/// <summary>The goblin king's room: the tank comes from the right; the camera carries the "run!" tip
		/// the king's chase shows. The hall has no left end: four floor tiles loop under the chase, a barrel
		/// to pass lies on each new one, and the way out moves onto the last tile when the tank breaks; the
		/// gold chest falls beside the king.</summary>
		static void GoblinKingRoom(GameStage stage)
		{
			Monster king = Boss(stage, BossPrefabs.GoblinKingPath, 7f, 0f);
			Room(stage, king);
			RunTip();
			// the gold chest's places go with the chase
			foreach (Transform place in GameObject.Find("BossStageCtrl/born_gold_chest_pos").GetComponent<Boss_GoldChestPosition>().goldChestPos_list)
			{
				Vector3 at = place.localPosition;
				place.SetParent(king.transform);
				place.localPosition = at;
			}
			Ends(stage, 1000f, 0f);
			GoblinKing_TileLooping looping = Build.Child(stage.transform, "tile_looping").AddComponent<GoblinKing_TileLooping>();
			looping.gameObject.AddComponent<NetworkIdentity>();
			looping.Goblin_King = king.transform;
			Transform[] tiles = new Transform[4];
			for (int i = 0; i < 4; i++)
			{
				tiles[i] = Build.Child(stage.transform, "tile" + i, 15.36f * (1 - i), 0f).transform;
				tiles[i].gameObject.AddComponent<SpriteRenderer>().sprite = Build.Sprite("goblin_hall_floor");
			}
			looping.tile0 = tiles[0];
			looping.tile1 = tiles[1];
			looping.tile2 = tiles[2];
			looping.tile3 = tiles[3];
			looping.WinWay = stage.exit_ways[0].transform;
			Transform layout = Build.Child(looping.transform, "things", 0f, 0f, false).transform;
			Build.Child(layout, "barrel", 0f, -1.5f);
			looping.things_prefab_list = new List<Transform> { layout };
			looping.sceneItem_prefab_list = new List<GameObject> { EngineHost.Prefab(ChestPrefabs.BarrelPath) };
		}

		/// <summary>Widens a room to halfWidth either side of its middle, the way out at its right end; the heroes
		/// still come in where they did.</summary>
		internal static void Wide(GameStage stage, float halfWidth)
		{
			Ends(stage, halfWidth - StagesScene.HalfWidth, halfWidth - StagesScene.HalfWidth);
			foreach (StageWay way in stage.exit_ways)
			{
				if (way.inputToMove == DIR.RIGHT)
					way.transform.localPosition = new Vector3(halfWidth, 0f, 0f);
			}
		}

		/// <summary>Moves a room's ends out, the left by left and the right by right: the walls of its bounds, the
		/// camera's bounds, and the nearby view's walls (which stand alike at both ends) by the more of the two.</summary>
		static void Ends(GameStage stage, float left, float right)
		{
			foreach (BoxCollider2D wall in stage.transform.Find("views/bounds").GetComponents<BoxCollider2D>())
			{
				if (wall.size.x > wall.size.y)
				{
					wall.size += new Vector2(left + right, 0f);
					wall.offset += new Vector2((right - left) / 2f, 0f);
				}
				else
					wall.offset += new Vector2(wall.offset.x > 0f ? right : -left, 0f);
			}
			stage.transform.Find("views/nearby_view").GetComponent<NearbyView>().width += 2f * Mathf.Max(left, right);
			stage.camera_min_x -= left;
			stage.camera_max_x += right;
		}

		/// <summary>The room behind the nightmare gate: the goblin king's tank stands there with three drudges
		/// (castle guards stand in for them); out of it, where the king stands, the slime king is born,
		/// breaking the tank and killing the crew (Slime_King_Break_Tank). He and big head, rooted at the
		/// room's right and firing left at the heroes' side, are the room's bosses.</summary>
		static void SlimeKingRoom(GameStage stage)
		{
			Monster slimeKing = Boss(stage, BossPrefabs.SlimeKingPath, 4f, 6f);
			Room(stage, slimeKing, Boss(stage, BossExtras.BigHeadPath, 6f, -2f));
			Monster goblinKing = Boss(stage, BossPrefabs.GoblinKingPath, 0f, 1f);
			RunTip();
			Slime_King_Break_Tank breakTank = Build.Child(stage.transform, "slime_king_break_tank").AddComponent<Slime_King_Break_Tank>();
			breakTank.slimeKing_born_delay_timer = 2f;
			breakTank.goblinKing_monster = goblinKing;
			breakTank.tank_obj = goblinKing.transform.Find("tank").gameObject;
			breakTank.goblin_king_anim = goblinKing.transform.Find("king").GetComponent<Animator>();
			breakTank.slime_king_anim = slimeKing.GetComponent<Animator>();
			breakTank.m_breakFragmentList = new List<GameObject>();
			breakTank.goblin_drudgery_1_anim = Boss(stage, MonsterPrefabs.GuardPath, 2f, 1.4f).GetComponent<Animator>();
			breakTank.goblin_drudgery_2_anim = Boss(stage, MonsterPrefabs.GuardPath, 2f, 1f).GetComponent<Animator>();
			breakTank.goblin_drudgery_3_anim = Boss(stage, MonsterPrefabs.GuardPath, 2f, 0.6f).GetComponent<Animator>();
		}

		/// <summary>The "run!" tip the goblin king's chase shows on the camera.</summary>
		static void RunTip()
		{
			Build.Text(Build.Child(GameObject.Find("MainCamera").transform, "ui_run", 0f, 0f, false).transform, "text", "Run!", 0f, 300f);
		}

		/// <summary>The puppy's room: the goblin king and three drudges stand before the dog as the heroes come
		/// in; the king fires at it, the dog eats him (ThePuppyEatGoblinKing) and the drudges run to their gate.</summary>
		static void PuppyRoom(GameStage stage)
		{
			Monster puppy = Boss(stage, BossPrefabs.PuppyPath, 5f, 0f);
			BossStageCtrl ctrl = Room(stage, puppy);
			GameObject go = new GameObject("ThePuppyEatGoblinKing");
			go.AddComponent<NetworkIdentity>();
			ThePuppyEatGoblinKing opening = go.AddComponent<ThePuppyEatGoblinKing>();
			opening.the_puppy = puppy.GetComponent<Animator>();
			opening.bossStageCtrl = ctrl;
			opening.goblin_king = BossPrefabs.GoblinCrew(stage.transform.Find("entity/other"), "goblin_king", 2.5f, 0f);
			opening.drudgery_list = new List<Animator>();
			for (int i = 0; i < 3; i++)
				opening.drudgery_list.Add(BossPrefabs.GoblinCrew(stage.transform.Find("entity/other"), "drudgery" + i, 1.5f, 0.6f * (i - 1)));
			opening.goblin_gate = Build.Child(stage.transform, "goblin_gate", 7f, 2f).transform;
		}

		/// <summary>A boss (or a monster) of the prefab at that path, in the stage's monster layer, facing the way
		/// in.</summary>
		internal static Monster Boss(GameStage stage, string path, float x, float y)
		{
			GameObject boss = Object.Instantiate(EngineHost.Prefab(path));
			boss.name = EngineHost.Prefab(path).name;
			boss.transform.SetParent(stage.transform.Find("entity/monster"));
			boss.transform.position = new Vector3(x, y, 0f);
			boss.transform.localScale = new Vector3(1f, 1f, -1f);
			return boss.GetComponent<Monster>();
		}

		/// <summary>The room's controller and boss screen for these bosses, the gold chest's place and a gate
		/// per boss before the way out.</summary>
		internal static BossStageCtrl Room(GameStage stage, params Monster[] bosses)
		{
			BossPrefabs.GiveEffects();
			GameObject go = GameObject.Find("BossStageCtrl") ?? new GameObject("BossStageCtrl");
			if (go.GetComponent<NetworkIdentity>() == null)
				go.AddComponent<NetworkIdentity>();
			BossStageUI ui = go.AddComponent<BossStageUI>();
			ui.boss_list = new List<Monster>(bosses);
			ui.boss_portrait_list = Build.Sprite("boss_portrait");
			ui.boss_portrait_pos_list = new Vector2(-100f, 0f);
			ui.boss_intro = Build.Sprite(bosses[0].name + "_intro");
			ui.boss_painting = Build.Sprite(bosses[0].name + "_painting");
			BossStageCtrl ctrl = go.AddComponent<BossStageCtrl>();
			ctrl.boss_list = new List<Monster>(bosses);
			ctrl.gold_chest_prefab = EngineHost.Prefab(BossPrefabs.GoldChestPath);
			ctrl.isNeed_boss_enter_InputCtrl = true;
			ctrl.can_show_boss_start_anim_timer = 1f;
			ctrl.can_show_boss_painting_timer = 1.5f;
			ctrl.cam_reset_timer = 1f;
			ctrl.recover_input_timer = 0.5f;
			ctrl.isNeed_boss_die_InputCtrl = true;
			ctrl.boss_die_recover_input_timer = 2f;
			ctrl.born_gold_chest_timer = 1.5f;

			Transform chestPos = go.transform.Find("born_gold_chest_pos") ?? Build.Child(go.transform, "born_gold_chest_pos").transform;
			ctrl.born_gold_chest_pos = chestPos;
			Boss_GoldChestPosition keepAway = chestPos.gameObject.AddComponent<Boss_GoldChestPosition>();
			keepAway.boss = bosses[0].transform;
			keepAway.chest_min_away_boss_dist = 3f;
			keepAway.goldChestPos_list = new List<Transform>
			{
				Build.Child(go.transform, "chest_place_left", -3f, 0f).transform,
				Build.Child(go.transform, "chest_place_right", 3f, 0f).transform
			};

			foreach (StageWay way in stage.exit_ways)
			{
				if (way.inputToMove == DIR.RIGHT)
				{
					foreach (Monster boss in bosses)
						Gate(way, boss);
				}
			}
			return ctrl;
		}

		/// <summary>A closed gate before the way, opened when the boss dies; until then its block stands
		/// between the room and the way's trigger, from side to side.</summary>
		static void Gate(StageWay way, Monster boss)
		{
			GameObject go = Build.Child(way.transform, "boss_gate");
			go.AddComponent<NetworkIdentity>();
			go.AddComponent<SpriteRenderer>().sprite = Build.Sprite("gate");
			Build.Animator(go, GateController);
			GameObject block = Build.Child(go.transform, "move_collide");
			block.tag = "move_collider";
			Gate gate = go.AddComponent<Gate>();
			gate.stageWay = way;
			gate.gateType = Solvenex.Gate.GateType.Closed;
			gate.move_collide = block.AddComponent<BoxCollider2D>();
			gate.move_collide.size = new Vector2(2.1f, 2f * StagesScene.HalfHeight + 2f);
			gate.move_collide.offset = new Vector2(0.85f, 0f);
			go.AddComponent<GateOpenWhenBossDie>().boss = boss;
		}
	}
}
