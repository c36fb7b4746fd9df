/*
 * Drives a spear-armed demon armor. It starts unactivated and plays born when MonsterAI reports a
 * discovered target. It then approaches with movement that favours lining up on y, and sometimes
 * rests or backs away. It stabs at close range, and from more than 5.5 away on x it charges with a
 * run attack that is broadcast to clients. Losing the target returns it to idle.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
namespace Solvenex
{
    public class AI_DemonArmor_Spear : MonsterAI
    {
        protected override void Start()
        {
            base.Start();
            monsterAnim.unactivated();
            skill_rate = 10;
        }

        protected override void resetTarget()
        {
            base.resetTarget();
            // Detection range is 8 while no target is held and 20 once one is, so a chased hero is
            // kept from much farther away than a new one is picked up.
            if (null == attack_target)
            { attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 8); }
            else { attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 20); }
            // Idles after losing the target, unless it is still in the unactivated state.
            if (null == attack_target && monsterAnim.isNotInState("unactivated")) { monsterAnim.idle(); }
        }

        protected override void discoverTarget()
        {
            base.discoverTarget();
            monsterAnim.born();
            reset_target_time = 2;
        }

        protected override void move()
        {
            base.move();

            if (m_moveType == MonsterMoveType.None)
            {
                // A roll of 0 (10%) rests 0.5 to 1 s. Rolls 1 and 2 (20%) back away 4 to 7 units
                // when within 4 and the skill is ready; the integer Range excludes 8. Every other
                // case approaches, so roll 1 at distance 5 falls through to the approach.
                int rand = UnityEngine.Random.Range(0, 10);
                if (rand == 0)
                {
                    beginRest(UnityEngine.Random.Range(0.5f, 1f));
                }
                else if (rand < 3 && dist_2_target < 4 && doSkill)
                {
                    beginMoveAwayForTarget(3, UnityEngine.Random.Range(4, 8), 0.15f);
                }
                else
                {
                    beginMoveToTargetYPrefered(3, 5, 1.5f);
                }
            }
        }

        protected override void attack()
        {
            base.attack();
            // A stab needs range within AttackDis, a vertical gap under 0.3, an attack-ready
            // animation and no run in progress. It is followed by a rest of 0.3 to 1 s.
            if (doAttack && dist_2_target < monster.AttackDis && diff_y_abs < 0.3f && monsterAnim.isCanAtk() && monsterAnim.isNotInState("run"))
            {
                doAttack = false;
                turnToTarget();
                monsterAnim.attack0();

                beginRest(UnityEngine.Random.Range(0.3f, 1f));
            }
            // Beyond 5.5 on x the skill becomes a charge. The run animation reaches clients
            // through CallRpcDoAttack.
            if (doSkill && diff_x_abs > 5.5f)
            {
                doSkill = false;
                turnToTarget();
                beginRunToTargetAndForward(5, 3, 2, 1f, 0.2f, 3);
                monster.CallRpcDoAttack("run");
            }
        }

        private void UNetVersion()
        {
        }

        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            //两个类里都写是因为如果N个类都有序列化方法，只调用自己的序列化无法执行他类的序列化方法
            bool ret=base.OnSerialize(writer, forceAll);//this call  MonsterAI' base.OnSerialize
            return ret;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }
    }
}
