/*
 * A wandering projectile that, while in its flying state, moves at constant speed and turns by a
 * random angle at random intervals. The randomness comes from its own seed, so the path repeats
 * for the same seed. Each step's length is subtracted from fly_Dist, and fall plays when that
 * budget runs out. Any attack hit or wall contact cross-fades to hit.
 */
using UnityEngine;

namespace Solvenex
{
    //魔法弹
    public class Anim_MagicRandomBullet : FlyingObj
    {
        Vector2 force;            //加速度
        Vector2 speed_vector;
        /// <summary>
        /// Starts at 0, so the first flying frame picks a new heading and interval immediately.
        /// </summary>
        float change_dir_timer = 0;

        public ParticleSystem fly_particleSystem;
        public ParticleSystem explode_partivleSystem;

        protected override void Start()
        {
            base.Start();


            int dir = GetComponent<Entity>().getDir();
            // Negating speed for a left facing makes the start heading point left.
            if (dir < 0)
                speed *= -1;
            // speed_vector starts along the facing, so the first turn begins from the start
            // heading, which follows the sign of speed.
            speed_vector.x = speed;
            speed_vector.y = 0;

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
                explode_partivleSystem.Clear();
            }
        }

        protected override void Update()
        {
            base.Update();

            var state_info = animator.GetCurrentAnimatorStateInfo(0);
            if (state_info.fullPathHash == Animator.StringToHash("Base Layer.flying"))
            {
                change_dir_timer -= Time.deltaTime;
                if (change_dir_timer < 0)
                {
                    // Saves the global seed and swaps in this bullet's seed. Afterwards it stores
                    // the advanced seed back into seed, so the bullet's own sequence continues
                    // from turn to turn, and then restores the global seed.
                    var origin_seed = Random.seed;
                    Random.seed = seed;

                    // The next turn happens 0.2 to 0.8 seconds later.
                    change_dir_timer = Random.Range(0.2f, 0.8f);
                    var current_angle = Mathf.Atan2(speed_vector.y, speed_vector.x);
                    // Turns by up to 30 degrees either way: a heading of 0 and a draw of 0.3 rad
                    // give about 17 degrees.
                    var new_angle = current_angle + Random.Range(0 - (Mathf.PI / 6), Mathf.PI / 6);
                    // Abs keeps the length at |speed|, and the direction comes only from the
                    // angle. For a left-facing bullet, the negated speed becomes a starting
                    // heading of 180 degrees.
                    speed_vector.x = Mathf.Abs(speed) * Mathf.Cos(new_angle);
                    speed_vector.y = Mathf.Abs(speed) * Mathf.Sin(new_angle);

                    seed = Random.seed;
                    Random.seed = origin_seed;
                }


                var moving_dis = (Vector3)(speed_vector * Time.deltaTime);
                var tmp_pos = transform.localPosition;
                tmp_pos += moving_dis;
                transform.localPosition = tmp_pos;

                //飞行并修改飞行距离
                fly_Dist -= moving_dis.magnitude;
                //当飞行距离达到要求时并且没有转换，也就是已经不是飞行状态时，执行坠落
                if (fly_Dist < 0 && !animator.IsInTransition(0))
                {
                    // Only the flying state moves the bullet, so it stops moving here once fall
                    // plays.
                    animator.Play("fall", 0, 0);
                }
            }
        }

        protected override void attackCollided()
        {
            base.attackCollided();

            if (null != animator)
            {
                animator.CrossFade("hit", 0.1f);
            }
        }

        protected override void collideWall(DIR collide_dir)
        {
            base.collideWall(collide_dir);
            if (null != animator)
            {
                // Every wall contact triggers hit; no side is checked.
                animator.CrossFade("hit", 0.1f);
            }
        }
    }
}
