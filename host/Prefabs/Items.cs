// What drops and is picked up, besides the equipment and the gate key: the item catalogues of "system" (PotionMgr,
// SuppliesMgr, CoinMgr; their prefabs are in Potions.cs, Supplies.cs and Coins.cs), the effects they ask
// EffectsMgr for by name, and the screens of Other_Canvas they show: PotionTipsMgr (what a drunk potion does),
// TipBoxMgr (the name and intro of the item a hero stands at, with the pick-up key) and MoneyValueMgr (money
// lost, "-$5", rising from a hero). An item is the body (noumenon) with its picture, the shadow it stands on and
// its pick-up area: ItemCollidePickup takes it when a hero walks over it (coins, souls), ItemCollideConfirmPickup
// focuses it for the pick-up key.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Solvenex.Host
{
	internal static class ItemPrefabs
	{
		const string EffectController = "ItemEffect";
		const string PropUnitPath = "UI/Game/passive_prop";
		/// <summary>Where an item of a catalogue stands, far from any stage: a copy lies there until the code places
		/// it (a chest's or the gambling machine's prizes until they are thrown out, a shop's stack), as the shop
		/// parks its copies at (100, 100, 100).</summary>
		internal static readonly Vector3 Parked = new Vector3(100f, 100f, 100f);

		/// <summary>The effects EffectsMgr hands out by name for items: each plays its clip once.</summary>
		static readonly string[] EffectNames =
		{
			"resist_badpotion_effect", "dropMoney_effect", "shit_effect", "JumpOnGroundEffect", "barrel_break"
		};

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates(EffectController, new EngineHost.AnimState("play", 0.3f));
			foreach (string name in EffectNames)
			{
				string n = name;
				EngineHost.RegisterPrefab("Effects/" + n, () => Effect<Effect_Animator>(n));
			}
			EngineHost.RegisterPrefab("Effects/getMoneyEffect", () => Particles<GetMoneyEffect>("getMoneyEffect"));
			EngineHost.RegisterPrefab("Effects/getBagOfMoneyEffect", () => Particles<GetMoneyEffect>("getBagOfMoneyEffect"));
			EngineHost.RegisterPrefab("Effects/getSupplyEffect", () => Particles<GetSupplyEffect>("getSupplyEffect"));
			EngineHost.RegisterPrefab(PropUnitPath, PropUnit);
			PotionPrefabs.Register();
			SupplyPrefabs.Register();
			CoinPrefabs.Register();
			KeyPrefabs.Register();
			ChestPrefabs.Register();
		}

		/// <summary>The catalogues under "system", and the item effects added to EffectsMgr's list.</summary>
		public static void Catalogues(Transform system)
		{
			List<GameObject> effects = system.Find("EffectsMgr").GetComponent<EffectsMgr>().effects_prefab;
			foreach (string name in EffectNames)
				effects.Add(EngineHost.Prefab("Effects/" + name));
			foreach (string name in new[] { "getMoneyEffect", "getBagOfMoneyEffect", "getSupplyEffect" })
				effects.Add(EngineHost.Prefab("Effects/" + name));
			effects.AddRange(PotionPrefabs.Effects());
			PotionPrefabs.Catalogue(Build.Child(system, "PotionMgr").AddComponent<PotionMgr>());
			Build.Child(system, "CoinMgr").AddComponent<CoinMgr>().coin_prefab_list = CoinPrefabs.List();
			Build.Child(system, "SuppliesMgr").AddComponent<SuppliesMgr>().supplies = SupplyPrefabs.List();
		}

		/// <summary>Other_Canvas's item screens: the potion tips, the item tips and the money lost.</summary>
		public static void Screens(Transform otherCanvas)
		{
			GameObject potionTips = Build.Child(otherCanvas, "PotionTipsMgr");
			for (int i = 0; i < 2; i++)
			{
				GameObject box = Build.Child(potionTips.transform, "tips_box_" + (i + 1), -5000f, 0f);
				box.AddComponent<PotionTipsBox>();
				Build.Text(box.transform, "tips_text", "");
			}
			potionTips.AddComponent<PotionTipsMgr>();

			GameObject tips = Build.Child(otherCanvas, "TipBoxMgr", 0f, 100f);
			for (int i = 0; i < 2; i++)
				TipBox(tips.transform, "tip_box_" + (i + 1));
			tips.AddComponent<TipBoxMgr>();

			Build.Child(otherCanvas, "MoneyValueMgr").AddComponent<MoneyValueMgr>();
		}

		/// <summary>A tip box, off screen until shown: the item's name and intro, what the pick-up key does
		/// (pick up, buy or use) with the key, the player's number, "owned" for a treasure, and the
		/// comparison with the worn gear.</summary>
		static void TipBox(Transform mgr, string name)
		{
			GameObject go = Build.Child(mgr, name, -5000f, 0f);
			Build.Text(go.transform, "name", "", 0f, 80f);
			Build.Text(go.transform, "index_text", "", 200f, 80f);
			Build.Text(go.transform, "intro", "", 0f, 40f);
			Build.Text(go.transform, "had_text", "", 0f, 0f).enabled = false;
			Build.Text(go.transform, "tip_1", "", 100f, -40f);
			CharacterInfoPrefab.KeySprite(go.transform, "key_image", 0f, -40f);
			GameObject compare = Build.Child(go.transform, "CompareBox", 0f, -100f, false);
			string[] rows = { "Hp", "Atk", "Def", "Speed", "Critical", "CD" };
			for (int i = 0; i < rows.Length; i++)
				Build.Text(Build.Child(compare.transform, rows[i], 80f * i, 0f).transform, "content", "");
			TipBox box = go.AddComponent<TipBox>();
			box.action_list = Build.Langs("to pick up", "拾取", "to buy", "购买", "to use", "使用");
			box.had_str = Build.Lang("Owned", "已拥有");
		}

		/// <summary>A cell of the status screen's bag and treasure pages: an item's picture and count.</summary>
		static GameObject PropUnit()
		{
			GameObject go = new GameObject("passive_prop");
			UIPassviePropUnit unit = go.AddComponent<UIPassviePropUnit>();
			unit.icon_sprite = Build.Image(go.transform, "icon", "bag_item");
			unit.num_text = Build.Text(go.transform, "num", "", 30f, -30f);
			return go;
		}

		/// <summary>An item of that name: its body and shadow, and its pick-up area, taken by walking
		/// over it or focused for the pick-up key. It bobs on the ground and hops when it drops.</summary>
		public static T Item<T>(string name, bool takenByTouch, DictionaryOfGameLanguageAndString shownName,
			DictionaryOfGameLanguageAndString intro) where T : Item
		{
			GameObject go = new GameObject(name);
			go.transform.position = Parked;
			go.AddComponent<NetworkIdentity>();
			go.AddComponent<Rigidbody2D>();
			go.AddComponent<NetworkTransform>();
			Build.Child(go.transform, "noumenon").AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			Trigger(go.transform, "shadow", new Vector2(0.2f, 0.1f));
			GameObject area = Trigger(go.transform, "pickup_area", new Vector2(0.5f, 0.3f));
			if (takenByTouch)
				area.AddComponent<ItemCollidePickup>();
			else
				area.AddComponent<ItemCollideConfirmPickup>();
			T item = go.AddComponent<T>();
			item.itemName = name;
			item.icon = Build.Sprite(name);
			item.itemNameForShow = shownName;
			item.intro = intro;
			item.pickupDialog = shownName;
			go.AddComponent<DropEntity>();
			go.AddComponent<ItemOnGround>();
			return item;
		}

		/// <summary>A child with a trigger box of that size.</summary>
		public static GameObject Trigger(Transform parent, string name, Vector2 size, float x = 0f, float y = 0f)
		{
			GameObject go = Build.Child(parent, name, x, y);
			BoxCollider2D box = go.AddComponent<BoxCollider2D>();
			box.isTrigger = true;
			box.size = size;
			return go;
		}

		/// <summary>An effect of that name that plays the item effect clip once.</summary>
		public static GameObject Effect<T>(string name) where T : Effect
		{
			GameObject go = new GameObject(name);
			go.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			Build.Animator(go, EffectController);
			go.AddComponent<T>().effect_se = string.Empty;
			return go;
		}

		/// <summary>A sparkle of particles for half a second (money or food taken).</summary>
		static GameObject Particles<T>(string name) where T : Effect
		{
			GameObject go = new GameObject(name);
			ParticleSystem particles = go.AddComponent<ParticleSystem>();
			T effect = go.AddComponent<T>();
			effect.effect_se = string.Empty;
			Build.Set(effect, "mParticleSystem", particles);
			Build.Set(effect, "duration", 0.5f);
			return go;
		}
	}
}
