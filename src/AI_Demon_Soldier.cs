/*
 * Controls a demon soldier that runs at distant targets and ends the run with a dash attack. While
 * the run animation plays, only the dash attack can start, within 3 units. Otherwise it uses a
 * melee attack within AttackDis and a skill in the 2 to 3.5 band, both needing the target level
 * within 0.2. Any active forward dash is steered toward the target's height.
 */
using UnityEngine;


namespace Solvenex
{
    public class AI_Demon_Soldier : MonsterAI
    {
        protected override void Start()
        {
            base.Start();
            isNeedAtkAfterHardValue = true;
            skill_rate = 5f;
        }

        protected override void resetTarget()
        {
            base.resetTarget();
            if (null == attack_target)
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform,9f);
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

                // Rolls 2–7 run when the target is beyond 5.5. Muzzy targets are then approached
                // Y-first, and anything else uses the three-way approach.
                if (ran < 2)
                {
                    beginRest(Random.Range(0.5f, 1f));
                }
                else if (ran < 8 && dist_2_target > 5.5f)
                {
                    beginRunToTargetYPrefered(3.5f, 2.5f,4);
                }
                else if(isTargetMuzzy)
                {
                    beginMoveToTargetYPrefered(2f, 5, 1.8f);
                }
                else
                {
                    beginMoveToTargetThreeWay(3f, 2.5f);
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
            // When isNotInState("run") is false the soldier is running. The dash attack ignores
            // doAttack and the Y check, and is followed by a rest of 0.2 to 1.5.
            if (!monsterAnim.isNotInState("run"))
            {
                if(dist_2_target < 3f && monsterAnim.isCanAtk())
                {
                    monsterAnim.dashAttack();
                    beginRest(Random.Range(0.2f, 1.5f));
                }
            }
            else
            {
                if (doAttack && diff_y_abs < .2f && dist_2_target < monster.AttackDis && monsterAnim.isCanAtk())
                {
                    doAttack = false;

                    turnToTarget();

                    monsterAnim.attack0();
                }
                // The skill covers distances from 2 to 3.5 and never fires under 2.
                if (doSkill && diff_y_abs < .2f && dist_2_target > 2f && dist_2_target < 3.5f && monsterAnim.isCanSkill())
                {
                    doSkill = false;

                    turnToTarget();

                    monsterAnim.skill();
                }
            }
            if(monster.isDashFont)
            {
                Vector2 dir = Vector2.zero;
                dir.x = monster.getDir();
                dir.y = attack_target.position.y - transform.position.y;

                monster.dash_dir = dir;
            }
        }
    }
}
