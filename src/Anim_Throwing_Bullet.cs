/*
 * Thrown projectile such as a grenade. The root slides along move_dir at speed while the noumenon
 * child's height follows a gravity arc. Reaching fallDown_height, hitting an enemy, or hitting a
 * wall crossfades to "hit".
 */
using UnityEngine;
//===========================================================
//<T>扔掷系子弹类，比如手榴弹，升天炮等等。</T>
//===========================================================
namespace Solvenex
{
    public class Anim_Throwing_Bullet : FlyingObj
    {
        public float init_height = 1;
        //发射时初始高度.
        public float y_speed_factor = 0.5f;
        //发射时初始竖直方向相对速度.
        [System.NonSerialized]
        public Vector2 move_dir = Vector2.one;
        //发射时平面运动方向，不要更改。
        public float gravity_a = 10;
        public float fallDown_height = 0.3f;

        private float y_speed = 0;
        //Jump法用的的竖直方向真实速度
        //===========================================================
        //<T>组件开始。</T>
        //===========================================================
        override protected void Start()
        {
            base.Start();
            // The initial vertical speed scales with the flight speed: speed 10 and factor 0.5
            // give 5, which with gravity 10 peaks after 0.5 s, 1.25 units above init_height.
            y_speed = y_speed_factor * speed;
        }
        //===========================================================
        //<T>组件更新。</T>
        //===========================================================
        // Update is called once per frame
        override protected void Update()
        {
            base.Update();

            AnimatorStateInfo _cur_anim = animator.GetCurrentAnimatorStateInfo(0);
            // Movement runs only in the flying state, so once "hit" starts the projectile freezes.
            if (_cur_anim.fullPathHash == Animator.StringToHash("Base Layer.flying"))
            {
                y_speed = y_speed - gravity_a * Time.deltaTime;
                Vector3 local_pos = noumenon.localPosition;
                local_pos.y += y_speed * Time.deltaTime;
                noumenon.transform.localPosition = local_pos;

                // The crossfade is requested every frame until the animator leaves flying.
                if (local_pos.y <= fallDown_height)
                {
                    animator.CrossFade("hit", 0.1f);
                }

                Vector3 pos = transform.position;
                // move_dir is used without normalizing, so the default (1,1) moves at speed times
                // √2 diagonally.
                pos.x += move_dir.x * speed * Time.deltaTime;
                pos.y += move_dir.y * speed * Time.deltaTime;
                transform.position = pos;
            }
        }
        //===========================================================
        //<T>抛出物与敌人碰撞</T>
        //===========================================================
        override protected void attackCollided()
        {
            base.attackCollided();
            animator.CrossFade("hit", 0.1f);
        }

        override protected void collideWall(DIR collide_dir)
        {
            base.collideWall(collide_dir);
            animator.CrossFade("hit", 0.1f);
        }
    }
}
