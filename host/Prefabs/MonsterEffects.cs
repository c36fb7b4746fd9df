// The effects EffectsMgr hands out by name to the monsters of part 2 and their flying objects: the dust a
// running monster raises ("runningEffect", MonsterAI.RpcSpawnSmoke) and a knocked-down creature lands in
// ("JumpOnGroundEffect", Creature.ShowFog), the stones and the spark of a skeleton
// rider hitting a wall ("smallStoneEffect", "beHit"), the circle a demon elder summons in ("summon_effect"),
// and the blasts that hurt the heroes they reach: the demon tamer's "demon_power_explode" (DemonPowerExplode)
// and the demon eye's "energy_explosion". Each plays its one clip and goes back to EffectsMgr's cache once it
// has run twice through it; a stone once it has fallen.
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex.Host
{
	internal static class MonsterEffects
	{
		public const string EnergyExplosion = "energy_explosion";
		public const string DemonPowerExplode = "demon_power_explode";
		static readonly string[] Plain = { "runningEffect", "JumpOnGroundEffect", "beHit", "summon_effect" };

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates("MonsterEffect", new EngineHost.AnimState("play", 0.3f));
			EngineHost.RegisterAnimatorStates("MonsterBlast",
				new EngineHost.AnimState("blast", 0.4f).Enable(MonsterKinds.HitBox, 0f, 0.2f));
			foreach (string name in Plain)
			{
				string n = name;
				EngineHost.RegisterPrefab("Effects/" + n, () =>
				{
					GameObject go = new GameObject(n);
					go.AddComponent<SpriteRenderer>().sprite = Build.Sprite(n);
					Build.Animator(go, "MonsterEffect");
					go.AddComponent<Effect_Animator>().effect_se = string.Empty;
					return go;
				});
			}
			EngineHost.RegisterPrefab("Effects/smallStoneEffect", Stone);
			EngineHost.RegisterPrefab("Effects/" + DemonPowerExplode, () => Blast<Solvenex.DemonPowerExplode>(DemonPowerExplode));
			EngineHost.RegisterPrefab("Effects/" + EnergyExplosion, () => Blast<Effect_Animator>(EnergyExplosion));
		}

		/// <summary>The effects given, with these after them, for EffectsMgr.effects_prefab.</summary>
		public static List<GameObject> With(List<GameObject> effects)
		{
			foreach (string name in Plain)
				effects.Add(EngineHost.Prefab("Effects/" + name));
			foreach (string name in new[] { "smallStoneEffect", DemonPowerExplode, EnergyExplosion })
				effects.Add(EngineHost.Prefab("Effects/" + name));
			return effects;
		}

		static GameObject Stone()
		{
			GameObject go = new GameObject("smallStoneEffect");
			Build.Child(go.transform, "noumenon").AddComponent<SpriteRenderer>().sprite = Build.Sprite("stone");
			Build.Child(go.transform, "shadow").AddComponent<SpriteRenderer>().sprite = Build.Sprite("stone_shadow");
			go.AddComponent<SmallStoneEffect>().effect_se = string.Empty;
			return go;
		}

		static GameObject Blast<T>(string name) where T : Effect_Animator
		{
			T blast = Missiles.Blast<T>(name, "MonsterBlast");
			blast.effect_se = string.Empty;
			return blast.gameObject;
		}
	}
}
