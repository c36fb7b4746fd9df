/*
 * Only on the server copy of the barrel, ItemDrop tries a coin drop at the barrel's position and
 * falls back to a supply drop when no coin item comes back.
 */
using UnityEngine;


namespace Solvenex
{
    public class BarrelItemDrop : MonoBehaviour
    {
        private DDSystem ddSystem;
        // Use this for initialization
        void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        }

        void ItemDrop()
        {
            if (GetComponent<UnityEngine.Networking.NetworkIdentity>().isServer)
            {
                Item item = ddSystem.itemDropSys.coin_dropSys.EntityBreak(transform.position);
                if (null == item)
                {
                    ddSystem.itemDropSys.supply_dropSys.EntityBreak(this.transform.position);
                }
            }
        }
    }

}
