// "chapter2_scene1_tutor", the tutorial after the story, four rooms in a row along x in one stage. SpawnPlayer
// adds the heroes (this is a record's first game, so there are none yet); GameSceneChange moves them into the
// stage. Each room has a part of the tutorial, and a gate on its right (Chapter2_StageChangeCtrl with its
// Chapter2_StageGateCollider) that takes every hero to the next room once all of them stand on it, and
// switches the next part on:
// 1. Chapter2_TutorPart1: the camera fades in, then the pick-up hint.
// 2. Chapter2_TutorPart2: the attack, special attack and skill hints, and a slime (one per hero); the heroes
//    cannot be hurt. The first kill brings the item hints; Chapter2MonsterItemDrop drops a great axe.
// 3. Chapter2_TutorPart3: a chest and the hint to open it, then the bag hints.
// 4. Chapter2_TutorPart4: a cut-scene without input: the heroes walk in, a trap (trap_cape) springs, two castle
//    guards walk up and speak, the view fades out; the souls are taken, the record's first time is over and
//    the server moves everyone to the start stage.
// TipsUI, a "press a key" hint nothing shows here, waits off screen.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class TutorScene
	{
		public const string Name = "chapter2_scene1_tutor";

		/// <summary>Where the rooms' middles are, and their gates' x.</summary>
		public static readonly float[] Rooms = { 0f, 30f, 60f, 90f };
		public const float GateOffset = 5f;

		/// <summary>Where the slimes of the second room and the chest of the third stand.</summary>
		public static readonly Vector3 SlimePosition = new Vector3(33f, 0f, 0f);
		public static readonly Vector3 ChestPosition = new Vector3(63f, 0f, 0f);

		static readonly DictionaryOfGameLanguageAndString Press = Build.Lang("Press", "按");

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates("TutorChest",
				new EngineHost.AnimState("closed", 1f, true),
				new EngineHost.AnimState("open", 0.5f, false, "opened").Event(0.3f, "dropThings"),
				new EngineHost.AnimState("opened", 1f, true));
			EngineHost.RegisterAnimatorStates("TrapCape",
				new EngineHost.AnimState("set", 1f, true),
				new EngineHost.AnimState("activate", 0.4f, false, "sprung"),
				new EngineHost.AnimState("sprung", 1f, true));
			EngineHost.RegisterScene(Name, Create);
		}

		static void Create()
		{
			LoadDataScene.GameCamera().AddComponent<Chapter2_Camera>();
			GameStage stage = LoadDataScene.Stage("stage", Build.Lang("The old road", "古道"));
			stage.camera_min_x = Rooms[0];
			stage.camera_max_x = Rooms[0];
			// the heroes come in from the left
			stage.entry_way = Build.Child(stage.transform, "entry_way", Rooms[0] - 1.4f, 0f).AddComponent<StageWay>();
			stage.entry_way.inputToMove = DIR.LEFT;
			new GameObject("GameSceneChange").AddComponent<GameSceneChange>();
			new GameObject("SpawnPlayer").AddComponent<SpawnPlayer>();

			GameObject part1 = Part(0);
			Chapter2_TutorPart1 tutor1 = part1.AddComponent<Chapter2_TutorPart1>();
			tutor1.tutor_prefab = EngineHost.Prefab(TutorUIPrefab.Path);
			tutor1.press_string = Press;
			tutor1.action_string = Build.Lang("to pick up, open and talk", "拾取、打开和对话");
			Bounds(tutor1, 0);

			GameObject part2 = Part(1);
			Chapter2_TutorPart2 tutor2 = part2.AddComponent<Chapter2_TutorPart2>();
			tutor2.tutor_prefab = tutor1.tutor_prefab;
			tutor2.press_string = Press;
			tutor2.action_string = Build.Langs(
				"to attack", "攻击",
				"for a special move", "特殊攻击",
				"for your weapon's skill", "使用武器技能",
				"to pick up", "拾取",
				"to use an item", "使用道具",
				"for the previous item", "上一个道具",
				"for the next item", "下一个道具");
			tutor2.monster_list = new List<GameObject>
			{
				Slime(stage, SlimePosition),
				Slime(stage, SlimePosition + new Vector3(0f, -0.6f, 0f))
			};
			Bounds(tutor2, 1);

			GameObject part3 = Part(2);
			Chapter2_TutorPart3 tutor3 = part3.AddComponent<Chapter2_TutorPart3>();
			tutor3.tutor_prefab = tutor1.tutor_prefab;
			tutor3.press_string = Press;
			tutor3.action_string = Build.Langs(
				"to open the chest", "打开宝箱",
				"to look at your bag", "查看背包",
				"for the previous item", "上一个道具",
				"for the next item", "下一个道具",
				"to drop an item", "丢弃道具");
			tutor3.chest = Chest(stage);
			Bounds(tutor3, 2);

			GameObject part4 = Part(3);
			Chapter2_TutorPart4 tutor4 = part4.AddComponent<Chapter2_TutorPart4>();
			float trapX = Rooms[3] + 11f;
			tutor4.trap_cape = Build.Child(stage.transform, "trap_cape", trapX, 0f);
			tutor4.trap_cape.AddComponent<SpriteRenderer>().sprite = Build.Sprite("trap_cape");
			Build.Animator(tutor4.trap_cape, "TrapCape");
			tutor4.monster_1 = Guard(stage, new Vector3(trapX + 8f, 0f, 0f));
			tutor4.monster_2 = Guard(stage, new Vector3(trapX + 8.5f, -0.6f, 0f));
			tutor4.monster1_dialog = Build.Lang("More rats in the earl's trap.", "又有老鼠掉进伯爵的陷阱了。");
			tutor4.monster2_dialog = Build.Lang("Take them to the castle.", "把他们带到城堡去。");
			tutor4.question_tip_prefab = EngineHost.Prefab(TutorUIPrefab.QuestionTipPath);
			tutor4.astonish_tip_prefab = EngineHost.Prefab(TutorUIPrefab.AstonishTipPath);
			Bounds(tutor4, 3, 12f);

			for (int room = 0; room < 3; room++)
				Gate(stage, room, room == 0 ? part2 : room == 1 ? part3 : part4);
			part2.SetActive(false);
			part3.SetActive(false);
			part4.SetActive(false);

			TipsUI();
		}

		/// <summary>The object that carries a room's part of the tutorial.</summary>
		static GameObject Part(int room)
		{
			return new GameObject("tutor_part" + (room + 1));
		}

		/// <summary>The camera's bounds in a room: from its middle to width further right.</summary>
		static void Bounds(MonoBehaviour part, int room, float width = 0f)
		{
			Build.Set(part, "camera_minX", Rooms[room]);
			Build.Set(part, "camera_maxX", Rooms[room] + width);
			Build.Set(part, "camera_minY", -24f);
		}

		/// <summary>A room's gate on its right: the place all heroes have to stand on, and where they come
		/// into the next room.</summary>
		static void Gate(GameStage stage, int room, GameObject nextPart)
		{
			float x = Rooms[room] + GateOffset;
			GameObject changeObj = Build.Child(stage.transform, "stage_change_" + (room + 1), x, 0f);
			Chapter2_StageChangeCtrl change = changeObj.AddComponent<Chapter2_StageChangeCtrl>();
			GameObject gate = Build.Child(changeObj.transform, "gate");
			gate.AddComponent<SpriteRenderer>().sprite = Build.Sprite("gate");
			gate.AddComponent<NetworkIdentity>();
			BoxCollider2D area = gate.AddComponent<BoxCollider2D>();
			area.isTrigger = true;
			area.size = new Vector2(0.6f, 1.5f);
			gate.AddComponent<Chapter2_StageGateCollider>();
			change.gate = gate.transform;
			change.gate_exit = Build.Child(stage.transform, "gate_exit_" + (room + 2), Rooms[room + 1] - 5f, 0f).transform;
			change.tutor_obj = nextPart;
		}

		static GameObject Slime(GameStage stage, Vector3 position)
		{
			GameObject slime = Object.Instantiate(EngineHost.Prefab(MonsterPrefabs.SlimePath));
			slime.transform.SetParent(stage.monster_layer);
			slime.transform.position = position;
			// the slime faces the heroes, who come from the left
			slime.transform.localScale = new Vector3(1f, 1f, -1f);
			Chapter2MonsterItemDrop drop = slime.AddComponent<Chapter2MonsterItemDrop>();
			drop.dropItem = new List<Item> { EquipmentPrefabs.Get(EquipmentPrefabs.AxeName) };
			return slime;
		}

		static Monster Guard(GameStage stage, Vector3 position)
		{
			GameObject guard = Object.Instantiate(EngineHost.Prefab(MonsterPrefabs.GuardPath));
			guard.transform.SetParent(stage.monster_layer);
			guard.transform.position = position;
			guard.transform.localScale = new Vector3(1f, 1f, -1f);
			return guard.GetComponent<Monster>();
		}

		/// <summary>The chest of the third room: opened with the pick-up key, it throws out an
		/// equipment.</summary>
		static Chest Chest(GameStage stage)
		{
			GameObject go = Build.Child(stage.other_layer, "chest", ChestPosition.x, ChestPosition.y);
			go.AddComponent<NetworkIdentity>();
			go.AddComponent<SpriteRenderer>().sprite = Build.Sprite("chest");
			Build.Animator(go, "TutorChest");
			GameObject reach = Build.Child(go.transform, "chest_collide");
			BoxCollider2D area = reach.AddComponent<BoxCollider2D>();
			area.isTrigger = true;
			area.size = new Vector2(2f, 0.8f);
			reach.AddComponent<SceneItemCollideDetector>();
			Chest chest = go.AddComponent<Chest>();
			chest.itemName = Build.Lang("Old chest", "旧宝箱");
			chest.itemIntro = Build.Lang("Something rattles inside.", "里面有东西在响。");
			chest.basic_item_drop_prob = 0;
			chest.drop_passive_common_prob = 0;
			chest.drop_equip_prob = 100;
			return chest;
		}

		/// <summary>TipsUI, the pulsing "press a key" hint, off screen until shown.</summary>
		static void TipsUI()
		{
			GameObject canvas = new GameObject("Tutor_Canvas");
			GameObject go = Build.Child(canvas.transform, "TipsUI", -1000f, -1000f);
			go.AddComponent<RectTransform>();
			Build.Text(go.transform, "Last_Text", "");
			Build.Image(go.transform, "Buttom_Image", "key", 150f, 0f);
			TipsUI tips = go.AddComponent<TipsUI>();
			tips.text_content = Build.Lang("Press to go on", "按键继续");
			tips.m_keyBoardImage = new DictionaryOfKeyTypeAndSprite();
			Build.Set(tips.m_keyBoardImage, "keys", new List<InputController.KeyType> { InputController.KeyType.PickUp });
			Build.Set(tips.m_keyBoardImage, "values", new List<Sprite> { Build.Sprite("key_E") });
			tips.m_joystickImage = new DictionaryOfKeyTypeAndSprite();
			Build.Set(tips.m_joystickImage, "keys", new List<InputController.KeyType> { InputController.KeyType.PickUp });
			Build.Set(tips.m_joystickImage, "values", new List<Sprite> { Build.Sprite("pad_Action1") });
		}
	}
}
