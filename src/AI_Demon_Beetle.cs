/*
 * Controls a beetle demon that charges across long horizontal gaps. It first locks onto the
 * nearest hero within 9, then switches to a random discovered hero within 12, except while a
 * run-and-forward charge is under way. A leftover run animation is cut to idle when no target
 * remains. Movement is rerolled whenever none is active, with a block handled before the roll.
 * Attacks are a single melee swing plus a dash brake near the target.
 */
using UnityEngine;

namespace Solvenex
{
    public class AI_Demon_Beetle : MonsterAI
    {
        protected override void Start()
        {
            base.Start();
            isNeedAtkAfterHardValue = true;
        }

        protected override void resetTarget()
        {
            base.resetTarget();
            if (null == attack_target)
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 9f);
            }
            else if (MonsterMoveType.RunToTargetAndForward != m_moveType)
            {
                // This branch is skipped during the charge, so a charge is not redirected mid-run.
                // When no random hero is found, the current target is kept.
                Transform target = MyAI.getRandomTransformDiscovered(hero_layer.transform, transform, 12f);
                if (null != target)
                {
                    attack_target = target;
                }
            }

            // This check runs after the lookup: if no hero was found and the run animation is
            // still playing, it is replaced by idle.
            if (null == attack_target && monsterAnim.isRun())
            {
                monsterAnim.idle();
            }
        }

        protected override void discoverTarget()
        {
            base.discoverTarget();
            reset_target_time = 3f;
        }

        protected override void move()
        {
            base.move();
            if (MonsterMoveType.None == m_moveType)
            {
                if (monster.moveHandler.isBlock())
                {
                    beginBlockMove(2f);
                }
                else
                {
                    int ran = UnityEngine.Random.Range(0, 10);

                    // Order matters at close range. With ran 2 or 3 and distance 2.5 it backs far
                    // off (6 to 8). With ran 7 and distance 1.5 it instead steps away on X while
                    // staying near on Y. Only beyond 5.5 on X does it start the charge.
                    if (ran < 2)
                    {
                        beginRest(Random.Range(0.5f, 1.5f));
                    }
                    else if (ran < 4 && dist_2_target < 3.5f)
                    {
                        beginMoveAwayForTarget(3f, UnityEngine.Random.Range(6f, 8f), UnityEngine.Random.Range(0f, 0.15f));
                    }
                    else if (dist_2_target < 2f)
                    {
                        beginMoveAwayTargetXAwayYNear(3f);
                    }
                    else if (diff_x_abs > 5.5f)
                    {
                        beginRunToTargetAndForward(5f, 3.5f, 2f, 1f, 0.3f, 3f);
                        monster.CallRpcDoAttack("run");
                    }
                    else
                    {
                        beginMoveToTargetYPrefered(2f, 5, 1.8f);
                    }
                }
            }
        }

        protected override void attack()
        {
            base.attack();
            if (doAttack && dist_2_target < monster.AttackDis && diff_y_abs < .3f && !monsterAnim.isRun())
            {
                doAttack = false;

                turnToTarget();

                monsterAnim.attack0();

                // Only about half the swings are followed by a rest, so sometimes it keeps
                // pressing right after attacking.
                if (UnityEngine.Random.Range(0, 10) < 5)
                {
                    beginRest(Random.Range(0.4f, 1f));
                }
            }
            // While dashing forward, the dash speed is set to 0 once the target is within 1.6
            // units.
            if (monster.isDashFont && dist_2_target < 1.6f)
            {
                monster.dashFront_speed = 0f;
            }
        }
    }

}
