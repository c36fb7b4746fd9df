/*
 * Holds the potion prefabs keyed by type, clones them on request and keeps each type's identified
 * flag on the stored prefab. Potion reads that flag to choose between real and default text. The
 * random getters pick an entry from one of three lists but always clone through the dictionary, so
 * every type those lists hold must also appear in potion_prefab_list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex
{
    public class PotionMgr : MonoBehaviour
    {
        /// <summary>
        /// Text shown for potions whose type has not been identified yet.
        /// </summary>
        public DictionaryOfGameLanguageAndString DefaultDialog;
        public DictionaryOfGameLanguageAndString DefaultItemName;
        public DictionaryOfGameLanguageAndString DefaultItro;


        public List<Potion> potion_prefab_list;

        public List<Potion> positive_prefab_list;

        public List<Potion> negative_prefab_list;


        private Dictionary<Potion.PotionType, Potion> potion_dict;

		// Use this for initialization
		void Start () 
        {
            Init();
        }

        void Init()
        {
            potion_dict = new Dictionary<Potion.PotionType, Potion>();
            
            // Dictionary.Add throws on a repeated type, so each prefab in the list needs its own
            // type.
            for(int i=0,size= potion_prefab_list.Count;i<size;i++)
            {
                Potion potion= potion_prefab_list[i];
                potion_dict.Add(potion.type, potion);
            }
        }

        public Potion GetPotionCloneByType(Potion.PotionType type)
        {

            Potion clonePotion = Instantiate(potion_dict[type]);
            // This strips the suffix Instantiate appends, so the clone keeps the prefab's name.
            clonePotion.transform.name = clonePotion.transform.name.Replace("(Clone)", string.Empty);
            return clonePotion;
        }

        public Potion GetPotionCloneByName(string name)
        {
            // Enum.Parse is case-sensitive here and throws on any name that is not a PotionType
            // member.
            return GetPotionCloneByType((Potion.PotionType)System.Enum.Parse(typeof(Potion.PotionType), name));
        }

        //===============================================
        //以下是玩家手动管理药水的使用所需要的方法
        //===============================================

        public void UsePotion(Potion.PotionType type)
        {
            // The flag lives on the stored prefab, and clones ask the manager, so this marks the
            // type for every clone.
            potion_dict[type].IsHadUsed = true;
        }

        public bool IsHadUsed(Potion.PotionType type)
        {
            return potion_dict[type].IsHadUsed;
        }

        //鉴定所有药水
        public void IdentifyAllPotion()
        {
            foreach (var i in potion_dict.Values)
            {
                i.IsHadUsed = true;
            }
        }
        //不鉴定所有药水
        public void UnIdentifyAllPotion()
        {
            foreach (var i in potion_dict.Values)
            {
                i.IsHadUsed = false;
            }
        }


        //===============================================
        //以下代码是敌人掉落所需要的方法
        //===============================================

        //随机获取全部种类药水
        public Potion GetAllPotionByRandom()
        {
            // Integer Random.Range excludes the upper bound, so every index it returns is valid.
            // An empty list gives 0, and the indexer then throws.
            int index = Random.Range(0, potion_prefab_list.Count);
            Potion potion = potion_prefab_list[index];
            return GetPotionCloneByType(potion.type);
        }

        //随机获取掉落好药水
        public Potion GetAllPositivePotionByRandom()
        {
            int index = Random.Range(0, positive_prefab_list.Count);
            Potion potion = positive_prefab_list[index];
            return GetPotionCloneByType(potion.type);
        }
        //随机获取掉落坏药水
        public Potion GetAllNegativePotionByRandom()
        {
            int index = Random.Range(0, negative_prefab_list.Count);
            Potion potion = negative_prefab_list[index];
            return GetPotionCloneByType(potion.type);
        }

    }
}
