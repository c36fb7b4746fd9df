/*
 * Runs the behaviour of a dragon monster. Its targeting follows the 9/15 unit pattern. Near
 * targets are approached at normal speed. Far ones are circled with faster animation and movement.
 * While circling, a fire attack (attack1) puts a burn debuff on the shared damageObject. The plain
 * melee strike (attack0) clears that debuff again, so burn only rides on attack1.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class AI_Dragon : MonsterAI
    {
        public AI_Dragon()
            :base()
        {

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

            if (MonsterMoveType.None == m_moveType)
            {
                // Value 0 rests (10%). Otherwise a horizontal gap under 6 approaches with both
                // speed factors reset to 1. A wider gap circles at double animation speed and 1.5×
                // movement speed.
                int rand_int = UnityEngine.Random.Range(0, 10);
                if (rand_int == 0)
                {
                    this.beginRest(UnityEngine.Random.Range(0.5f, 2f));
                }
                else if (diff_x_abs < 6f)
                {
                    monster.anim_speed_factor = 1f;
                    monster.moveSpeed_factor = 1f;
                    this.beginMoveToTargetYPrefered(3, 5, 1.8f);
                }
                else
                {
                    monster.anim_speed_factor = 2f;
                    monster.moveSpeed_factor = 1.5f;
                    this.beginMoveAroundForTargetOneSideAnotherWay(3, UnityEngine.Random.Range(4f, 7), UnityEngine.Random.Range(0, 0.2f));
                }
            }

            if (this.monster.moveHandler.isBlock())
            {
                this.beginBlockMove(2.0f);
            }
        }

        protected override void attack()
        {
            base.attack();

            // The fire attack is only possible during the circling routine. It neither checks nor
            // clears doAttack.
            if (MonsterMoveType.MoveAroundForTargetOneSideAnotherWay == m_moveType)
            {
                if (dist_2_target < 7 && diff_y_abs < 0.4f && monsterAnim.isCanAtk())
                {
                    turnToTarget();
                    monsterAnim.attack1();
                    // Only the animation speed is reset here. moveSpeed_factor stays at 1.5 until
                    // move() picks a near-target routine.
                    monster.anim_speed_factor = 1.0f;

                    // debuff
                    Debuff.DebuffInfo plusDebuff = Debuff.DebuffInfo.getBurnedInstance(monster.propertiesInspector.attack / 5 + 1, 4.0f, 1.0f);
                    DamageInfo dinfo = this.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
                    if (null != dinfo)
                    {
                        dinfo.debuff_obj = plusDebuff;
                    }

                    if (UnityEngine.Random.Range(0, 10) < 5)
                    {
                        this.beginRest(UnityEngine.Random.Range(0.5f, 1.5f));
                    }
                    else
                    {
                        // Clearing the move type makes the next move() call pick a new routine at
                        // once.
                        this.m_moveType = MonsterMoveType.None;
                    }
                }
            }
            else if (doAttack && dist_2_target < monster.AttackDis && diff_y_abs < 0.3f && monsterAnim.isCanAtk())
            {
                doAttack = false;
                turnToTarget();
                monsterAnim.attack0();

                // The debuff is cleared so a burn set by an earlier fire attack does not carry
                // over onto melee hits from the same damageObject.
                DamageInfo dinfo = this.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
                if (null != dinfo)
                {
                    dinfo.debuff_obj = null;
                }
                this.beginRest(UnityEngine.Random.Range(0.5f, 1.5f));
            }
        }

    }
}
