/*
 * Runs the behaviour of a giant monster that walks straight at the nearest hero, within 10 units
 * or 12 once it has a target. Inside attack distance it stands idle, facing the target. Outside
 * it, new walking offsets come from MyAI.moveToTargetYPreferred. It attacks whenever in range and
 * doAttack is set, with attack_rate 2.0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace Solvenex
{
    public class AI_Giant : MonsterAI
    {
        public AI_Giant()
            :base()
        {

        }


        protected override void Start()
        {
            base.Start();
            this.attack_rate = 2.0f;
        }

        protected override void resetTarget()
        {
            base.resetTarget();
            if (null == attack_target)
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, this.transform, 10);
            }
            else
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, this.transform, 12);
            }
        }

        protected override void move()
        {
            base.move();
            if (dist_2_target < monster.AttackDis)
            {
                if (diff_x * monster.getDir() < 0)
                {
                    monster.moveHandler.needTurn = true;
                }
                this.monsterAnim.idle();
            }
            else
            {
                // Offsets are recomputed only when monsterAnim.move() reports a new action, so
                // they persist between those starts.
                bool new_act = monsterAnim.move();
                if (new_act)
                {
                    Vector3 dir = MyAI.moveToTargetYPreferred(attack_target, this.transform, monster.MoveSpeed, 10);
                    monster.moveHandler.offset_x = dir.x;
                    monster.moveHandler.offset_y = dir.y;
                    // The monster turns when the new x offset points opposite to its facing.
                    if (dir.x * monster.getDir() < 0)
                    {
                        monster.moveHandler.needTurn = true;
                    }
                }
            }

        }

        protected override void attack()
        {
            base.attack();

            // No height gap or isCanAtk check is made.
            if (dist_2_target < monster.AttackDis && doAttack)
            {
                doAttack = false;
                monsterAnim.attack0();
            }
        }
    }
}
