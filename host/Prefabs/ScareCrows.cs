// The scarecrow the ScareCrowDoll prop sets before its hero ("Props/scarecrow"): a ScareCrow creature of the heroes'
// side (in the hero layer, so that the monsters near take it for a hero and strike it), with its owner's max hp
// and a body the monsters' blows hit; it rises (born), stands, flinches (beAttackedA) and falls (die).
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class ScareCrows
	{
		public const string Path = "Props/scarecrow";

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates("ScareCrow",
				new EngineHost.AnimState("born", 0.5f, false, "idle"),
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("beAttackedA", 0.3f, false, "idle"),
				new EngineHost.AnimState("die", 0.5f, true));
			EngineHost.RegisterPrefab(Path, () =>
			{
				GameObject go = new GameObject("scarecrow");
				go.AddComponent<NetworkIdentity>();
				go.AddComponent<NetworkTransform>();
				Build.Animator(go, "ScareCrow");
				GameObject noumenon = Build.Child(go.transform, "noumenon");
				BoxCollider2D body = noumenon.AddComponent<BoxCollider2D>();
				body.size = new Vector2(0.5f, 1f);
				body.offset = new Vector2(0f, 0.5f);
				noumenon.AddComponent<BodyCollideDetector>().special_beAtkEffect = string.Empty;
				Build.Child(noumenon.transform, "body").AddComponent<SpriteRenderer>().sprite = Build.Sprite("scarecrow");
				BoxCollider2D feet = Build.Child(go.transform, "shadow").AddComponent<BoxCollider2D>();
				feet.isTrigger = true;
				feet.size = new Vector2(0.5f, 0.2f);
				go.AddComponent<ScareCrow>();
				return go;
			});
		}
	}
}
