/*
 * Drives a stone giant that starts dormant and only acts after it first discovers a target, which
 * plays its birth animation. Until then, move() and attack() return right after their base calls.
 * Once awake, it walks toward the target, alternates two melee attacks up close, and uses a ranged
 * skill aimed at the target's position when the target is far on x.
 */
using UnityEngine;

namespace Solvenex {
    public class AI_GraniteGiant : MonsterAI
    {
        /// <summary>
        /// Set once in discoverTarget(); it gates all movement and attacks.
        /// </summary>
        private bool isBorn;
        protected override void Start()
        {
            base.Start();

            // The giant starts in the dormant animation until born() is played.
            monsterAnim.unactivated();
            skill_rate = 5.0f;
        }

        protected override void resetTarget()
        {
            base.resetTarget();

            if (null == attack_target)
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 6.0f);
            }
            else {
                Transform t_obj = MyAI.getRandomTransformDiscovered(hero_layer.transform, transform, 10.0f);
                if (t_obj != null)
                    attack_target = t_obj;
            }
        }

        protected override void discoverTarget()
        {
            base.discoverTarget();
            if (!isBorn)
            {
                isBorn = true;
                monsterAnim.born();
            }

            // Also sets the retarget interval to 3 seconds on every discovery.
            reset_target_time = 3.0f;
        }

        protected override void move()
        {
            base.move();
            
            if (!isBorn)
            {
                return;
            }

            if (m_moveType == MonsterMoveType.None)
            {
                int r = Random.Range(0, 10);
                if (r == 0)
                {
                    beginRest(Random.Range(0.5f, 1.0f));
                }
                else {
                    beginMoveToTargetYPrefered(4.0f, 5, 2.0f);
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

            if (!isBorn)
            {
                return;
            }

            if (doAttack && dist_2_target < monster.AttackDis && diff_y_abs < 0.5f && monsterAnim.isCanAtk())
            {
                doAttack = false;
                turnToTarget();
                // Picks attack0 or attack1 with equal odds.
                int r = Random.Range(0, 10);
                if (r < 5)
                {
                    monsterAnim.attack0();
                } else {
                    monsterAnim.attack1();
                }
                beginRest(Random.Range(0f, 1f));
            } else if (doSkill && diff_x_abs > 5f && dist_2_target < 9 && monsterAnim.isCanSkill()) {
                doSkill = false;
                turnToTarget();
                monsterAnim.skill();
                // Sends the target's current position to the extra damage object and its children.
                GetComponent<Extra_DamageObject>().BroadcastMessage("MsgSetupAttackPos", attack_target.position);
                beginRest(Random.Range(0f, 1f));
            }
        }
    }

}
