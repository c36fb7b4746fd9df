// What the builders of the second half of the monsters (spiders, skeletons, ghosts and demons, in Spiders.cs,
// Skeletons.cs, Ghosts.cs and Demons.cs) add to MonsterKinds' helpers: their controllers (standing idle first,
// with a death after which the body is gone, so that a summoner may call another in its place), the lunges, the
// charge with the hit box out while running, the dormant states, a kind registered with its own fields, a hit box
// of its own reach, and several kinds put into a stage at once. The flying objects they cast are in Missiles.cs,
// the effects they show in MonsterEffects.cs.
using System;
using UnityEngine;

namespace Solvenex.Host
{
	internal static class DarkMonsters
	{
		/// <summary>The hit box of the creature layout, for a state's hit window.</summary>
		public const string HitBox = "noumenon/damageObject";

		public static void Register()
		{
			MonsterEffects.Register();
			Missiles.Register();
			Spiders.Register();
			Skeletons.Register();
			Ghosts.Register();
			Demons.Register();
		}

		/// <summary>Registers a kind's controller: it stands idle first, its own states (each in place of a
		/// common state of its name), its death, and MonsterKinds' common states.</summary>
		public static void Controller(string name, params EngineHost.AnimState[] own)
		{
			EngineHost.AnimState[] states = new EngineHost.AnimState[own.Length + 2];
			states[0] = MonsterKinds.S("idle", 1f, true);
			own.CopyTo(states, 1);
			states[own.Length + 1] = Death();
			MonsterKinds.Controller(name, states);
		}

		/// <summary>The controller of a kind that charges: its hit box is out while it runs.</summary>
		public static void Charger(string name, params EngineHost.AnimState[] own)
		{
			EngineHost.AnimState[] states = new EngineHost.AnimState[own.Length + 1];
			states[0] = MonsterKinds.S("run", 0.6f, true).Enable(HitBox, 0f, 0.6f);
			own.CopyTo(states, 1);
			Controller(name, states);
		}

		/// <summary>The death: the body lies 1.5 s, then it is gone (DestorySelf).</summary>
		public static EngineHost.AnimState Death()
		{
			return MonsterKinds.S("die", 1.5f, false, null).Event(1.4f, "DestorySelf");
		}

		/// <summary>A lunge: forward at speed for the duration from time at ("speed_duration"), the hit box out
		/// meanwhile.</summary>
		public static EngineHost.AnimState Lunge(string state, float length, float at, string speedDuration, float to)
		{
			return MonsterKinds.Hit(state, length, at, to).Event(at, "DashFront", speedDuration);
		}

		/// <summary>A dormant kind's states: "unactivated", which it waits in, "born", which it rises in, and
		/// its attacks.</summary>
		public static EngineHost.AnimState[] Dormant(params EngineHost.AnimState[] attacks)
		{
			EngineHost.AnimState[] states = new EngineHost.AnimState[attacks.Length + 2];
			states[0] = MonsterKinds.S("unactivated", 1f, true);
			states[1] = MonsterKinds.S("born", 0.8f);
			attacks.CopyTo(states, 2);
			return states;
		}

		/// <summary>Registers the monster of that path (its name the path's last part): MonsterKinds.Kind with
		/// its numbers and AI; a caster (attacking from further than 3) strikes 1.5 far close by. Its own
		/// fields are set by own.</summary>
		public static void Prefab<T>(string path, string controller, Vector2 body, int hp, int attack, int defence,
			int speed, int attackDis, Action<T> own = null) where T : MonsterAI
		{
			EngineHost.RegisterPrefab(path, () =>
			{
				GameObject go = MonsterKinds.Kind<T>(path.Substring(path.IndexOf('/') + 1), controller, body, hp, attack,
					defence, speed, attackDis);
				T kind = go.GetComponent<T>();
				if (attackDis > 300)
					Reach(kind, 1.5f);
				if (own != null)
					own(kind);
				return go;
			});
		}

		/// <summary>Makes the kind's hit box reach that far from its body's front.</summary>
		public static void Reach(MonsterAI kind, float reach)
		{
			Transform hitBox = kind.transform.Find(HitBox);
			BoxCollider2D box = hitBox.GetComponent<BoxCollider2D>();
			box.size = new Vector2(reach, box.size.y);
			box.offset = new Vector2(reach / 2f - hitBox.localPosition.x, 0f);
		}

		/// <summary>Gives a kind the flying object it casts (it flies as far as the kind attacks from,
		/// Monster.born).</summary>
		public static void Casts(MonsterAI kind, string missile)
		{
			MonsterKinds.Shoots(kind.gameObject, missile);
		}

		/// <summary>Puts the monsters given (prefab path, x, y) into the stage of that scene, facing the
		/// heroes' way in.</summary>
		public static void At(string scene, params (string path, float x, float y)[] monsters)
		{
			StageContents.Add(scene, stage =>
			{
				foreach ((string path, float x, float y) in monsters)
					MonsterKinds.Spawn(stage, path, x, y);
			});
		}
	}
}
