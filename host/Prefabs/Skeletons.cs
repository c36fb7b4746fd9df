// The skeletons of level 3 (AI_Skull_Basic kinds; MonsterKinds gives them the creature layout and the common
// states, with "unactivated" and "born": a skeleton with isSkullNeedBorn lies as bones until a hero comes near,
// then rises):
// - "Monsters/skeleton": AI_Skull, lying until found; a thrust from afar (attack0) or a slash up close (attack1).
// - "Monsters/skeleton_soldier", "Monsters/skeleton_rider_self": AI_Skull_Soldier and AI_Skull_Rider_Self, two
//   blows (attack0, attack1).
// - "Monsters/skeleton_sword", "Monsters/skeleton_axe": AI_Skull_Sword and AI_Skull_Axe, which run at a far hero and
//   end the run in a lunge (dashAttack).
// - "Monsters/skeleton_archer": AI_Skull_Shooter, keeps away and shoots "Missiles/bone_arrow" (attack0), or
//   strikes a hero up close (attack1).
// - "Monsters/skeleton_mage": AI_Skull_Mage, keeps away and casts "Missiles/crystal_arrow" at its target.
// - "Monsters/skeleton_bronze_guard": AI_Skull_BronzeGuard, behind a bronze shield (BreakableEntity): once the blows
//   on it add up to its hardValue_forShield, or it dies, the shield breaks and "Monsters/skeleton_bronze_warrior"
//   (AI_Skull_BronzeWarrior: two blows and a whirl, skill) fights on in its place.
// - "Monsters/skeleton_rider": AI_Skull_Rider, charges a far hero on its horse (its hit box out while it runs; a
//   wall it runs into stops it, RiderShadowCollideDetector on its shadow), and when it falls dead the rider
//   (riderFellDown) gets up as "Monsters/skeleton_rider_self".
using UnityEngine;

namespace Solvenex.Host
{
	internal static class Skeletons
	{
		public const string SkeletonPath = "Monsters/skeleton";
		public const string SoldierPath = "Monsters/skeleton_soldier";
		public const string SwordPath = "Monsters/skeleton_sword";
		public const string AxePath = "Monsters/skeleton_axe";
		public const string ArcherPath = "Monsters/skeleton_archer";
		public const string MagePath = "Monsters/skeleton_mage";
		public const string GuardPath = "Monsters/skeleton_bronze_guard";
		public const string WarriorPath = "Monsters/skeleton_bronze_warrior";
		public const string RiderPath = "Monsters/skeleton_rider";
		public const string RiderSelfPath = "Monsters/skeleton_rider_self";
		static readonly Vector2 Body = new Vector2(0.5f, 1.1f);

		public static void Register()
		{
			EngineHost.AnimState thrust = MonsterKinds.Hit("attack0", 0.7f, 0.3f, 0.45f);
			EngineHost.AnimState slash = MonsterKinds.Hit("attack1", 0.5f, 0.15f, 0.3f);
			DarkMonsters.Controller("Skeleton", DarkMonsters.Dormant(thrust, slash));
			DarkMonsters.Controller("SkeletonRunner", DarkMonsters.Dormant(thrust, slash,
				DarkMonsters.Lunge("dashAttack", 0.6f, 0.1f, "4_0.3", 0.4f)));
			DarkMonsters.Controller("SkeletonCaster", DarkMonsters.Dormant(MonsterKinds.Cast("attack0", 0.8f, 0.5f), slash));
			DarkMonsters.Controller("BronzeWarrior", DarkMonsters.Dormant(thrust, slash, MonsterKinds.Hit("skill", 1f, 0.2f, 0.8f)));
			DarkMonsters.Charger("SkeletonRider", DarkMonsters.Dormant(thrust,
				DarkMonsters.Death().Event(0.2f, "riderFellDown")));

			DarkMonsters.Prefab<AI_Skull>(SkeletonPath, "Skeleton", Body, 40, 8, 1, 110, 150, skull => skull.isSkullNeedBorn = true);
			DarkMonsters.Prefab<AI_Skull_Soldier>(SoldierPath, "Skeleton", Body, 45, 8, 2, 110, 130);
			DarkMonsters.Prefab<AI_Skull_Rider_Self>(RiderSelfPath, "Skeleton", Body, 35, 8, 1, 120, 130);
			DarkMonsters.Prefab<AI_Skull_Sword>(SwordPath, "SkeletonRunner", Body, 45, 9, 1, 120, 130);
			DarkMonsters.Prefab<AI_Skull_Axe>(AxePath, "SkeletonRunner", Body, 55, 11, 2, 100, 140);
			DarkMonsters.Prefab<AI_Skull_Shooter>(ArcherPath, "SkeletonCaster", Body, 35, 7, 0, 110, 600,
				archer => DarkMonsters.Casts(archer, Missiles.BoneArrow));
			DarkMonsters.Prefab<AI_Skull_Mage>(MagePath, "SkeletonCaster", Body, 35, 9, 0, 100, 600,
				mage => DarkMonsters.Casts(mage, Missiles.CrystalArrow));
			DarkMonsters.Prefab<AI_Skull_BronzeWarrior>(WarriorPath, "BronzeWarrior", Body, 50, 10, 2, 110, 140);
			DarkMonsters.Prefab<AI_Skull_BronzeGuard>(GuardPath, "Skeleton", new Vector2(0.7f, 1.2f), 60, 8, 6, 90, 130, Shield);
			DarkMonsters.Prefab<AI_Skull_Rider>(RiderPath, "SkeletonRider", new Vector2(1.2f, 1.4f), 60, 10, 2, 130, 150,
				rider =>
				{
					rider.skull_riderSelf_prefab = EngineHost.Prefab(RiderSelfPath);
					rider.transform.Find("shadow").gameObject.AddComponent<RiderShadowCollideDetector>();
				});

			DarkMonsters.At("level_3_stage_LEFT_Right", (SkeletonPath, 2f, 0f), (SoldierPath, 4f, -1f), (SwordPath, 6f, 1f));
			DarkMonsters.At("level_3_stage_UP_Right", (AxePath, 2f, 0f), (ArcherPath, 6f, -1f), (MagePath, 6f, 1f));
			DarkMonsters.At("level_3_stage_DOWN_Right", (GuardPath, 3f, 0f), (RiderPath, 6f, -1f));
		}

		/// <summary>The bronze guard's shield: it breaks (with no fragments) into the bronze warrior after six
		/// blows' worth of hard value; its shadow is drawn, as a broken shield hides it.</summary>
		static void Shield(AI_Skull_BronzeGuard guard)
		{
			guard.BronzeWarrior_prefab = EngineHost.Prefab(WarriorPath);
			guard.hardValue_forShield = 6;
			BreakableEntity shield = guard.gameObject.AddComponent<BreakableEntity>();
			shield.m_isCreature = true;
			shield.breakableMaterial = BreakableEntity.BreakableMaterial.Bones;
			shield.m_breakFragmentList = new System.Collections.Generic.List<GameObject>();
			shield.m_beAttackedFragmentList = new System.Collections.Generic.List<GameObject>();
			shield.break_effect_name = string.Empty;
			guard.transform.Find("shadow").gameObject.AddComponent<SpriteRenderer>().sprite = Build.Sprite("shadow");
		}
	}
}
