// The second half of the monsters (spiders, skeletons, ghosts and demons, in Spiders.cs, Skeletons.cs, Ghosts.cs
// and Demons.cs): what their builders share. A kind is a Monster of MonsterPrefabs' creature layout with its
// numbers, the actions its attacks send (MonsterData.Attack_Data) and its MonsterAI kind; its controller holds
// the states every monster plays and its own attack states, with their hit windows and events. The flying
// objects they cast are in Missiles.cs, the effects they show in MonsterEffects.cs. Each kind is put into a
// stage of its level with At().
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex.Host
{
	internal static class MonsterKinds
	{
		/// <summary>The hit box of the creature layout, for a state's hit window.</summary>
		public const string HitBox = "noumenon/damageObject";

		/// <summary>The actions the kinds' attacks send (MonsterData.Attack_Data).</summary>
		static readonly string[] Actions = { "attack0", "attack1", "skill", "dashAttack", "run" };

		public static void Register()
		{
			MonsterEffects.Register();
			Missiles.Register();
			Spiders.Register();
			Skeletons.Register();
			Ghosts.Register();
			Demons.Register();
		}

		/// <summary>Registers a monster controller: its own states (attacks, born, ...) after idle, then the
		/// moves, the discovery, the hits, the falls (IsDead 1 stands it up, 2 lays it down dead), death
		/// and talk, as MonsterAnim plays them. An own state of a common state's name stands in for it (the
		/// first of a name is played).</summary>
		public static void Controller(string name, params EngineHost.AnimState[] own)
		{
			Controller(name, new EngineHost.AnimState("run", 0.6f, true), own);
		}

		/// <summary>The controller of a kind that charges: its hit box is out while it runs.</summary>
		public static void Charger(string name, params EngineHost.AnimState[] own)
		{
			Controller(name, new EngineHost.AnimState("run", 0.6f, true).Enable(HitBox, 0f, 0.6f), own);
		}

		static void Controller(string name, EngineHost.AnimState run, EngineHost.AnimState[] own)
		{
			List<EngineHost.AnimState> states = new List<EngineHost.AnimState> { new EngineHost.AnimState("idle", 1f, true) };
			states.AddRange(own);
			states.Add(new EngineHost.AnimState("move", 0.8f, true));
			states.Add(run);
			foreach (string shortState in new[] { "discover", "beAttackedA", "beAttackedB" })
				states.Add(new EngineHost.AnimState(shortState, 0.3f, false, "idle"));
			states.Add(new EngineHost.AnimState("beKnockedDown", 0.6f, true).When("IsDead", 1, "idle").When("IsDead", 2, "die"));
			// the body fades away after its death (and a summoner may call another in its place)
			states.Add(Death());
			states.Add(new EngineHost.AnimState("talking", 1f, false, "idle"));
			EngineHost.RegisterAnimatorStates(name, states.ToArray());
		}

		/// <summary>The death: the body lies 1.5 s, then it is gone (DestorySelf).</summary>
		public static EngineHost.AnimState Death()
		{
			return new EngineHost.AnimState("die", 1.5f).Event(1.4f, "DestorySelf");
		}

		/// <summary>An attack state of that length that goes back to idle, its hit box out in the window
		/// given.</summary>
		public static EngineHost.AnimState Strike(string state, float length, float from, float to)
		{
			return new EngineHost.AnimState(state, length, false, "idle").Enable(HitBox, from, to);
		}

		/// <summary>An attack state that casts the kind's flying object at time at.</summary>
		public static EngineHost.AnimState Cast(string state, float length, float at)
		{
			return new EngineHost.AnimState(state, length, false, "idle").Event(at, "bornExtraDamageObj", Creature.CreatureType.Enemy);
		}

		/// <summary>A lunge: forward at speed for the duration from time at, the hit box out meanwhile.</summary>
		public static EngineHost.AnimState Lunge(string state, float length, float at, string speedDuration, float to)
		{
			return Strike(state, length, at, to).Event(at, "DashFront", speedDuration);
		}

		/// <summary>A dormant kind's states: "unactivated", which it waits in, "born", which it rises in, and
		/// its attacks.</summary>
		public static EngineHost.AnimState[] Dormant(params EngineHost.AnimState[] attacks)
		{
			List<EngineHost.AnimState> states = new List<EngineHost.AnimState>
			{
				new EngineHost.AnimState("unactivated", 1f, true),
				new EngineHost.AnimState("born", 0.8f, false, "idle")
			};
			states.AddRange(attacks);
			return states.ToArray();
		}

		/// <summary>Registers the monster of that path (its name the path's last part) on the controller of
		/// that name, with its numbers and its AI; the kind's own fields are set by own. One soul drops when
		/// it dies.</summary>
		public static void Prefab<T>(string path, string controller, Vector2 body, int hp, int attack, int defence,
			int speed, int attackDis, Action<T> own = null) where T : MonsterAI
		{
			EngineHost.RegisterPrefab(path, () =>
			{
				GameObject go = MonsterPrefabs.Monster(path.Substring(path.IndexOf('/') + 1), controller, body);
				MonsterData data = go.GetComponent<MonsterData>();
				data.hp = hp;
				data.attack = attack;
				data.defence = defence;
				data.Speed = speed;
				data.Attack_Dis = attackDis;
				data.Attack_Data = new List<MonsterData.ActionData>();
				foreach (string action in Actions)
					data.Attack_Data.Add(new MonsterData.ActionData { action = action, damage_width = 0.4f });
				go.GetComponent<Monster>().m_dropSoulNum = 1;
				T kind = go.AddComponent<T>();
				// a caster, which attacks from further than 3, strikes 1.5 far
				Reach(kind, (attackDis > 300 ? 150 : attackDis) / 100f);
				if (own != null)
					own(kind);
				return go;
			});
		}

		/// <summary>Makes the kind's hit box reach that far from its body, as high as the body.</summary>
		public static void Reach(MonsterAI kind, float reach)
		{
			Transform hitBox = kind.transform.Find(HitBox);
			float height = kind.transform.Find("noumenon").GetComponent<BoxCollider2D>().size.y;
			hitBox.localPosition = new Vector3(reach / 2f, height / 2f, 0f);
			hitBox.GetComponent<BoxCollider2D>().size = new Vector2(reach, height);
		}

		/// <summary>Gives a kind the flying object it casts (Extra_DamageObject; it flies as far as the kind attacks
		/// from, Monster.born).</summary>
		public static void Casts(MonsterAI kind, string missile)
		{
			kind.gameObject.AddComponent<Extra_DamageObject>().extra_damageObject = EngineHost.Prefab(missile);
		}

		/// <summary>Puts the monsters given (prefab path, x, y) into the stage of that scene, facing left (the
		/// heroes come in from the left).</summary>
		public static void At(string scene, params (string path, float x, float y)[] monsters)
		{
			StageContents.Add(scene, stage =>
			{
				foreach ((string path, float x, float y) in monsters)
					Place(stage, path, x, y);
			});
		}

		public static GameObject Place(GameStage stage, string path, float x, float y)
		{
			GameObject go = UnityEngine.Object.Instantiate(EngineHost.Prefab(path));
			go.name = go.name.Replace("(Clone)", string.Empty);
			go.transform.SetParent(stage.monster_layer);
			go.transform.position = new Vector3(x, y, 0f);
			go.transform.localScale = new Vector3(1f, 1f, -1f);
			return go;
		}
	}
}
