/*
 * Drops gate keys on the server. An enemy kill rolls key_drop_prob_forEnemy percent, while GetKey
 * always drops. Either way a random key clone comes from KeyMgr. DropItem places and activates the
 * key, gives it a random velocity, spawns it on the network and then tells clients through an RPC.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class KeyDropSys : NetworkBehaviour
    {
        private DDSystem ddSystem;

        public int key_drop_prob_forEnemy = 5;

        private void Start()
        {
            this.ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        }

        [Server]
        public GateKey EnemyKilled(MonsterValue mv)
        {
            int ran = UnityEngine.Random.Range(0, 100);
            // A drop happens only when ran < the value, so the chance is exactly that percent. The
            // default of 5 drops on 0 to 4.
            if (ran >= key_drop_prob_forEnemy)
            {
                return null;
            }
            GateKey gk = ddSystem.keyMgr.getKeyColneByRandom();
            // The clone is null when KeyMgr has no prefabs, and then nothing drops.
            if (null != gk)
            {
                DropItem(gk, mv.position);
            }
            return gk;
        }

        [Server]
        public GateKey GetKey(Vector3 pos)
        {
            GateKey gk = ddSystem.keyMgr.getKeyColneByRandom();
            if (null != gk)
            {
                DropItem(gk, pos);
            }
            return gk;
        }

        [Server]
        private void DropItem(Item item, Vector3 pos)
        {
            item.transform.localPosition = pos;
            item.gameObject.SetActive(true);
            DropEntity drop = item.GetComponent<DropEntity>();
            // Each axis is drawn independently from -3 to 3, so the key can fly in any direction,
            // downward included.
            float speez_X = Random.Range(-3f, 3f);
            float speed_Y = Random.Range(-3f, 3f);
            drop.SetSpeed(speez_X, speed_Y);

            // Spawning comes before the RPC so that clients have the key when the drop call
            // arrives.
            NetworkServer.Spawn(item.gameObject);

            drop.CallRpcDrop();
        }
    }
}
