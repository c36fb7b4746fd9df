/*
 * Drives a large goblin that approaches, circles or backs away from a hero, punches in melee range
 * and, every 5 to 7 seconds, performs a jump skill. resetTarget() keeps a target that is chosen at
 * random among discovered heroes, discoverTarget() shortens the retarget interval, and attack()
 * also steers the skill animation and any dash toward the target.
 */
using UnityEngine;

namespace Solvenex {
    public class AI_Goblin_Giant : MonsterAI
    {
        private float jump_atk_interval = 5.0f;

        protected override void resetTarget()
        {
            base.resetTarget();

            if (null == attack_target)
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 7.0f);
            }
            else {
                // When no discovered hero is within 7 units, the current target is kept.
                Transform t_obj = MyAI.getRandomTransformDiscovered(hero_layer.transform, transform, 7.0f);
                if (t_obj != null)
                    attack_target = t_obj;
            }
        }

        protected override void discoverTarget() {
            base.discoverTarget();

            reset_target_time = 2.0f;
        }

        protected override void move()
        {
            base.move();

            if (m_moveType == MonsterMoveType.None) {
                // Of the ten values, 0 rests (10%), 1 to 4 approach or back off (40%), and 5 to 9
                // circle the target (50%).
                int r = Random.Range(0, 10);
                if (r == 0) {
                    beginRest(Random.Range(0.2f, 1.5f));
                } else if (r < 5) {
                    // When nearly level on x but off on y, the giant backs away rather than
                    // stacking on top of the target.
                    if (diff_x_abs < 1.5f && diff_y_abs > 0.3f) {
                        beginMoveAwayForTarget(Random.Range(0.5f, 1.5f), Random.Range(4f, 8f), Random.Range(0.0f, 0.15f));
                    } else {
                        beginMoveToTargetYPrefered(3.0f, 5, 1.3f);
                    }
                } else {
                    beginMoveAroundTargetThreeWay(4.0f, 1.2f, 3.0f);
                }
            }

            if (monster.moveHandler.isBlock()) {
                beginBlockMove(2f);
            }
        }

        protected override void attack()
        {
            base.attack();

            if(doAttack && monsterAnim.isCanAtk() && dist_2_target < monster.AttackDis && diff_y_abs < 0.3f) {
                doAttack = false;
                turnToTarget();                
                monsterAnim.attack0();
            }

            jump_atk_interval -= Time.deltaTime;
            if (jump_atk_interval < 0.0f)
            {
                // The skill can also start from either hit reaction state, so being hit does not
                // delay a due jump.
                if (monsterAnim.isCanAtk() || (monsterAnim.cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.beAttackedA")) || monsterAnim.cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.beAttackedB"))
                {
                    // The integer overload of Random.Range yields 5, 6 or 7 seconds.
                    jump_atk_interval = Random.Range(5, 8);
                    turnToTarget();

                    monsterAnim.skill();
                }
            }

            if (!monsterAnim.isNotInState("skill")) {
                float t = monsterAnim.cur_stateInfo.normalizedTime;
                // Until 65% of the skill animation, the giant turns to keep facing a target that
                // has moved behind it.
                if (t < 0.65f && diff_x * monster.getDir() < 0) {
                    monster.moveHandler.needTurn = true;
                }
            }

            if (monster.isDashFont) {
                Vector2 dir = Vector2.zero;
                dir.x = monster.getDir();
                // The dash runs in the facing direction, with its y part equal to the vertical gap
                // to the target.
                dir.y = attack_target.position.y - transform.position.y;
                monster.dash_dir = dir;
            }
        }

        void makeHeroBeAtked() {
            foreach (Hero hero in ddSystem.heros) {
                // Each living hero within 5 units gets the hit reaction, whatever way it is
                // facing.
                if (hero.isAlive && MyMath.Distance(hero.transform.position, transform.position) < 5) {
                    hero.GetComponent<HeroAnim>().beAttacked(1);
                }
            }
        }
    }

}
