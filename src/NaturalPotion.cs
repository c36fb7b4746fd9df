/*
 * Cures the drinker by running the normal potion use and then removing every child of its noumenon
 * whose name starts with Debuff.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex
{
    public class NaturalPotion : Potion
    {
        public override void UseItem(int seed)
        {
            base.UseItem(seed);

            //清除所有代表DEBUFF的自身子孙物件
            List<Transform> debuffList = new List<Transform>();
            Transform entityNoumenon = owner.transform.FindChild("noumenon");
            foreach (Transform child in entityNoumenon)
            {
                if (child.name.StartsWith("Debuff"))
                {
                    debuffList.Add(child);
                }
            }
            foreach (Transform debuff in debuffList)
            {
                // Deactivating first hides each debuff at once, because Unity's Destroy only takes
                // effect at the end of the frame.
                debuff.gameObject.SetActive(false);
                Destroy(debuff.gameObject);
            }
        }
    }
}
