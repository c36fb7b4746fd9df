// The equipment catalogue (EquipmentMgr.weapons and .armors): two weapons and two armours, each an item that
// lies on the ground and is picked up with the pick-up key. A weapon carries the override controller of its
// category (CategoryInfo) and names its skill in ActionMgr's group for that category; the skills are built
// here too, for ActionMgr's groups. "item_effect", the glow DropEntity puts on every item, is here as well.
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
		public const string SlashWaveName = "slash_wave";
		public const string GroundSmashName = "ground_smash";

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
			Equipment e = Item(SwordName, Equipment.EquipType.WEAPON, Equipment.EquipCategory.SINGLE_HANDED_MELEE,
				Build.Lang("Short sword", "短剑"), Build.Lang("A light blade. Skill: {0}.", "轻便的短剑。技能：{0}。"));
			e.basicAttributes.Add(Attribute(Equipment.EquipAttributeType.ATTACK, 5));
			e.skill = SlashWaveName;
			e.gameObject.AddComponent<CategoryInfo>().ovrdCtrl = HeroPrefab.Override("sword", "attackA", "attackAA", "attackAAA");
			return e.gameObject;
		}

		static GameObject Axe()
		{
			Equipment e = Item(AxeName, Equipment.EquipType.WEAPON, Equipment.EquipCategory.TWO_HANDED_MELEE,
				Build.Lang("Great axe", "巨斧"), Build.Lang("Slow and heavy. Skill: {0}.", "沉重而缓慢。技能：{0}。"));
			e.basicAttributes.Add(Attribute(Equipment.EquipAttributeType.ATTACK, 12));
			e.skill = GroundSmashName;
			e.price = 60;
			e.gameObject.AddComponent<CategoryInfo>().ovrdCtrl = HeroPrefab.Override("axe", "attackA", "attackAA", "dashAttack", "jump_attack");
			return e.gameObject;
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
			e.price = 40;
			return e.gameObject;
		}

		/// <summary>An equipment item: the body (noumenon) with its picture, the shadow it stands on, and
		/// the area where a hero's feet focus it for the pick-up key.</summary>
		static Equipment Item(string name, Equipment.EquipType type, Equipment.EquipCategory category,
			DictionaryOfGameLanguageAndString shownName, DictionaryOfGameLanguageAndString intro)
		{
			GameObject go = new GameObject(name);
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
			return new Equipment.EquipAttribute { type = type, value = value };
		}

		/// <summary>ActionMgr's skill groups: one skill per weapon category in the catalogue.</summary>
		internal static void Skills(Transform actionMgr)
		{
			Skill(Build.Child(actionMgr, "SINGLE_HANDED_MELEE_Skills").transform, SlashWaveName,
				Build.Lang("Slash wave", "剑气斩"), 2f, 3, 4f);
			Skill(Build.Child(actionMgr, "TWO_HANDED_MELEE_Skills").transform, GroundSmashName,
				Build.Lang("Ground smash", "大地猛击"), 3f, 6, 6f);
		}

		static void Skill(Transform group, string name, DictionaryOfGameLanguageAndString shownName, float damage, int hardValue, float cd)
		{
			ActionInfo skill = Build.Child(group, name).AddComponent<ActionInfo>();
			skill.anim_clip = new AnimationClip();
			skill.anim_clip.name = name;
			skill.anim_clip_name = name;
			skill.damage = damage;
			skill.hard_value = hardValue;
			skill.cd_base = cd;
			skill.damage_size = new Vector2(1f, 0.5f);
			skill.skillName = shownName;
			skill.icon = Build.Sprite(name);
		}
	}
}
