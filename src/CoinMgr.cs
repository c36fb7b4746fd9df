/*
 * Keeps one coin prefab per CoinType, built in Init from the inspector list. It hands out new
 * instantiated clones by type, by enum name, by a uniformly random type, or by a weighted choice
 * between COIN and BagOfCoins. Every path ends in getCoinCloneByType, which instantiates the
 * prefab and strips the "(Clone)" suffix from the name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex
{
    public class CoinMgr : MonoBehaviour
    {
        private Dictionary<Coin.CoinType, Coin> coins;
        public List<Coin> coin_prefab_list;

        public int coin_prob = 80;//出金币的概率

        private void Start()
        {
            Init();
        }

        public void Init()
        {
            // Dictionary.Add throws if two prefabs in the list share a type.
            this.coins = new Dictionary<Coin.CoinType, Coin>();
            int count = this.coin_prefab_list.Count;
            for (int i = 0; i < count; i++)
            {
                Coin temp = this.coin_prefab_list[i];
                this.coins.Add(temp.type, this.coin_prefab_list[i]);
            }
        }

        public Coin getCoinCloneByType(Coin.CoinType type)
        {
            // The indexer throws KeyNotFoundException for a type that has no prefab.
            Coin coin = GameObject.Instantiate(this.coins[type]);
            coin.transform.name = coin.transform.name.Replace("(Clone)", string.Empty);
            return coin;
        }

        public Coin GetCoinCloneByName(string name)
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException for an unknown name.
            return getCoinCloneByType((Coin.CoinType)System.Enum.Parse(typeof(Coin.CoinType), name));
        }

        public Coin getCoinCloneByRandom()
        {
            // Every CoinType value is equally likely. A value with no prefab makes the clone call
            // throw.
            Coin.CoinType[] key_list = (Coin.CoinType[])System.Enum.GetValues(typeof(Coin.CoinType));
            int ran = Random.Range(0, key_list.Length);
            Coin.CoinType type = key_list[ran];
            return this.getCoinCloneByType(type);
        }

        public Coin getCoinCloneByRandomProb()
        {
            // With coin_prob at 80, values 0 to 79 give a single coin (80%) and 80 to 99 give a
            // bag.
            int ran = Random.Range(0, 100);
            if (ran < coin_prob)
            {
                return this.getCoinCloneByType(Coin.CoinType.COIN);
            }
            else
            {
                return this.getCoinCloneByType(Coin.CoinType.BagOfCoins);
            }
        }
    }
}
