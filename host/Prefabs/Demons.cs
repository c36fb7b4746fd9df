// The demons of levels 4 and 5 (MonsterKinds gives them the creature layout and the common states):
// - "Monsters/demon_beetle": AI_Demon_Beetle, charges a far hero (its hit box out while it runs) and butts one
//   close by (attack0, a lunge).
// - "Monsters/demon_imp": AI_Demon_Imp, circles at a distance and throws "Flying/fire_bullet" (attack0).
// - "Monsters/demon_eye": AI_Demon_Eye, keeps away and shoots "Missiles/energy_arrow" (skill), which bursts on
//   each hero it passes.
// - "Monsters/demon_mage": AI_Demon_Mage, a fireball from afar (attack0), a blow up close (attack1), a blast
//   around it (skill).
// - "Monsters/demon_elder": AI_Demon_Elder, summons an imp and a small orthrus beside itself (attack0's
//   summonDemon, in a "summon_effect"), as long as one of them is missing; strikes a hero close by (skill).
// - "Monsters/demon_orthrus_small": AI_Demon_Orthrus_Small, leaps at a hero (attack0); when its tamer dies it
//   grows (skill's turnBigOrthrus) into "Monsters/demon_orthrus".
// - "Monsters/demon_orthrus": AI_Demon_Orthrus, runs at a far hero and leaps (attack0, attack1, skill: lunges).
// - "Monsters/demon_tamer": AI_Demon_Tamer, a whip (attack0), a burst of demon power under its target (attack1's
//   EvtBornDemonExplosion, the effect "demon_power_explode") and a spin (skill); placed with its small orthrus. Its
//   whip reaches a unit further than its AI's attack distance.
// - "Monsters/demon_soldier", "Monsters/demon_zealot": AI_Demon_Soldier and AI_Demon_Zealot, run at a far hero and
//   end the run in a lunge (dashAttack); a blow (attack0) and the soldier's thrust (skill).
// - "Monsters/demon_armor_spear", "Monsters/demon_armor_sword": AI_DemonArmor_Spear and _Sword, empty armours
//   ("unactivated") that rise ("born") as a hero comes near; the spear charges (its hit box out while it runs)
//   and thrusts (attack0), the sword strikes twice (attack0, attack1) and whirls (skill).
using UnityEngine;

namespace Solvenex.Host
{
	internal static class Demons
	{
		public const string BeetlePath = "Monsters/demon_beetle";
		public const string ImpPath = "Monsters/demon_imp";
		public const string EyePath = "Monsters/demon_eye";
		public const string MagePath = "Monsters/demon_mage";
		public const string ElderPath = "Monsters/demon_elder";
		public const string SmallOrthrusPath = "Monsters/demon_orthrus_small";
		public const string OrthrusPath = "Monsters/demon_orthrus";
		public const string TamerPath = "Monsters/demon_tamer";
		public const string SoldierPath = "Monsters/demon_soldier";
		public const string ZealotPath = "Monsters/demon_zealot";
		public const string SpearPath = "Monsters/demon_armor_spear";
		public const string SwordPath = "Monsters/demon_armor_sword";
		static readonly Vector2 Body = new Vector2(0.6f, 1.2f);

