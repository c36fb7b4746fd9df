/*
 * Drives a spider enemy that chases the nearest hero, wanders with rests or flanking moves chosen
 * by its health, and mixes a timed venom shot with a melee strike. Each override runs its base
 * version first, then acts on base state such as the target, distances, move type and attack flag;
 * only the venom flag and its countdown live here.
 */
using UnityEngine;

namespace Solvenex
{
    public class AI_Spider_VenomHunter : AI_Spider {

        #region protected method

        /// <summary>
        /// Acquiring a target searches within 9 units, but once one is held the search widens to
        /// 20, so a chase lasts longer than it takes to start one.
        /// </summary>
        protected override void resetTarget() {
            base.resetTarget();
            if (null == attack_target) {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 9f);
            } else {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 20f);
            }
        }

        protected override void move() {
            base.move();

            if (MonsterMoveType.None == m_moveType) {
                int rnd = Random.Range(0, 10);
                if (0 == rnd) {
                    beginRest(Random.Range(0.2f, 1.5f));
                } else {
                    // Above one third of max HP, e.g. over 30 of 90, it approaches the target; at
                    // or below that it circles to the target's other side instead.
                    if (monster.propertiesInspector.CurrentHp > monster.propertiesInspector.maxHp / 3) {
                        // move around for target y preferred
                        beginMoveToTargetYPrefered(3f, 5, 1.3f);
                    } else {
                        // check in the other side
                        beginMoveAroundForTargetOneSideAnotherWay(3f, Random.Range(4f, 6f), 0.1f);
                    }
                }
            }

            if (monster.moveHandler.isBlock()) {
                beginBlockMove(2f);
            }
        }

        protected override void attack() {
            base.attack();

            // The countdown only runs while positive; reaching zero arms the shot, and firing
            // resets it to a whole number from 3 to 7 because the int overload of Random.Range
            // excludes its maximum.
            if (venom_shoot_timer > 0) {
                venom_shoot_timer -= Time.deltaTime;
                if (venom_shoot_timer <= 0) {
                    venom_shoot = true;
                }
            }

            // long range attack
            if (venom_shoot && dist_2_target < 6f && diff_y_abs < 0.2f && monsterAnim.isCanAtk()) {
                venom_shoot = false;
                venom_shoot_timer = Random.Range(3, 8);
                monsterAnim.attack1();

                // A negative product means the target lies opposite the facing direction, so a
                // turn is requested before the shot plays.
                if (diff_x * monster.getDir() < 0)
                {
                    monster.moveHandler.needTurn = true;
                }
            }

            // Melee Attack
            if (doAttack && dist_2_target < 1.5f && diff_y_abs < 0.2f && monsterAnim.isCanAtk()) {
                doAttack = false;
                monsterAnim.attack0();

                if (diff_x * monster.getDir() < 0)
                {
                    monster.moveHandler.needTurn = true;
                }

                // Half of the melee strikes are followed by a short rest, the other half by
                // backing away from the target.
                int rnd = Random.Range(0, 10);
                if (rnd < 5)
                {
                    beginRest(Random.Range(0.2f, 1f));
                }
                else
                {
                    beginMoveAwayForTarget(2f, Random.Range(2f, 4f), 0.1f);
                }
            }
        }

        #endregion

        bool venom_shoot  = false;
        float venom_shoot_timer = 5f;
    }
}
