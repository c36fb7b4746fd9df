/*
 * Runs the behaviour of a goblin monster. It targets the nearest hero within 7 units, widening to
 * 20 once it has a target. When idle it rests or starts a three-way approach. It strikes only at a
 * middle range, then either retreats or rests.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace Solvenex
{
    public class AI_Goblin : MonsterAI
    {

        public AI_Goblin()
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
                attack_target = MyAI.getNearestTransform(hero_layer.transform, this.transform, 7);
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
                // One value in ten (10%) rests; the rest approach.
                if (UnityEngine.Random.Range(0, 10) == 0)
                {
                    this.beginRest(UnityEngine.Random.Range(0.2f, 1.5f));
                }
                else
                {
                    this.beginMoveToTargetThreeWay(3, 2);
                }
            }
            // Sits outside the None check, so blocking interrupts any routine.
            if (this.monster.moveHandler.isBlock())
            {
                this.beginBlockMove(2.0f);
            }
        }

        protected override void attack()
        {
            base.attack();

            // The horizontal gap must exceed half the attack distance. For example, with AttackDis
            // 2 the gap must be over 1, so a target pressed too close is not struck.
            if (dist_2_target < monster.AttackDis && diff_y_abs < 0.2f && diff_x_abs > monster.AttackDis / 2 && doAttack && monsterAnim.isCanAtk())
            {
                doAttack = false;
                turnToTarget();
                monsterAnim.attack0();
                int rand_int = UnityEngine.Random.Range(0, 100);
                // Values 0–39 retreat (40%); the remaining 60% rest.
                if (rand_int < 40)
                {
                    this.beginMoveAwayForTarget(UnityEngine.Random.Range(0.5f, 3), UnityEngine.Random.Range(3, 6), 0.15f);
                }
                else
                {

                    this.beginRest(UnityEngine.Random.Range(0.2f, 1f));
                }
            }
        }
    }
}
