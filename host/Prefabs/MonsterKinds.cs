// What the monster builders of Goblins.cs, Beasts.cs and Plants.cs share: a kind's animator table (the states
// every MonsterAnim plays, from MonsterPrefabs.States, and the kind's own), a kind built on MonsterPrefabs'
// creature layout with its numbers, the shooting part (Extra_DamageObject, whose clip event casts the flying
// object) and a kind put in a stage by its scene name. For `screen`: the state a monster is seen in and the
// debuffs a creature carries.
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex.Host
{
	internal static class MonsterKinds
	{
		/// <summary>Every state name of the monster tables, the common ones first.</summary>
		static readonly List<string> StateNames = new List<string>
		{
			"idle", "move", "run", "attack0", "attack1", "attack2", "attack3", "skill", "dashAttack", "discover",
			"born", "unactivated", "beAttackedA", "beAttackedB", "beKnockedDown", "die", "talking"
		};

		/// <summary>Registers the flying objects, effects and debuffs, then the kinds and their places.</summary>
		public static void Register()
		{
			Names.Clear();
			Flying.Register();
			GoblinPrefabs.Register();
			BeastPrefabs.Register();
			PlantPrefabs.Register();
		}

		/// <summary>The names of MonsterPrefabs.States' states, in its order (the attack given in between).</summary>
		static readonly string[] CommonNames = { "idle", "move", "run", "", "discover", "beAttackedA", "beAttackedB", "beKnockedDown", "die", "talking" };

		static readonly Dictionary<EngineHost.AnimState, string> Names = new Dictionary<EngineHost.AnimState, string>();

		/// <summary>A state of a monster's table (its name kept for `screen`).</summary>
		public static EngineHost.AnimState S(string name, float length, bool loop = false, string next = "idle")
		{
			if (!StateNames.Contains(name))
				StateNames.Add(name);
			EngineHost.AnimState state = new EngineHost.AnimState(name, length, loop, loop ? null : next);
			Names[state] = name;
			return state;
		}

		/// <summary>A melee attack: length seconds, its hit box out from from to to.</summary>
		public static EngineHost.AnimState Hit(string name, float length, float from, float to)
		{
			return S(name, length).Enable("noumenon/damageObject", from, to);
		}

		/// <summary>A cast: at time, the Extra_DamageObject casts its flying object.</summary>
		public static EngineHost.AnimState Cast(string name, float length, float time)
		{
			return S(name, length).Event(time, "bornExtraDamageObj", Creature.CreatureType.Enemy);
		}

		/// <summary>Registers a monster controller: the common states (MonsterPrefabs.States) with the first
		/// given, and the others, each of which replaces a common state of its name; it starts idle.</summary>
		public static void Controller(string controller, params EngineHost.AnimState[] states)
		{
			HashSet<string> own = new HashSet<string>();
			foreach (EngineHost.AnimState s in states)
				own.Add(Names[s]);
			List<EngineHost.AnimState> all = new List<EngineHost.AnimState>(states);
			EngineHost.AnimState[] common = MonsterPrefabs.States(states[0]);
			for (int i = 0; i < common.Length; i++)
			{
				if (common[i] != states[0] && !own.Contains(CommonNames[i]))
					all.Add(common[i]);
			}
			// it starts idle, not in its attack
			EngineHost.AnimState start = own.Contains("idle") ? System.Array.Find(states, s => Names[s] == "idle") : common[0];
			all.Remove(start);
			all.Insert(0, start);
			EngineHost.RegisterAnimatorStates(controller, all.ToArray());
		}

		/// <summary>A monster of that name, controller and body with its numbers (Speed and Attack_Dis
		/// in hundredths, as MonsterData holds them) and its AI. Its hit box sits low, in the heroes'
		/// reach, and what it casts starts from there.</summary>
		public static GameObject Kind<T>(string name, string controller, Vector2 body, int hp, int attack, int defence, int speed, int reach, int souls = 1) where T : Component
		{
			GameObject go = MonsterPrefabs.Monster(name, controller, body);
			MonsterData data = go.GetComponent<MonsterData>();
			data.hp = hp;
			data.attack = attack;
			data.defence = defence;
			data.Speed = speed;
			data.Attack_Dis = reach;
			foreach (string action in new[] { "attack1", "attack2", "skill", "dashAttack" })
				data.Attack_Data.Add(new MonsterData.ActionData { action = action, damage_width = 0.4f, hardValue = 2 });
			Reach(go, body, reach);
			go.GetComponent<Monster>().m_dropSoulNum = souls;
			// one kill in twenty drops a piece of equipment (EquipmentDropSys)
			data.Equip_Drop = 5;
			go.AddComponent<T>();
			return go;
		}

		/// <summary>Lowers the monster's hit box into the heroes' reach: low, from the body's front to reach
		/// (in hundredths).</summary>
		public static void Reach(GameObject go, Vector2 body, int reach)
		{
			Transform damage = go.transform.Find("noumenon/damageObject");
			damage.localPosition = new Vector3(body.x / 2f, 0.2f, 0f);
			BoxCollider2D box = damage.GetComponent<BoxCollider2D>();
			box.size = new Vector2(reach / 100f, 0.4f);
			box.offset = new Vector2((reach / 100f - body.x) / 2f, 0f);
		}

		/// <summary>Swaps the kind's MonsterAnim for its own subclass.</summary>
		public static void Anim<T>(GameObject go) where T : MonsterAnim
		{
			Object.DestroyImmediate(go.GetComponent<MonsterAnim>());
			go.AddComponent<T>();
		}

		/// <summary>The kind casts the flying object of that prefab path (its clip's cast event).</summary>
		public static Extra_DamageObject Shoots(GameObject go, string flying)
		{
			Extra_DamageObject extra = go.AddComponent<Extra_DamageObject>();
			extra.extra_damageObject = EngineHost.Prefab(flying);
			return extra;
		}

		/// <summary>Puts a monster of that prefab path into the scene's stage each time it loads, at (x,
		/// y) in the stage, facing the heroes' way in (left).</summary>
		public static void Place(string scene, string path, float x, float y)
		{
			StageContents.Add(scene, stage => Spawn(stage, path, x, y));
		}

		public static GameObject Spawn(GameStage stage, string path, float x, float y)
		{
			GameObject go = Object.Instantiate(EngineHost.Prefab(path));
			go.name = EngineHost.Prefab(path).name;
			// what is no creature (a goblin gate) stands beside the monsters, which the stage's ways wait on
			go.transform.SetParent(go.GetComponent<Creature>() != null ? stage.monster_layer : stage.other_layer);
			go.transform.localPosition = new Vector3(x, y, 0f);
			go.transform.localScale = new Vector3(1f, 1f, -1f);
			return go;
		}

		/// <summary>What a player sees a creature do beyond its place: a monster's state, and the debuffs
		/// it carries (burned, freezing, poisoned, electrical).</summary>
		public static string Seen(Creature creature)
		{
			string seen = "";
			Animator animator = creature.GetComponent<Animator>();
			if (creature is Monster && animator != null)
			{
				int hash = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
				foreach (string name in StateNames)
				{
					if (hash == Animator.StringToHash("Base Layer." + name))
						seen += ", " + name;
				}
			}
			foreach (Debuff debuff in creature.GetComponentsInChildren<Debuff>())
			{
				if (!debuff.isOver && debuff.getInfo() != null)
					seen += ", " + debuff.getInfo().debuffType.ToString().ToLowerInvariant();
			}
			return seen;
		}
	}
}
