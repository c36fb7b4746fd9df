// The flying objects the monsters of part 2 cast (through Extra_DamageObject, which copies the caster's hit onto
// the object's noumenon/damageObject and tags it as the enemy's): an Entity with a FlyingObj kind on the
// "FlyingBullet" controller (Flying.cs), born, then flying with its hit box out until it has flown its distance (fall)
// or met a hero or a wall (hit); each ends with DestorySelf.
// - "Missiles/spider_venom": Anim_SpiderPoisonBullet, poisons (the venom hunter).
// - "Missiles/ghost_fire": Anim_GhostFire, drops from above onto its target (ghosts).
// - "Missiles/bone_arrow": Anim_PenetratingArrow, flies on through the heroes it hits (skeleton archer).
// - "Missiles/crystal_arrow": Anim_CrystalArrow, bursts into "Missiles/crystal_explosion" at its first hit
//   (skeleton mage).
// - "Missiles/energy_arrow": Anim_EnergyArrow, bursts into the effect "energy_explosion" at each hero it
//   passes (demon eye).
// - "Missiles/demon_orb", "Missiles/magic_crystal": Anim_DemonOrb_Bullet, which falls from high up onto the place it
//   is aimed at and bursts there into "demon_power_explode", and Anim_MagicCrystal_Bullet, which falls likewise;
//   the bullets of the demon lord's crystals (MagicCrystal_DemonOrb.cast_bullet_prefab,
//   AI_Boss_DemonLord_Final.bullet_prefab).
using System;
using UnityEngine;

namespace Solvenex.Host
{
	internal static class Missiles
	{
		public const string Venom = "Missiles/spider_venom";
		public const string GhostFire = "Missiles/ghost_fire";
		public const string BoneArrow = "Missiles/bone_arrow";
		public const string CrystalArrow = "Missiles/crystal_arrow";
		public const string EnergyArrow = "Missiles/energy_arrow";
		public const string DemonOrb = "Missiles/demon_orb";
		public const string MagicCrystal = "Missiles/magic_crystal";
		const string CrystalExplosion = "Missiles/crystal_explosion";

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates("Burst",
				new EngineHost.AnimState("burst", 0.4f).Enable(DarkMonsters.HitBox, 0f, 0.2f).Event(0.35f, "DestorySelf"));
			Kind<Anim_SpiderPoisonBullet>(Venom, venom => venom.debuffType = Debuff.DebuffType.Poisoned);
			Kind<Anim_GhostFire>(GhostFire, fire => fire.max_angle = 30f);
			Kind<Anim_PenetratingArrow>(BoneArrow, arrow => { });
			Kind<Anim_CrystalArrow>(CrystalArrow, arrow =>
			{
				arrow.crystal_explosion_prefab = EngineHost.Prefab(CrystalExplosion);
				arrow.explosion_damage_factor = 1.5f;
			});
			Kind<Anim_EnergyArrow>(EnergyArrow, arrow => arrow.explosion_name = MonsterEffects.EnergyExplosion);
			Kind<Anim_DemonOrb_Bullet>(DemonOrb, orb => orb.explosion_name = MonsterEffects.DemonPowerExplode);
			Kind<Anim_MagicCrystal_Bullet>(MagicCrystal, crystal => { });
			EngineHost.RegisterPrefab(CrystalExplosion, () => Blast<Entity>("crystal_explosion", "Burst").gameObject);
		}

		/// <summary>Registers the flying object of that path: an Entity on the Missile controller with a shadow,
		/// the FlyingObj kind given and its own fields.</summary>
		static void Kind<T>(string path, Action<T> own) where T : FlyingObj
		{
			EngineHost.RegisterPrefab(path, () =>
			{
				GameObject go = Blast<Entity>(path.Substring(path.IndexOf('/') + 1), "FlyingBullet").gameObject;
				Build.Child(go.transform, "shadow");
				T missile = go.AddComponent<T>();
				missile.cast_audio_name = string.Empty;
				own(missile);
				return go;
			});
		}

		/// <summary>An object of that Entity kind on that controller, with a hit box (noumenon/damageObject,
		/// its DamageInfo left as the caster sets it); blasts, the EffectsMgr effects that hurt and the ghost
		/// servants.</summary>
		internal static T Blast<T>(string name, string controller) where T : Entity
		{
			GameObject go = new GameObject(name);
			T entity = go.AddComponent<T>();
			// a hit shows its spark where the object's body is (BodyCollideDetector.ShowEffect)
			go.AddComponent<Rigidbody2D>();
			Build.Animator(go, controller);
			GameObject noumenon = Build.Child(go.transform, "noumenon");
			noumenon.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			GameObject damage = Build.Child(noumenon.transform, "damageObject");
			BoxCollider2D hit = damage.AddComponent<BoxCollider2D>();
			hit.isTrigger = true;
			hit.size = new Vector2(0.5f, 0.4f);
			damage.AddComponent<DamageInfo>().damage_width = 0.6f;
			return entity;
		}
	}
}
