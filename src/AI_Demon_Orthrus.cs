/*
 * Controls a large orthrus demon that runs down distant targets and attacks with forward dashes.
 * Movement rerolls when none is active and switches to a run beyond 6 units on X. The attack step
 * picks a long or short attack by horizontal gap and forces the short one when a run gets within
 * 3. While a dash is active, it keeps steering the dash toward the target's height.
 */
using UnityEngine;

namespace Solvenex
{
    public class AI_Demon_Orthrus : MonsterAI
    {
        protected override void Start()
        {
            base.Start();

            isNeedAtkAfterHardValue = true;

            skill_rate = 6;
            skill_timer = 6;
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
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform);
            }
        }

        protected override void move()
        {
            base.move();

            if (MonsterMoveType.None == m_moveType)
            {

                int ran = UnityEngine.Random.Range(0, 10);

                // Rolls 0–1 rest. Otherwise it runs when more than 6 away on X, backs off under 2,
                // and approaches in every other case.
                if (ran < 2)
                {
                    beginRest(Random.Range(0.5f, 1.5f));
                }
                else if (diff_x_abs > 6f)
                {
                    beginRunToTargetYPrefered(3f, 2.5f,5);
                }
                else if (dist_2_target < 2f)
                {
                    beginMoveAwayTargetXAwayYNear(2f);
                }
                else
                {
                    beginMoveToTargetYPrefered(2f, 5, 2.2f);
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

            // When isNotInState("run") is false the run state is active. Closing to under 3 on X
            // then plays attack1 and a rest without waiting for doAttack.
            if (!monsterAnim.isNotInState("run") && diff_x_abs < 3f)
            {
                monsterAnim.attack1();
                beginRest(Random.Range(0.5f, 1f));
            }
            if (doAttack && monsterAnim.isCanAtk() && diff_y_abs < 0.3f && monsterAnim.isNotInState("run") && diff_x_abs < 5f)
            {
                doAttack = false;

                turnToTarget();
                
                // Within 5 on X, a gap of more than 3 uses attack0 and a gap of 3 or less uses
                // attack1.
                if (diff_x_abs > 3f)
                {
                    monsterAnim.attack0();
                }
                else
                {
                    monsterAnim.attack1();
                }

                //rest
                beginRest(Random.Range(0.5f, 1f));
            }
            // The skill only fires between 3.5 and 6, with a looser Y tolerance of 1.
            if (doSkill && dist_2_target > 3.5f && dist_2_target < 6f && diff_y_abs < 1f && monsterAnim.isCanSkill())
            {
                doSkill = false;

                turnToTarget();

                monsterAnim.skill();
            }
            // During attack1's forward dash, the direction is rebuilt every frame from the facing
            // sign on X and the Y gap to the target. The dash speed drops to 0 under 1.7 from the
            // target.
            if (monster.isDashFont && !monsterAnim.isNotInState("attack1"))
            {
                Vector2 dir = Vector2.zero;
                dir.x = monster.getDir();
                dir.y = attack_target.position.y - transform.position.y;

                monster.dash_dir = dir;

                if (dist_2_target < 1.7f)
                {
                    monster.dashFront_speed = 0f;
                }
            }
            // The skill's dash is steered the same way but is not braked here.
            if (monster.isDashFont && !monsterAnim.isNotInState("skill"))
            {
                Vector2 dir = Vector2.zero;
                dir.x = monster.getDir();
                dir.y = attack_target.position.y - transform.position.y;
                monster.dash_dir = dir;
            }
        }
    }
}
