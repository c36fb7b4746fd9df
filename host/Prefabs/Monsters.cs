// The tutorial's monsters and their animator controllers. Each is a Monster with the creature layout the code
// looks up (noumenon, the body the heroes' hit boxes meet, with its BodyCollideDetector; noumenon/damageObject,
// the monster's own hit box, switched on by its attack clip's hit window; the speech bubble's place and the
// body's sprite; shadow), its numbers (MonsterData), MonsterAnim and a MonsterAI kind:
// - "Monsters/slime": AI_Slime, which chases the hero nearest in depth and dashes at it; two souls drop when it
//   dies.
// - "Monsters/castle_guard": the plain MonsterAI, which only turns on a hero who hurt it; the tutorial's last
//   part walks two of them in.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class MonsterPrefabs
	{
		public const string SlimePath = "Monsters/slime";
		public const string GuardPath = "Monsters/castle_guard";

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates("Slime", States(
				// the lunge: forward for 0.3 s, the hit box out from 0.1 s to 0.35 s
				new EngineHost.AnimState("attack0", 0.6f, false, "idle").Event(0.1f, "DashFront", "3_0.3").Enable("noumenon/damageObject", 0.1f, 0.35f)));
			EngineHost.RegisterAnimatorStates("CastleGuard", States(
				new EngineHost.AnimState("attack0", 0.8f, false, "idle").Enable("noumenon/damageObject", 0.3f, 0.5f)));
			EngineHost.RegisterPrefab(SlimePath, Slime);
			EngineHost.RegisterPrefab(GuardPath, Guard);
		}

		/// <summary>A monster controller's states: idle first, the attack given, and the moves, hits, falls
		/// and death MonsterAnim plays; IsDead 1 stands a fallen monster up, 2 lays it down dead, and the body
		/// is gone 1.5 s after (DestorySelf).</summary>
		internal static EngineHost.AnimState[] States(EngineHost.AnimState attack)
		{
			return new[]
			{
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("move", 0.8f, true),
				new EngineHost.AnimState("run", 0.6f, true),
				attack,
				new EngineHost.AnimState("discover", 0.4f, false, "idle"),
				new EngineHost.AnimState("beAttackedA", 0.3f, false, "idle"),
				new EngineHost.AnimState("beAttackedB", 0.3f, false, "idle"),
				new EngineHost.AnimState("beKnockedDown", 0.6f, true).When("IsDead", 1, "idle").When("IsDead", 2, "die"),
				new EngineHost.AnimState("die", 1.5f, false).Event(1.4f, "DestorySelf"),
				new EngineHost.AnimState("talking", 1f, false, "idle")
			};
		}

		static GameObject Slime()
		{
			GameObject go = Monster("slime", "Slime", new Vector2(0.6f, 0.5f));
			MonsterData data = go.GetComponent<MonsterData>();
			data.hp = 20;
			data.attack = 4;
			data.Speed = 120;
			data.Attack_Dis = 150;
			Monster monster = go.GetComponent<Monster>();
			monster.m_dropSoulNum = 2;
			go.AddComponent<AI_Slime>().needNotFoundTargetMove = false;
			return go;
		}

		static GameObject Guard()
		{
			GameObject go = Monster("castle_guard", "CastleGuard", new Vector2(0.5f, 1.1f));
			MonsterData data = go.GetComponent<MonsterData>();
			data.hp = 80;
			data.attack = 8;
			data.defence = 2;
			data.Speed = 100;
			data.Attack_Dis = 120;
			go.AddComponent<MonsterAI>().needNotFoundTargetMove = false;
			return go;
		}

		/// <summary>A monster of that name on the controller of that name, its body of that size.</summary>
		internal static GameObject Monster(string name, string controller, Vector2 body)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<NetworkIdentity>();
			go.AddComponent<Rigidbody2D>();
			Build.Animator(go, controller);

			GameObject noumenon = Build.Child(go.transform, "noumenon");
			BoxCollider2D bodyBox = noumenon.AddComponent<BoxCollider2D>();
			bodyBox.size = body;
			bodyBox.offset = new Vector2(0f, body.y / 2f);
			noumenon.AddComponent<BodyCollideDetector>().special_beAtkEffect = string.Empty;
			GameObject damage = Build.Child(noumenon.transform, "damageObject", body.x / 2f, body.y / 2f);
			BoxCollider2D hit = damage.AddComponent<BoxCollider2D>();
			hit.isTrigger = true;
			hit.size = new Vector2(0.6f, 0.4f);
			hit.enabled = false;
			damage.AddComponent<DamageInfo>();
			damage.tag = "eDamage_collider";
			Build.Child(noumenon.transform, "dialogBox", 0f, body.y + 0.3f);
			Build.Child(noumenon.transform, "body").AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			BoxCollider2D feet = Build.Child(go.transform, "shadow").AddComponent<BoxCollider2D>();
			feet.isTrigger = true;
			// its depth: a hit box reaches it 0.2 above or below its feet
			feet.size = new Vector2(body.x, 0.4f);
			// the walls and closed gates it meets stop its moves
			feet.gameObject.AddComponent<MoveCollideDetector>();

			MonsterData data = go.AddComponent<MonsterData>();
			data.Name = name;
			data.Reserve = string.Empty;
			data.Attack_Data = new List<MonsterData.ActionData> { new MonsterData.ActionData { action = "attack0", damage_width = 0.4f } };
			go.AddComponent<MonsterAnim>();
			Monster monster = go.AddComponent<Monster>();
			monster.m_isCanKonckBack = true;
			// a killing blow lays it down at once
			monster.m_isCanFellDown = false;
			monster.unLockEquipList = new List<Equipment>();
			monster.unLockPropsList = new List<Props>();
			return go;
		}
	}
}
