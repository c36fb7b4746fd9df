/*
 * On the server at scene start, finds the "goods" object. When it holds at least four
 * ShopItemPedestals, one random pedestal is stocked with armor and the next one with a weapon.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex {
    public class ShopItemMgr : NetworkBehaviour {
        // Use this for initialization
        [ServerCallback]
        void Start() {
            if (!NetworkServer.active) {
                return;
            }
            var goods = GameObject.Find("goods");
            if (goods != null) {
                var pedestals = goods.GetComponentsInChildren<ShopItemPedestal>();
                int num = pedestals.Length;
                if (num >= 4) {
                    int randomIndex = UnityEngine.Random.Range(0, num);
                    // isStart is set before BornEquip so that this pedestal's Update skips its own
                    // random Init.
                    pedestals[randomIndex].isStart = true;
                    pedestals[randomIndex].BornEquip(Equipment.EquipType.ARMOR);
                    // The modulo wraps to the start, e.g. with 5 pedestals index 4 becomes 0, so
                    // the two pedestals always differ.
                    randomIndex = (randomIndex + 1) % num;
                    pedestals[randomIndex].isStart = true;
                    pedestals[randomIndex].BornEquip(Equipment.EquipType.WEAPON);
                }
            }
            
        }

    }
}
