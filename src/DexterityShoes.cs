/*
 * On pickup adds speedAddPercet to the owner's moveSpeed_factor, so a factor of 1.0 becomes 1.2
 * with the default 0.2.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class DexterityShoes : PropTreasure
    {

        // 速度加成百分比
        public float speedAddPercet = 0.2f;


        protected override void Start()
        {
            base.Start();
        }

        protected override void PickUp()
        {
            base.PickUp();
            this.props.owner.moveSpeed_factor += speedAddPercet;
        }
    }
}
