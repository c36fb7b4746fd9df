/*
 * Alternates the owner hero's weapon imbue between ice and fire for duration seconds. It reimbues
 * in any frame where the hero has no element imbue and has a hand WeaponImbue.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class Skill_FreezingBlazing : ExtraObjInNet
    {
        public float duration;

        private Hero hero;

        private bool isOver;

        private float duration_timer;


        /// <summary>
        /// Synced from the server, whose random start of 0 to 9 picks which element comes first:
        /// even means ice, odd means fire.
        /// </summary>
        [SyncVar]
        private int step;

        protected override void Start()
        {
            base.Start();

            this.hero = this.owner_net.GetComponent<Hero>();

            if (this.isServer)
            {
                this.step = Random.Range(0,10);
            }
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
                    WeaponImbue.WeaponImbueType imbue_type = WeaponImbue.WeaponImbueType.fire;
                    if (this.step % 2 == 0)
                        imbue_type = WeaponImbue.WeaponImbueType.ice;

                    hero.imbueWeapon(imbue_type);

                    // Advancing the step makes the next reimbue use the other element: step 3
                    // gives fire, then step 4 gives ice.
                    this.step = step + 1;
                }

            }


            #endregion


        }



    }
}
