// The BagSystem prefab (BagMgr.bagSystem_prefab): a hero's bag, made and spawned by the server for each hero.
using UnityEngine;

namespace Solvenex.Host
{
	internal static class BagSystemPrefab
	{
		public const string Path = "Items/BagSystem";

		public static void Register()
		{
			EngineHost.RegisterPrefab(Path, Create);
		}

		static GameObject Create()
		{
			GameObject bag = new GameObject("BagSystem");
			bag.AddComponent<BagSystem>();
			return bag;
		}
	}
}
