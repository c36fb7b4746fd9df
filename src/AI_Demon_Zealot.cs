/*
 * Runs the behaviour of a demon zealot monster. Its targeting matches the other 9/15 unit
 * monsters. When idle it picks a block move, a rest, a run toward a far target, an approach, or a
 * retreat. While the run animation plays, a close target triggers a dash attack; otherwise a
 * normal melee strike is used. While monster.isDashFont is set, each attack() call aims the dash
 * at the target's current height.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class AI_Demon_Zealot : MonsterAI
    {

        public AI_Demon_Zealot()
            :base()
        {

        }

        protected override void Start()
        {
            base.Start();
            // Set after base.Start(), so this value replaces any set there.
            isNeedAtkAfterHardValue = true;
        }

        protected override void resetTarget()
        {
            base.resetTarget();
            if (null == attack_target)
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, this.transform, 9);
            }
            else
            {
                Transform temp_target = MyAI.getRandomTransformDiscovered(hero_layer.transform, this.transform, 15);
                if (null != temp_target)
                {
                    attack_target = temp_target;
                }
            }
        }

        protected override void discoverTarget()
        {
            base.discoverTarget();
            this.reset_target_time = 3;
        }

        protected override void move()
        {
            base.move();
            // The block check sits inside the None branch here, so a blocked monster only reacts
            // once its current routine has ended.
            if (MonsterMoveType.None == m_moveType)
            {
                if (this.monster.moveHandler.isBlock())
                {
                    this.beginBlockMove(2.0f);
                }
                else
                {
                    // Value 0 or 1 rests (20%). Otherwise a horizontal gap over 5.5 starts a run,
                    // and a muzzy target is approached. A gap under 2 with a value of 2–5 backs
                    // away. Everything else approaches.
                    int rand_int = UnityEngine.Random.Range(0, 10);
                    if (rand_int < 2)
                    {
                        this.beginRest(UnityEngine.Random.Range(0.5f, 1.5f));
                    }
                    else if (diff_x_abs > 5.5f)
                    {
                        this.beginRunToTargetYPrefered(3, 2.5f, 5);
                    }
                    else if (isTargetMuzzy)
                    {
                        this.beginMoveToTargetYPrefered(2, 10, 2.0f);
                    }
                    else if (diff_x_abs < 2 && rand_int < 6)
                    {
                        this.beginMoveAwayTargetXAwayYNear(2);
                    }
                    else
                    {
                        this.beginMoveToTargetYPrefered(2, 5, 2.0f);
                    }
                }                
            }

        }

        protected override void attack()
        {
            base.attack();

            // Running takes precedence. The dash attack needs only distance under 3.5 and
            // isCanAtk; it neither checks nor clears doAttack.
            if (monsterAnim.isRun())
            {
                if (dist_2_target < 3.5f && monsterAnim.isCanAtk())
                {
                    monsterAnim.dashAttack();
                    this.beginRest(UnityEngine.Random.Range(0.5f, 1.5f));
                }
            }
            else if (doAttack && dist_2_target < monster.AttackDis && diff_y_abs < 0.2f && monsterAnim.isCanAtk())
            {
                doAttack = false;
                monsterAnim.attack0();
                turnToTarget();
                if (UnityEngine.Random.Range(0, 10) < 5)
                {
                    this.beginRest(UnityEngine.Random.Range(0.3f, 1.0f));
                }
            }
            // x is the facing direction and y is the raw height difference, not normalized. For
            // example, facing 1 with the target 0.5 higher gives (1, 0.5). This relies on
            // attack_target being set.
            if (monster.isDashFont)
            {
                Vector2 dash_dir = Vector2.zero;
                dash_dir.x = monster.getDir();
                dash_dir.y = attack_target.position.y - this.transform.position.y;
                monster.dash_dir = dash_dir;
            }
        }
    }
}
