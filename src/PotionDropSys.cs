/*
 * Drops potions on the server. A monster death drops a random potion with the chance set by
 * soul_drop_prob_forEnemy, and the other two entry points always try to drop one, drawn from all
 * types or from positive ones only. Each drop activates a fresh clone at the position, gives it a
 * random launch velocity, spawns it on the network and then tells clients to play the drop.
 */
using UnityEngine;
using UnityEngine.Networking;
using Solvenex;

namespace Solvenex
{
    public class PotionDropSys : NetworkBehaviour
    {
        private DDSystem ddSystem;

        // Use this for initialization
        void Start() 
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        }

        public int soul_drop_prob_forEnemy = 10;//百分比

    	[ServerAttribute]
        public Potion EnemyKilled(MonsterValue mv)
        {

            int ran = Random.Range(0, 100);
            // A drop happens when ran is at most the probability, so the default of 10 lets 0
            // through 10 pass, which is 11 of 100 values.
            if (ran > soul_drop_prob_forEnemy)
            {
                return null;
            }

            Potion item = ddSystem.potionMgr.GetAllPotionByRandom();
            if (null != item)
            {
                DropItem(item, mv.position);
            }


            return item; 
        }

        [ServerAttribute]
        public Potion GetPotion(Vector3 pos)
        {
            Potion item = ddSystem.potionMgr.GetAllPotionByRandom();

            if (null != item)
            {
                DropItem(item, pos);
            }

            return item;
        }

        [ServerAttribute]
        public Potion GetPositivePotion(Vector3 pos)
        {
            Potion item = ddSystem.potionMgr.GetAllPositivePotionByRandom();
            
            if (null != item)
            {
                DropItem(item, pos);
            }

            return item;
        }

        [ServerAttribute]
        void DropItem(Item item, Vector3 pos)
        {
            item.transform.localPosition = pos;
            item.gameObject.SetActive(true);

            DropEntity dropEntity = item.GetComponent<DropEntity>();
            //随机设定掉落方向力度
            float angle = Random.Range(60, 300);
            if (angle <= 90)
            {
                angle = 90f - angle;

            }
            else if (angle >= 270)
            {
                angle = 180f - (angle - 270f);
            }
            else
            {
                angle = -(angle - 90f);
            }
            float speed = Random.Range(1f, 3f);
            float speedX = speed * Mathf.Cos(angle * Mathf.PI / 180.0f);
            float speedY = speed * Mathf.Sin(angle * Mathf.PI / 180.0f);
            dropEntity.SetSpeed(speedX, speedY);

            // Position and activation are set before Spawn, and the RPC is sent after Spawn
            // because it needs a spawned object.
            NetworkServer.Spawn(item.gameObject);

            dropEntity.RpcDrop();
        }

    }
}
