/*
 * Drives a goblin shooter that circles its target and fires when the target is in range. The
 * allowed vertical gap alternates between 1.0 and 0.2 from shot to shot, starting with the wider
 * one, and after each shot the shooter either backs away or pauses.
 */
using UnityEngine;

namespace Solvenex {
    public class AI_Goblin_Shooter : MonsterAI {
        private bool isScreenBullet = true;

        protected override void Start() {
            base.Start();

            // Overrides the base attack rate, which gates when doAttack is set.
            attack_rate = 2.0f;
        }

        protected override void resetTarget() {
            base.resetTarget();

            if (null == attack_target) {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 7.0f);
            } else {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 15.0f);
            }
        }

        protected override void move() {
            base.move();

            if (m_moveType == MonsterMoveType.None) {
                if (Random.Range(0, 10) < 2) {
                    beginRest(Random.Range(0.5f, 1.5f));
                } else {
                    // Used on 80% of the frames that need a new pattern; the other 20% rest.
                    beginMoveAroundTargetThreeWay(4f, 6, 9);
                }
            }

            if (monster.moveHandler.isBlock()) {
                beginBlockMove(1f);
            }
        }

        protected override void attack() {
            base.attack();

            bool r = false;

            if (isScreenBullet && diff_y_abs < 1.0f) {
                r = true;
            } else if (diff_y_abs < 0.2f) {
                r = true;
            }

            if (dist_2_target < monster.AttackDis && r && doAttack && monsterAnim.isCanAtk()) {
                doAttack = false;
                monsterAnim.attack0();
                turnToTarget();

                isScreenBullet = !isScreenBullet;

                if (Random.Range(0, 100) < 30) {
                    // In 30% of cases it retreats for 0.5 to 3 seconds; the integer Random.Range
                    // gives 3 to 7.
                    beginMoveAwayForTarget(Random.Range(0.5f, 3.0f), Random.Range(3, 8), 0.15f);
                } else {
                    beginRest(Random.Range(0.2f, 1.0f));
                }
            }
        }
    }

}
