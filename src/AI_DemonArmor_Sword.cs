/*
 * Controls a sword-armored demon on top of MonsterAI. It starts in the unactivated animation and
 * plays born when a target is discovered. It widens its target search once it has a target, and
 * picks a movement pattern by a random roll whenever no movement is running. When the target is in
 * range and nearly level, it fires one of two attacks or its skill.
 */
using UnityEngine;

namespace Solvenex
{
    public class AI_DemonArmor_Sword : MonsterAI
    {
        protected override void Start()
        {
            base.Start();
            monsterAnim.unactivated();
            skill_rate = 5f;
        }

        /// <summary>
        /// With no target it searches 8 units, but with a target it searches 20, so it keeps
        /// tracking heroes much farther out than the range that first finds them.
        /// </summary>
        protected override void resetTarget()
        {
            base.resetTarget();
            if (null == attack_target)
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 8f);
            }
            else
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 20f);
            }
        }

        protected override void discoverTarget()
        {
            base.discoverTarget();
            monsterAnim.born();
            reset_target_time = 2f;
        }

        protected override void move()
        {
            base.move();
            // The 0–9 roll gives a 10% rest. A roll of 1 backs off only when the target is within
            // 3 units, and every other case approaches.
            if (MonsterMoveType.None == m_moveType)
            {
                int ran = Random.Range(0, 10);

                if (ran == 0)
                {
                    beginRest(Random.Range(0.5f, 1f));
                }
                else if (ran == 1 && dist_2_target < 3f)
                {
                    beginMoveAwayForTarget(2f, Random.Range(3, 7), 0.15f);
                }
                else
                {
                    beginMoveToTargetYPrefered(3f, 5, 1.5f);
                }
            }
        }

        protected override void attack()
        {
            base.attack();
            
            if (doAttack && dist_2_target < monster.AttackDis && diff_y_abs < .3f && monsterAnim.isCanAtk())
            {
                doAttack = false;

                turnToTarget();

                int ran = Random.Range(0, 10);

                // Rolls 0–3 pick attack0 (40%) and 4–9 pick attack1 (60%). Either attack is
                // followed by a random rest of 0.3 to 1.
                if (ran < 4)
                {
                    monsterAnim.attack0();
                }
                else
                {
                    monsterAnim.attack1();
                }

                beginRest(Random.Range(0.3f, 1f));
            }
            // The skill uses the same range and level check but waits until no attack animation is
            // playing, instead of checking isCanAtk.
            if (doSkill && dist_2_target < monster.AttackDis && diff_y_abs < .3f && !monsterAnim.isAttacking())
            {
                doSkill = false;

                turnToTarget();

                //skill
                monsterAnim.skill();
            }
        }
    }
}
