/*
 * Keeps the owner hero's weapon imbued with chargeType for duration seconds. It reapplies the
 * imbue in any frame where the hero has no element imbue but has a left or right hand WeaponImbue.
 * The logic runs on every peer, and the owner must carry a Hero component.
 */
using UnityEngine;

namespace Solvenex
{
    public class Skill_ElementCharge : ExtraObjInNet
    {
        public float duration;
        public WeaponImbue.WeaponImbueType chargeType;

        private Hero hero;

        private bool isOver;

        private float duration_timer;

        protected override void Start()
        {
            base.Start();

            this.hero = this.owner_net.GetComponent<Hero>();

        }


        protected override void Update()
        {
            base.Update();




            #region 功能逻辑部分


            if (this.isOver)
                return;



            this.duration_timer += Time.deltaTime;

            if (this.duration_timer > this.duration)
            {
                this.isOver = true;

                this.destroy_timer = 1.0f;

            }


            if (!hero.IsImbueElement)
            {
                if (hero.weaponImbue_lHand != null || hero.weaponImbue_rHand != null)
                {
                    hero.imbueWeapon(this.chargeType);
                }

            }


            #endregion


        }










    }
}
