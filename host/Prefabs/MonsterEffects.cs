// The effects EffectsMgr hands out by name to the monsters of part 2 and their flying objects, beside those the
// others register (Flying.cs: a run's dust, the stones and the spark of a skeleton rider hitting a wall; Items.cs
// and Potions.cs: the dust a knocked-down creature lands in, the circle a demon elder summons in): the blasts that
// hurt the heroes they reach, the demon tamer's "demon_power_explode" (DemonPowerExplode) and the demon eye's
// "energy_explosion". Each plays its one clip and goes back to EffectsMgr's cache once it has run twice through it.
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex.Host
{
	internal static class MonsterEffects
	{
		public const string EnergyExplosion = "energy_explosion";
		public const string DemonPowerExplode = "demon_power_explode";

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates("MonsterBlast",
				new EngineHost.AnimState("blast", 0.4f).Enable(DarkMonsters.HitBox, 0f, 0.2f));
			EngineHost.RegisterPrefab("Effects/" + DemonPowerExplode, () => Blast<Solvenex.DemonPowerExplode>(DemonPowerExplode));
			EngineHost.RegisterPrefab("Effects/" + EnergyExplosion, () => Blast<Effect_Animator>(EnergyExplosion));
		}

		/// <summary>The effects given, with these after them, for EffectsMgr.effects_prefab.</summary>
		public static List<GameObject> With(List<GameObject> effects)
		{
			foreach (string name in new[] { DemonPowerExplode, EnergyExplosion })
				effects.Add(EngineHost.Prefab("Effects/" + name));
			return effects;
		}

		/// <summary>A blast of that kind: its hit box out for the first half of its one clip.</summary>
		internal static GameObject Blast<T>(string name) where T : Effect_Animator
		{
			T blast = Missiles.Blast<T>(name, "MonsterBlast");
			blast.effect_se = string.Empty;
			return blast.gameObject;
		}
	}
}
