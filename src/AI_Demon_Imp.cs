/*
 * Controls an imp demon whose single attack alternates between a loose and a strict vertical
 * check. It finds the nearest hero within 9, then switches to MyAI.getY_NearestTransform once it
 * has a target. It rests, backs off within 3, or circles the target, and checks for a block on
 * every move call.
 */
using UnityEngine;

namespace Solvenex
{
    public class AI_Demon_Imp : MonsterAI
    {
        /// <summary>
        /// This flag starts true and flips after every attack. The first, third and later odd
        /// attacks accept a Y gap under 1, while even ones need under 0.3.
        /// </summary>
        private bool isScreenBullet = true;

        protected override void Start()
        {
            base.Start();

            attack_rate = 2.5f;
        }

        protected override void resetTarget()
        {
            base.resetTarget();

            if (null == attack_target)
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform,9f);
            }
            else
            {
                attack_target = MyAI.getY_NearestTransform(hero_layer.transform, transform);
            }
        }

        protected override void move()
        {
            base.move();

            if (MonsterMoveType.None == m_moveType)
            {
                int ran = UnityEngine.Random.Range(0, 10);

                if (ran < 2)
                {
                    beginRest(Random.Range(0.5f, 1.5f));
                }
                else if (dist_2_target < 3f)
                {
                    beginMoveAwayForTarget(2f, UnityEngine.Random.Range(4f, 6f), UnityEngine.Random.Range(0f, 0.2f));
                }
                else if (ran < 6)
                {
                    beginMoveAroundTargetThreeWay(5f, UnityEngine.Random.Range(4f, 6f), 7f);
                }
                else
                {
                    beginMoveAroundForTargetOneSideAnotherWay(3f, 5f, 0.15f);
                }
            }

            if (monster.moveHandler.isBlock())
            {
                beginBlockMove(2f);
            }
        }

        protected override void attack()
        {
            base.attack();

            bool Y_AtkCondition = false;
            // For example, with diff_y_abs at 0.6 an attack fires only on a turn where
            // isScreenBullet is true. At 0.2, either turn passes.
            if(isScreenBullet && diff_y_abs < 1f)
            {
                Y_AtkCondition = true;
            }
            else if (diff_y_abs < .3f)
            {
                Y_AtkCondition = true;
            }
            if (doAttack && Y_AtkCondition && dist_2_target < monster.AttackDis && monsterAnim.isCanAtk())
            {
                doAttack = false;

                turnToTarget();

                monsterAnim.attack0();

                isScreenBullet = !isScreenBullet;
                // Half the attacks are followed by a rest of 0.3 to 1.
                if(UnityEngine.Random.Range(0, 10) < 5)
                {
                    beginRest(Random.Range(0.3f, 1f));
                }
            }
        }
    }

}
