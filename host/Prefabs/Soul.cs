// SoulMgr's two soul prefabs: a soul and a big soul (worth ten) that monsters drop and a hero takes by
// walking over them; every hero's bag gets its value.
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class SoulPrefab
	{
		public const string SoulPath = "Items/soul";
		public const string BigSoulPath = "Items/soul_big";

		public static void Register()
		{
			EngineHost.RegisterPrefab(SoulPath, () => Create("soul", 1));
			EngineHost.RegisterPrefab(BigSoulPath, () => Create("soul_big", 10));
		}

		static GameObject Create(string name, int value)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<NetworkIdentity>();
			go.AddComponent<Rigidbody2D>();
			go.AddComponent<NetworkTransform>();
			Build.Child(go.transform, "noumenon").AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			BoxCollider2D feet = Build.Child(go.transform, "shadow").AddComponent<BoxCollider2D>();
			feet.isTrigger = true;
			feet.size = new Vector2(0.2f, 0.1f);
			GameObject area = Build.Child(go.transform, "pickup_area");
			BoxCollider2D reach = area.AddComponent<BoxCollider2D>();
			reach.isTrigger = true;
			reach.size = new Vector2(0.4f, 0.3f);
			area.AddComponent<ItemCollidePickup>();
			Soul soul = go.AddComponent<Soul>();
			soul.itemName = name;
			soul.value = value;
			soul.icon = Build.Sprite(name);
			soul.itemNameForShow = value > 1 ? Build.Lang("Big soul", "大灵魂") : Build.Lang("Soul", "灵魂");
			soul.intro = Build.Lang("Spend souls on talents.", "灵魂可用来学习天赋。");
			soul.pickupDialog = soul.itemNameForShow;
			go.AddComponent<DropEntity>();
			return go;
		}
	}
}
