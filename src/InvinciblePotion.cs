/*
 * Makes the drinker unhittable for the potion's duration. Drinking runs the base timer, sets the
 * attack lock timer to the duration, turns off being attacked, multiplies the hard-value factor by
 * 20 and attaches an effect. The timer's StopEffect reverses each of these steps.
 */
using UnityEngine;

namespace Solvenex
{
    public class InvinciblePotion : Potion
    {
        public GameObject invincible_effect_prefab;

        private GameObject effect_obj;

        protected override void DrinkPotion(int seed)
        {
            base.DrinkPotion(seed);
            Invincible();
            ShowEffect();
        }

        private void Invincible()
        {
            owner.CanBeAtackedLockTimer = duration;
            owner.SetIsCanBeAttacked(false);
            owner.beAttacked_hardValue_factor *= 20;
            owner.ResetHardValueByArmor();

            effect_obj = (GameObject)Instantiate(invincible_effect_prefab);
            effect_obj.transform.parent = owner.transform.FindChild("noumenon");
            effect_obj.transform.localPosition = new Vector3(-0.3f, -0.3f, -0.02f);
        }

        /// <summary>
        /// Left empty so the base ShowEffect does not fire again on every tick.
        /// </summary>
        protected override void TakeEffect()
        {
            
        }

        protected override void StopEffect()
        {
            owner.SetIsCanBeAttacked(true);
            owner.beAttacked_hardValue_factor /= 20;
            owner.ResetHardValueByArmor();

            Destroy(effect_obj);
        }
    }
}
