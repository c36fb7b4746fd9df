/*
 * Runs the behaviour of a goblin berserker monster. It targets within 8 units, widening to 20 once
 * it has a target. When idle it may run at a far target, back off from one stacked above or below
 * it, or approach. A run that gets close ends in a dash attack. A plain melee strike is used
 * otherwise. While monster.isDashFont is set, the dash is steered toward the target's height on
 * each attack() call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace Solvenex
{
    public class AI_Goblin_Berserker : MonsterAI
    {
        /// <summary>
        /// Unit vector from this monster toward the target, recorded when the dash attack starts.
        /// </summary>
        private Vector3 dash_dir;

        public AI_Goblin_Berserker()
            :base()
        {

        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void resetTarget()
        {
            base.resetTarget();
            if (null == attack_target)
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, this.transform, 8);
            }
            else
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, this.transform, 20);
            }
        }

        protected override void move()
        {
            base.move();

            if (MonsterMoveType.None == m_moveType)
            {
                if (this.monster.moveHandler.isBlock())
                {
                    this.beginBlockMove(2.0f);
                }
                else
                {
                    // Value 0 rests (10%). A horizontal gap over 5 runs. A gap under 1 with a
                    // height gap over 0.25 backs away, half the time for 0.5–1 seconds and
                    // otherwise for 2–4. Everything else approaches slowly.
                    int rand_int = UnityEngine.Random.Range(0, 10);
                    if (rand_int == 0)
                    {
                        this.beginRest(UnityEngine.Random.Range(0.5f, 1.5f));
                    }
                    else if (diff_x_abs > 5f)
                    {
                        this.beginRunToTargetYPrefered(3, 3, 5);
                    }
                    else if (diff_x_abs < 1 && diff_y_abs >0.25f)
                    {
                        if (rand_int < 5)
                        {
                            this.beginMoveAwayForTarget(UnityEngine.Random.Range(0.5f, 1), UnityEngine.Random.Range(7f, 8), UnityEngine.Random.Range(0, 0.15f));
                        }
                        else
                        {
                            this.beginMoveAwayForTarget(UnityEngine.Random.Range(2f, 4f), UnityEngine.Random.Range(7f, 8), UnityEngine.Random.Range(0, 0.15f));
                        }
                    }
                    else
                    {
                        this.beginMoveToTargetYPrefered(2, 10, 1.2f);
                    }
                }

            }
            else if (MonsterMoveType.RunToTargetYPrefered == m_moveType)
            {
                // While running, a berserker knocked down within 4 units goes back to a slow
                // approach; otherwise the run goes on into the dash attack of attack().
                if (!monsterAnim.isNotInState("beKnockedDown") && diff_x_abs < 4f)
                {
                    this.beginMoveToTargetYPrefered(1, 5, 1.2f);
                }
               
            }

        }

        protected override void attack()
        {
            base.attack();

            if (monsterAnim.isRun())
            {
                // The dash needs only distance under 2.2 and isCanAtk; it ignores doAttack and the
                // height gap.
                if (dist_2_target < 2.2f && monsterAnim.isCanAtk())
                {

                    monsterAnim.dashAttack();
                    dash_dir = attack_target.localPosition - transform.localPosition;
                    dash_dir = dash_dir.normalized;
                    this.beginRest(UnityEngine.Random.Range(0.2f, 1.5f));
                    
                }
            }
            else if (dist_2_target < monster.AttackDis && diff_y_abs < 0.25f && doAttack && monsterAnim.isCanAtk())
            {
                doAttack = false;
                monsterAnim.attack0();
                // Turns when the target is behind, which is when diff_x and the facing direction
                // have opposite signs.
                if (diff_x * monster.getDir() < 0)
                {
                    this.monster.moveHandler.needTurn = true;
                }
                // Rests after half of the melee strikes.
                if (UnityEngine.Random.Range(0, 100) < 50)
                {                    
                    this.beginRest(UnityEngine.Random.Range(0.2f, 1.5f));
                }
            }
            if (monster.isDashFont)
            {
                // This local shadows the field, so monster.dash_dir receives the
                // facing-plus-height vector, e.g. (−1, 0.3), rather than the stored unit vector.
                Vector2 dash_dir = Vector2.zero;
                dash_dir.x = monster.getDir();
                dash_dir.y = attack_target.position.y - this.transform.position.y;
                monster.dash_dir = dash_dir;
            }
        }

    }
}
