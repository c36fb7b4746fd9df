/*
 * Controls an eye demon that circles and backs away from its target and uses its skill as its only
 * attack. It locks onto the nearest hero within 9, then switches to a random discovered hero
 * within 6. It rests more often when level with the target, and it checks for a block on every
 * move call.
 */
using UnityEngine;

namespace Solvenex
{
    public class AI_Demon_Eye : MonsterAI
    {
        protected override void Start()
        {
            base.Start();

            skill_rate = 4f;
            skill_timer = .5f;
        }

        protected override void resetTarget()
        {
            base.resetTarget();
            if (null == attack_target)
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 9f);
            }
            else
            {
                // If no discovered hero is within 6, the current target is kept.
                Transform target = MyAI.getRandomTransformDiscovered(hero_layer.transform, transform, 6f);
                if (null != target)
                {
                    attack_target = target;
                }
            }
        }

        protected override void discoverTarget()
        {
            base.discoverTarget();
            reset_target_time = 2f;
        }

        protected override void move()
        {
            base.move();
            if (MonsterMoveType.None == m_moveType)
            {
                int ran = UnityEngine.Random.Range(0, 10);

                // When level with the target (under 0.2 on Y), the rest chance rises from 20% to
                // 60%, because even rolls 2, 4, 6 and 8 also rest.
                if (ran < 2 || (diff_y_abs < 0.2f && ran%2 == 0))
                {
                    beginRest(Random.Range(0.2f, 1.5f));
                }
                else if (dist_2_target < 3f)
                {
                    // Within 3 units it backs off on X. Farther out, rolls up to 4 circle the
                    // target, 5–7 go one side then the other, and 8–9 approach.
                    beginMoveAwayTargetXAwayYNear(2f);
                }
                else if (ran < 5)
                {
                    beginMoveAroundTargetThreeWay(5f, 6f, 8f); 
                }
                else if (ran < 8)
                {
                    beginMoveAroundForTargetOneSideAnotherWay(5f, 5.5f, 0.12f);
                }
                else
                {
                    beginMoveToTargetYPrefered(UnityEngine.Random.Range(1f, 2f), 10, 2.5f);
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
            // The skill needs the target within 0.2 on Y but more than 0.5 away on X, and is gated
            // by isCanAtk.
            if (doSkill && dist_2_target < monster.AttackDis && diff_y_abs < .2f && diff_x_abs > 0.5f && monsterAnim.isCanAtk())
            {
                doSkill = false;

                monsterAnim.skill();

                turnToTarget();

                beginRest(Random.Range(0.3f, 1f));
            }
        }
    }
}
