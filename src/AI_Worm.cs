/*
 * Runs a burrowing worm enemy through a four-state cycle kept in m_state. It roams while
 * scattering small stones; on an attack opening it winds up, reappears beside the target, erupts,
 * waits, and then either burrows back to roaming or repeats the wind-up. attack advances the cycle
 * using m_state_timer and animator state hashes, while Update clips the head sprites during the
 * eruption and holds the facing chosen when it surfaced. On death Update plays a break effect
 * once.
 */
using UnityEngine;

namespace Solvenex
{ 
    public class AI_Worm : MonsterAI {

        #region protected method

        protected override void Start()
        {
            base.Start();
            attack_rate = 5; // the less, attack more frequently
        }

        protected override void resetTarget() {
            base.resetTarget();
            if (null == attack_target) {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 8f);
            } else {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 20f);
            }
        }

        protected override void Update()
        {
            // isDied makes the break effect fire on the first frame the monster is found dead
            // rather than on every later frame.
            if (!isDied && !monster.isAlive) {
                isDied = true;
                BornWormBreak();
            }

            base.Update();

            // During attack1 the sprites under head are clipped at the viewport y of hide_sign,
            // and facing is forced to atk_dir on every frame.
            AnimatorStateInfo asi = monsterAnim.cur_stateInfo;
            if (asi.fullPathHash == Animator.StringToHash("Base Layer.attack1"))
            {
                Vector3 v = Camera.main.WorldToViewportPoint(hide_sign.position);
                float percent = v.y;
                setClipY(head, percent);

                monster.changeDir(atk_dir);
            }
        }

        /// <summary>
        /// Recursively writes the clip height into the _Down_y shader value of every SpriteRenderer
        /// in the subtree; nodes without a renderer are only descended into.
        /// </summary>
        private void setClipY(Transform t, float y) {
            SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
            if (null != sr) {
                sr.material.SetFloat("_Down_y", y);
            }
            for (int i = 0; i < t.childCount; i++) {
                Transform childT = t.GetChild(i);
                setClipY(childT, y);
            }
        }

        protected override void move() {
            base.move();
            
            // Only the roaming state moves: beyond 4 units it wanders, and within 4 it backs away
            // from the target.
            if (WormState.Move == m_state) {
                if (MonsterMoveType.None == m_moveType) {
                    if (dist_2_target > 4) {
                        beginMoveToAround(1, Random.Range(2f, 4f), 3f);
                    } else {
                        beginMoveAwayForTarget(1, Random.Range(4f, 6f), 0.15f);
                    }
                }

                // While the move animation plays, stones spawn every 0.2 to 0.5 s with a count of
                // 1 or 2, since the int overload excludes its maximum, and a second value between
                // 1 and 2.5.
                if (!monsterAnim.isNotInState("move")) {
                    spawnSmallStone_timer -= Time.deltaTime;
                    if (spawnSmallStone_timer < 0) {
                        spawnSmallStone_timer = Random.Range(0.2f, 0.5f);
                        CallRpcSpawnSmallStone(transform.localPosition, Random.Range(1, 3), Random.Range(1f, 2.5f));
                    }
                }
            }
        }

        protected override void attack() {
            base.attack();
            if (WormState.Move == m_state) {
                // Within 5 units an attack starts the wind-up: 1.5 s in BeforeAtk, attack0 played
                // both locally and through the RPC, and any movement plan cleared.
                if (doAttack && dist_2_target < 5) {
                    doAttack = false;
                    m_state = WormState.BeforeAtk;
                    m_state_timer = 1.5f;

                    monsterAnim.animator.CrossFade("attack0", 0.1f);
                    monster.CallRpcDoAttack("attack0");

                    m_moveType = MonsterMoveType.None;
                }
            } else if (WormState.BeforeAtk == m_state) {
                AnimatorStateInfo asi = monsterAnim.cur_stateInfo;
                // attack0 freezes past 70% through anim_speed_factor 0 and stays frozen until the
                // timer ends.
                if (asi.fullPathHash == Animator.StringToHash("Base Layer.attack0") && asi.normalizedTime > 0.7f) {
                    monster.anim_speed_factor = 0f;
                }
                m_state_timer -= Time.deltaTime;
                // When the timer runs out the worm erupts: animation speed is restored, attack1
                // plays from the start, the worm jumps to one side of the target (80%) or the
                // other (20%), and a burst of 7 stones spawns.
                if (m_state_timer < 0) {
                    m_state = WormState.Atk;

                    monster.anim_speed_factor = 1f;
                    monsterAnim.animator.Play("attack1", 0, 0f);

                    // 80% random
                   Vector3 pos = Vector3.zero;
                    if (Random.Range(0, 100) < 80) {
                        pos = MyAI.getAroundForTargetOneSide(attack_target, transform, Random.Range(1f, 2f), 0.05f);
                    } else {
                        pos = MyAI.getAroundForTargetAnotherSide(attack_target, transform, Random.Range(1f, 2f), 0.05f);
                    }

                    Vector3 spridePos = transform.localPosition;
                    spridePos.x = pos.x;
                    spridePos.y = pos.y;
                    transform.localPosition = spridePos;

                    // atk_dir records the facing after any pending turn: if turnToTarget asked for
                    // a turn the current sign is flipped, so the changeDir call in Update uses the
                    // final direction.
                    turnToTarget();

                    // change dir
                    atk_dir = monster.getDir();
                    if (monster.moveHandler.needTurn) {
                        atk_dir *= -1;
                    }


                    CallRpcSpawnSmallStone(transform.localPosition, 7, 3f);
                }

            } else if (WormState.Atk == m_state) {
                AnimatorStateInfo asi = monsterAnim.cur_stateInfo;
                // At 88% of attack1 the animation freezes and a 1 s after-attack wait begins.
                if (asi.fullPathHash == Animator.StringToHash("Base Layer.attack1") && asi.normalizedTime > 0.88f) {
                    monster.anim_speed_factor = 0f;
                    m_state_timer = 1f;
                    m_state = WormState.AfterAtk;
                }
            } else if (WormState.AfterAtk == m_state) {
                m_state_timer -= Time.deltaTime;
                // After the wait the worm moves to the target's other side and faces it; 30% of
                // the time it burrows back to roaming with the born animation and a 1 to 2 s
                // attack cooldown, otherwise it re-enters the wind-up with a shorter 0.3 to 0.8 s
                // timer.
                if (m_state_timer < 0) {
                    Vector3 pos = MyAI.getAroundForTargetAnotherSide(attack_target, transform, Random.Range(1f, 2f), 0.12f);

                    Vector3 spridePos = transform.localPosition;
                    spridePos.x = pos.x;
                    spridePos.y = pos.y;
                    transform.localPosition = spridePos;

                    // to target again
                    turnToTarget();

                    // chance to hide again
                    if (Random.Range(0, 10) < 3) {
                        monster.anim_speed_factor = 1f;
                        monsterAnim.animator.Play("born");

                        attack_timer = Random.Range(1f, 2f);
                        doAttack = false;
                        m_state = WormState.Move;
                    } else {
                        m_state_timer = Random.Range(0.3f, 0.8f);
                        m_state = WormState.BeforeAtk;
                    }
                }
            }
        }

        #endregion

        enum WormState {
            Move,
            BeforeAtk,      // spawn before attack
            Atk,            // worm rush out from ground
            AfterAtk,       // still in ground
        }

        /// <summary>
        /// head is the root of the sprites clipped during attack1, and hide_sign gives the height
        /// used as the clip line.
        /// </summary>
        public Transform       head;
        public Transform       hide_sign;

        WormState              m_state = WormState.Move;
        float                  m_state_timer = 0f;

        bool                   isDied = false;
        float                  spawnSmallStone_timer = 0f;

        int                    atk_dir = 1;

        /// <summary>
        /// Returns when the monster is missing or still alive; otherwise places the worm_break
        /// effect 1.5 units ahead along the facing direction.
        /// </summary>
        private void BornWormBreak()
        {
            if (null == monster || monster.isAlive)
            {
                return;
            }

            // effect
            GameObject effect = ddSystem.effectsMgr.getEffectByName("worm_break");
            if (null != effect)
            {
                Vector3 v = transform.position;
                v.x += monster.getDir() * 1.5f;
                effect.transform.position = v;
            }
        }

    }

}
