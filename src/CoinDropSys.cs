/*
 * Drops coins on the server. An enemy kill or a broken entity rolls a percent chance. A hit clones
 * a coin from CoinMgr, places it, gives it a random launch velocity, spawns it on the network and
 * tells clients through an RPC. GetCoin always drops a plain coin. GetCoinByRandom drops either a
 * coin or a bag, weighted by CoinMgr.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class CoinDropSys : NetworkBehaviour
    {
        private DDSystem ddSystem;

        /// <summary>
        /// The checks drop when ran &lt;= the value, so the chance is value + 1 out of 100. The
        /// default of 20 drops on 0 to 20, which is 21%.
        /// </summary>
        public int coin_drop_prob_forEnemy = 20;
        public int coin_drop_prob_forEntity = 20;

        private void Start()
        {
            this.ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        }

        [Server]
        public Coin EnemyKilled(MonsterValue mv)
        {
            // On a client this returns null instead of acting.
            if (!isServer)
            {
                return null;
            }
            int ran = UnityEngine.Random.Range(0, 100);
            if (ran > coin_drop_prob_forEnemy)
            {
                return null;
            }

            Coin coin = ddSystem.coinMgr.getCoinCloneByType(Coin.CoinType.COIN);
            // The drop is skipped if no clone came back, and null is returned.
            if (null != coin)
            {
                DropItem(coin, mv.position);
            }

            return coin;
        }

        [Server]
        public Coin GetCoin(Vector3 pos)
        {
            if (!isServer)
            {
                return null;
            }
            Coin coin = ddSystem.coinMgr.getCoinCloneByType(Coin.CoinType.COIN);
            if (null != coin)
            {
                DropItem(coin, pos);
            }
            return coin;
        }

        [Server]
        public Coin EntityBreak(Vector3 pos)
        {
            if (!isServer)
            {
                return null;
            }
            int ran = UnityEngine.Random.Range(0, 100);
            if (ran > coin_drop_prob_forEntity)
            {
                return null;
            }

            Coin coin = ddSystem.coinMgr.getCoinCloneByType(Coin.CoinType.COIN);
            if (null != coin)
            {
                DropItem(coin, pos);
            }
            return coin;
        }

        [Server]
        public Coin GetCoinByRandom(Vector3 pos)
        {
            if (!isServer)
            {
                return null;
            }
            // The clone goes to DropItem without a null check.
            Coin coin = ddSystem.coinMgr.getCoinCloneByRandomProb();
            DropItem(coin, pos);
            return coin;
        }

        [Server]
        private void DropItem(Item item, Vector3 pos)
        {
            if (!isServer)
            {
                return;
            }
            // The item is activated and given its velocity before it is spawned, so clients
            // receive it in that state.
            item.transform.localPosition = pos;
            item.gameObject.SetActive(true);
            DropEntity drop = item.GetComponent<DropEntity>();
            // The int overload gives a whole number from 60 to 299, which is remapped to an angle.
            // At 90 or below it becomes 90 - ran, so 60 gives 30 and 90 gives 0. At 270 or above,
            // 270 gives 180 and 299 gives 151. Values in between become -(ran - 90), so 91 gives
            // -1 and 269 gives -179.
            float ran = Random.Range(60, 300);
            if (ran <= 90)
                ran = 90 - ran;
            else if (ran >= 270)
                ran = 180 - (ran - 270);
            else
                ran = -(ran - 90);
            // The float overload gives a launch speed from 1 up to 3. It is split into x and y by
            // the cosine and sine of the angle.
            float zvalue = Random.Range(1, 3f);
            float speez_X = zvalue * Mathf.Cos(ran * Mathf.Deg2Rad);
            float speed_Y = zvalue * Mathf.Sin(ran * Mathf.Deg2Rad);
            drop.SetSpeed(speez_X, speed_Y);

            // Spawning comes before the RPC so that clients already have the object when the drop
            // call reaches them.
            NetworkServer.Spawn(item.gameObject);

            drop.CallRpcDrop();
        }
    }
}
