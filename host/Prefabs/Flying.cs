// What the monsters of Goblins.cs, Beasts.cs and Plants.cs cast and leave behind:
// - the flying objects ("Flying/<name>") their Extra_DamageObject casts from a clip's event: each a FlyingObj
//   kind on an Entity with the layout BodyCollideDetector and FlyingObj look up (noumenon/damageObject, the hit
//   box, out while it flies or bursts; shadow), playing its clips and gone (DestorySelf) when its last clip ends;
// - the effects EffectsMgr hands out by name (a run's dust, small stones, a drum's beat, a bramble's sting that
//   hurts, explosions, a werewolf's bite and heal, a worm's hole);
// - DebuffMgr's four debuffs, each with its damageObject and debuff_effect.
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex.Host
{
	internal static class Flying
	{
		public const string Arrow = "Flying/arrow";
		public const string FireBullet = "Flying/fire_bullet";
		public const string MagicBullet = "Flying/magic_bullet";
		public const string MagicRandomBullet = "Flying/magic_random_bullet";
		public const string Bomb = "Flying/bomb";
		public const string MortarBomb = "Flying/mortar_bomb";
		public const string Rock = "Flying/rock";
		public const string ThrowingBullet = "Flying/poison_spit";
		public const string BossSpit = "Flying/big_head_spit";
		public const string FruitBomb = "Flying/fruit_bomb";
		public const string Boomerang = "Flying/boomerang";
		public const string BombWarning = "Flying/bomb_warning";
		public const string Sting = "bramble_sting";

		/// <summary>The effects of EffectsMgr (by name) that these monsters ask for.</summary>
		static readonly string[] EffectNames =
		{
			"runningEffect", "SE_Pon", "SE_Boom", "blood_spread_effect", "worm_break", "beHit",
			// and the werewolf's (Transformations)
			"movingEffect", "beScratch"
		};

		const string Damage = "noumenon/damageObject";

		public static void Register()
		{
			// the straight shots: fly, fall at the end of their way, burst on a hit
			EngineHost.AnimState[] shot =
			{
				new EngineHost.AnimState("flying", 1f, true).Enable(Damage, 0f, 1f),
				new EngineHost.AnimState("fall", 0.3f).Event(0.3f, "DestorySelf"),
				new EngineHost.AnimState("hit", 0.2f).Event(0.2f, "DestorySelf")
			};
			EngineHost.RegisterAnimatorStates("FlyingShot", shot);
			EngineHost.RegisterAnimatorStates("FlyingBullet", new[] { new EngineHost.AnimState("born", 0.1f, false, "flying").Enable(Damage, 0f, 0.1f) }.Concat(shot));
			EngineHost.RegisterAnimatorStates("FlyingBomb",
				new EngineHost.AnimState("flying", 1f, true),
				new EngineHost.AnimState("explode", 0.4f).Enable(Damage, 0f, 0.2f).Event(0.4f, "DestorySelf"));
			EngineHost.RegisterAnimatorStates("FlyingRock",
				new EngineHost.AnimState("flying", 1f, true),
				new EngineHost.AnimState("hit", 0.4f).Enable(Damage, 0f, 0.2f).Event(0.05f, "makeHeroBeAtked").Event(0.4f, "DestorySelf"));
			EngineHost.RegisterAnimatorStates("FlyingBoomerang",
				new EngineHost.AnimState("flying", 1f, true).Enable(Damage, 0f, 1f),
				new EngineHost.AnimState("fall", 0.5f).Event(0.5f, "DestorySelf"));
			EngineHost.RegisterAnimatorStates("BombWarning", new EngineHost.AnimState("default", 0.5f, true));
			EngineHost.RegisterAnimatorStates("BrambleSting",
				new EngineHost.AnimState("sting", 0.6f).Enable(Damage, 0.1f, 0.35f));

			Register<Anim_NormalArrow>(Arrow, "FlyingShot", null);
			Register<Anim_FireBullet>(FireBullet, "FlyingBullet", go => go.GetComponent<Anim_FireBullet>().debuffType = Solvenex.Debuff.DebuffType.Burned);
			Register<Anim_MagicBullet>(MagicBullet, "FlyingBullet", null);
			Register<Anim_MagicRandomBullet>(MagicRandomBullet, "FlyingShot", null);
			// a bomb's blast hurts whoever stands in it
			Register<Anim_Bomb>(Bomb, "FlyingBomb", go => go.transform.Find(Damage).tag = "damage_collider");
			Register<Anim_MortarBomb>(MortarBomb, "FlyingBomb", go => go.GetComponent<Anim_MortarBomb>().bomb_warning_prefab = EngineHost.Prefab(BombWarning));
			Register<Anim_RockThrowing>(Rock, "FlyingRock", null);
			// it flies its fixed way (move_dir), up and to the right
			Register<Anim_Throwing_Bullet>(ThrowingBullet, "FlyingShot", Spit);
			// big head's spits: what they do to a hero is their own (RpcBornBullet sets up no hit, unlike Extra_DamageObject)
			Register<Anim_Throwing_Bullet>(BossSpit, "FlyingShot", go =>
			{
				Spit(go);
				DamageInfo hit = go.transform.Find(Damage).GetComponent<DamageInfo>();
				hit.tag = "eDamage_collider";
				hit.damage = 8;
			});
			Register<Anim_fruitBomb>(FruitBomb, "FlyingBomb", null);
			Register<Anim_Boomerang>(Boomerang, "FlyingBoomerang", null);
			EngineHost.RegisterPrefab(BombWarning, () =>
			{
				GameObject go = new GameObject("bomb_warning");
				go.AddComponent<SpriteRenderer>().sprite = Build.Sprite("bomb_warning");
				Build.Animator(go, "BombWarning");
				return go;
			});

			foreach (string name in EffectNames)
			{
				string n = name;
				EngineHost.RegisterPrefab("Effects/" + n, () => Effect(n));
			}
			EngineHost.RegisterPrefab("Effects/smallStoneEffect", SmallStone);
			EngineHost.RegisterPrefab("Effects/" + Sting, BrambleSting);
			EngineHost.RegisterPrefab("Debuffs/burned", () => Debuff<DebuffBurned>("DebuffBurned"));
			EngineHost.RegisterPrefab("Debuffs/freezing", () => Debuff<DebuffFreezing>("DebuffFreezing"));
			EngineHost.RegisterPrefab("Debuffs/poisoned", () => Debuff<DebuffPoinsoned>("DebuffPoinsoned"));
			EngineHost.RegisterPrefab("Debuffs/electrical", () =>
			{
				GameObject go = Debuff<DebuffElectrical>("DebuffElectrical");
				go.GetComponent<DebuffElectrical>().particle_sys = go.transform.Find("debuff_effect").GetComponent<ParticleSystem>();
				return go;
			});
		}

		/// <summary>A poisonous spit, its body at its launch height (the plant spitter's shots get theirs from
		/// Extra_DamageObject).</summary>
		static void Spit(GameObject go)
		{
			Anim_Throwing_Bullet spit = go.GetComponent<Anim_Throwing_Bullet>();
			spit.speed = 3f;
			spit.fallDown_height = 0.1f;
			go.transform.Find("noumenon").localPosition = new Vector3(0f, spit.init_height, 0f);
			// a debuff set on the prefab is not copied with it: SetDebuff makes it on the copy
			go.AddComponent<SetDebuff>().debuffType = Solvenex.Debuff.DebuffType.Poisoned;
		}

		static EngineHost.AnimState[] Concat(this EngineHost.AnimState[] first, EngineHost.AnimState[] second)
		{
			List<EngineHost.AnimState> all = new List<EngineHost.AnimState>(first);
			all.AddRange(second);
			return all.ToArray();
		}

		internal static void Register<T>(string path, string controller, System.Action<GameObject> more) where T : FlyingObj
		{
			EngineHost.RegisterPrefab(path, () =>
			{
				GameObject go = Projectile(path.Substring(path.IndexOf('/') + 1), controller);
				go.AddComponent<T>().cast_audio_name = string.Empty;
				if (more != null)
					more(go);
				return go;
			});
		}

		/// <summary>A flying object's layout: the Entity, its clips, the body (noumenon) with the hit box,
		/// and the shadow on the ground below it.</summary>
		static GameObject Projectile(string name, string controller)
		{
			GameObject go = new GameObject(name);
			// a hit shows its spark by the body of what hit (attachedRigidbody)
			go.AddComponent<Rigidbody2D>();
			go.AddComponent<Entity>();
			Build.Animator(go, controller);
			GameObject noumenon = Build.Child(go.transform, "noumenon");
			noumenon.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			HitBox(noumenon.transform, new Vector2(0.4f, 0.3f));
			Build.Child(go.transform, "shadow").AddComponent<SpriteRenderer>().sprite = Build.Sprite("shadow");
			return go;
		}

		/// <summary>The damageObject under a body: a trigger out only in its clips' windows.</summary>
		static DamageInfo HitBox(Transform noumenon, Vector2 size)
		{
			GameObject damage = Build.Child(noumenon, "damageObject");
			BoxCollider2D box = damage.AddComponent<BoxCollider2D>();
			box.isTrigger = true;
			box.size = size;
			box.enabled = false;
			DamageInfo info = damage.AddComponent<DamageInfo>();
			info.damage_width = 0.4f;
			return info;
		}

		/// <summary>EffectsMgr's effects for these monsters, added to the list given.</summary>
		public static List<GameObject> WithEffects(List<GameObject> effects)
		{
			foreach (string name in EffectNames)
				effects.Add(EngineHost.Prefab("Effects/" + name));
			effects.Add(EngineHost.Prefab("Effects/smallStoneEffect"));
			effects.Add(EngineHost.Prefab("Effects/" + Sting));
			return effects;
		}

		/// <summary>DebuffMgr with its four debuffs.</summary>
		public static void Debuffs(DebuffMgr debuffs)
		{
			debuffs.debuff_burned_prefab = EngineHost.Prefab("Debuffs/burned");
			debuffs.debuff_freezing_prefab = EngineHost.Prefab("Debuffs/freezing");
			debuffs.debuff_poinsoned_prefab = EngineHost.Prefab("Debuffs/poisoned");
			debuffs.debuff_electrical_preafb = EngineHost.Prefab("Debuffs/electrical");
		}

		/// <summary>An effect that plays its one clip (HitEffects' "spark"); it has children for the code
		/// that places them (the drum's beat).</summary>
		static GameObject Effect(string name)
		{
			GameObject go = new GameObject(name);
			Build.Animator(go, "HitEffect");
			go.AddComponent<Effect_Animator>().effect_se = string.Empty;
			Build.Child(go.transform, "sprite").AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			return go;
		}

		static GameObject SmallStone()
		{
			GameObject go = new GameObject("smallStoneEffect");
			go.AddComponent<SmallStoneEffect>().effect_se = string.Empty;
			Build.Child(go.transform, "noumenon").AddComponent<SpriteRenderer>().sprite = Build.Sprite("small_stone");
			Build.Child(go.transform, "shadow").AddComponent<SpriteRenderer>().sprite = Build.Sprite("shadow");
			return go;
		}

		/// <summary>A bramble's sting out of the ground: it hurts in its clip's window.</summary>
		static GameObject BrambleSting()
		{
			GameObject go = new GameObject(Sting);
			go.AddComponent<Rigidbody2D>();
			Build.Animator(go, "BrambleSting");
			go.AddComponent<Effect_Animator>().effect_se = string.Empty;
			GameObject noumenon = Build.Child(go.transform, "noumenon");
			noumenon.AddComponent<SpriteRenderer>().sprite = Build.Sprite(Sting);
			HitBox(noumenon.transform, new Vector2(0.5f, 0.6f)).attack_effect = string.Empty;
			return go;
		}

		static GameObject Debuff<T>(string name) where T : Solvenex.Debuff
		{
			GameObject go = new GameObject(name);
			go.AddComponent<T>();
			Build.Child(go.transform, "damageObject").AddComponent<DamageInfo>();
			Build.Child(go.transform, "debuff_effect").AddComponent<ParticleSystem>();
			return go;
		}
	}
}