		public static void Register()
		{
			EngineHost.AnimState blow = MonsterKinds.Hit("attack0", 0.6f, 0.25f, 0.4f);
			EngineHost.AnimState second = MonsterKinds.Hit("attack1", 0.6f, 0.2f, 0.35f);
			EngineHost.AnimState spin = MonsterKinds.Hit("skill", 1f, 0.3f, 0.8f);
			EngineHost.AnimState fireball = MonsterKinds.Cast("attack0", 0.8f, 0.4f);
			EngineHost.AnimState dash = DarkMonsters.Lunge("dashAttack", 0.6f, 0.1f, "4_0.3", 0.4f);
			DarkMonsters.Charger("DemonBeetle", DarkMonsters.Lunge("attack0", 0.7f, 0.2f, "3_0.3", 0.5f));
			DarkMonsters.Controller("DemonImp", fireball);
			DarkMonsters.Controller("DemonEye", MonsterKinds.Cast("skill", 0.8f, 0.4f));
			DarkMonsters.Controller("DemonMage", fireball, second, spin);
			DarkMonsters.Controller("DemonElder", MonsterKinds.S("attack0", 1f).Event(0.6f, "summonDemon"), spin);
			DarkMonsters.Controller("DemonOrthrusSmall", DarkMonsters.Lunge("attack0", 0.6f, 0.15f, "3_0.3", 0.45f),
				MonsterKinds.S("skill", 0.8f, false, null).Event(0.6f, "turnBigOrthrus").Event(0.7f, "DestorySelf"));
			DarkMonsters.Controller("DemonOrthrus", DarkMonsters.Lunge("attack0", 0.8f, 0.2f, "6_0.4", 0.6f),
				DarkMonsters.Lunge("attack1", 0.6f, 0.1f, "4_0.3", 0.4f), DarkMonsters.Lunge("skill", 1f, 0.2f, "5_0.5", 0.7f));
			DarkMonsters.Controller("DemonTamer", blow, MonsterKinds.S("attack1", 0.8f).Event(0.4f, "EvtBornDemonExplosion"), spin);
			DarkMonsters.Controller("DemonSoldier", blow, spin, dash);
			DarkMonsters.Charger("DemonArmorSpear", DarkMonsters.Dormant(blow));
			DarkMonsters.Controller("DemonArmorSword", DarkMonsters.Dormant(blow, second, spin));

			DarkMonsters.Prefab<AI_Demon_Beetle>(BeetlePath, "DemonBeetle", new Vector2(1f, 0.8f), 70, 12, 4, 110, 160);
			DarkMonsters.Prefab<AI_Demon_Imp>(ImpPath, "DemonImp", new Vector2(0.5f, 0.8f), 35, 9, 0, 140, 600,
				imp => DarkMonsters.Casts(imp, Flying.FireBullet));
			DarkMonsters.Prefab<AI_Demon_Eye>(EyePath, "DemonEye", new Vector2(0.6f, 0.6f), 40, 10, 0, 110, 650,
				eye => DarkMonsters.Casts(eye, Missiles.EnergyArrow));
			DarkMonsters.Prefab<AI_Demon_Mage>(MagePath, "DemonMage", Body, 50, 12, 1, 100, 600,
				mage => DarkMonsters.Casts(mage, Flying.FireBullet));
			DarkMonsters.Prefab<AI_Demon_Elder>(ElderPath, "DemonElder", Body, 70, 10, 2, 90, 150, elder =>
			{
				elder.demon_imp_prefab = EngineHost.Prefab(ImpPath);
				elder.demon_orthrus_S_prefab = EngineHost.Prefab(SmallOrthrusPath);
			});
			DarkMonsters.Prefab<AI_Demon_Orthrus>(OrthrusPath, "DemonOrthrus", new Vector2(1.4f, 1f), 110, 15, 4, 140, 200);
			DarkMonsters.Prefab<AI_Demon_Orthrus_Small>(SmallOrthrusPath, "DemonOrthrusSmall", new Vector2(0.7f, 0.5f), 35, 8, 1, 150, 150,
				small => small.Big_Orthrus_prefab = EngineHost.Prefab(OrthrusPath));
			DarkMonsters.Prefab<AI_Demon_Tamer>(TamerPath, "DemonTamer", Body, 60, 11, 2, 110, 220,
				tamer => DarkMonsters.Reach(tamer, 3.2f));
			DarkMonsters.Prefab<AI_Demon_Soldier>(SoldierPath, "DemonSoldier", Body, 70, 12, 3, 110, 150);
			DarkMonsters.Prefab<AI_Demon_Zealot>(ZealotPath, "DemonSoldier", Body, 60, 13, 2, 120, 250);
			DarkMonsters.Prefab<AI_DemonArmor_Spear>(SpearPath, "DemonArmorSpear", new Vector2(0.7f, 1.4f), 90, 14, 5, 100, 200);
			DarkMonsters.Prefab<AI_DemonArmor_Sword>(SwordPath, "DemonArmorSword", new Vector2(0.7f, 1.4f), 90, 14, 5, 100, 160);

			DarkMonsters.At("level_4_stage_LEFT_Right", (BeetlePath, 3f, 0f), (ImpPath, 6f, 1f), (SoldierPath, 5f, -1f));
			DarkMonsters.At("level_4_stage_UP_Right", (ElderPath, 5f, 0f), (EyePath, 3f, 1f), (MagePath, 4f, -1f));
			StageContents.Add("level_4_stage_DOWN_Right", stage => Pack(stage, 4f, 0f));
			DarkMonsters.At("level_4_stage_DOWN_Right", (ZealotPath, 6f, -1f));
			DarkMonsters.At("level_5_stage_LEFT_Right", (OrthrusPath, 5f, 0f), (SpearPath, 3f, -1f));
			DarkMonsters.At("level_5_stage_UP_Right", (SwordPath, 3f, 0f));
			StageContents.Add("level_5_stage_DOWN_Right", stage => Pack(stage, 4f, 0f));
		}

		/// <summary>A demon tamer at x, y and its small orthrus before it.</summary>
		public static void Pack(GameStage stage, float x, float y)
		{
			GameObject tamer = MonsterKinds.Spawn(stage, TamerPath, x, y);
			GameObject small = MonsterKinds.Spawn(stage, SmallOrthrusPath, x - 1f, y - 0.3f);
			small.GetComponent<AI_Demon_Orthrus_Small>().tamer = tamer.GetComponent<AI_Demon_Tamer>();
		}
	}
}
