/*
 * Boosts the owner's attack animation speed, movement and damage, and attaches an aura effect to
 * the owner's tip transform. StopEffect reverses each change with the inverse operation and finds
 * the aura again by its name.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class GoBallisticPotion : Potion
    {
        public float damage_factor = 1.3f;
        public float speedAdd_factor = 1.5f;
        public GameObject inspire_effect_prefab;

        public override void UseItem(int seed)
        {
            base.UseItem(seed);
            GoBallistic();
        }

        private void GoBallistic()
        {
            if (this.owner.isLocalPlayer)
            {
                // Animation speed is only changed on the owner's local machine. StopEffect checks
                // the same condition, so the multiply and divide stay paired.
                this.owner.anim_speed_factor *= this.speedAdd_factor;
            }

            // Adds the excess over 1, so 1.5 adds 0.5 to the move-speed factor. Damage is
            // multiplied by 1.3 instead.
            this.owner.moveSpeed_factor += this.speedAdd_factor - 1;
            this.owner.damage_factor *= this.damage_factor;

            //特效挂点
            if (null != this.inspire_effect_prefab)
            {
                GameObject obj = GameObject.Instantiate(inspire_effect_prefab) as GameObject;
                // The clone takes the prefab's name so StopEffect can find it under the tip by
                // that name.
                obj.transform.name = this.inspire_effect_prefab.transform.name;
                obj.transform.parent = this.owner.tip;
                obj.transform.localPosition = new Vector3(0, 0.3f, -0.3f);
                obj.transform.localScale = new Vector3(1.4f, 1.4f, 1);
                obj.transform.localRotation = this.inspire_effect_prefab.transform.localRotation;
            }
        }

        protected override void TakeEffect()
        {
            ShowEffect();
        }

        //移除效果
        protected override void StopEffect()
        {
            if (this.owner.isLocalPlayer)
            {
                this.owner.anim_speed_factor /= this.speedAdd_factor;
            }

            this.owner.moveSpeed_factor -= this.speedAdd_factor - 1;
            this.owner.damage_factor /= this.damage_factor;

            if (null != this.inspire_effect_prefab)
            {
                Transform tr = this.owner.tip.FindChild(this.inspire_effect_prefab.transform.name);
                if (null != tr)
                {
                    GameObject.Destroy(tr.gameObject);
                }
            }
        }
    }
}
