/*
 * A thrown rock that moves at a constant velocity toward attack_pos while its visible body follows
 * a ballistic height under a gravity of 30. Both speeds are sized from the starting distance. It
 * switches to hit once the height drops to 0.15 or below, and after that Update no longer moves
 * it.
 */
using UnityEngine;

namespace Solvenex
{
    //箭塔投石
    public class Anim_RockThrowing : FlyingObj
    {
        private float start_height = 1.8f;          //起始高度

        private float y_speed;                   //y方向运动速度
        private Vector3 move_speed;           //水平方向运动速度
        private bool isFellDown;                //标识落地

        protected override void Start()
        {
            base.Start();

            //根据横向距离设定y方向速度，由于保险起见，y方向的速度方向心所有向下，原因是水平方向速度足够大，而且伤害判定是以水平方向为主
            float dist_delt = MyMath.Distance(attack_pos, transform.localPosition) * 1f;

            move_speed = (Vector2)(new Vector2(attack_pos.x - transform.localPosition.x, attack_pos.y - transform.localPosition.y).normalized);
            // Longer throws are faster: a distance of 5 gives 3.5 + 4 = 7.5 units per second.
            move_speed *= 3.5f + dist_delt * 0.8f;

            //y轴
            y_speed = (dist_delt) * 1.6f;

            //设定起始高度
            var tmp_pos = noumenon.localPosition;
            tmp_pos.y = start_height;
            noumenon.localPosition = tmp_pos;
        }

        protected override void Update()
        {
            base.Update();
            
            if (!isFellDown)
            {
                //水平方向速度
                var tmp_pos = transform.localPosition;
                tmp_pos += move_speed * Time.deltaTime;
                transform.localPosition = tmp_pos;

                //y方向
                y_speed += -30 * Time.deltaTime;    //施加重力加速度
                tmp_pos = noumenon.localPosition;
                tmp_pos.y += y_speed * Time.deltaTime;
                // At distance 5, the rock starts at height 1.8 with an upward speed of 8, peaks
                // near 2.87 after about 0.27 s, and reaches 0.15 after about 0.69 s. In that time
                // it moves about 5.2 horizontally.
                if (tmp_pos.y <= 0.15f)
                {
                    animator.CrossFade("hit", 0.1f);
                    isFellDown = true;
                }
                noumenon.localPosition = tmp_pos;
            }
        }

        //当小于等于三米的时候直接将其击中
        private void makeHeroBeAtked()
        {
            // Calls beAttacked(1) on each living hero whose world position is within 3.0 of the
            // rock.
            foreach(Hero hero in ddSystem.heros)
            {
                if (hero.isAlive && MyMath.Distance(hero.transform.position, transform.position) < 3.0f)
                {
                    hero.GetComponent<HeroAnim>().beAttacked(1);
                }
            }
        }
    }
}
