// The weapon skills and what they cast. ActionMgr's groups (one per weapon category, named as ActionMgr looks
// them up) hold a skill each for the weapons of the catalogue: its damage (times the hero's attack), hard value,
// knock-back, fall, cooldown, clip name and the object its cast spawns: a flying object (fly_prefab, made on
// every peer by Extra_DamageObject.bornExtraDamageObj) or a networked one (fly_prefab_inNet, spawned by the
// server with bornExtraDamageObj_inNet): the Skill_* classes. Here too are the weapons' shots (the bow's arrow,
// the staff's ball of light, the musket's bullet, and the element-imbued arrows and balls of
// PrefabsNotInNetwork), what the skills throw down (arrows from the sky, the holy guard, meteors), the skull
// servants the staff summons, and the effects EffectsMgr hands the skills by name (explosions, the
// berserker's buff, the full moon's glow, the summoning).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class SkillPrefabs
	{
		public const string HolyShield = "holy_shield";
		public const string GroundSmash = "ground_smash";
		public const string ImmortalShield = "immortal_shield";
		public const string HolyGuard = "holy_guard";
		public const string HolyLight = "holy_light";
		public const string EvilExplosion = "evil_explosion";
		public const string Bloodthirst = "bloodthirst";
		public const string Volley = "volley";
		public const string HolyArrowFall = "holy_arrow_fall";
		public const string ExplosiveShot = "explosive_shot";
		public const string Pray = "pray";
		public const string BurstedBarrel = "bursted_barrel";
		public const string FlameThrower = "flame_thrower";
		public const string WalletAttack = "wallet_attack";
		public const string Curse = "curse";
		public const string FullMoon = "full_moon";
		public const string SkullSummon = "skull_summon";
		public const string MeteorShower = "meteor_shower";
		public const string Reload = "reload";
		public const string ExplodeCharge = "explode_charge";
		public const string ElementCharge = "element_charge";
		public const string FreezingBlazing = "freezing_blazing";
		public const string SkullServant = "skull_servant";

		public const string Arrow = "arrow";
		public const string MagicBall = "magic_ball";
		public const string Bullet = "bullet";

		const string FireExplosion = "fire_explode_effect";
		const string EvilBlast = "evil_explode_effect";
		const string BerserkerBuff = "getBerserkerBuff";
		const string Meteor = "meteor";
		const string HugeMeteor = "meteor_huge";
		const string WerewolfGlow = "skill_werewolfEffect";
		const string SummonGlow = "summon_effect";
		const string MeteorController = "Meteor";
		const string GlowController = "Glow";
		const string HitBox = "noumenon/damageObject";
		const string FlyController = "FlyingShot";
		const string StrikeController = "Strike";
		const string GuardController = "HolyGuard";
		const string BlastController = "Blast";

		static readonly string Fly = "bornExtraDamageObj";
		static readonly string InNet = "bornExtraDamageObj_inNet";

		/// <summary>A skill of a group: numbers, the texts, and its cast object's prefab path (null: none).</summary>
		sealed class Spec
		{
			public string Group, Name, English, Chinese, Cast, CastPath;
			public float Damage, Cd, BackDis;
			public int HardValue;
		}

		static readonly Spec[] Specs =
		{
			new Spec { Group = "SINGLE_HANDED_MELEE_Skills", Name = HolyShield, English = "Holy shield", Chinese = "神圣护盾", Damage = 1f, HardValue = 2, Cd = 10f, BackDis = 0.2f, Cast = InNet },
			new Spec { Group = "TWO_HANDED_MELEE_Skills", Name = GroundSmash, English = "Ground smash", Chinese = "大地猛击", Damage = 3f, HardValue = 6, Cd = 6f, BackDis = 0.8f, Cast = Fly },
			new Spec { Group = "SPEAR_Skills", Name = ImmortalShield, English = "Immortal shield", Chinese = "不朽之盾", Damage = 1f, HardValue = 2, Cd = 12f, BackDis = 0.2f, Cast = InNet },
			new Spec { Group = "SPEAR_Skills", Name = HolyGuard, English = "Holy guard", Chinese = "神圣守卫", Damage = 1f, HardValue = 2, Cd = 15f, BackDis = 0.2f, Cast = InNet },
			new Spec { Group = "STAFF_Skills", Name = HolyLight, English = "Holy light", Chinese = "圣光", Damage = 2.5f, HardValue = 4, Cd = 5f, BackDis = 0.3f, Cast = InNet },
			new Spec { Group = "STAFF_Skills", Name = EvilExplosion, English = "Evil explosion", Chinese = "邪恶爆裂", Damage = 1f, HardValue = 5, Cd = 8f, BackDis = 0.6f, Cast = InNet },
			new Spec { Group = "Dual_Sword_Skills", Name = Bloodthirst, English = "Bloodthirst", Chinese = "嗜血", Damage = 1f, HardValue = 2, Cd = 10f, BackDis = 0.2f, Cast = InNet },
			new Spec { Group = "Bow_Skills", Name = Volley, English = "Volley", Chinese = "箭雨", Damage = 1f, HardValue = 2, Cd = 8f, BackDis = 0.2f, Cast = InNet },
			new Spec { Group = "Bow_Skills", Name = HolyArrowFall, English = "Holy arrow fall", Chinese = "圣箭降临", Damage = 1f, HardValue = 2, Cd = 10f, BackDis = 0.2f, Cast = InNet },
			new Spec { Group = "STAFF_Skills", Name = Pray, English = "Pray", Chinese = "祈祷", Damage = 1f, HardValue = 2, Cd = 12f, BackDis = 0.2f, Cast = InNet },
			new Spec { Group = "GUN_Skills", Name = BurstedBarrel, English = "Bursted barrel", Chinese = "炸膛", Damage = 1f, HardValue = 6, Cd = 8f, BackDis = 0.8f, Cast = InNet },
			new Spec { Group = "Dual_Sword_Skills", Name = FlameThrower, English = "Flame blades", Chinese = "烈焰之刃", Damage = 1f, HardValue = 2, Cd = 9f, BackDis = 0.2f, Cast = InNet },
			new Spec { Group = "TWO_HANDED_MELEE_Skills", Name = WalletAttack, English = "Wallet strike", Chinese = "钱袋重击", Damage = 1f, HardValue = 4, Cd = 7f, BackDis = 0.6f, Cast = InNet },
			new Spec { Group = "GUN_Skills", Name = ExplosiveShot, English = "Explosive shot", Chinese = "爆裂射击", Damage = 1.5f, HardValue = 5, Cd = 6f, BackDis = 0.5f, Cast = InNet },
			new Spec { Group = "STAFF_Skills", Name = Curse, English = "Curse", Chinese = "诅咒", Damage = 1f, HardValue = 2, Cd = 12f, BackDis = 0.2f, Cast = InNet },
			new Spec { Group = "TWO_HANDED_MELEE_Skills", Name = FullMoon, English = "Full moon", Chinese = "满月", Damage = 1f, HardValue = 2, Cd = 20f, BackDis = 0.2f, Cast = InNet },
			new Spec { Group = "STAFF_Skills", Name = SkullSummon, English = "Skull servants", Chinese = "骷髅仆从", Damage = 1f, HardValue = 2, Cd = 15f, BackDis = 0.2f, Cast = InNet },
			new Spec { Group = "STAFF_Skills", Name = MeteorShower, English = "Meteor shower", Chinese = "流星雨", Damage = 1f, HardValue = 2, Cd = 15f, BackDis = 0.2f, Cast = InNet },
			new Spec { Group = "GUN_Skills", Name = Reload, English = "Reload", Chinese = "装填", Damage = 1f, HardValue = 2, Cd = 10f, BackDis = 0.2f, Cast = InNet },
			new Spec { Group = "SINGLE_HANDED_MELEE_Skills", Name = ExplodeCharge, English = "Explosive charge", Chinese = "爆炸充能", Damage = 1f, HardValue = 2, Cd = 12f, BackDis = 0.2f, Cast = InNet },
			new Spec { Group = "SINGLE_HANDED_MELEE_Skills", Name = ElementCharge, English = "Fire charge", Chinese = "火焰充能", Damage = 1f, HardValue = 2, Cd = 15f, BackDis = 0.2f, Cast = InNet },
			new Spec { Group = "Dual_Sword_Skills", Name = FreezingBlazing, English = "Frost and fire", Chinese = "冰火交织", Damage = 1f, HardValue = 2, Cd = 15f, BackDis = 0.2f, Cast = InNet },
		};

		public static void Register()
		{
			// a shot flies until it hits (a short burst, then it is gone) or has flown its distance (it falls)
			EngineHost.RegisterAnimatorStates(FlyController,
				new EngineHost.AnimState("flying", 0.5f, true).Enable(HitBox, 0f, 0.5f),
				new EngineHost.AnimState("hit", 0.15f, false, "gone").Enable(HitBox, 0f, 0.1f),
				new EngineHost.AnimState("fall", 0.3f, false, "gone"),
				new EngineHost.AnimState("gone", 1f, true).Event(0f, "DestorySelf"));
			// what strikes once where it lands: its hit, then it is gone
			EngineHost.RegisterAnimatorStates(StrikeController,
				new EngineHost.AnimState("strike", 0.4f, false, "gone").Enable(HitBox, 0.1f, 0.3f),
				new EngineHost.AnimState("gone", 1f, true).Event(0f, "DestorySelf"));
			// an explosion or burst EffectsMgr hands out: its hit, then back to the cache
			EngineHost.RegisterAnimatorStates(BlastController, new EngineHost.AnimState("blast", 0.4f).Enable(HitBox, 0f, 0.3f));
			// a meteor flies in (its hit box sits where it lands), bursts, then burns out back to the cache
			EngineHost.RegisterAnimatorStates(MeteorController,
				new EngineHost.AnimState("fall", 0.5f, false, "burst"),
				new EngineHost.AnimState("burst", 0.3f, false, "out").Enable(HitBox, 0f, 0.2f),
				new EngineHost.AnimState("out", 0.2f, true));
			// a glow with no hit: the full moon's light on the hero, the summoning on the ground
			EngineHost.RegisterAnimatorStates(GlowController, new EngineHost.AnimState("glow", 0.5f, true));
			List<EngineHost.AnimState> guard = new List<EngineHost.AnimState>
			{
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("skill.skill", 0.5f, false, "idle"),
				new EngineHost.AnimState("die", 1f, true)
			};
			foreach (string blow in new[] { "attack.attackA", "attack.attackAA", "attack.attackAAA", "dashAttack", "jump_attack" })
				guard.Add(new EngineHost.AnimState(blow, 0.4f, false, "idle").Enable(HitBox, 0.1f, 0.25f));
			EngineHost.RegisterAnimatorStates(GuardController, guard.ToArray());

			Prefab(GroundSmash, () => Strike<Skill_ImpactWide>(GroundSmash, new Vector2(2f, 0.6f)).gameObject);
			Prefab(Arrow, () => Shot<Anim_NormalArrow>(Arrow, 10f, 6f, new Vector2(0.4f, 0.1f)).gameObject);
			Prefab(MagicBall, () => Shot<Anim_MagicBullet>(MagicBall, 6f, 5f, new Vector2(0.3f, 0.3f)).gameObject);
			Prefab(Bullet, () => Shell(Bullet, Debuff.DebuffType.None));
			foreach (Debuff.DebuffType element in new[] { Debuff.DebuffType.Burned, Debuff.DebuffType.Freezing, Debuff.DebuffType.Poisoned, Debuff.DebuffType.Electrical })
			{
				Debuff.DebuffType type = element;
				Prefab("imbued_arrow_" + type, () => ImbuedArrow(type));
				Prefab("imbued_ball_" + type, () => Shell("imbued_ball_" + type, type));
			}
			Prefab("fall_arrow", () => Strike<Entity>("fall_arrow", new Vector2(0.4f, 0.4f)).gameObject);
			Prefab(FireExplosion, () => Explosion(FireExplosion));
			Prefab(EvilBlast, () => Explosion(EvilBlast));
			Prefab(BerserkerBuff, () => Explosion(BerserkerBuff));
			Prefab(Meteor, () => MeteorObject(Meteor, new Vector2(1f, 0.8f)));
			Prefab(HugeMeteor, () => MeteorObject(HugeMeteor, new Vector2(2f, 1.2f)));
			Prefab(WerewolfGlow, () => Glow(WerewolfGlow));
			Prefab(SummonGlow, () => Glow(SummonGlow));
			Prefab(SkullServant, SkullServantObject);

			Prefab(Pray, () =>
			{
				Skill_Pray s = CastObject<Skill_Pray>(Pray, 0);
				s.recover_percent = 0.3f;
				return s.gameObject;
			});
			Prefab(BurstedBarrel, () =>
			{
				Skill_BurstedBarrel s = CastObject<Skill_BurstedBarrel>(BurstedBarrel, 0);
				s.atk_damage_factor = 2f;
				return s.gameObject;
			});
			Prefab(FlameThrower, () => CastObject<Skill_FlameThrower>(FlameThrower, 0).gameObject);
			Prefab(WalletAttack, () =>
			{
				// a swing of the purse in front: its own hit, and coins for what it strikes
				Skill_Wallet_Atk s = CastObject<Skill_Wallet_Atk>(WalletAttack, 1);
				s.coin_num = 2;
				s.hit_ps = s.gameObject.AddComponent<ParticleSystem>();
				return s.gameObject;
			});
			Prefab(HolyShield, () =>
			{
				Skill_Shield s = CastObject<Skill_Shield>(HolyShield, 0);
				s.shield_percent = 30;
				s.shield_armlet_effect_prefab = Mark("shield_effect");
				return s.gameObject;
			});
			Prefab(ImmortalShield, () =>
			{
				Skill_Immortal_Shield s = CastObject<Skill_Immortal_Shield>(ImmortalShield, 0);
				s.invincible_effect_prefab = Mark("invincible_effect");
				return s.gameObject;
			});
			Prefab(HolyGuard, HolyGuardObject);
			CastPrefab<Skill_Curse>(Curse, s => s.success_percent = 70);
			CastPrefab<Skill_FullMoon>(FullMoon, s => s.success_percent = 50);
			CastPrefab<Skill_Skull_Summon>(SkullSummon, s =>
			{
				s.skull_prefab = Projectile(SkullServant);
				s.skull_num = 2;
			});
			CastPrefab<Skill_MeteorCtrl>(MeteorShower, s =>
			{
				s.meteor_prefab = Projectile(Meteor);
				s.meteor_huge_prefab = Projectile(HugeMeteor);
				s.meteor_num = 5;
				s.atk_damage_factor = 1.5f;
				s.cast_interval = 0.4f;
				s.meteor_huge_percent = 20;
			});
			Prefab(Reload, ReloadObject);
			// the glow and the bursts ride on the blades in the hero's hands
			CastPrefab<Skill_Explode_Charge>(ExplodeCharge, s =>
			{
				s.active_times = 3;
				s.damage_factor = 1.5f;
				s.explode_effect_name = FireExplosion;
				s.weapon_path = "noumenon/Rhand/Rweapon";
				s.weapon_path_option = "noumenon/Lhand/Lweapon";
			});
			CastPrefab<Skill_ElementCharge>(ElementCharge, s =>
			{
				s.duration = 10f;
				s.chargeType = WeaponImbue.WeaponImbueType.fire;
			});
			CastPrefab<Skill_FreezingBlazing>(FreezingBlazing, s => s.duration = 10f);
			Prefab(HolyLight, () => HolyLightObject());
			Prefab(EvilExplosion, () =>
			{
				Skill_Evil_Explosion s = CastObject<Skill_Evil_Explosion>(EvilExplosion, 0);
				s.damage_factor = 1.2f;
				s.explosion_effect_name = EvilBlast;
				return s.gameObject;
			});
			Prefab(Bloodthirst, () =>
			{
				Skill_Bloodthirsty s = CastObject<Skill_Bloodthirsty>(Bloodthirst, 0);
				s.duration = 6f;
				s.speedAdd_factor = 1.3f;
				s.damageAdd_factor = 1.5f;
				s.inspire_effect_prefab = Mark("inspire_effect");
				s.inspire_halo_prefab = Mark("inspire_halo");
				return s.gameObject;
			});
			Prefab(Volley, () =>
			{
				Skill_Volley s = CastObject<Skill_Volley>(Volley, 0);
				s.fall_arrow_prefab = Projectile("fall_arrow");
				s.arrow_num = 6;
				s.center_x = 3f;
				s.radius = 2f;
				s.damage_factor = 1.2f;
				return s.gameObject;
			});
			Prefab(HolyArrowFall, () =>
			{
				Skill_HolyArrowFall s = CastObject<Skill_HolyArrowFall>(HolyArrowFall, 0);
				s.duration = 3f;
				s.atk_damage_factor = 1.5f;
				s.holyArrow_prefab = Projectile("fall_arrow");
				return s.gameObject;
			});
			Prefab(ExplosiveShot, () =>
			{
				Skill_ExplosiveShot s = CastObject<Skill_ExplosiveShot>(ExplosiveShot, 0);
				s.explosion_num = 3;
				s.atk_damage_factor = 1.5f;
				return s.gameObject;
			});
		}

		static void Prefab(string name, System.Func<GameObject> build)
		{
			EngineHost.RegisterPrefab("Skills/" + name, build);
		}

		/// <summary>A networked cast object with no hit of its own, its fields set by set.</summary>
		internal static void CastPrefab<T>(string name, System.Action<T> set) where T : ExtraObjInNet
		{
			Prefab(name, () =>
			{
				T cast = CastObject<T>(name, 0);
				set(cast);
				return cast.gameObject;
			});
		}

		/// <summary>A shot, cast object or strike by its name.</summary>
		internal static GameObject Projectile(string name)
		{
			return EngineHost.Prefab("Skills/" + name);
		}

		/// <summary>How a skill's clip casts it: the Extra_DamageObject message, or null for a skill that
		/// only strikes with the hero's hit box.</summary>
		internal static string Cast(string skill)
		{
			foreach (Spec spec in Specs)
			{
				if (spec.Name == skill)
					return spec.Cast;
			}
			return null;
		}

		/// <summary>ActionMgr's groups, with their skills.</summary>
		internal static void Groups(Transform actionMgr)
		{
			foreach (Spec spec in Specs)
			{
				Transform group = actionMgr.Find(spec.Group);
				if ((object)group == null)
					group = Build.Child(actionMgr, spec.Group).transform;
				ActionInfo skill = Build.Child(group, spec.Name).AddComponent<ActionInfo>();
				skill.anim_clip = new AnimationClip();
				skill.anim_clip.name = spec.Name;
				skill.anim_clip_name = spec.Name;
				skill.damage = spec.Damage;
				skill.hard_value = spec.HardValue;
				skill.back_dis = spec.BackDis;
				skill.cd_base = spec.Cd;
				skill.damage_size = new Vector2(1f, 0.5f);
				skill.skillName = Build.Lang(spec.English, spec.Chinese);
				skill.icon = Build.Sprite(spec.Name);
				if (spec.Cast == Fly)
					skill.fly_prefab = Projectile(spec.Name);
				else if (spec.Cast == InNet)
					skill.fly_prefab_inNet = Projectile(spec.Name);
			}
		}

		/// <summary>The networked cast objects, for PrefabsInNetwork.character_skill_prefab.</summary>
		internal static List<GameObject> CastObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (Spec spec in Specs)
			{
				if (spec.Cast == InNet)
					list.Add(Projectile(spec.Name));
			}
			return list;
		}

		/// <summary>The arrows and balls an imbued bow or staff shoots, element by element.</summary>
		internal static void ImbuedShots(PrefabsNotInNetwork prefabs)
		{
			prefabs.ImbueFireArrow_prefab = Projectile("imbued_arrow_" + Debuff.DebuffType.Burned);
			prefabs.ImbueIceArrow_prefab = Projectile("imbued_arrow_" + Debuff.DebuffType.Freezing);
			prefabs.ImbuePoisonArrow_prefab = Projectile("imbued_arrow_" + Debuff.DebuffType.Poisoned);
			prefabs.ImbueElectricArrow_prefab = Projectile("imbued_arrow_" + Debuff.DebuffType.Electrical);
			prefabs.ImbueFireBall_prefab = Projectile("imbued_ball_" + Debuff.DebuffType.Burned);
			prefabs.ImbueIceBall_prefab = Projectile("imbued_ball_" + Debuff.DebuffType.Freezing);
			prefabs.ImbuePoisonBall_prefab = Projectile("imbued_ball_" + Debuff.DebuffType.Poisoned);
			prefabs.ImbueElectricBall_prefab = Projectile("imbued_ball_" + Debuff.DebuffType.Electrical);
		}

		/// <summary>EffectsMgr's effects: the hit sparks and the skills' own.</summary>
		internal static List<GameObject> Effects(List<GameObject> sparks)
		{
			sparks.Add(Projectile(FireExplosion));
			sparks.Add(Projectile(EvilBlast));
			sparks.Add(Projectile(BerserkerBuff));
			foreach (string name in new[] { Meteor, HugeMeteor, WerewolfGlow, SummonGlow })
				sparks.Add(Projectile(name));
			return sparks;
		}

		/// <summary>An object with a body (noumenon) at the height of the hero's hit box, its hit box
		/// (untagged: the owner's side tags it) and a shadow on the ground below it.</summary>
		static GameObject Body(string name, Vector2 hit, int damage)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<Rigidbody2D>();
			Transform noumenon = Build.Child(go.transform, "noumenon").transform;
			Build.Child(noumenon, "body").AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			GameObject damageObject = Build.Child(noumenon, "damageObject");
			BoxCollider2D box = damageObject.AddComponent<BoxCollider2D>();
			box.isTrigger = true;
			box.size = hit;
			DamageInfo info = damageObject.AddComponent<DamageInfo>();
			info.damage = damage;
			info.damage_width = 0.6f;
			BoxCollider2D shadow = Build.Child(go.transform, "shadow", 0f, -0.4f).AddComponent<BoxCollider2D>();
			shadow.isTrigger = true;
			shadow.size = new Vector2(hit.x, 0.2f);
			return go;
		}

		/// <summary>A flying shot of speed and distance: the hero's blow's numbers go with it.</summary>
		static T Shot<T>(string name, float speed, float distance, Vector2 hit) where T : FlyingObj
		{
			GameObject go = Body(name, hit, 1);
			go.AddComponent<Entity>();
			Build.Animator(go, FlyController);
			T shot = go.AddComponent<T>();
			shot.cast_audio_name = string.Empty;
			shot.speed = speed;
			shot.fly_Dist = distance;
			return shot;
		}

		static GameObject Shell(string name, Debuff.DebuffType element)
		{
			Anim_FireBullet bullet = Shot<Anim_FireBullet>(name, 12f, 7f, new Vector2(0.2f, 0.2f));
			bullet.debuffType = element;
			return bullet.gameObject;
		}

		static GameObject ImbuedArrow(Debuff.DebuffType element)
		{
			Anim_ImbueArrow arrow = Shot<Anim_ImbueArrow>("imbued_arrow_" + element, 10f, 6f, new Vector2(0.4f, 0.1f));
			arrow.debuffType = element;
			arrow.fly_ps = arrow.gameObject.AddComponent<ParticleSystem>();
			arrow.hit_ps = Build.Child(arrow.transform, "hit").AddComponent<ParticleSystem>();
			return arrow.gameObject;
		}

		/// <summary>What strikes once where it lands (falls from the sky, or bursts out of the ground), then is
		/// gone.</summary>
		static T Strike<T>(string name, Vector2 hit) where T : Component
		{
			GameObject go = Body(name, hit, 1);
			if (typeof(T) != typeof(Entity))
				go.AddComponent<Entity>();
			Build.Animator(go, StrikeController);
			T strike = go.AddComponent<T>();
			FlyingObj fly = strike as FlyingObj;
			if (fly != null)
				fly.cast_audio_name = string.Empty;
			return strike;
		}

		/// <summary>An effect EffectsMgr hands out by name, with its own hit box (the skill sets its damage).</summary>
		static GameObject Explosion(string name)
		{
			GameObject go = Body(name, new Vector2(1f, 0.8f), 1);
			Build.Animator(go, BlastController);
			go.AddComponent<Effect_Animator>().effect_se = string.Empty;
			return go;
		}

		/// <summary>A mark a skill shows on the hero while it lasts.</summary>
		static GameObject Mark(string name)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			return go;
		}

		/// <summary>A networked cast object: the server spawns it where the hero's hit box is; its own hit
		/// box is off unless it strikes with damage of its own.</summary>
		static T CastObject<T>(string name, int damage) where T : ExtraObjInNet
		{
			GameObject go = Body(name, new Vector2(1f, 0.6f), damage);
			go.AddComponent<NetworkIdentity>();
			go.transform.Find(HitBox).GetComponent<BoxCollider2D>().enabled = damage > 0;
			T cast = go.AddComponent<T>();
			cast.cast_audio_name = string.Empty;
			return cast;
		}

		/// <summary>The holy light: a burst of its own damage in front of the hero, then it is gone.</summary>
		static GameObject HolyLightObject()
		{
			Skill_Holy_Light light = CastObject<Skill_Holy_Light>(HolyLight, 25);
			Build.Animator(light.gameObject, StrikeController);
			return light.gameObject;
		}

		/// <summary>The holy guard: a knight of light beside the hero, striking with each of its blows.</summary>
		static GameObject HolyGuardObject()
		{
			Skill_Holy_Guard guard = CastObject<Skill_Holy_Guard>(HolyGuard, 1);
			guard.duration = 8f;
			guard.damage_factor = 1f;
			Build.Animator(guard.gameObject, GuardController);
			return guard.gameObject;
		}
	
		/// <summary>A meteor EffectsMgr hands out: it starts 5 behind where it lands, so its body and hit box
		/// sit 5 ahead (its flight is its clip's).</summary>
		static GameObject MeteorObject(string name, Vector2 hit)
		{
			GameObject go = Body(name, hit, 1);
			go.transform.Find("noumenon").localPosition = new Vector3(5f, 0f, 0f);
			go.transform.Find("shadow").localPosition = new Vector3(5f, -0.4f, 0f);
			Build.Animator(go, MeteorController);
			go.AddComponent<Effect_Animator>().effect_se = string.Empty;
			return go;
		}

		static GameObject Glow(string name)
		{
			GameObject go = Mark(name);
			Build.Animator(go, GlowController);
			go.AddComponent<Effect_Animator>().effect_se = string.Empty;
			return go;
		}

		/// <summary>The reload: five bullets shown over the hero, one gone with each empowered shot.</summary>
		static GameObject ReloadObject()
		{
			Skill_Reload s = CastObject<Skill_Reload>(Reload, 0);
			s.attack_num = 5;
			s.atk_damage_factor = 1.5f;
			s.atk_critical_percent = 50;
			GameObject[] bullets = new GameObject[5];
			for (int i = 0; i < bullets.Length; i++)
			{
				bullets[i] = Build.Child(s.transform, "bullet_" + (i + 1), -0.2f + i * 0.1f, 1f);
				bullets[i].AddComponent<SpriteRenderer>().sprite = Build.Sprite("reload_bullet");
			}
			s.bullet_1 = bullets[0];
			s.bullet_2 = bullets[1];
			s.bullet_3 = bullets[2];
			s.bullet_4 = bullets[3];
			s.bullet_5 = bullets[4];
			return s.gameObject;
		}

		/// <summary>A skull servant the staff summons: a monster of the heroes' side, its sword swung at the
		/// monsters near it.</summary>
		static GameObject SkullServantObject()
		{
			MonsterKinds.Controller("SkullServant", MonsterKinds.Hit("attack0", 0.5f, 0.2f, 0.35f), MonsterKinds.S("born", 0.5f));
			return MonsterKinds.Kind<AI_CharacterSummon_SkullSword>(SkullServant, "SkullServant", new Vector2(0.4f, 0.8f), 40, 6, 1, 120, 80);
		}
	}
}
