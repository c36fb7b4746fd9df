// The beasts of level 2's courtyard ("Monsters/<name>"), each a MonsterKinds kind with its AI and clips:
// - wolf: comes at the hero most level with it and lunges; werewolf: strikes, dashes from a run, and bites
//   (skill), healing itself on a bite that lands;
// - zombie_boar: charges from afar (its run hurts) and gores; ostricock: circles the hero and pecks three times;
// - rollingmon: rolls (its run hurts) or hops at the hero, and gets up again (born); a wall turns its roll
//   (CollideWithWallDetector on its shadow, as the giant_digge_mon's);
// - missle_tortoise: shoots burning bullets (Anim_FireBullet) and hides in its shell (unactivated, run) when
//   low, taking a fifth of the damage;
// - bat: hangs (unactivated) until a hero comes near, swoops, and falls when slain (bat_die);
// - worm: digs about throwing up small stones, and bursts out of the ground at the hero (attack1);
// - dragon: bites, and breathes fire that burns (attack1 with a Burned debuff, its hit box 7 long);
// - giant_digge_mon (GiantDiggeMonAnim, GiantDiggeMon_HideSelf): scratches, rolls at the hero, digs under and
//   tackles it from below; a level 2 room holds it.
using UnityEngine;
using UnityEngine.Networking;
using static Solvenex.Host.MonsterKinds;

namespace Solvenex.Host
{
	internal static class BeastPrefabs
	{
		public const string Wolf = "Monsters/wolf";
		public const string Werewolf = "Monsters/werewolf";
		public const string ZombieBoar = "Monsters/zombie_boar";
		public const string Ostricock = "Monsters/ostricock";
		public const string Rollingmon = "Monsters/rollingmon";
		public const string Tortoise = "Monsters/missle_tortoise";
		public const string Bat = "Monsters/bat";
		public const string Worm = "Monsters/worm";
		public const string Dragon = "Monsters/dragon";
		public const string Digge = "Monsters/giant_digge_mon";

