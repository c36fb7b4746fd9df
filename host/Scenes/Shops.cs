// The NPCs, the shop, the gambling machine and the altar in the stages. The start stage's hall holds the evil
// mage (there once a record has finished a round: yes to his question plays on in Nightmare, no in Normal).
// Level 1's side rooms hold the shop "goods" (up: four pedestals; ShopItemMgr puts an armour and a weapon on
// two of them, each of the others draws its wares from the catalogues; a hero buys with the pick-up key), the
// gambling machine (down: OneArmBandit, its price rising with each go; three reels roll to the prize's symbol,
// or to three symbols that don't match, and its mouth spits the prize) and the altar (left: HP for attack,
// once).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class Shops
	{
		public const string BanditController = "OneArmBandit";

		/// <summary>Where the evil mage stands in the hall: the heroes come up at the hall's gate (0, 12).</summary>
		public static readonly Vector3 EvilMagePosition = new Vector3(3f, 13.5f, 0f);
		/// <summary>Where the side rooms' parts stand (a room spans -8..8 by -4..4).</summary>
		public static readonly Vector3 RoomPartPosition = new Vector3(2f, 1f, 0f);

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates(BanditController,
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("rolling", 0.5f, true),
				new EngineHost.AnimState("open_mouth", 0.5f, false, "opened").Event(0.5f, "DropItem"),
				new EngineHost.AnimState("opened", 1f, true),
				new EngineHost.AnimState("close_mouth", 0.5f, false, "idle").Event(0.5f, "CanRoll"));
			StageContents.Add(StartStageScene.Name, EvilMage);
			StageContents.Add("level_1_room_UP", Goods);
			StageContents.Add("level_1_room_DOWN", Bandit);
			StageContents.Add("level_1_room_LEFT", Altar);
		}

		static void EvilMage(GameStage stage)
		{
			EvilMageNpcFunction mage = NpcPrefabs.Npc<EvilMageNpcFunction>(stage, "npc_evilMage", EvilMagePosition.x, EvilMagePosition.y);
			mage.m_introDialog = Build.Langs("You beat the Earl once.", "你打败过伯爵一次了。", "Want a crueler castle?", "想要更残酷的城堡吗？");
			mage.m_choiceDiaolog = Build.Lang("Shall the nightmare begin?", "要开始噩梦吗？");
			mage.m_selectionDialog = Build.Langs("Yes", "是", "No", "否");
			mage.m_nightmareDialog = Build.Lang("Then suffer.", "那就受苦吧。");
			mage.m_refuseDialog = Build.Lang("Coward.", "胆小鬼。");
			mage.choiceObj = EngineHost.Prefab(NpcPrefabs.ChoicePath);
		}

		/// <summary>"goods": the shop's pedestals in a row, each with its price and the area where a hero's
		/// feet reach its ware.</summary>
		internal static void Goods(GameStage stage)
		{
			GameObject goods = Build.Child(stage.transform.Find("entity/other"), "goods", RoomPartPosition.x, RoomPartPosition.y);
			goods.AddComponent<NetworkIdentity>();
			goods.AddComponent<ShopItemMgr>();
			for (int i = 0; i < 4; i++)
			{
				GameObject pedestal = Build.Child(goods.transform, "pedestal_" + i, -1.5f * i, 0f);
				pedestal.AddComponent<NetworkIdentity>();
				ShopItemPedestal shop = pedestal.AddComponent<ShopItemPedestal>();
				shop.priceText = Build.Child(pedestal.transform, "price", 0f, -0.3f).AddComponent<TextMesh>();
				GameObject body = Build.Child(pedestal.transform, "noumenon");
				body.AddComponent<SpriteRenderer>().sprite = Build.Sprite("pedestal");
				Build.Child(body.transform, "itemShadow");
				ItemPedestalCollidePickup reach = Area(pedestal.transform, "pickup_area", new Vector2(0.8f, 0.4f)).AddComponent<ItemPedestalCollidePickup>();
				reach.item_sorting_obj = body;
			}
		}

		/// <summary>The gambling machine: its three reels of nine symbols (the prizes in OneArmBandit.AwardType
		/// order), three showing at a time.</summary>
		internal static void Bandit(GameStage stage)
		{
			GameObject go = SceneItem(stage, "one_arm_bandit", RoomPartPosition);
			Build.Animator(go, BanditController);
			OneArmBandit bandit = go.AddComponent<OneArmBandit>();
			bandit.itemName = Build.Lang("Gambling machine", "老虎机");
			bandit.itemIntro = Build.Lang("{0} coins a go.", "每次{0}金币。");
			bandit.m_priceList = new List<int> { 10, 20, 30 };
			bandit.money_reback_rate = new List<float> { 1.5f, 2f, 3f };
			bandit.rollingBarList = new List<RollingBar>();
			Transform reels = Build.Child(go.transform, "reels", 0f, 0.8f).transform;
			for (int i = 0; i < 3; i++)
			{
				RollingBar bar = Build.Child(reels, "reel_" + i, -0.25f + 0.25f * i, 0f).AddComponent<RollingBar>();
				bar.item_sprite_list = Build.Sprites("money", "act_props", "item", "weapon", "armor", "potion", "punish", "cthulhu", "supply");
				bar.obj_list = new List<SpriteRenderer>();
				for (int j = 0; j < 3; j++)
					bar.obj_list.Add(Build.Child(bar.transform, "symbol_" + j, 0f, 0.24f * (1 - j)).AddComponent<SpriteRenderer>());
				bandit.rollingBarList.Add(bar);
			}
		}

		internal static void Altar(GameStage stage)
		{
			Altar altar = SceneItem(stage, "altar", RoomPartPosition).AddComponent<Altar>();
			altar.alterType = Solvenex.Altar.AltarType.HpToAtk;
			altar.itemName = Build.Lang("Altar of blood", "鲜血祭坛");
			altar.itemIntro = Build.Lang("Give {0} HP for {1} attack.", "献出{0}点生命，换取{1}点攻击。");
			altar.cannot_use_dialog = Build.Lang("I would not survive that.", "我会撑不住的。");
			altar.use_effect_prefab = EngineHost.Prefab(NpcPrefabs.AltarEffectPath);
		}

		/// <summary>A scene item at a place in the stage: its body, its shadow and the area where a hero's
		/// feet focus it.</summary>
		static GameObject SceneItem(GameStage stage, string name, Vector3 position)
		{
			GameObject go = Build.Child(stage.transform.Find("entity/other"), name, position.x, position.y);
			go.AddComponent<NetworkIdentity>();
			GameObject body = Build.Child(go.transform, "noumenon");
			body.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1f);
			body.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			Build.Child(go.transform, "shadow").AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.3f);
			Area(go.transform, "interaction_area", new Vector2(1.2f, 0.6f)).AddComponent<SceneItemCollideDetector>();
			return go;
		}

		static GameObject Area(Transform parent, string name, Vector2 size)
		{
			GameObject area = Build.Child(parent, name);
			BoxCollider2D box = area.AddComponent<BoxCollider2D>();
			box.isTrigger = true;
			box.size = size;
			return area;
		}
	}
}
