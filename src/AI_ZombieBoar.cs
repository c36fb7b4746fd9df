/*
 * Drives a boar enemy that plays an attack on discovering a target, then chooses among rests,
 * sidesteps, forward charges and approaches, and strikes when close and level with the target.
 * Blocked movement takes priority over every random choice, and melee is skipped while running.
 */
using UnityEngine;

namespace Solvenex
{
    public class AI_ZombieBoar : MonsterAI {

        #region protected method

        protected override void Start()
        {
            base.Start();
        }

        protected override void resetTarget() {
            base.resetTarget();
            if (null == attack_target) {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 8f);
            } else {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 15f);
            }
        }

        protected override void discoverTarget()
        {
            base.discoverTarget();
            // Discovery plays attack0 through the RPC call right away, without checking distance.
            monster.CallRpcDoAttack("attack0");
        }

        protected override void move() {
            base.move();
            if (MonsterMoveType.None == m_moveType) {

                if (monster.moveHandler.isBlock()) {
                    beginBlockMove(2f);
                } else {

                    // 10% of the time it rests; a target above or below within 2 in x makes it
                    // move away in x and near in y; beyond 5 in x it runs to and past the target;
                    // otherwise it approaches.
                    int rnd = Random.Range(0, 10); 
            
                    if (0 == rnd) {
                        beginRest(Random.Range(0.2f, 1.5f));
                    } else if (diff_y_abs > 0.5f && diff_x_abs < 2) {
                        beginMoveAwayTargetXAwayYNear(Random.Range(0.5f, 3));
                    } else if (diff_x_abs > 5) {
                        beginRunToTargetAndForward(6,4, 2, 1f, 0.4f, 1f);
                    } else {
                        beginMoveToTargetYPrefered(2, 5, 1.5f);
                    }
                }
            }
        }

        protected override void attack() {
            base.attack();
            if (doAttack && dist_2_target < monster.AttackDis && diff_y_abs < 0.3f && !monsterAnim.isRun()) {
                doAttack = false;
                turnToTarget();
                monsterAnim.attack0();
            }
        }

        #endregion

    }
}
