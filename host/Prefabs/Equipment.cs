// The equipment catalogue's first entries (EquipmentMgr.weapons and .armors): the sword and the axe, the cloth
// and the mail, each an item that lies on the ground and is picked up with the pick-up key, and the item every
// piece of equipment is built on. A weapon carries the override controller of its category (CategoryInfo) and
// names its skill in ActionMgr's group for that category (Weapons.cs, Skills.cs). "item_effect", the glow
// DropEntity puts on every item, is here as well.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class EquipmentPrefabs
	{
		public const string SwordName = "short_sword";
		public const string AxeName = "great_axe";
		public const string ClothName = "cloth_tunic";
		public const string MailName = "chain_mail";

		public const string ItemEffectPath = "item_effect";

		public static void Register()
		{
			EngineHost.RegisterPrefab("Equipment/" + SwordName, Sword);
			EngineHost.RegisterPrefab("Equipment/" + AxeName, Axe);
			EngineHost.RegisterPrefab("Equipment/" + ClothName, Cloth);
			EngineHost.RegisterPrefab("Equipment/" + MailName, Mail);
			EngineHost.RegisterPrefab(ItemEffectPath, () => new GameObject("item_effect"));
		}

		public static Equipment Get(string name)
		{
			return EngineHost.Prefab("Equipment/" + name).GetComponent<Equipment>();
		}

		static GameObject Sword()
		{
			return WeaponPrefabs.Weapon(SwordName, "sword", Equipment.EquipCategory.SINGLE_HANDED_MELEE, Build.Lang("Short sword", "短剑"),
				Build.Lang("A light blade. Skill: {0}.", "轻便的短剑。技能：{0}。"), 5, SkillPrefabs.HolyShield, StageLevel.level_1, 20, null,
				"attackA", "attackAA", "attackAAA", "dashAttack", "jump_attack", "specialAction");
		}

		static GameObject Axe()
		{
			return WeaponPrefabs.Weapon(AxeName, "axe", Equipment.EquipCategory.TWO_HANDED_MELEE, Build.Lang("Great axe", "巨斧"),
				Build.Lang("Slow and heavy. Skill: {0}.", "沉重而缓慢。技能：{0}。"), 12, SkillPrefabs.GroundSmash, StageLevel.level_1, 60, null,
				"attackA", "attackAA", "dashAttack", "jump_attack", "specialAction");
		}

		static GameObject Cloth()
		{
			Equipment e = Item(ClothName, Equipment.EquipType.ARMOR, Equipment.EquipCategory.LIGHT,
				Build.Lang("Cloth tunic", "布衣"), Build.Lang("Better than nothing.", "聊胜于无。"));
			e.basicAttributes.Add(Attribute(Equipment.EquipAttributeType.DEFENCE, 2));
			return e.gameObject;
		}

		static GameObject Mail()
		{
			Equipment e = Item(MailName, Equipment.EquipType.ARMOR, Equipment.EquipCategory.HEAVY,
				Build.Lang("Chain mail", "锁子甲"), Build.Lang("Heavy rings of iron. Stronger with a two-handed weapon.", "沉重的铁环甲。配双手武器更强。"));
			e.basicAttributes.Add(Attribute(Equipment.EquipAttributeType.DEFENCE, 5));
			e.weaponAdditionAttributes.Add(Attribute(Equipment.EquipAttributeType.ATTACK, 2));
			e.weaponCategory_of_additionAttributes.Add(Equipment.EquipCategory.TWO_HANDED_MELEE);
			e.m_dropConditions.stageLevel = StageLevel.level_3;
			e.price = 40;
			return e.gameObject;
		}

		/// <summary>An equipment item: the body (noumenon) with its picture, the shadow it stands on, and
		/// the area where a hero's feet focus it for the pick-up key.</summary>
		internal static Equipment Item(string name, Equipment.EquipType type, Equipment.EquipCategory category,
			DictionaryOfGameLanguageAndString shownName, DictionaryOfGameLanguageAndString intro)
		{
			GameObject go = new GameObject(name);
			go.transform.position = ItemPrefabs.Parked;
			go.AddComponent<NetworkIdentity>();
			go.AddComponent<Rigidbody2D>();
			go.AddComponent<NetworkTransform>();
			Build.Child(go.transform, "noumenon").AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			GameObject shadow = Build.Child(go.transform, "shadow");
			BoxCollider2D feet = shadow.AddComponent<BoxCollider2D>();
			feet.isTrigger = true;
			feet.size = new Vector2(0.3f, 0.1f);
			GameObject area = Build.Child(go.transform, "pickup_area");
			BoxCollider2D reach = area.AddComponent<BoxCollider2D>();
			reach.isTrigger = true;
			reach.size = new Vector2(0.6f, 0.3f);
			area.AddComponent<ItemCollideConfirmPickup>();

			Equipment e = go.AddComponent<Equipment>();
			e.type = type;
			e.category = category;
			e.itemName = name;
			e.icon = Build.Sprite(name);
			e.itemNameForShow = shownName;
			e.intro = intro;
			e.pickupDialog = shownName;
			e.m_dropConditions = new DropConditions();
			e.basicAttributes = new List<Equipment.EquipAttribute>();
			e.weaponAdditionAttributes = new List<Equipment.EquipAttribute>();
			e.weaponCategory_of_additionAttributes = new List<Equipment.EquipCategory>();
			// no skill
			e.skill = " ";
			go.AddComponent<DropEntity>();
			go.AddComponent<ItemOnGround>();
			go.AddComponent<SortingObj>();
			return e;
		}

		static Equipment.EquipAttribute Attribute(Equipment.EquipAttributeType type, int value)
		{
			return WeaponPrefabs.Attribute(type, value);
		}
	}
}