		public static void Register()
		{
			Controller("Wolf", Hit("attack0", 0.8f, 0.3f, 0.6f));
			Controller("Werewolf", Hit("attack0", 0.6f, 0.2f, 0.4f), Hit("attack1", 0.7f, 0.25f, 0.45f), Hit("skill", 0.9f, 0.3f, 0.6f),
				Hit("dashAttack", 0.8f, 0.1f, 0.45f).Event(0.1f, "DashFront", "7_0.3"));
			Controller("ZombieBoar", Hit("attack0", 0.7f, 0.2f, 0.45f), S("run", 0.6f, true).Enable("noumenon/damageObject", 0f, 0.6f));
			Controller("Ostricock", Hit("attack0", 1f, 0.05f, 0.77f));
			Controller("Rollingmon", S("attack0", 0.8f), S("attack1", 0.8f), S("born", 0.5f),
				S("run", 0.5f, true).Enable("noumenon/damageObject", 0f, 0.5f));
			Controller("MissleTortoise", Cast("attack0", 0.8f, 0.4f), S("unactivated", 1f, true), S("run", 0.5f, true));
			// slain, it falls (beKnockedDown) and bat_die lays it down at the fall's end
			Controller("Bat", Hit("attack0", 1f, 0.35f, 0.85f), S("unactivated", 1f, true), S("born", 0.6f),
				S("beKnockedDown", 0.6f, true).When("IsDead", 1, "idle"));
			Controller("Worm", S("attack0", 1f), Hit("attack1", 1f, 0.2f, 0.8f), S("born", 0.6f));
			// the bite reaches 2, the fire breath (attack1, which it uses up to 7 away and 0.4 off in depth) 7, and wide:
			// each clip gives the hit box its size
			Controller("Dragon", Reach("attack0", 0.8f, 0.3f, 0.5f, new Vector2(2f, 0.4f)), Reach("attack1", 1.2f, 0.3f, 1f, new Vector2(7f, 1f)));
			EngineHost.RegisterAnimatorStates("GiantDigge",
				S("idle", 1f, true), S("move", 0.8f, true), S("discover", 0.4f), S("die", 1f, true),
				S("beAttacked", 0.3f), Hit("scratch", 0.8f, 0.3f, 0.5f), S("changeAction", 0.5f, false, "rolling"),
				S("rolling", 0.5f, true).Enable("noumenon/damageObject", 0f, 0.5f), S("dizzyAfterRolling", 1.5f),
				S("dig", 0.6f, false, "moveUnderground"), S("moveUnderground", 1f, true), Hit("tackle", 0.8f, 0.1f, 0.4f));

			EngineHost.RegisterPrefab(Wolf, () => Kind<AI_Wolf>("wolf", "Wolf", new Vector2(0.8f, 0.6f), 40, 7, 1, 150, 150));
			EngineHost.RegisterPrefab(Werewolf, () => Kind<AI_Werewolf>("werewolf", "Werewolf", new Vector2(0.6f, 1.3f), 120, 12, 3, 130, 160, 2));
			EngineHost.RegisterPrefab(ZombieBoar, () => Kind<AI_ZombieBoar>("zombie_boar", "ZombieBoar", new Vector2(1f, 0.8f), 80, 10, 2, 120, 180));
			EngineHost.RegisterPrefab(Ostricock, () => Kind<AI_Ostricock>("ostricock", "Ostricock", new Vector2(0.6f, 1.1f), 50, 6, 1, 160, 130));
			EngineHost.RegisterPrefab(Rollingmon, () => WallBouncing(Kind<AI_Rollingmon>("rollingmon", "Rollingmon", new Vector2(0.6f, 0.6f), 45, 8, 2, 100, 100)));
			EngineHost.RegisterPrefab(Tortoise, () =>
			{
				GameObject go = Kind<AI_MissleTortoise>("missle_tortoise", "MissleTortoise", new Vector2(0.9f, 0.6f), 70, 8, 4, 80, 500);
				Shoots(go, Flying.FireBullet);
				return go;
			});
			EngineHost.RegisterPrefab(Bat, () => Kind<AI_Bat>("bat", "Bat", new Vector2(0.5f, 0.4f), 20, 5, 0, 180, 300));
			EngineHost.RegisterPrefab(Worm, () =>
			{
				GameObject go = Kind<AI_Worm>("worm", "Worm", new Vector2(0.6f, 1.2f), 60, 9, 2, 150, 250);
				AI_Worm worm = go.GetComponent<AI_Worm>();
				worm.head = go.transform.Find("noumenon/body");
				worm.hide_sign = Build.Child(go.transform, "hide_sign").transform;
				return go;
			});
			EngineHost.RegisterPrefab(Dragon, () =>
			{
				GameObject go = Kind<AI_Dragon>("dragon", "Dragon", DragonBody, 150, 12, 4, 110, 200, 3);
				go.GetComponent<MonsterData>().Attack_Data.Find(a => a.action == "attack1").damage_width = 0.6f;
				return go;
			});
			EngineHost.RegisterPrefab(Digge, DiggeKind);

			Place("level_2_stage_LEFT_Right", Wolf, 3f, 0f);
			Place("level_2_stage_LEFT_Right", Wolf, 4f, -1f);
			Place("level_2_stage_LEFT_Right", Ostricock, 5f, 1f);
			Place("level_2_stage_UP_Right", ZombieBoar, 5f, 0f);
			Place("level_2_stage_UP_Right", Bat, 3f, 1.5f);
			Place("level_2_stage_UP_Right", Tortoise, 6f, -1f);
			Place("level_2_stage_DOWN_Right", Rollingmon, 3f, 0f);
			Place("level_2_stage_DOWN_Right", Worm, 5f, -1f);
			Place("level_2_stage_DOWN_Right", Werewolf, 6f, 1f);
			Place("level_2_room_LEFT", Dragon, 4f, 0f);
			Place("level_2_room_UP", Digge, 4f, 0f);
		}

		static readonly Vector2 DragonBody = new Vector2(1.2f, 1.2f);

		/// <summary>A dragon's blow: its clip gives the hit box that size, reaching as far as Kind lays a kind's of that
		/// reach.</summary>
		static EngineHost.AnimState Reach(string name, float length, float from, float to, Vector2 size)
		{
			return S(name, length).Enable("noumenon/damageObject", from, to, size, new Vector2((size.x - DragonBody.x) / 2f, 0f));
		}

		/// <summary>A kind that turns when it rolls into a wall: its shadow tells it which side it met ("collideWall").</summary>
		static GameObject WallBouncing(GameObject go)
		{
			go.transform.Find("shadow").gameObject.AddComponent<CollideWithWallDetector>();
			return go;
		}

		static GameObject DiggeKind()
		{
			GameObject go = WallBouncing(Kind<GiantDiggeMonAI>("giant_digge_mon", "GiantDigge", new Vector2(1.4f, 1.4f), 300, 14, 5, 90, 180, 4));
			Anim<GiantDiggeMonAnim>(go);
			go.GetComponent<Monster>().m_isCanKonckBack = false;
			go.AddComponent<GiantDiggeMon_HideSelf>().hide_sign = Build.Child(go.transform, "hide_sign").transform;
			return go;
		}
	}
}
