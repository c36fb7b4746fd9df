/*
 * A projectile that carries a debuff chosen in the inspector and either homes in or flies
 * straight. Start enables its particle systems and attaches the debuff to the damage object.
 * Update moves the bullet in its born, flying and fall states, and starts the fall once it is
 * fly_Dist away from startPos. Attack hits and wall strikes on a blocking side cross-fade to the
 * hit state, and attack hits also widen the damage area.
 */
using UnityEngine;

namespace Solvenex
{
    public class Anim_FireBullet : FlyingObj
    {
        /// <summary>
        /// Selects which debuff Start attaches. A value outside the four handled cases attaches
        /// nothing and leaves debuff_obj as it was.
        /// </summary>
        public Debuff.DebuffType debuffType;

        public ParticleSystem fly_particleSystem;
        public ParticleSystem explode_partivleSystem;

        /// <summary>
        /// Added to damage_width on each attack hit, so the damage area grows when the bullet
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
                // The explode system is activated and cleared here but not played.
                explode_partivleSystem.Clear();
            }

            var atkobj = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            Debuff.DebuffInfo debuff = null;
            //根据不同armorType设置不同特效，造成debuff效果
            switch (debuffType)
            {
                case Debuff.DebuffType.Burned:
                    // The strength is damage / 5 + 1 using integer division: damage 12 gives 3,
                    // and damage 4 gives 1.
                    debuff = Debuff.DebuffInfo.getBurnedInstance((atkobj.damage / 5) + 1, 4.0f, 1.0f);
                    break;
                case Debuff.DebuffType.Electrical:
                    debuff = Debuff.DebuffInfo.getElectricalInstance((atkobj.damage / 5) + 1, 2.0f, 0.2f);
                    break;
                case Debuff.DebuffType.Freezing:
                    debuff = Debuff.DebuffInfo.getFreezingInstance((atkobj.damage / 5) + 1, 5.0f, 2.0f);
                    break;
                case Debuff.DebuffType.Poisoned:
                    debuff = Debuff.DebuffInfo.getPoisonedInstance((atkobj.damage / 5) + 1, 4.0f, 1.0f);
                    break;
            }
            if (debuff != null)
            {
                atkobj.debuff_obj = debuff;
            }
        }

        protected override void Update()
        {
            base.Update();

            var state_info = animator.GetCurrentAnimatorStateInfo(0);
            // Movement also runs in the fall state, so the bullet keeps travelling while it falls.
            if (state_info.fullPathHash == Animator.StringToHash("Base Layer.flying") ||
                state_info.fullPathHash == Animator.StringToHash("Base Layer.born") ||
                state_info.fullPathHash == Animator.StringToHash("Base Layer.fall"))
            {
                if (isFollowing)
                {
                    FollowingFlying();
                }
                else
                {
                    NormalFlying();
                }

                //当飞行距离达到要求时并且没有转换，也就是已经不是飞行状态时，执行坠落
                if (MyMath.Distance(startPos, transform.localPosition) >= fly_Dist &&
                    !animator.IsInTransition(0) &&
                    state_info.fullPathHash != Animator.StringToHash("Base Layer.fall") &&
                    !isHit)
                {
                    // The fall-state test in the condition stops fall from being restarted at time
                    // 0 on every frame. The isHit test keeps fall from starting after a contact
                    // that set it.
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
                // The width grows by another 0.3 on each call: a width of 1.0 becomes 1.3, then
                // 1.6.
                atkobj.damage_width += expload_damage_width_add;
            }
        }

        protected override void collideWall(DIR collide_dir)
        {
            base.collideWall(collide_dir);
            // NIL and RIGHT always count as blocking, while UP and DOWN count only when the
            // vertical speed points into them. Any other contact clears isHit so the flight
            // continues.
            if (null != animator &&
                (collide_dir == DIR.NIL ||
                collide_dir == DIR.RIGHT ||
                (collide_dir == DIR.UP && speed_vec.y > 0) ||
                (collide_dir == DIR.DOWN && speed_vec.y < 0)))
            {
                var state_info = animator.GetCurrentAnimatorStateInfo(0);
                // Already hitting or falling means no new cross-fade, so a falling bullet that
                // touches a wall is not sent back to hit.
                if (state_info.fullPathHash != Animator.StringToHash("Base Layer.hit") &&
                    state_info.fullPathHash != Animator.StringToHash("Base Layer.fall"))
                {
                    animator.CrossFade("hit", 0.1f);
                }
            }
            else
            {
                isHit = false;
            }
        }
    }
}
