/*
 * Controls a demon mage that keeps its range but presses in on muzzy or weakened targets. Movement
 * rerolls whenever none is active and chooses rest, approach, retreat or circling from a 0–9 roll,
 * the target's state and its hit points. It attacks with a close strike under 1.8, a longer one up
 * to AttackDis, and a skill within 3.5.
 */
using UnityEngine;
namespace Solvenex
{
    public class AI_Demon_Mage : MonsterAI
    {
        protected override void Start()
        {
            base.Start();
            skill_rate = 6;
            skill_timer = 4;
        }

        protected override void resetTarget()
        {
            base.resetTarget();
            if (null == attack_target)
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform,8.5f);
            }
            else
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform);
            }
        }

        protected override void move()
        {
            base.move();

            if (MonsterMoveType.None == m_moveType)
            {
                // This is used below to read the target's hit points. A target without a Creature
                // skips the low-hp branch.
                Creature target_entity = attack_target.GetComponent<Creature>();

                //move
                int ran = UnityEngine.Random.Range(0, 10);

                // The rest chance is 20%, raised to 60% when the target is level within 0.3,
                // because even rolls then also rest.
                if (ran < 2 || (diff_y_abs < 0.3f && ran%2 == 0))
                {
                    beginRest(Random.Range(0.5f, 2f));
                }
                else if (isTargetMuzzy)
                {
                    beginMoveToTargetYPrefered(2f, 10, 1.5f);
                }
                else if (null != target_entity && (target_entity.propertiesInspector.CurrentHp < (target_entity.propertiesInspector.maxHp / 4))) //low hp
                {
                    // Low hp means CurrentHp is under a quarter of maxHp, for example under 25 of
                    // 100. Rolls under 6 then approach Y-first and the others use the three-way
                    // approach.
                    if (ran < 6)
                    {
                        beginMoveToTargetYPrefered(2f, 10, 1.5f);
                    }
                    else
                    {
                        beginMoveToTargetThreeWay(3f, 4f);
                    }
                }
                else if (dist_2_target < 3f)
                {
                    beginMoveAwayTargetXAwayYNear(2f);
                }
                else if (ran < 5)
                {
                    beginMoveAroundTargetThreeWay(5f, 6f, 9f);
                }
                else if (ran < 8)
                {
                    beginMoveAroundForTargetOneSideAnotherWay(3f, 5.5f, .12f);
                }
                else
                {
                    // Range(1, 3f) resolves to the float overload, so the time is any value from 1
                    // to 3.
                    beginMoveToTargetYPrefered(UnityEngine.Random.Range(1, 3f),10, 1.5f);
                }
            }

            //move collider
            if (monster.moveHandler.isBlock())
            {
                beginBlockMove(2f);
            }
        }

        protected override void attack()
        {
            base.attack();
            
            // While the target is close and level, attack_timer drains by an extra half of the
            // frame time each frame.
            if (diff_y_abs < 0.2f && dist_2_target < 1.8f)
            {
                attack_timer -= Time.deltaTime / 2f;
            }
            if (doAttack && diff_y_abs < .2f && monsterAnim.isCanAtk())
            {
                // Under 1.8 it uses attack1, and from 1.8 up to AttackDis it uses attack0. Beyond
                // both, doAttack stays set for a later frame.
                if (dist_2_target < 1.8f)
                {
                    doAttack = false;

                    monsterAnim.attack1();

                    turnToTarget();
                }
                else if (dist_2_target < monster.AttackDis)
                {
                    doAttack = false;

                    monsterAnim.attack0();

                    turnToTarget();
                }
            }
            if (doSkill && dist_2_target < 3.5f && diff_y_abs < .6f && monsterAnim.isCanSkill())
            {
                doSkill = false;

                turnToTarget();

                monsterAnim.skill();
            }
        }
    }
}
