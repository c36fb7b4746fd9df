/*
 * Runs a wolf enemy that stalks the hero nearest in height, stops inside part of its attack range,
 * and lunges forward during its attack animation. move either idles facing the target or steps
 * along the offset from MyAI.moveToTargetYPreferred, and attack shapes a cosine-based dash from
 * the animator's normalized time.
 */
using UnityEngine;

namespace Solvenex
{
    public class AI_Wolf : MonsterAI {
     
        #region protected method

        protected override void Start()
        {
            base.Start();
            attack_rate = 1.5f;
        }

        /// <summary>
        /// The target is chosen by least y difference, within 12 units to acquire and 14 once a
        /// target is held.
        /// </summary>
        protected override void resetTarget() {
            base.resetTarget();
            if (null == attack_target) {
                attack_target = MyAI.getLeastYDiffTransform(hero_layer.transform, transform, 12f);
            } else {
                attack_target = MyAI.getLeastYDiffTransform(hero_layer.transform, transform, 14f);
            }
        }

        protected override void move()
        {
            base.move();
            // It stops at 60% of AttackDis: with AttackDis 2 it idles inside 1.2 units, as long as
            // it is also within 0.4 in y.
            if (dist_2_target < monster.AttackDis * 0.6f && diff_y_abs < 0.4f) {
                if (diff_x * monster.getDir() < 0) {
                    monster.moveHandler.needTurn = true;
                }
                monsterAnim.idle();
            } else {
                bool success = monsterAnim.move();
                if (success) {
                    Vector3 v = MyAI.moveToTargetYPreferred(attack_target, transform, monster.MoveSpeed, 10);

                    monster.moveHandler.offset_x = v.x;
                    monster.moveHandler.offset_y = v.y;
                        if (v.x * monster.getDir() < 0) {
                            monster.moveHandler.needTurn = true;
                    }
                }
            }   
        }

        protected override void attack() {
            base.attack();
            if (dist_2_target < monster.AttackDis && doAttack) {
                doAttack = false;
                monsterAnim.attack0();
            }

            if (monsterAnim.isAttacking()) {
                AnimatorStateInfo cur_state_info = monsterAnim.animator.GetCurrentAnimatorStateInfo(0);

                // The lunge window is 0.3 to 0.6 of the clip, remapped to t from 0 to 1; e.g. a
                // normalized time of 0.45 gives t = 0.5.
                if (cur_state_info.normalizedTime > 0.3f && cur_state_info.normalizedTime < 0.6f)
                {
                    
                float t = (cur_state_info.normalizedTime - 0.3f) / 0.3f;
                int dir =  monster.getDir();

                Vector3 offset = MyAI.dashX_cos_0_0x5pi(dir, 15f, t);
                monster.moveHandler.offset_x = offset.x;

                if (offset.x * monster.getDir() < 0)
                {
                    monster.moveHandler.needTurn = true;
                }
                        }

            }
        }

        #endregion
    }
}
