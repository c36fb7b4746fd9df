// KeyMgr's catalogue: the gate key a monster may drop (KeyDropSys). A hero picks it up with the pick-up key; it
// is counted on the hero rather than kept in the bag, and one opens a locked gate.
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex.Host
{
	internal static class KeyPrefabs
	{
		public const string Path = "Items/keys/gate_key";

		public static void Register()
		{
			EngineHost.RegisterPrefab(Path, () => ItemPrefabs.Item<GateKey>("gate_key", false, Build.Lang("Gate key", "大门钥匙"),
				Build.Lang("Opens a locked gate.", "能打开一扇锁着的门。")).gameObject);
		}

		public static List<GateKey> List()
		{
			return new List<GateKey> { EngineHost.Prefab(Path).GetComponent<GateKey>() };
		}
	}
}
