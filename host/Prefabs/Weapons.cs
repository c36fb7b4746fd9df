// The equipment catalogue beyond the first two weapons and armours: weapons of every category Equipment names
// (staff, gun, spear, dual swords, bow, and more of each, each with a skill of its category's group), the
// normal armour, the slot machine's eldritch weapon, the tiers they drop from (DropConditions), their prices and chances of rare attributes, and
// AttributesMgr's rare attribute tables. Catalogue() builds "system"'s EquipmentMgr, AttributesMgr and
// ActionMgr from them.
// A weapon's moves are the Hero controller's states seen through its override controller: the states it names
// get clips of their own, and its own table (registered under the controller's name) adds what those clips
// do: the hit windows of the dash attack, the jump attack, the special move and the skill, the dash of the dash
// attack, a ranged weapon's shot on each blow (its fly_prefab, by Extra_DamageObject.bornExtraDamageObj), and
// the cast of its skill (the skill's fly prefab, networked or not).
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex.Host
{
	internal static class WeaponPrefabs
	{
		public const string StaffName = "oak_staff";
		public const string GunName = "musket";
		public const string SpearName = "long_spear";
		public const string BladesName = "twin_blades";
		public const string BowName = "hunting_bow";
		public const string HalberdName = "halberd";
		public const string LongbowName = "longbow";
		public const string LeatherName = "leather_armor";
		public const string EldritchName = "eldritch_staff";
		public const string HealerName = "healer_staff";
		public const string BlunderbussName = "blunderbuss";
		public const string FlameBladesName = "flame_blades";
		public const string HammerName = "greed_hammer";

		const string HitBox = "noumenon/damageObject";

		static readonly string[] Combo = { "attackA", "attackAA", "attackAAA", "attackAAAA" };

		public static void Register()
		{
			Equip(StaffName, () => Weapon(StaffName, "staff", Equipment.EquipCategory.STAFF, Build.Lang("Oak staff", "橡木法杖"),
				Build.Lang("Its balls of light fly far. Skill: {0}.", "放出飞远的光球。技能：{0}。"), 6, SkillPrefabs.HolyLight,
				StageLevel.level_2, 50, SkillPrefabs.Projectile(SkillPrefabs.MagicBall), "attackA", "attackAA", "specialAction"));
			Equip(GunName, () => Weapon(GunName, "musket", Equipment.EquipCategory.GUN, Build.Lang("Musket", "火枪"),
				Build.Lang("One loud shot at a time. Skill: {0}.", "一次一发巨响。技能：{0}。"), 9, SkillPrefabs.ExplosiveShot,
				StageLevel.level_3, 90, SkillPrefabs.Projectile(SkillPrefabs.Bullet), "attackA", "specialAction"));
			Equip(SpearName, () => Weapon(SpearName, "spear", Equipment.EquipCategory.SPEAR, Build.Lang("Long spear", "长枪"),
				Build.Lang("Four thrusts in a row. Skill: {0}.", "连刺四下。技能：{0}。"), 8, SkillPrefabs.ImmortalShield,
				StageLevel.level_1, 40, null, "attackA", "attackAA", "attackAAA", "attackAAAA", "dashAttack"));
			Equip(HalberdName, () => Weapon(HalberdName, "halberd", Equipment.EquipCategory.SPEAR, Build.Lang("Halberd", "戟"),
				Build.Lang("A spear with an axe's edge. Skill: {0}.", "带斧刃的长枪。技能：{0}。"), 13, SkillPrefabs.HolyGuard,
				StageLevel.level_4, 120, null, "attackA", "attackAA", "attackAAA", "dashAttack", "jump_attack"));
			Equip(BladesName, () => Weapon(BladesName, "blades", Equipment.EquipCategory.Dual_Sword, Build.Lang("Twin blades", "双刃"),
				Build.Lang("Quick cuts from both hands. Skill: {0}.", "双手快斩。技能：{0}。"), 4, SkillPrefabs.Bloodthirst,
				StageLevel.level_2, 60, null, "attackA", "attackAA", "attackAAA", "attackAAAA", "dashAttack", "jump_attack", "specialAction"));
			Equip(BowName, () => Weapon(BowName, "bow", Equipment.EquipCategory.Bow, Build.Lang("Hunting bow", "猎弓"),
				Build.Lang("Arrows from afar. Skill: {0}.", "远处放箭。技能：{0}。"), 6, SkillPrefabs.Volley,
				StageLevel.level_2, 50, SkillPrefabs.Projectile(SkillPrefabs.Arrow), "attackA", "attackAA", "jump_attack"));
			Equip(LongbowName, () => Weapon(LongbowName, "longbow", Equipment.EquipCategory.Bow, Build.Lang("Longbow", "长弓"),
				Build.Lang("Arrows blessed by the light. Skill: {0}.", "受光祝福的箭。技能：{0}。"), 10, SkillPrefabs.HolyArrowFall,
				StageLevel.level_3, 100, SkillPrefabs.Projectile(SkillPrefabs.Arrow), "attackA", "attackAA", "attackAAA"));
			Equip(EldritchName, () => Weapon(EldritchName, "eldritch", Equipment.EquipCategory.STAFF, Build.Lang("Eldritch staff", "古神法杖"),
				Build.Lang("It whispers. Skill: {0}.", "它在低语。技能：{0}。"), 11, SkillPrefabs.EvilExplosion,
				StageLevel.level_3, 150, SkillPrefabs.Projectile(SkillPrefabs.MagicBall), "attackA", "attackAA", "attackAAA"));
			Equip(HealerName, () => Weapon(HealerName, "healer", Equipment.EquipCategory.STAFF, Build.Lang("Healer's staff", "医者之杖"),
				Build.Lang("Its light mends. Skill: {0}.", "它的光能治愈。技能：{0}。"), 5, SkillPrefabs.Pray,
				StageLevel.level_2, 40, SkillPrefabs.Projectile(SkillPrefabs.MagicBall), "attackA", "attackAA"));
			Equip(BlunderbussName, () => Weapon(BlunderbussName, "blunderbuss", Equipment.EquipCategory.GUN, Build.Lang("Blunderbuss", "喇叭枪"),
				Build.Lang("Too much powder. Skill: {0}.", "火药太多了。技能：{0}。"), 14, SkillPrefabs.BurstedBarrel,
				StageLevel.level_4, 140, SkillPrefabs.Projectile(SkillPrefabs.Bullet), "attackA", "attackAA", "specialAction"));
			Equip(FlameBladesName, () => Weapon(FlameBladesName, "flame_blades", Equipment.EquipCategory.Dual_Sword, Build.Lang("Flame blades", "烈焰双刃"),
				Build.Lang("They burn what they cut. Skill: {0}.", "砍到的都会燃烧。技能：{0}。"), 7, SkillPrefabs.FlameThrower,
				StageLevel.level_3, 110, null, "attackA", "attackAA", "attackAAA", "attackAAAA", "dashAttack"));
			Equip(HammerName, () => Weapon(HammerName, "hammer", Equipment.EquipCategory.TWO_HANDED_MELEE, Build.Lang("Greed hammer", "贪婪之锤"),
				Build.Lang("Gold falls from what it hits. Skill: {0}.", "被砸中的会掉出金币。技能：{0}。"), 15, SkillPrefabs.WalletAttack,
				StageLevel.level_3, 130, null, "attackA", "attackAA", "attackAAA", "jump_attack"));
			Equip(LeatherName, Leather);
		}

		static void Equip(string name, System.Func<GameObject> build)
		{
			EngineHost.RegisterPrefab("Equipment/" + name, build);
		}

		/// <summary>"system"'s EquipmentMgr (the catalogue, the locked ones, the names of the attributes),
		/// AttributesMgr (the rare attributes a dropped item may roll) and ActionMgr (the skill groups), and
		/// the skills' cast objects registered with PrefabsInNetwork.</summary>
		internal static void Catalogue(Transform system)
		{
			EquipmentMgr equipment = Build.Child(system, "EquipmentMgr").AddComponent<EquipmentMgr>();
			equipment.weapons = Get(EquipmentPrefabs.SwordName, EquipmentPrefabs.AxeName, SpearName, HealerName, StaffName, BowName, BladesName,
				LongbowName, FlameBladesName, HammerName, GunName, HalberdName, BlunderbussName);
			equipment.armors = Get(EquipmentPrefabs.ClothName, LeatherName, EquipmentPrefabs.MailName);
			equipment.cthulhu_weapons = Get(EldritchName);
			equipment.imperial_weapons = new List<Equipment>();
			// the axe drops once a record has it unlocked
			equipment.lock_list = Get(EquipmentPrefabs.AxeName);
			equipment.appendAttributeIntro = Build.Lang("Extra: ", "附加：");
			equipment.attributeTypeNameList = Build.Langs("Attack", "攻击", "Defence", "防御", "HP", "生命", "Critical", "暴击",
				"Cooldown", "冷却", "Speed", "速度");

			AttributesMgr attributes = Build.Child(system, "AttributesMgr").AddComponent<AttributesMgr>();
			attributes.attribute_rare1 = new[] { Attribute(Equipment.EquipAttributeType.HP, 10), Attribute(Equipment.EquipAttributeType.DEFENCE, 1),
				Attribute(Equipment.EquipAttributeType.Speed, 2) };
			attributes.attribute_rare2 = new[] { Attribute(Equipment.EquipAttributeType.CRITICAL, 5), Attribute(Equipment.EquipAttributeType.ATTACK, 3),
				Attribute(Equipment.EquipAttributeType.ReductionOfCD, 10) };
			attributes.attribute_rare3 = new[] { Attribute(Equipment.EquipAttributeType.ATTACK, 6), Attribute(Equipment.EquipAttributeType.HP, 30),
				Attribute(Equipment.EquipAttributeType.ReductionOfCD, 25) };

			GameObject actions = Build.Child(system, "ActionMgr");
			SkillPrefabs.Groups(actions.transform);
			actions.AddComponent<ActionMgr>();

			system.GetComponentInChildren<PrefabsInNetwork>().character_skill_prefab = SkillPrefabs.CastObjects();
			SkillPrefabs.ImbuedShots(system.GetComponentInChildren<PrefabsNotInNetwork>());
		}

		static List<Equipment> Get(params string[] names)
		{
			List<Equipment> list = new List<Equipment>();
			foreach (string name in names)
				list.Add(EquipmentPrefabs.Get(name));
			return list;
		}

		internal static Equipment.EquipAttribute Attribute(Equipment.EquipAttributeType type, int value)
		{
			return new Equipment.EquipAttribute { type = type, value = value };
		}

		/// <summary>A weapon: the name of its clips (its override controller's), its attack, its skill (a name in
		/// its category's group), the tier it drops from, its price, what its blows shoot (null: a melee weapon)
		/// and the states it has clips for.</summary>
		internal static GameObject Weapon(string name, string clips, Equipment.EquipCategory category, DictionaryOfGameLanguageAndString shownName,
			DictionaryOfGameLanguageAndString intro, int attack, string skill, StageLevel level, int price, GameObject shot, params string[] states)
		{
			Equipment e = EquipmentPrefabs.Item(name, Equipment.EquipType.WEAPON, category, shownName, intro);
			e.basicAttributes.Add(Attribute(Equipment.EquipAttributeType.ATTACK, attack));
			e.skill = skill;
			e.fly_prefab = shot;
			e.price = price;
			e.m_dropConditions.stageLevel = level;
			e.appendRandomAttr1 = 30;
			e.appendRandomAttr2 = 10;
			e.appendRandomAttr3 = 5;
			e.gameObject.AddComponent<CategoryInfo>().ovrdCtrl = Moves(clips, category, shot != null, SkillPrefabs.Cast(skill), states);
			return e.gameObject;
		}

		/// <summary>The weapon's override controller, named after it, and its table: the base states with
		/// what its clips do.</summary>
		internal static AnimatorOverrideController Moves(string name, Equipment.EquipCategory category, bool ranged, string cast, params string[] states)
		{
			EngineHost.RegisterAnimatorStates(name, HeroPrefab.States((clip, state) =>
			{
				if (System.Array.IndexOf(Combo, clip) >= 0 || clip == "jump_attack")
				{
					if (ranged)
						state.Event(0.15f, "bornExtraDamageObj", Creature.CreatureType.Player);
					else
						state.Enable(HitBox, 0.1f, 0.25f);
				}
				else if (clip == "dashAttack")
					state.Event(0f, "DashFront", "4_0.25").Enable(HitBox, 0.05f, 0.3f);
				// a single-handed weapon's special move is raising the shield: no blow
				else if (clip == "specialAction" && category != Equipment.EquipCategory.SINGLE_HANDED_MELEE)
					state.Enable(HitBox, 0.1f, 0.3f);
				else if (clip == "skill")
				{
					state.Enable(HitBox, 0.15f, 0.4f);
					if (cast != null)
						state.Event(0.2f, cast, Creature.CreatureType.Player);
				}
			}));
			return HeroPrefab.Override(name, states);
		}

		static GameObject Leather()
		{
			Equipment e = EquipmentPrefabs.Item(LeatherName, Equipment.EquipType.ARMOR, Equipment.EquipCategory.NORMAL,
				Build.Lang("Leather armour", "皮甲"), Build.Lang("Light enough for a bow.", "轻便，适合弓手。"));
			e.basicAttributes.Add(Attribute(Equipment.EquipAttributeType.DEFENCE, 3));
			e.basicAttributes.Add(Attribute(Equipment.EquipAttributeType.HP, 10));
			e.weaponAdditionAttributes.Add(Attribute(Equipment.EquipAttributeType.CRITICAL, 5));
			e.weaponCategory_of_additionAttributes.Add(Equipment.EquipCategory.Bow);
			e.m_dropConditions.stageLevel = StageLevel.level_2;
			e.price = 30;
			return e.gameObject;
		}
	}
}
