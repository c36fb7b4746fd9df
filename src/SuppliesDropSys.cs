/*
 * Decides on the server whether a killed enemy or broken entity drops a supply, then spawns and
 * launches it. Each public entry point returns early on clients and picks a clone from supplyMgr,
 * either by weighted roll or by name. It hands the clone to DropItem, which sets its position and
 * a random launch velocity, spawns it over the network and fires its drop RPC. The ddSystem
 * reference found in Start must be set before any of them runs.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Solvenex
{
    public class SuppliesDropSys : NetworkBehaviour
    {
        DDSystem ddSystem;

        /// <summary>
        /// Percent chances checked against a roll of 0 to 99. A drop happens when the roll is at
        /// most this value, so 20 lets rolls 0 through 20 drop.
        /// </summary>
        public int supply_drop_prob_forEnemy = 20;
        public int supply_drop_prob_forBreakEntity = 20;

        void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        }

        [Server]
        public Supply EnemyKilled(MonsterValue mv)//在敌人被指向时决定掉落物品
        {
            // default(Supply) is null, so callers get the same result here as from a missed roll.
            if (!NetworkServer.active)
            {
				Debug.LogWarning("[Server] function 'Solvenex.Supply Solvenex.SuppliesDropSys::EnemyKilled(Solvenex.MonsterValue)' called on client");
                return default(Supply);
            }


            if (!isServer)
            {
                return null;
            }

            int prb = Random.Range(0, 100);
            if (prb > supply_drop_prob_forEnemy)
            {
                return null;
            }


            Supply supply = ddSystem.supplyMgr.getSupplyColneByRandom();
            if (null != supply)
            {
                DropItem(supply, mv.position);
            }
            return supply;

        }

        [Server]
        public Supply EntityBreak(Vector3 pos)
        {
            if (!NetworkServer.active)
            {
				Debug.LogWarning("[Server] function 'Solvenex.Supply Solvenex.SuppliesDropSys::EntityBreak(UnityEngine.Vector3)' called on client");
                return default(Supply);
            }


            if (!isServer)
            {
                return null;
            }
            int prb = Random.Range(0, 100);
            if (prb > supply_drop_prob_forBreakEntity)
            {
                return null;
            }
            Supply supply = ddSystem.supplyMgr.getSupplyColneByRandom();
            if (null != supply)
            {
                DropItem(supply, pos);
            }
            return supply;

        }

        //上层特定使用到达
        [Server]
        public Supply GetSupply(Vector3 pos)
        {
            if (!NetworkServer.active)
            {
				Debug.LogWarning("[Server] function 'Solvenex.Supply Solvenex.SuppliesDropSys::GetSupply(UnityEngine.Vector3)' called on client");
                return default(Supply);
            }

            if (!isServer)
            {
                return null;
            }
            // Unlike the kill and break paths, no roll is made here: a random supply always drops
            // whenever one can be cloned.
            Supply supply = ddSystem.supplyMgr.getSupplyColneByRandom();
            if (null != supply)
            {
                DropItem(supply, pos);
            }
            return supply;

        }

        //上层特定使用
        [Server]
        public Supply GetSupplyApple(Vector3 pos)
        {
            if (!NetworkServer.active)
            {
				Debug.LogWarning("[Server] function 'Solvenex.Supply Solvenex.SuppliesDropSys::GetSupplyApple(UnityEngine.Vector3)' called on client");
                return default(Supply);
            }

            if (!isServer)
            {
                return null;
            }
            // Yields null and drops nothing when supplyMgr holds no supply whose itemName is
            // "Apple".
            Supply supply = ddSystem.supplyMgr.GetSupplyCloneByName("Apple");
            if (null != supply)
            {
                DropItem(supply, pos);
            }
            return supply;

        }

        [Server]
        void DropItem(Item item, Vector3 pos)
        {
            if (!NetworkServer.active)
            {
				Debug.LogWarning("[Server] function 'System.Void Solvenex.SuppliesDropSys::DropItem(Solvenex.Item,UnityEngine.Vector3)' called on client");
                return;
            }


            if (!isServer)
            {
                return;
            }
            item.transform.localPosition = pos;
            item.gameObject.SetActive(true);
            DropEntity dropEntity = item.GetComponent<DropEntity>();

            // With int bounds, Random.Range returns 60 to 299. The branches fold that into three
            // bands: 60..90 becomes 30..0 degrees, 270..299 becomes 180..151, and 91..269 becomes
            // -1..-179. A roll of 75 gives 15 degrees.
            float angle = Random.Range(60, 300);
            if (angle <= 90)
            {
                angle = 90 - angle;
            }
            else if (angle >= 270)
            {
                angle = 180 - (angle - 270);
            }
            else
            {
                angle = -(angle - 90);
            }

            float speed_screen = Random.Range(1f, 3f); //屏幕中的速度
            // Splits the launch speed into x and z: a speed of 2 at 15 degrees gives about 1.93
            // and 0.52.
            float x = speed_screen * Mathf.Cos(angle * Mathf.Deg2Rad);
            float z = speed_screen * Mathf.Sin(angle * Mathf.Deg2Rad);

            dropEntity.SetSpeed(x, z);

            // Spawn comes before CallRpcDrop because a ClientRpc only reaches clients for an
            // object already spawned on the network.
            NetworkServer.Spawn(item.gameObject);
            dropEntity.CallRpcDrop();
        }

    }
}
