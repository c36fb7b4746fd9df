// The bosses, the things they cast and call, their animator controllers, and the gold chest a boss room
// drops. Each boss is a Monster with the creature layout of MonsterPrefabs.Monster, made a boss (m_isBoss:
// its death goes to its BossAI, which tells the room), its numbers (MonsterData), its anim class and its BossAI
// kind; its controller has the states, events and hit windows its code plays and reads.
// - "Monsters/Bosses/devil_spider": AI_Boss_DevilSpider (BossDevilSpiderAnim) wakes when a hero comes within 12
//   on x; it bites (attack0), spits a poisoned web (attack1), rains poison (attack2: three
//   Anim_SpiderPoisonBullet_DevilSpider) and lays an egg (attack3, MsgBornEggs) that hatches a spiderling.
// - "Monsters/Bosses/Beettarius_C" and "_D": the nightmare guards (AI_Boss_Beettarius_C, _D), waiting for the
//   painting's end; they lunge (attack0, DashFront), thrust (attack1), C leaps (attack2) and D runs and charges
//   (run, dashAttack); angry below 38% hp (their anger_gas and anger_halo play), they raise demon power
//   (skill, EvtBeginDemonAoe: eight "demon_power_explode" effects round them).
// - "Monsters/Bosses/death_lord": AI_Boss_DeathLord (BossDeathLordAnim), asleep (unactivated) until the
//   intro: he runs in, speaks his lines and rises (born); he swings (attack0, EndAttack0), charges (attack1,
//   EndAttack1Move) and throws his hook (attack2: BornReapHook casts a DeathLordBoomerang, EndAttack2); dead,
//   he speaks his last lines.
// - "Monsters/Bosses/the_puppy": AI_Boss_The_Puppy, a huge hungry dog with its move_collide, which bites
//   (attack0) and howls (attack1); "_level2" is the same dog made stronger (ThePuppyStrongerOnLevel2).
// - "Monsters/Bosses/goblin_king": GoblinKing_AI, the king on his tank pushed by three drudges (children king,
//   tank, drudgery0-2): the tank rolls at the heroes (move, its axe box a GoblinKing_DamageObject), stops, the
//   king calls soldiers (castle guards stand in for them) and the tank fires bombs (GoblinKing_TankFire,
//   bornFlyBomb); when it is beaten the tank breaks and the king falls.
// - "Monsters/Bosses/slime_king": AI_Boss_Slime_King, the black slime born out of the goblin king's tank
//   (born), which it breaks (Slime_King_Break_Tank).
// - The goblin crew ("GoblinCrew" controller): the king and his drudges as they stand in the rooms' openings.
// Effects the bosses ask EffectsMgr for by name are prefabs at "Effects/Bosses/<name>" (EffectPaths); the
// rooms hand them to EffectsMgr.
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
		public const string BeettariusCPath = "Monsters/Bosses/Beettarius_C";
		public const string BeettariusDPath = "Monsters/Bosses/Beettarius_D";
		public const string DeathLordPath = "Monsters/Bosses/death_lord";
		public const string BoomerangPath = "Monsters/Bosses/death_lord_hook";
		public const string PuppyPath = "Monsters/Bosses/the_puppy";
		public const string PuppyLevel2Path = "Monsters/Bosses/the_puppy_level2";
		public const string GoblinKingPath = "Monsters/Bosses/goblin_king";
		public const string TankBombPath = "Monsters/Bosses/goblin_tank_bomb";
		public const string SlimeKingPath = "Monsters/Bosses/slime_king";
		public const string EffectsPath = "Effects/Bosses/";
		static readonly string[] EffectNames = { "demon_power_explode", "runningEffect", "JumpOnGroundEffect", "blood_spread_effect", "summon_effect" };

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
				new EngineHost.AnimState("fall", 0.3f, false).Event(0.29f, "DestorySelf"),
				new EngineHost.AnimState("explode", 0.4f, false).Enable("noumenon/damageObject", 0f, 0.3f).Event(0.39f, "DestorySelf"));
			EngineHost.RegisterAnimatorStates("GoblinTank",
				new EngineHost.AnimState("idle", 1f, true), new EngineHost.AnimState("move", 0.8f, true),
				new EngineHost.AnimState("fire", 0.8f, false, "idle").Event(0.3f, "bornFlyBomb"),
				new EngineHost.AnimState("break", 1f, true));
			EngineHost.RegisterAnimatorStates("Beettarius", States(
				new EngineHost.AnimState("attack0", 0.8f, false, "idle").Event(0.2f, "DashFront", "6_0.2").Enable("noumenon/damageObject", 0.2f, 0.45f),
				new EngineHost.AnimState("attack1", 1f, false, "idle").Enable("noumenon/damageObject", 0.4f, 0.7f),
				new EngineHost.AnimState("attack2", 1.2f, false, "idle").Event(0.3f, "DashFront", "8_0.4").Enable("noumenon/damageObject", 0.6f, 0.8f),
				new EngineHost.AnimState("dashAttack", 1f, false, "idle").Event(0.1f, "DashFront", "10_0.4").Enable("noumenon/damageObject", 0.1f, 0.5f),
				new EngineHost.AnimState("skill", 1.5f, false, "idle").Event(0.8f, "EvtBeginDemonAoe")));
			EngineHost.RegisterAnimatorStates("DeathLord", States(
				new EngineHost.AnimState("attack0", 0.9f, false, "idle").Enable("noumenon/damageObject", 0.3f, 0.6f).Event(0.85f, "EndAttack0"),
				new EngineHost.AnimState("attack1", 1.2f, false, "idle").Enable("noumenon/damageObject", 0.2f, 1f).Event(1.15f, "EndAttack1Move"),
				new EngineHost.AnimState("attack2", 1f, false, "idle").Event(0.4f, "BornReapHook").Event(0.95f, "EndAttack2")));
			EngineHost.RegisterAnimatorStates("DeathLordHook",
				new EngineHost.AnimState("flying", 0.5f, true).Enable("noumenon/damageObject", 0f, 0.5f),
				new EngineHost.AnimState("fall", 0.6f, false).Event(0.3f, "fallStop").Event(0.55f, "DestorySelf"));
			EngineHost.RegisterAnimatorStates("ThePuppy", States(
				new EngineHost.AnimState("attack0", 0.8f, false, "idle").Enable("noumenon/damageObject", 0.3f, 0.6f),
				new EngineHost.AnimState("attack1", 1.5f, false, "idle")));
			EngineHost.RegisterAnimatorStates("GoblinCrew",
				new EngineHost.AnimState("idle", 1f, true), new EngineHost.AnimState("move", 0.8f, true),
				new EngineHost.AnimState("run", 0.6f, true), new EngineHost.AnimState("discover", 0.8f, false, "idle"),
				new EngineHost.AnimState("silence", 1f, true), new EngineHost.AnimState("excited", 1f, true),
				new EngineHost.AnimState("angry", 1f, true), new EngineHost.AnimState("fire", 0.8f, false, "idle"),
				new EngineHost.AnimState("shocked", 0.6f, true), new EngineHost.AnimState("push", 0.8f, true),
				new EngineHost.AnimState("pushHeavily", 0.6f, true), new EngineHost.AnimState("exhausted", 1f, true),
				new EngineHost.AnimState("beKnockedDown", 1f, true), new EngineHost.AnimState("break", 1f, true),
				new EngineHost.AnimState("die", 1f, true));
			EngineHost.RegisterAnimatorStates("SlimeKing", States(
				new EngineHost.AnimState("unactivated", 1f, true),
				new EngineHost.AnimState("attack0", 1f, false, "idle").Enable("noumenon/damageObject", 0.4f, 0.7f)));
			EngineHost.RegisterPrefab(SlimeKingPath, () =>
			{
				GameObject go = Boss<MonsterAnim>("slime_king", "SlimeKing", new Vector2(2f, 1.6f), 550, 13, 100);
				go.AddComponent<AI_Boss_Slime_King>();
				return go;
			});
			EngineHost.RegisterPrefab(GoblinKingPath, GoblinKing);
			EngineHost.RegisterPrefab(TankBombPath, () =>
			{
				// the tank throws it with its damage set, its burst hurts heroes at the blasts' depth; the hall's
				// looping keeps what is named "Bomb" (GoblinKing_TileLooping)
				Anim_Bomb bomb = Cast<Anim_Bomb>("goblin_tank_Bomb");
				Transform burst = bomb.transform.Find("noumenon/damageObject");
				burst.tag = "eDamage_collider";
				burst.GetComponent<DamageInfo>().damage_width = 0.6f;
				return bomb.gameObject;
			});
			EngineHost.RegisterPrefab(DeathLordPath, DeathLord);
			EngineHost.RegisterPrefab(BoomerangPath, () => Cast<DeathLordBoomerang>("death_lord_hook", "DeathLordHook").gameObject);
			EngineHost.RegisterPrefab(PuppyPath, () => Puppy("the_puppy"));
			EngineHost.RegisterPrefab(PuppyLevel2Path, () => Puppy("the_puppy_level2"));
			EngineHost.RegisterAnimatorStates("BossEffect",
				new EngineHost.AnimState("play", 0.4f, true).Enable("noumenon/damageObject", 0.1f, 0.3f));
			foreach (string name in EffectNames)
			{
				string n = name;
				EngineHost.RegisterPrefab(EffectsPath + n, () => Effect(n));
			}
			EngineHost.RegisterPrefab(BeettariusCPath, () => Beettarius<AI_Boss_Beettarius_C>("Beettarius_C"));
			EngineHost.RegisterPrefab(BeettariusDPath, () => Beettarius<AI_Boss_Beettarius_D>("Beettarius_D"));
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
		/// speed, its hit box low in the heroes' reach (to reach, in hundredths); souls drop when it dies.</summary>
		internal static GameObject Boss<TAnim>(string name, string controller, Vector2 body, int hp, int attack, int speed, int reach = 300)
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
			data.Attack_Dis = reach;
			MonsterKinds.Reach(go, body, reach);
			Monster monster = go.GetComponent<Monster>();
			monster.m_isBoss = true;
			monster.m_isCanKonckBack = false;
			monster.m_dropSoulNum = 5;
			monster.m_dropSoulProb = 100;
			monster.m_dropBigSoulNum = 1;
			return go;
		}

		/// <summary>A hit box (damageObject) under a noumenon, off until a clip's window opens it.</summary>
		static GameObject HitBox(Transform noumenon, Vector2 size, float x, float y)
		{
			GameObject damage = Build.Child(noumenon, "damageObject", x, y);
			BoxCollider2D hit = damage.AddComponent<BoxCollider2D>();
			hit.isTrigger = true;
			hit.size = size;
			hit.enabled = false;
			damage.AddComponent<DamageInfo>();
			return damage;
		}

		/// <summary>A thing a creature casts (Extra_DamageObject's extra_damageObject): a FlyingObj of type T
		/// with the noumenon, its hit box and the shadow, on the "Bullet" controller (or its own).</summary>
		internal static T Cast<T>(string name, string controller = "Bullet") where T : FlyingObj
		{
			GameObject go = new GameObject(name);
			go.AddComponent<Entity>();
			// a hit shows its spark where the cast's body is (BodyCollideDetector.ShowEffect)
			go.AddComponent<Rigidbody2D>();
			Build.Animator(go, controller);
			GameObject noumenon = Build.Child(go.transform, "noumenon");
			Build.Child(noumenon.transform, "body").AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			HitBox(noumenon.transform, new Vector2(0.6f, 0.4f), 0f, 0f);
			BoxCollider2D feet = Build.Child(go.transform, "shadow").AddComponent<BoxCollider2D>();
			feet.isTrigger = true;
			feet.size = new Vector2(0.4f, 0.4f);
			T cast = go.AddComponent<T>();
			cast.cast_audio_name = string.Empty;
			return cast;
		}

		static GameObject DevilSpider()
		{
			// its bite and web reach a hero 3.5 to 7 ahead
			GameObject go = Boss<BossDevilSpiderAnim>("devil_spider", "DevilSpider", new Vector2(2.4f, 1.4f), 600, 12, 150, 700);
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

		static GameObject GoblinKing()
		{
			GameObject go = Boss<MonsterAnim>("goblin_king", "GoblinCrew", new Vector2(3f, 2f), 500, 10, 100);
			go.transform.Find("noumenon").gameObject.AddComponent<GoblinKing_BodyCollideDetector>();
			GoblinKing_AI ai = go.AddComponent<GoblinKing_AI>();
			ai.king = GoblinCrew(go.transform, "king", 0f, 2f).transform;
			ai.drudgery0 = GoblinCrew(go.transform, "drudgery0", 2f, 0.4f).transform;
			ai.drudgery1 = GoblinCrew(go.transform, "drudgery1", 2f, 0f).transform;
			ai.drudgery2 = GoblinCrew(go.transform, "drudgery2", 2f, -0.4f).transform;
			foreach (Transform t in new[] { ai.king, ai.drudgery0, ai.drudgery1, ai.drudgery2 })
				Object.DestroyImmediate(t.GetComponent<NetworkIdentity>());
			ai.tank_move_speed = 3f;
			ai.tank_dash_speed = 6f;
			ai.tank_axe_damage = 15;
			ai.tank_bomb_damage = 10;
			ai.goblin_soldier_prefab = EngineHost.Prefab(MonsterPrefabs.GuardPath);
			ai.goblin_shooter_prefab = EngineHost.Prefab(MonsterPrefabs.GuardPath);
			ai.goblin_berserker_prefab = EngineHost.Prefab(MonsterPrefabs.GuardPath);

			GameObject tank = Build.Child(go.transform, "tank");
			tank.AddComponent<SpriteRenderer>().sprite = Build.Sprite("goblin_tank");
			ai.tank = tank.transform;
			Build.Animator(tank, "GoblinTank");
			// the axe sweeps the hall from side to side (its damage_width reaches every depth)
			GameObject axe = HitBox(Build.Child(tank.transform, "noumenon").transform, new Vector2(0.8f, 2f * StagesScene.HalfHeight), -1.6f, 0f);
			axe.GetComponent<BoxCollider2D>().enabled = true;
			axe.tag = "eDamage_collider";
			axe.AddComponent<GoblinKing_AxeCollideDetector>();
			GoblinKing_DamageObject axeDamage = axe.AddComponent<GoblinKing_DamageObject>();
			axeDamage.boss_ai = ai;
			axeDamage.boss_tank_animator = tank.GetComponent<Animator>();
			axeDamage.hero_collide_break_ent = Build.Child(tank.transform, "hero_collide_break_ent").AddComponent<BoxCollider2D>();
			axeDamage.hero_collide_break_ent.enabled = false;
			GoblinKing_TankFire fire = tank.AddComponent<GoblinKing_TankFire>();
			fire.king_ai = ai;
			fire.bomb_prefab = EngineHost.Prefab(TankBombPath);
			return go;
		}

		static GameObject DeathLord()
		{
			GameObject go = Boss<BossDeathLordAnim>("death_lord", "DeathLord", new Vector2(0.8f, 1.8f), 700, 16, 220);
			AI_Boss_DeathLord ai = go.AddComponent<AI_Boss_DeathLord>();
			// his guards rise with him only when more than one hero came
			ai.monster_list = new List<GameObject>();
			ai.m_startDialog = Build.Langs("Who dares to wake me?", "谁敢唤醒我？", "Your souls will serve the crypt.", "你们的灵魂将侍奉这座墓室。");
			ai.m_deadDialog = Build.Langs("Death... is not the end...", "死亡……并不是终点……");
			Extra_DamageObject extra = go.AddComponent<Extra_DamageObject>();
			extra.extra_damageObject = EngineHost.Prefab(BoomerangPath);
			extra.fly_Dist = 6f;
			return go;
		}

		static GameObject Puppy(string name)
		{
			GameObject go = Boss<MonsterAnim>(name, "ThePuppy", new Vector2(2f, 1.4f), 450, 12, 250);
			go.AddComponent<AI_Boss_The_Puppy>();
			Build.Child(go.transform, "move_collide").AddComponent<BoxCollider2D>().size = new Vector2(2f, 0.5f);
			if (name.EndsWith("level2"))
				go.AddComponent<ThePuppyStrongerOnLevel2>();
			return go;
		}

		/// <summary>One of the goblin crew, standing in a room: an entity on the "GoblinCrew" controller.</summary>
		internal static Animator GoblinCrew(Transform parent, string name, float x, float y)
		{
			GameObject go = Build.Child(parent, name, x, y);
			go.AddComponent<NetworkIdentity>();
			Build.Child(go.transform, "noumenon").AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			Build.Child(go.transform, "shadow");
			go.AddComponent<Entity>();
			return Build.Animator(go, "GoblinCrew");
		}

		/// <summary>A nightmare guard (its name holds "Beettarius": Nightmare leaves its hp as it is), with the
		/// particles of its anger.</summary>
		static GameObject Beettarius<T>(string name) where T : BossAI
		{
			GameObject go = Boss<MonsterAnim>(name, "Beettarius", new Vector2(0.8f, 1.6f), 500, 14, 200);
			T ai = go.AddComponent<T>();
			Build.Set(ai, "anger_gas", Build.Child(go.transform, "anger_gas").AddComponent<ParticleSystem>());
			Build.Set(ai, "anger_halo", Build.Child(go.transform, "anger_halo").AddComponent<ParticleSystem>());
			return go;
		}

		/// <summary>An effect EffectsMgr hands out by name: it plays once round and goes back to the cache;
		/// its hit box (noumenon/damageObject) is out in the middle of it. Demon power is a DemonPowerExplode.</summary>
		static GameObject Effect(string name)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			Build.Animator(go, "BossEffect");
			GameObject noumenon = Build.Child(go.transform, "noumenon");
			HitBox(noumenon.transform, new Vector2(1f, 0.6f), 0f, 0f).tag = "eDamage_collider";
			Effect_Animator effect = name == "demon_power_explode" ? go.AddComponent<DemonPowerExplode>() : go.AddComponent<Effect_Animator>();
			effect.effect_se = string.Empty;
			return go;
		}

		/// <summary>Hands the bosses' effects to EffectsMgr (once).</summary>
		internal static void GiveEffects()
		{
			EffectsMgr effects = GameObject.Find("system").GetComponentInChildren<EffectsMgr>();
			foreach (string name in EffectNames)
			{
				if (!effects.effects_prefab.Contains(EngineHost.Prefab(EffectsPath + name)))
					effects.effects_prefab.Add(EngineHost.Prefab(EffectsPath + name));
			}
		}

		/// <summary>The gold chest a boss room drops when its bosses are dead: a chest opened with the pick-up
		/// key, with more in it than the stages' and a piece of equipment.</summary>
		static GameObject GoldChest()
		{
			return ChestPrefabs.Chest<Chest>("gold_chest", Build.Lang("Gold chest", "金宝箱"), 3, 8, 2, 100).gameObject;
		}
	}
}
