/*
 * An arrow that passes through attack targets without reacting and stops only at walls or at the
 * end of its flight. After a blocking wall strike or a fall, it hides its optional effect object a
 * tenth of a second later.
 */
using UnityEngine;
using System.Collections;

namespace Solvenex
{
    //穿透器
    public class Anim_PenetratingArrow : Anim_NormalArrow
    {
        public GameObject effect_obj;       //特效对象，如果为空的话则默认没有特效

        /// <summary>
        /// With no base call, none of the parent classes' hit handling runs, so the arrow keeps its
        /// flying state.
        /// </summary>
        protected override void attackCollided()
        {
            //碰撞了英雄则不做任何事情
        }

        protected override void collideWall(DIR collide_dir)
        {
            base.collideWall(collide_dir);

            // The base has already handled the wall. This repeats the side test to decide whether
            // to hide the effect.
            if (null != animator &&
                (collide_dir == DIR.NIL ||
                collide_dir == DIR.RIGHT ||
                (collide_dir == DIR.UP && speed_vec.y > 0) ||
                (collide_dir == DIR.DOWN && speed_vec.y < 0)))
            {
                if (null != effect_obj)
                {
                    StartCoroutine(stopFlyEffect());
                }
            }
            else
            {
                isHit = false;
            }
        }

        protected override void arrowFall()
        {
            base.arrowFall();

            if (effect_obj != null)
            {
                StartCoroutine(stopFlyEffect());
            }
        }

        IEnumerator stopFlyEffect()
        {
            yield return new WaitForSeconds(0.1f);
            if (effect_obj != null)
            {
                // Checked again after the wait, because the object may have been destroyed during
                // it.
                effect_obj.SetActive(false);
            }
        }
    }
}
