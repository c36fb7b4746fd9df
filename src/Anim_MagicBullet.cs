/*
 * A homing magic projectile. Start enables its flight and explosion particle systems. Update calls
 * FollowingFlying in the born, flying and fall states, and starts fall once the straight-line
 * distance from startPos reaches fly_Dist. Attack hits cross-fade to hit and widen the damage
 * area. Wall strikes on a blocking side cross-fade to hit unless the bullet is already hitting or
 * falling, while contacts on other sides clear isHit.
 */
using UnityEngine;

namespace Solvenex
{
    //魔法弹
    public class Anim_MagicBullet : FlyingObj
    {
        public ParticleSystem fly_particleSystem;
        public ParticleSystem explode_partivleSystem;

        /// <summary>
        /// Added to damage_width on each attack hit, so the damage area is larger once the bullet
        /// switches to hit.
        /// </summary>
        private float expload_damage_width_add = 0.3f;

        protected override void Start()
        {
            base.Start();

            //播放特效
            if (null != fly_particleSystem)
            {
                fly_particleSystem.gameObject.SetActive(true);
                fly_particleSystem.Clear();
                fly_particleSystem.Play();
            }

            if (null != explode_partivleSystem)
            {
                explode_partivleSystem.gameObject.SetActive(true);
                // The explode system is activated and cleared but not played here.
                explode_partivleSystem.Clear();
            }
        }

        protected override void Update()
        {
            base.Update();

            var state_info = animator.GetCurrentAnimatorStateInfo(0);
            if (state_info.fullPathHash == Animator.StringToHash("Base Layer.flying") ||
                state_info.fullPathHash == Animator.StringToHash("Base Layer.born") ||
                state_info.fullPathHash == Animator.StringToHash("Base Layer.fall"))
            {
                // This bullet always homes, even while falling, and never uses straight flight.
                FollowingFlying();

                //当飞行距离达到要求时并且没有转换，也就是已经不是飞行状态时，执行坠落
                if (MyMath.Distance(startPos, transform.localPosition) >= fly_Dist &&
                    !animator.IsInTransition(0) &&
                    state_info.fullPathHash != Animator.StringToHash("Base Layer.fall"))
                {
                    // This check does not consult isHit; the fall-state test stops fall from being
                    // restarted every frame.
                    animator.Play("fall", 0, 0);
                }
            }
            else if (state_info.fullPathHash == Animator.StringToHash("Base Layer.hit"))
            {
            }
        }

        protected override void attackCollided()
        {
            base.attackCollided();

            if (null != animator)
            {
                animator.CrossFade("hit", 0.1f);

                var atkobj = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
                // Each hit adds another 0.3: a width of 1.0 becomes 1.3 after one hit and 1.6
                // after two.
                atkobj.damage_width += expload_damage_width_add;
            }
        }

        protected override void collideWall(DIR collide_dir)
        {
            base.collideWall(collide_dir);
            if (null != animator &&
                (collide_dir == DIR.NIL ||
                collide_dir == DIR.RIGHT ||
                (collide_dir == DIR.UP && speed_vec.y > 0) ||
                (collide_dir == DIR.DOWN && speed_vec.y < 0)))
            {
                var state_info = animator.GetCurrentAnimatorStateInfo(0);
                if (state_info.fullPathHash != Animator.StringToHash("Base Layer.hit") &&
                    state_info.fullPathHash != Animator.StringToHash("Base Layer.fall"))
                {
                    animator.CrossFade("hit", 0.1f);
                }
            }
            else
            {
                // Contacts on non-blocking sides clear isHit so the bullet keeps flying.
                isHit = false;
            }
        }
    }
}
