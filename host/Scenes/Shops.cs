// The shop, the gambling machine and the altar in the stages (the NPCs are in NpcStages.cs). Level 1's side
// rooms hold the shop "goods" (up: four pedestals; ShopItemMgr puts an armour and a weapon on
// two of them, each of the others draws its wares from the catalogues; a hero buys with the pick-up key), the
// gambling machine (down: OneArmBandit, its price rising with each go; three reels roll to the prize's symbol,
// or to three symbols that don't match, and its mouth spits the prize) and the altar (left: HP for attack,
// once). Level 2's lower side room holds one of two gifts (PossibleChoiceObject): the award pedestal
// (PedestalForAward: a ware for nothing, drawn from the catalogues) or a weapon and an armour on pedestals
// (PedestalItemBorn); level 3's upper side room, half the time (PossibleSelectObject), an altar of defence.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class Shops
	{
		public const string BanditController = "OneArmBandit";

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
			StageContents.Add("level_1_room_UP", Goods);
			StageContents.Add("level_1_room_DOWN", Bandit);
			StageContents.Add("level_1_room_LEFT", Altar);
			StageContents.Add("level_2_room_DOWN", Gifts);
			StageContents.Add("level_3_room_UP", DefenceAltar);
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

		/// <summary>One of two gifts, the award pedestal or the two pedestals that grow their wares.</summary>
		internal static void Gifts(GameStage stage)
		{
			Transform other = stage.transform.Find("entity/other");
			GameObject choice = Build.Child(other, "gifts");
			choice.AddComponent<NetworkIdentity>();
			PossibleChoiceObject.PossibleList award = new PossibleChoiceObject.PossibleList();
			GameObject pedestal = Build.Child(other, "award_pedestal", RoomPartPosition.x, RoomPartPosition.y);
			pedestal.AddComponent<NetworkIdentity>();
			Build.Child(pedestal.transform, "noumenon").AddComponent<SpriteRenderer>().sprite = Build.Sprite("award_pedestal");
			PedestalForAward gift = pedestal.AddComponent<PedestalForAward>();
			gift.equip_weight = 40;
			gift.passive_common_weight = gift.passive_treasure_weight = gift.passive_elf_weight = gift.supply_weight = gift.potion_weight = 12;
			award.obj_list.Add(pedestal);
			PossibleChoiceObject.PossibleList born = new PossibleChoiceObject.PossibleList();
			foreach (PedestalItemBorn.PedestalItemType kind in new[] { PedestalItemBorn.PedestalItemType.Weapon, PedestalItemBorn.PedestalItemType.Armor })
			{
				// out until the choice shows them: they grow their wares on their first frame
				GameObject stand = Build.Child(other, kind.ToString().ToLowerInvariant() + "_pedestal", RoomPartPosition.x - 1.5f * born.obj_list.Count, RoomPartPosition.y, false);
				stand.AddComponent<SpriteRenderer>().sprite = Build.Sprite("pedestal");
				PedestalItemBorn grows = stand.AddComponent<PedestalItemBorn>();
				grows.itemType = kind;
				grows.pickup_transform = Build.Child(stand.transform, "pickup", 0f, 0.05f).transform;
				born.obj_list.Add(stand);
			}
			choice.AddComponent<PossibleChoiceObject>().possibleObjs_list = new List<PossibleChoiceObject.PossibleList> { award, born };
		}

		/// <summary>Half the time, an altar that trades HP for defence.</summary>
		internal static void DefenceAltar(GameStage stage)
		{
			Altar(stage);
			Altar altar = stage.transform.Find("entity/other/altar").GetComponent<Altar>();
			altar.alterType = Solvenex.Altar.AltarType.HpToDef;
			altar.itemIntro = Build.Lang("Give {0} HP for {1} defence.", "献出{0}点生命，换取{1}点防御。");
			GameObject maybe = Build.Child(stage.transform.Find("entity/other"), "maybe_altar");
			maybe.AddComponent<NetworkIdentity>();
			maybe.AddComponent<PossibleSelectObject>().possible_obj = altar.gameObject;
		}

		/// <summary>A scene item at a place in the stage: its body, its shadow and the area where a hero's
		/// feet focus it.</summary>
		internal static GameObject SceneItem(GameStage stage, string name, Vector3 position)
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

		internal static GameObject Area(Transform parent, string name, Vector2 size)
		{
			GameObject area = Build.Child(parent, name);
			BoxCollider2D box = area.AddComponent<BoxCollider2D>();
			box.isTrigger = true;
			box.size = size;
			return area;
		}
	}
}
