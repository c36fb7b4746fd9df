/*
 * On pickup, sets the owner's bag size to bag_size, replacing its previous value.
 */
using UnityEngine;

namespace Solvenex
{
    public class LuxuryBackpack : PropTreasure
    {
        public int bag_size = 10;

        protected override void PickUp()
        {
            base.PickUp();
            ddSystem.bagMgr.GetBagSystem(props.owner.name).bag_size = bag_size;
        }
    }
}
