/*
 * Holds the supply prefabs and clones them either by weighted random choice or by itemName,
 * stripping the "(Clone)" suffix from each copy's name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Solvenex
{
    public class SuppliesMgr : MonoBehaviour
    {
        /// <summary>
        /// getSupplyColneByRandom reads indices 0, 1 and 2 as the apple, banana and chicken
        /// weights, so the list needs at least three entries in that order.
        /// </summary>
        public List<Supply> supplies;
        public int apple_drop_prop = 50;
        public int banana_drop_prop = 30;
        public int chicken_drop_prop = 20;

        void Start()
        {
        
        }

        public void Init()
        {
        
        }

        public Supply getSupplyColneByRandom()
        {
            int total = apple_drop_prop + banana_drop_prop + chicken_drop_prop;
            // The weights act as consecutive ranges. With 50, 30 and 20, num 0..49 clones index 0,
            // 50..79 clones index 1 and 80..99 clones index 2, so num 65 gives index 1.
            int num = Random.Range(0, total);
            Supply supplyClone = null;
            if (num < apple_drop_prop)
            {
                supplyClone = Instantiate(supplies[0]);
            }
            else if(num < apple_drop_prop + banana_drop_prop)
            {
                supplyClone = Instantiate(supplies[1]);
            }
            else
            {
                supplyClone = Instantiate(supplies[2]);
            }
            supplyClone.transform.name = supplyClone.transform.name.Replace("(Clone)", string.Empty);
            return supplyClone;

        }
        public Supply GetSupplyCloneByName(string name)
        {
            Supply supplyClone = null;
            // Clones only the first match and returns null when no itemName equals the given name.
            for (int i = 0; i < supplies.Count; i++)
            {
                if (supplies[i].itemName.Equals(name))
                {
                    supplyClone = Instantiate(supplies[i]);
                    supplyClone.transform.name = supplyClone.transform.name.Replace("(Clone)", string.Empty);
                    break;
                }
            }
            return supplyClone;
        }
        public Supply GetChicken()
        {
            Supply supplyClone = null;
            for (int i = 0; i < supplies.Count; i++)
            {
                if (supplies[i].itemName.Equals("Chicken"))
                {
                    supplyClone = Instantiate(supplies[i]);
                    supplyClone.transform.name = supplyClone.transform.name.Replace("(Clone)", string.Empty);
                    break;
                }
            }
            return supplyClone;
        }

    }


}
