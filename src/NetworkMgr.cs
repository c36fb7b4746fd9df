/*
 * On Awake, finds the DDSystem on the object named "system" and registers every equipment, coin,
 * key, potion, supply, prop and soul prefab it lists with ClientScene. This lets objects that the
 * server spawns from those prefabs be created on clients. It also offers a static helper that
 * instantiates a prefab and attaches it as a connection's player.
 */
using UnityEngine;
using System.Net.Sockets;
using UnityEngine.Networking;

namespace Solvenex
{
	public class NetworkMgr : NetworkBehaviour
	{
		DDSystem ddSystem;
		
		void Awake()
		{
			// Awake sets ddSystem before LoadPrefab, so the registrations run as soon as the
			// component wakes.
			ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
			LoadPrefab();
		}

		void Start()
		{

		}

		private void LoadPrefab()
		{
			// This repeats the lookup only when ddSystem is still null at the time LoadPrefab is
			// called.
			if(null == ddSystem)
			{
				ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
			}
			// Each list is walked by index with its Count read once, so an empty list registers
			// nothing. Each entry's .gameObject is registered; unlike PrefabsInNetwork, entries
			// are not checked for null.
			int num = ddSystem.equipMgr.armors.Count;
			for (int i = 0; i < num; ++i)
			{
				ClientScene.RegisterPrefab(ddSystem.equipMgr.armors[i].gameObject);
			}

			num = ddSystem.equipMgr.weapons.Count;
			for (int i = 0; i < num; ++i)
			{
				ClientScene.RegisterPrefab(ddSystem.equipMgr.weapons[i].gameObject);
			}

			num = ddSystem.coinMgr.coin_prefab_list.Count;
			for (int i = 0; i < num; ++i)
			{
				ClientScene.RegisterPrefab(ddSystem.coinMgr.coin_prefab_list[i].gameObject);
			}

			num = ddSystem.keyMgr.key_prefab_list.Count;
			for (int i = 0; i < num; ++i)
			{
				ClientScene.RegisterPrefab(ddSystem.keyMgr.key_prefab_list[i].gameObject);
			}

			num = ddSystem.potionMgr.potion_prefab_list.Count;
			for (int i = 0; i < num; ++i)
			{
				ClientScene.RegisterPrefab(ddSystem.potionMgr.potion_prefab_list[i].gameObject);
			}

			num = ddSystem.supplyMgr.supplies.Count;
			for (int i = 0; i < num; ++i)
			{
				ClientScene.RegisterPrefab(ddSystem.supplyMgr.supplies[i].gameObject);
			}

			num = ddSystem.propsMgr.passive_common_list.Count;
			for (int i = 0; i < num; ++i)
			{
				ClientScene.RegisterPrefab(ddSystem.propsMgr.passive_common_list[i].gameObject);
			}

			num = ddSystem.propsMgr.passive_elf_list.Count;
			for (int i = 0; i < num; ++i)
			{
				ClientScene.RegisterPrefab(ddSystem.propsMgr.passive_elf_list[i].gameObject);
			}

			num = ddSystem.propsMgr.passive_treasure_list.Count;
			for (int i = 0; i < num; ++i)
			{
				ClientScene.RegisterPrefab(ddSystem.propsMgr.passive_treasure_list[i].gameObject);
			}

			num = ddSystem.propsMgr.active_level_1_list.Count;
			for (int i = 0; i < num; ++i)
			{
				ClientScene.RegisterPrefab(ddSystem.propsMgr.active_level_1_list[i].gameObject);
			}

			num = ddSystem.propsMgr.active_level_2_list.Count;
			for (int i = 0; i < num; ++i)
			{
				ClientScene.RegisterPrefab(ddSystem.propsMgr.active_level_2_list[i].gameObject);
			}

			num = ddSystem.propsMgr.active_level_3_list.Count;
			for (int i = 0; i < num; ++i)
			{
				ClientScene.RegisterPrefab(ddSystem.propsMgr.active_level_3_list[i].gameObject);
			}

			num = ddSystem.propsMgr.active_level_4_list.Count;
			for (int i = 0; i < num; ++i	)
			{
				ClientScene.RegisterPrefab(ddSystem.propsMgr.active_level_4_list[i].gameObject);
			}

			num = ddSystem.propsMgr.active_level_5_list.Count;
			for (int i = 0; i < num; ++i)
			{
				ClientScene.RegisterPrefab(ddSystem.propsMgr.active_level_5_list[i].gameObject);
			}

			// The two soul prefabs are single fields, so they are registered directly without a
			// loop.
			ClientScene.RegisterPrefab(ddSystem.soulMgr.soul_big_prefab.gameObject);
			ClientScene.RegisterPrefab(ddSystem.soulMgr.soul_prefab.gameObject);
		}

		/// <summary>
		/// Returns the new player. If NetworkServer.AddPlayerForConnection reports failure, the
		/// instance is destroyed and null is returned, so callers must check the result.
		/// </summary>
		public static GameObject SpawnPlayer(GameObject prefab, NetworkConnection conn, short id)
		{
			GameObject player = (GameObject)GameObject.Instantiate(prefab);
			if (!NetworkServer.AddPlayerForConnection(conn, player, id))
			{
				Object.Destroy(player);
				return null;
			}
			return player;
		}

		void OnDisconnectedFromServer(NetworkDisconnection info)
		{
		}
	}
}
