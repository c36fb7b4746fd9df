// "UI/DamageValue" (DamageValueMgr): the number that floats up from a creature that is hit or healed. The
// DamageValue sits on the child "value" with its animator and text; each clip hands the number back to the
// pool (DestroySelf) when it ends.
using UnityEngine;

namespace Solvenex.Host
{
	internal static class DamageValuePrefab
	{
		public const string Path = "UI/DamageValue";

		public static void Register()
		{
			string[] clips =
			{
				"display_right_0", "display_right_1", "display_left_0", "display_left_1",
				"display_critical_right", "display_critical_left", "display_add_right", "display_add_left",
				"display_fire_right", "display_fire_left", "display_lightning_right", "display_lightning_left",
				"display_ice_right", "display_ice_left", "display_poison_right", "display_poison_left"
			};
			EngineHost.AnimState[] states = new EngineHost.AnimState[clips.Length + 1];
			states[0] = new EngineHost.AnimState("hidden", 1f, true);
			for (int i = 0; i < clips.Length; i++)
				states[i + 1] = new EngineHost.AnimState(clips[i], 0.8f, false, "hidden").Event(0.8f, "DestroySelf");
			EngineHost.RegisterAnimatorStates("DamageValue", states);
			EngineHost.RegisterPrefab(Path, Create);
		}

		static GameObject Create()
		{
			GameObject go = new GameObject("DamageValue");
			GameObject value = Build.Child(go.transform, "value");
			value.AddComponent<TextMesh>();
			Build.Animator(value, "DamageValue");
			value.AddComponent<DamageValue>();
			return go;
		}
	}
}
