// The hit sparks EffectsMgr hands out by name when a blow lands (BodyCollideDetector.ShowEffect): a weapon's
// slash (DamageInfo.attack_effect "beSlashed"), a critical ("SE_Ctital") and the clank and crack of a melee
// weapon. Each plays its one clip and goes back to EffectsMgr's cache once it has run twice through it
// (Effect_Animator). EffectsMgr's effects_prefab list is List().
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex.Host
{
	internal static class HitEffects
	{
		static readonly string[] Names = { "beSlashed", "SE_Ctital", "SE_Clank", "SE_Crack" };

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates("HitEffect", new EngineHost.AnimState("spark", 0.2f));
			foreach (string name in Names)
			{
				string n = name;
				EngineHost.RegisterPrefab("Effects/" + n, () => Create(n));
			}
		}

		/// <summary>The effects, for EffectsMgr.effects_prefab.</summary>
		public static List<GameObject> List()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (string name in Names)
				list.Add(EngineHost.Prefab("Effects/" + name));
			return list;
		}

		internal static GameObject Create(string name)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			Build.Animator(go, "HitEffect");
			go.AddComponent<Effect_Animator>().effect_se = string.Empty;
			return go;
		}
	}
}
