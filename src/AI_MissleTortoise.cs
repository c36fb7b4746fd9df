/*
 * Drives a tortoise that shoots at a nearly level target and, once per life, retreats into its
 * shell when its HP drops below a third. While the animator is in the shell ("unactivated") or
 * "run" state, damage taken is scaled to 20%. The shell phase ends when the target is more than 8
 * units away on x or after 5 seconds. Update() records HP after the base update, so move() can
 * tell whether a hit landed since then.
 */
using UnityEngine;

namespace Solvenex {
    public class AI_MissleTortoise : MonsterAI
    {
        private int lastFrameHp;
        /// <summary>
        /// Cleared on the first successful shell entry, so shelling happens only once per tortoise.
        /// </summary>
        private bool canShrinking = true;
        private bool isShrinking;
        /// <summary>
        /// Grows only while in the shell or run state and is reset to 0 on entering the shell.
        /// </summary>
        private float shrinking_timer;

        protected override void Start()
        {
            base.Start();
            attack_rate = 2.3f;
        }

        protected override void Update()
        {
            base.Update();
            // Recorded after base.Update, so the next comparison in move() sees HP from the end of
            // the previous Update.
            lastFrameHp = monster.propertiesInspector.CurrentHp;
        }

        protected override void resetTarget()
        {
            base.resetTarget();

            if (null == attack_target)
            {
                // Searches within 7 units on x and 3.5 units on y at first, then widens to 12 and
                // 5 once a target exists.
                attack_target = MyAI.getNearesTransformLimitY(hero_layer.transform, transform, 7.0f, 3.5f);
            }
            else {
                attack_target = MyAI.getNearesTransformLimitY(hero_layer.transform, transform, 12, 5);
            }
        }

        protected override void attack()
        {
            base.attack();

            // No attacks are made while shelled.
            if (!isShrinking && doAttack && dist_2_target < monster.AttackDis && diff_y_abs < 0.25f)
            {
                doAttack = false;
                monsterAnim.attack0();
            }
        }

        protected override void move()
        {
            base.move();

            if (!monsterAnim.isNotInState("unactivated") || !monsterAnim.isNotInState("run")) {
                monster.damage_factor = 0.2f;
                shrinking_timer += Time.deltaTime;
            } else {
                monster.damage_factor = 1.0f;
            }

            // For example, with maxHp 90 shelling needs HP below 30 and the target within 5 units
            // on x.
            if (canShrinking && !isShrinking && monster.propertiesInspector.CurrentHp < monster.propertiesInspector.maxHp/3 && diff_x_abs < 5.0f) {
                monsterAnim.animator.Play("unactivated", 0);
                // Updating the animator by zero time applies the Play at once, so the state check
                // on the next line can confirm the shell state was entered before the flags
                // commit.
                monsterAnim.animator.Update(0f);
                if (!monsterAnim.isNotInState("unactivated")){
                    canShrinking = false;
                    isShrinking = true;
                    shrinking_timer = 0f;
                }
            }

            if (isShrinking) {
                // Each hit taken while shelled restarts the "run" animation from its start.
                if (lastFrameHp > monster.propertiesInspector.CurrentHp) {
                    monsterAnim.animator.Play("run", 0, 0f);
                }

                if (diff_x_abs > 8f || shrinking_timer > 5f) {
                    isShrinking = false;
                    monsterAnim.animator.CrossFade("idle", 0.1f);
                    monsterAnim.animator.Update(0f);
                }
            } else if (m_moveType == MonsterMoveType.None) {
                if (Random.Range(0, 10) == 0)
                {
                    beginRest(Random.Range(0.2f, 1.0f));
                } else if (dist_2_target < 3.0f) {
                    beginMoveAwayTargetXAwayYNear(2f);
                } else {
                    beginMoveToTargetYPrefered(2.0f, 10, 2.0f);
                }
            }
        }
    }

}
