// The traps and hazards of the stages. Each is a trap of the plain layout the code looks up (a kinematic body on
// its root, noumenon/damageObject whose clip's window hurts what stands in it, and a shadow), with its animator table:
// - the spear trap strikes every few seconds; the sting trap strikes when a hero steps on it, or on its
//   TrapTrigger plate; the fire trap burns on its cycle, after its start delay, and sets what it hits burning;
// - the huge axe and the pendant fall on the first hero under them, shake the camera as they land
//   (ShakeCameraReceiver) and break (BreakableEntity);
// - the powder barrel blows up when it is hit (BombBarrel), hurting everything near (BlurEventReceiver blurs the
//   camera); the lit barrel lights when a hero comes near and blows up (BombBarrelLight);
// - the mine plant explodes under a hero who walks (not jumps) on it; the spring pad throws a hero back
//   (CollideMakeHeroFly); a crate to drag (DraggableEntity); a trap that is there only for two players in
//   co-op (Object_TwoPlayer); a plate whose reach grows while a body stands on it (ColliderBiggerDetector).
// Barrel_Bomb marks the powder barrel's blast.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class Traps
	{
		public const string Spear = "Traps/spear_trap";
		public const string Sting = "Traps/sting_trap";
		public const string Fire = "Traps/fire_trap";
		public const string HugeAxe = "Traps/huge_axe";
		public const string Pendant = "Traps/pendant";
		public const string PowderBarrel = "Traps/powder_barrel";
		public const string LitBarrel = "Traps/lit_barrel";
		public const string Mine = "Traps/mine_plant";
		public const string Spring = "Traps/spring_pad";
		public const string Crate = "Traps/crate";
		const string HitBox = "noumenon/damageObject";

		/// <summary>Where the traps stand: the stages of level 1's upper and lower ways and level 2's left.</summary>
		public const string StrikeStage = "level_1_stage_UP_Right";
		public const string FallStage = "level_1_stage_DOWN_Right";
		public const string GroundStage = "level_2_stage_LEFT_Right";

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates("StrikeTrap",
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("activate", 0.6f, false, "idle").Enable(HitBox, 0.2f, 0.4f));
			EngineHost.RegisterAnimatorStates("FireTrap",
				new EngineHost.AnimState("burn", 2f, true).Enable(HitBox, 1.2f, 1.8f));
			EngineHost.RegisterAnimatorStates("FallTrap",
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("activate", 0.6f, false, "fallen").Enable(HitBox, 0.3f, 0.5f)
					.Event(0.35f, "ShakeCamera").Event(0.6f, "AttackEnd"),
				new EngineHost.AnimState("fallen", 1f, true));
			EngineHost.RegisterAnimatorStates("Barrel",
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("light", 1.5f, false, "bomb").Event(1.5f, "lightToBomb"),
				new EngineHost.AnimState("bomb", 0.6f, true).Enable(HitBox, 0f, 0.3f)
					.Event(0f, "BlurMotionCamera", 0.3f).Event(0.6f, "DestorySelf"));
			EngineHost.RegisterAnimatorStates("MinePlant",
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("explode", 0.6f, true).Enable(HitBox, 0.1f, 0.3f).Event(0.6f, "DestorySelf"));
			EngineHost.RegisterPrefab(Spear, () =>
			{
				GameObject go = Trap("spear_trap", "StrikeTrap", 25, "eDamage_collider");
				go.AddComponent<Entity>();
				go.AddComponent<SpearTrap>().m_interval_time = 3f;
				return go;
			});
			EngineHost.RegisterPrefab(Sting, () =>
			{
				GameObject go = Trap("sting_trap", "StrikeTrap", 15, "eDamage_collider");
				go.AddComponent<Entity>();
				Reach(go.transform, 0.6f);
				go.AddComponent<StingTrap>().damage = 15;
				// the plate in front of it sets it off too
				Reach(Build.Child(go.transform, "plate", -1f, 0f).transform, 0.4f).gameObject.AddComponent<TrapTrigger>();

				return go;
			});
			EngineHost.RegisterPrefab(Fire, () =>
			{
				GameObject go = Trap("fire_trap", "FireTrap", 20, "eDamage_collider");
				go.AddComponent<Entity>();
				FireTrap fire = go.AddComponent<FireTrap>();
				fire.damage = 20;
				fire.start_delay = 0.5f;
				// its flames burn (SetDebuff turns the hit box's damage into a burn)
				go.AddComponent<SetDebuff>().debuffType = Debuff.DebuffType.Burned;
				return go;
			});
			EngineHost.RegisterPrefab(HugeAxe, () => Falling<HugeAxeTrap>("huge_axe", 40));
			EngineHost.RegisterPrefab(Pendant, () => Falling<PendantTrap>("pendant", 30));
			EngineHost.RegisterPrefab(PowderBarrel, () =>
			{
				GameObject go = Barrel("powder_barrel");
				go.AddComponent<BombBarrel>().bombDamge = 40;
				go.AddComponent<Barrel_Bomb>().explode_damage = 40;
				return go;
			});
			EngineHost.RegisterPrefab(LitBarrel, () =>
			{
				GameObject go = Barrel("lit_barrel");
				BombBarrelLight light = go.AddComponent<BombBarrelLight>();
				light.bombDamge = 30;
				light.dist_to_hero_light = 1.5f;
				return go;
			});
			EngineHost.RegisterPrefab(Mine, () =>
			{
				GameObject go = Trap("mine_plant", "MinePlant", 30, "damage_collider");
				Reach(go.transform, 0.4f);
				go.AddComponent<MinePlant>().damage = 30;
				return go;
			});
			EngineHost.RegisterPrefab(Spring, () =>
			{
				GameObject go = new GameObject("spring_pad");
				Reach(go.transform, 0.5f).gameObject.AddComponent<CollideMakeHeroFly>();
				go.AddComponent<SpriteRenderer>().sprite = Build.Sprite("spring_pad");
				return go;
			});
			EngineHost.RegisterPrefab(Crate, () =>
			{
				GameObject go = new GameObject("crate");
				go.AddComponent<NetworkIdentity>();
				GameObject body = Build.Child(go.transform, "noumenon");
				body.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
				body.tag = "draggbale_entity";
				body.AddComponent<SpriteRenderer>().sprite = Build.Sprite("crate");
				Build.Child(go.transform, "shadow").AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.2f);
				go.AddComponent<DraggableEntity>();
				return go;
			});

			StageContents.Add(StrikeStage, stage =>
			{
				Place(stage, Spear, -3f, 0f);
				Place(stage, Sting, 0f, 0f);
				Place(stage, Fire, 3f, 0f);
				// a second spear trap, for two players in co-op only
				Place(stage, Spear, -3f, -1f).AddComponent<Object_TwoPlayer>();
			});
			StageContents.Add(FallStage, stage =>
			{
				Place(stage, HugeAxe, -3f, 0f);
				Place(stage, Pendant, 0f, 0f);
				// off the goblins' spots, where their first blows would set it off
				Place(stage, PowderBarrel, -5f, 2f);
				Place(stage, LitBarrel, 5f, -1f);
			});
			StageContents.Add(GroundStage, stage =>
			{
				Place(stage, Mine, -3f, 0f);
				Place(stage, Spring, 0f, 0f);
				Place(stage, Crate, 3f, 0f);
				// a plate whose reach grows while a body stands on it
				Place(stage, Spring, 5f, -1f).AddComponent<ColliderBiggerDetector>();
			});
		}

		/// <summary>A copy of the trap at (x, y) in the stage's layer of other things.</summary>
		public static GameObject Place(GameStage stage, string path, float x, float y)
		{
			GameObject go = Object.Instantiate(EngineHost.Prefab(path));
			go.name = EngineHost.Prefab(path).name;
			go.transform.SetParent(stage.other_layer);
			go.transform.localPosition = new Vector3(x, y, 0f);
			return go;
		}

		/// <summary>A trap on the controller of that name whose hit box, tagged as given, deals damage; a body (the
		/// hit's effect looks the trap up through it).</summary>
		static GameObject Trap(string name, string controller, int damage, string tag)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<NetworkIdentity>();
			go.AddComponent<Rigidbody2D>().isKinematic = true;
			Build.Animator(go, controller);
			GameObject noumenon = Build.Child(go.transform, "noumenon");
			noumenon.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			GameObject hitObj = Build.Child(noumenon.transform, "damageObject");
			BoxCollider2D hit = hitObj.AddComponent<BoxCollider2D>();
			hit.isTrigger = true;
			hit.size = new Vector2(0.8f, 0.6f);
			hit.enabled = false;
			DamageInfo info = hitObj.AddComponent<DamageInfo>();
			info.damage = damage;
			info.damage_width = 0.4f;
			hitObj.tag = tag;
			BoxCollider2D shadow = Build.Child(go.transform, "shadow").AddComponent<BoxCollider2D>();
			shadow.size = new Vector2(0.8f, 0.3f);
			return go;
		}

		/// <summary>A trigger on the object that meets the heroes' shadows within that width.</summary>
		static BoxCollider2D Reach(Transform t, float width)
		{
			BoxCollider2D box = t.gameObject.AddComponent<BoxCollider2D>();
			box.isTrigger = true;
			box.size = new Vector2(width, 0.4f);
			return box;
		}

		/// <summary>A trap that falls on the first hero under it, then lies broken.</summary>
		static GameObject Falling<T>(string name, int damage) where T : NetworkBehaviour
		{
			GameObject go = Trap(name, "FallTrap", damage, "eDamage_collider");
			BoxCollider2D under = go.AddComponent<BoxCollider2D>();
			under.isTrigger = true;
			under.size = new Vector2(0.8f, 0.4f);
			go.transform.Find("shadow").GetComponent<BoxCollider2D>().enabled = false;
			go.transform.Find("shadow").gameObject.AddComponent<SpriteRenderer>().sprite = Build.Sprite("shadow");
			BreakableEntity broken = Breakable(go);
			broken.isDestroyWhenBreak = false;
			go.AddComponent<T>();
			go.AddComponent<ShakeCameraReceiver>();
			typeof(T).GetField("damage").SetValue(go.GetComponent<T>(), damage);
			return go;
		}

		/// <summary>A barrel that blows up: hurts everything within its blast, then is gone.</summary>
		static GameObject Barrel(string name)
		{
			GameObject go = Trap(name, "Barrel", 40, "damage_collider");
			go.transform.Find(HitBox).GetComponent<BoxCollider2D>().size = new Vector2(1.6f, 1f);
			go.transform.Find("noumenon").gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.7f);
			go.transform.Find("noumenon").gameObject.AddComponent<BreakableEntityCollideDetector>();
			go.transform.Find("shadow").gameObject.AddComponent<SpriteRenderer>().sprite = Build.Sprite("shadow");
			BreakableEntity barrel = Breakable(go);
			// the blast plays out before it is gone
			barrel.isDestroyWhenBreak = false;
			barrel.isHideWhenBreak = false;
			go.AddComponent<BlurEventReceiver>();
			return go;
		}

		static BreakableEntity Breakable(GameObject go)
		{
			BreakableEntity breakable = go.AddComponent<BreakableEntity>();
			breakable.m_blood = 20;
			breakable.break_effect_name = "barrel_break";
			breakable.m_breakFragmentList = new List<GameObject>();
			breakable.m_beAttackedFragmentList = new List<GameObject>();
			return breakable;
		}
	}
}
