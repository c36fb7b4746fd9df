// The bosses, the things they cast and call, their animator controllers, and the gold chest a boss room
// drops. Each boss is a Monster with the creature layout of MonsterPrefabs.Monster, made a boss (m_isBoss:
// its death goes to its BossAI, which tells the room), its numbers (MonsterData), its anim class and its BossAI
// kind; its controller has the states, events and hit windows its code plays and reads.
// - "Monsters/Bosses/devil_spider": AI_Boss_DevilSpider (BossDevilSpiderAnim) wakes when a hero comes within 12
//   on x; it bites (attack0), spits a poisoned web (attack1), rains poison (attack2: three
//   Anim_SpiderPoisonBullet_DevilSpider) and lays an egg (attack3, MsgBornEggs) that hatches a spiderling.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class BossPrefabs
	{
		public const string DevilSpiderPath = "Monsters/Bosses/devil_spider";
		public const string SpiderEggPath = "Monsters/Bosses/devil_spider_egg";
		public const string SpiderlingPath = "Monsters/Bosses/spiderling";
		public const string SpiderVenomPath = "Monsters/Bosses/devil_spider_venom";
		public const string GoldChestPath = "Items/gold_chest";

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates("DevilSpider", States(
				new EngineHost.AnimState("attack0", 0.8f, false, "idle").Enable("noumenon/damageObject", 0.3f, 0.5f),
				new EngineHost.AnimState("attack1", 1f, false, "idle").Enable("noumenon/damageObject", 0.4f, 0.7f),
				new EngineHost.AnimState("attack2", 1.2f, false, "idle").Event(0.4f, "bornExtraDamageObj", Creature.CreatureType.Enemy)
					.Event(0.6f, "bornExtraDamageObj", Creature.CreatureType.Enemy).Event(0.8f, "bornExtraDamageObj", Creature.CreatureType.Enemy),
				new EngineHost.AnimState("attack3", 1.5f, false, "idle").Event(1f, "MsgBornEggs")));
			EngineHost.RegisterAnimatorStates("SpiderEgg",
				new EngineHost.AnimState("born", 0.5f, false, "idle"),
				new EngineHost.AnimState("idle", 3f, false, "hatch"),
				new EngineHost.AnimState("hatch", 0.5f, false, "die").Event(0.2f, "BornSpider"),
				new EngineHost.AnimState("die", 0.5f, true).Event(0.4f, "DestorySelf"));
			EngineHost.RegisterAnimatorStates("Bullet",
				new EngineHost.AnimState("born", 0.1f, false, "flying"),
				new EngineHost.AnimState("flying", 1f, true),
				new EngineHost.AnimState("hit", 0.3f, false).Enable("noumenon/damageObject", 0f, 0.2f).Event(0.29f, "DestorySelf"),
				new EngineHost.AnimState("fall", 0.3f, false).Event(0.29f, "DestorySelf"));
			EngineHost.RegisterAnimatorStates("GoldChest",
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("fall", 0.5f, false, "idle"));
			EngineHost.RegisterPrefab(DevilSpiderPath, DevilSpider);
			EngineHost.RegisterPrefab(SpiderEggPath, SpiderEgg);
			EngineHost.RegisterPrefab(SpiderlingPath, Spiderling);
			EngineHost.RegisterPrefab(SpiderVenomPath, SpiderVenom);
			EngineHost.RegisterPrefab(GoldChestPath, GoldChest);
		}

		/// <summary>A boss controller's states: a monster's (idle, moves, attacks, hits, falls, death) and
		/// the boss's own, which take the place of the plain ones of the same name.</summary>
		internal static EngineHost.AnimState[] States(params EngineHost.AnimState[] own)
		{
			List<EngineHost.AnimState> states = new List<EngineHost.AnimState>(own);
			List<string> names = new List<string>();
			foreach (EngineHost.AnimState state in own)
				names.Add(StateName(state));
			EngineHost.AnimState[] plain =
			{
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("move", 0.8f, true),
				new EngineHost.AnimState("run", 0.6f, true),
				new EngineHost.AnimState("attack0", 0.8f, false, "idle"),
				new EngineHost.AnimState("attack1", 0.8f, false, "idle"),
				new EngineHost.AnimState("attack2", 0.8f, false, "idle"),
				new EngineHost.AnimState("attack3", 0.8f, false, "idle"),
				new EngineHost.AnimState("skill", 1f, false, "idle"),
				new EngineHost.AnimState("dashAttack", 0.8f, false, "idle"),
				new EngineHost.AnimState("discover", 0.6f, false, "idle"),
				new EngineHost.AnimState("born", 1f, false, "idle"),
				new EngineHost.AnimState("unactivated", 1f, true),
				new EngineHost.AnimState("talking", 1f, false, "idle"),
				new EngineHost.AnimState("beAttackedA", 0.3f, false, "idle"),
				new EngineHost.AnimState("beAttackedB", 0.3f, false, "idle"),
				new EngineHost.AnimState("beKnockedDown", 0.6f, true).When("IsDead", 1, "idle").When("IsDead", 2, "die"),
				new EngineHost.AnimState("die", 1f, true)
			};
			foreach (EngineHost.AnimState state in plain)
			{
				if (!names.Contains(StateName(state)))
					states.Insert(StateName(state) == "idle" ? 0 : states.Count, state);
			}
			return states.ToArray();
		}

		/// <summary>A state's short name (the table keeps its name to itself).</summary>
		static string StateName(EngineHost.AnimState state)
		{
			string name = (string)typeof(EngineHost.AnimState).GetField("Name", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(state);
			return name.Substring(name.LastIndexOf('.') + 1);
		}

		/// <summary>A boss: a monster of that name on that controller with its anim class, hp, attack and
		/// speed; souls drop when it dies.</summary>
		internal static GameObject Boss<TAnim>(string name, string controller, Vector2 body, int hp, int attack, int speed)
			where TAnim : MonsterAnim
		{
			GameObject go = MonsterPrefabs.Monster(name, controller, body);
			if (typeof(TAnim) != typeof(MonsterAnim))
			{
				Object.DestroyImmediate(go.GetComponent<MonsterAnim>());
				go.AddComponent<TAnim>();
			}
			MonsterData data = go.GetComponent<MonsterData>();
			data.hp = hp;
			data.attack = attack;
			data.defence = 2;
			data.Speed = speed;
			data.Attack_Dis = 300;
			Monster monster = go.GetComponent<Monster>();
			monster.m_isBoss = true;
			monster.m_isCanKonckBack = false;
			monster.m_dropSoulNum = 5;
			monster.m_dropSoulProb = 100;
			monster.m_dropBigSoulNum = 1;
			return go;
		}

		/// <summary>A thing a creature casts (Extra_DamageObject's extra_damageObject): a FlyingObj of type T
		/// with the noumenon, its hit box and the shadow, on the "Bullet" controller.</summary>
		internal static T Cast<T>(string name) where T : FlyingObj
		{
			GameObject go = new GameObject(name);
			go.AddComponent<Entity>();
			Build.Animator(go, "Bullet");
			GameObject noumenon = Build.Child(go.transform, "noumenon");
			Build.Child(noumenon.transform, "body").AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			GameObject damage = Build.Child(noumenon.transform, "damageObject");
			BoxCollider2D hit = damage.AddComponent<BoxCollider2D>();
			hit.isTrigger = true;
			hit.size = new Vector2(0.6f, 0.4f);
			hit.enabled = false;
			damage.AddComponent<DamageInfo>();
			BoxCollider2D feet = Build.Child(go.transform, "shadow").AddComponent<BoxCollider2D>();
			feet.isTrigger = true;
			feet.size = new Vector2(0.4f, 0.4f);
			T cast = go.AddComponent<T>();
			cast.cast_audio_name = string.Empty;
			return cast;
		}

		static GameObject DevilSpider()
		{
			GameObject go = Boss<BossDevilSpiderAnim>("devil_spider", "DevilSpider", new Vector2(2.4f, 1.4f), 600, 12, 150);
			AI_Boss_DevilSpider ai = go.AddComponent<AI_Boss_DevilSpider>();
			ai.spider_egg_prefab = EngineHost.Prefab(SpiderEggPath);
			Extra_DamageObject extra = go.AddComponent<Extra_DamageObject>();
			extra.extra_damageObject = EngineHost.Prefab(SpiderVenomPath);
			return go;
		}

		static GameObject SpiderVenom()
		{
			Anim_SpiderPoisonBullet_DevilSpider venom = Cast<Anim_SpiderPoisonBullet_DevilSpider>("devil_spider_venom");
			venom.start_height = 4f;
			venom.debuffType = Debuff.DebuffType.Poisoned;
			venom.center_offset = new Vector2(6f, 0f);
			venom.radius = 3f;
			venom.degree = 60f;
			return venom.gameObject;
		}

		static GameObject SpiderEgg()
		{
			GameObject go = MonsterPrefabs.Monster("devil_spider_egg", "SpiderEgg", new Vector2(0.5f, 0.5f));
			MonsterData data = go.GetComponent<MonsterData>();
			data.hp = 10;
			data.attack = 1;
			AI_Spider_Egg egg = go.AddComponent<AI_Spider_Egg>();
			egg.spider_prefab_list = new List<GameObject> { EngineHost.Prefab(SpiderlingPath) };
			go.GetComponent<Monster>().m_isCanKonckBack = false;
			return go;
		}

		static GameObject Spiderling()
		{
			GameObject go = MonsterPrefabs.Monster("spiderling", "Slime", new Vector2(0.5f, 0.4f));
			MonsterData data = go.GetComponent<MonsterData>();
			data.hp = 12;
			data.attack = 3;
			data.Speed = 160;
			data.Attack_Dis = 150;
			go.AddComponent<AI_Slime>().needNotFoundTargetMove = false;
			return go;
		}

		/// <summary>The gold chest a boss room drops when its bosses are dead.</summary>
		static GameObject GoldChest()
		{
			GameObject go = new GameObject("gold_chest");
			go.AddComponent<NetworkIdentity>();
			go.AddComponent<SpriteRenderer>().sprite = Build.Sprite("gold_chest");
			Build.Animator(go, "GoldChest");
			return go;
		}
	}
}
