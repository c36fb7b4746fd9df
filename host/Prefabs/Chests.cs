// Chests and breakables, and where they stand. "Items/chest" is a chest opened with the pick-up key: its "open"
// clip throws out its loot (dropThings) one piece at a time, food and coins nearly always, sometimes a potion.
// "Items/key_chest" (KeyChest) holds more. "Items/born_chest" is the chest NormalSceneBornChest drops from above
// once a stage's monsters are all dead (BornChest puts one into a stage). "Items/barrel" is a BreakableEntity:
// blows shake it and it breaks when its blood runs out; BarrelItemDrop then drops a coin or, failing that, food
// (CoinDropSys and SuppliesDropSys roll for it). The start stage holds a chest, a key chest and a barrel, in
// its first room left of where the heroes fall in; each level's stages a barrel and a chest that falls once
// their monsters are dead; each side room a chest, the key chest in the room up. A chest throws out a piece of
// equipment now and then, the key chest more often.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class ChestPrefabs
	{
		public const string ChestPath = "Items/chest";
		public const string KeyChestPath = "Items/key_chest";
		public const string BornChestPath = "Items/born_chest";
		public const string BarrelPath = "Items/barrel";

		public static readonly Vector3 ChestPosition = new Vector3(-2.5f, 0.6f, 0f);
		public static readonly Vector3 KeyChestPosition = new Vector3(-2.5f, -0.6f, 0f);
		public static readonly Vector3 BarrelPosition = new Vector3(-1.2f, -1.4f, 0f);

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates("Chest",
				new EngineHost.AnimState("closed", 1f, true),
				new EngineHost.AnimState("open", 0.5f, false, "opened").Event(0.3f, "dropThings"),
				new EngineHost.AnimState("opened", 1f, true),
				new EngineHost.AnimState("fall", 0.4f, false, "closed"));
			EngineHost.RegisterPrefab(ChestPath, () => Chest<Chest>("chest", Build.Lang("Chest", "宝箱"), 1, 3, 1, 10).gameObject);
			EngineHost.RegisterPrefab(KeyChestPath, () => Chest<KeyChest>("key_chest", Build.Lang("Iron chest", "铁宝箱"), 2, 5, 2, 30).gameObject);
			EngineHost.RegisterPrefab(BornChestPath, () => Chest<Chest>("born_chest", Build.Lang("Chest", "宝箱"), 1, 2, 1, 10).gameObject);
			EngineHost.RegisterPrefab(BarrelPath, Barrel);
			StageContents.Add(StartStageScene.Name, stage =>
			{
				Place(stage.other_layer, ChestPath, ChestPosition);
				Place(stage.other_layer, KeyChestPath, KeyChestPosition);
				Place(stage.other_layer, BarrelPath, BarrelPosition);
			});
			for (int level = 1; level <= 5; level++)
			{
				foreach (string side in new[] { "LEFT", "UP", "DOWN" })
				{
					StageContents.Add("level_" + level + "_stage_" + side + "_Right", stage =>
					{
						Place(stage.other_layer, BarrelPath, new Vector3(2f, -2f, 0f));
						BornChest(stage, new Vector3(0f, -1f, 0f), new Vector3(5f, -1f, 0f));
					});
					// the room up, behind a gate, keeps the better chest
					string path = side == "UP" ? KeyChestPath : ChestPath;
					StageContents.Add("level_" + level + "_room_" + side, stage => Place(stage.other_layer, path, new Vector3(0f, -1f, 0f)));
				}
			}
		}

		/// <summary>A copy of the prefab at a place in a stage's layer.</summary>
		public static GameObject Place(Transform layer, string path, Vector3 position)
		{
			GameObject go = Object.Instantiate(EngineHost.Prefab(path));
			go.name = go.name.Replace("(Clone)", string.Empty);
			go.transform.SetParent(layer);
			go.transform.localPosition = position;
			return go;
		}

		/// <summary>A chest falls at the born place nearest a hero once the stage's monsters are dead.</summary>
		public static void BornChest(GameStage stage, params Vector3[] places)
		{
			GameObject go = Build.Child(stage.transform, "NormalSceneBornChest");
			go.AddComponent<NetworkIdentity>();
			NormalSceneBornChest born = go.AddComponent<NormalSceneBornChest>();
			born.chest_prefab = EngineHost.Prefab(BornChestPath);
			born.born_pos = new List<Transform>();
			foreach (Vector3 place in places)
				born.born_pos.Add(Build.Child(go.transform, "born_pos", place.x, place.y).transform);
		}

		/// <summary>A chest with so many pieces of food, coins and potions to throw out (nearly every piece
		/// of food and coin comes out, a potion half the time), and a piece of equipment equip times in 100.</summary>
		internal static T Chest<T>(string name, DictionaryOfGameLanguageAndString shownName, int supplies, int coins, int potions, int equip) where T : Chest
		{
			GameObject go = new GameObject(name);
			go.AddComponent<NetworkIdentity>();
			go.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			Build.Animator(go, "Chest");
			ItemPrefabs.Trigger(go.transform, "chest_collide", new Vector2(1.2f, 0.6f)).AddComponent<SceneItemCollideDetector>();
			T chest = go.AddComponent<T>();
			chest.itemName = shownName;
			chest.itemIntro = Build.Lang("What is inside?", "里面有什么？");
			chest.supply_num = supplies;
			chest.coin_num = coins;
			chest.potion_num = potions;
			chest.drop_potion_prob = 50;
			chest.drop_passive_common_prob = 0;
			chest.drop_equip_prob = equip;
			return chest;
		}

		static GameObject Barrel()
		{
			GameObject go = new GameObject("barrel");
			go.AddComponent<NetworkIdentity>();
			GameObject body = ItemPrefabs.Trigger(go.transform, "noumenon", new Vector2(0.5f, 0.7f), 0f, 0f);
			body.GetComponent<BoxCollider2D>().offset = new Vector2(0f, 0.35f);
			body.AddComponent<SpriteRenderer>().sprite = Build.Sprite("barrel");
			body.AddComponent<BreakableEntityCollideDetector>();
			ItemPrefabs.Trigger(go.transform, "shadow", new Vector2(0.5f, 0.3f)).AddComponent<SpriteRenderer>().sprite = Build.Sprite("shadow");
			BreakableEntity barrel = go.AddComponent<BreakableEntity>();
			barrel.m_blood = 20;
			barrel.break_effect_name = "barrel_break";
			barrel.m_breakFragmentList = new List<GameObject>();
			barrel.m_beAttackedFragmentList = new List<GameObject>();
			go.AddComponent<BarrelItemDrop>();
			return go;
		}
	}
}
