// SuppliesMgr's catalogue: an apple, a banana and a chicken leg (at 0, 1 and 2, as SuppliesMgr picks them),
// food that stacks in the bag and heals when eaten. What is left is thrown behind the eater: a core, a peel
// that trips whoever steps on it (BananaOnGround), a bone.
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex.Host
{
	internal static class SupplyPrefabs
	{
		const string Folder = "Items/supplies/";

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates("BananaPeel", new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("banana_skin", 0.5f, false, "idle"));
			EngineHost.RegisterPrefab(Folder + "Apple", () => Food("Apple", Supply.SupplyType.Apple, 10,
				Build.Lang("Apple", "苹果"), Build.Lang("Heals 10 HP.", "恢复10点生命。"), "apple_core"));
			EngineHost.RegisterPrefab(Folder + "Banana", () => Food("Banana", Supply.SupplyType.Banana, 15,
				Build.Lang("Banana", "香蕉"), Build.Lang("Heals 15 HP. Mind the peel.", "恢复15点生命。小心香蕉皮。"), "banana_peel"));
			EngineHost.RegisterPrefab(Folder + "Chicken", () => Food("Chicken", Supply.SupplyType.Chicken, 30,
				Build.Lang("Chicken leg", "鸡腿"), Build.Lang("Heals 30 HP.", "恢复30点生命。"), "chicken_bone"));
			EngineHost.RegisterPrefab(Folder + "apple_core", () => Remain("apple_core"));
			EngineHost.RegisterPrefab(Folder + "chicken_bone", () => Remain("chicken_bone"));
			EngineHost.RegisterPrefab(Folder + "banana_peel", BananaPeel);
		}

		public static List<Supply> List()
		{
			List<Supply> list = new List<Supply>();
			foreach (string name in new[] { "Apple", "Banana", "Chicken" })
				list.Add(EngineHost.Prefab(Folder + name).GetComponent<Supply>());
			return list;
		}

		static GameObject Food(string name, Supply.SupplyType type, int heal, DictionaryOfGameLanguageAndString shownName,
			DictionaryOfGameLanguageAndString intro, string remain)
		{
			Supply supply = ItemPrefabs.Item<Supply>(name, false, shownName, intro);
			supply.supplyType = type;
			supply.value = heal;
			supply.price = 5;
			supply.remain_prefab = EngineHost.Prefab(Folder + remain);
			return supply.gameObject;
		}

		/// <summary>What is left of eaten food: thrown, it bounces and fades (PhysicalSimulate).</summary>
		static GameObject Remain(string name)
		{
			GameObject go = new GameObject(name);
			GameObject body = Build.Child(go.transform, "noumenon");
			body.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.1f);
			body.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			Build.Child(go.transform, "shadow").AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.1f);
			go.AddComponent<PhysicalSimulate>().body = body.transform;
			return go;
		}

		static GameObject BananaPeel()
		{
			GameObject go = Remain("banana_peel");
			Build.Animator(go, "BananaPeel");
			GameObject peel = ItemPrefabs.Trigger(go.transform.Find("noumenon"), "peel", new Vector2(0.3f, 0.2f));
			peel.GetComponent<BoxCollider2D>().enabled = false;
			peel.AddComponent<BananaOnGround>();
			return go;
		}
	}
}
