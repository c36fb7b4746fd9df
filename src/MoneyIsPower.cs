/*
 * Converts the owner's money into attack on pickup: attack rises by the money times
 * atk_add_per_coin, rounded up, and then the bag's SetMoney is called with the negated amount.
 */
using UnityEngine;

namespace Solvenex
{
    public class MoneyIsPower : PropTreasure 
    {
        public float atk_add_per_coin = 0.5f;

        protected override void PickUp()
        {
            base.PickUp();
            int money = ddSystem.bagMgr.GetBagSystem(props.owner.name).GetMoney();
            // Rounded up, e.g. 25 coins at 0.5 gives 12.5, added as 13.
            int add_atk = Mathf.CeilToInt(money * this.atk_add_per_coin);
            props.owner.Attribute.Attack += add_atk;

            // Uses the amount read before the attack increase, so the value converted and the
            // value passed match.
            ddSystem.bagMgr.GetBagSystem(props.owner.name).SetMoney(-money, true);
        }
    }
}
