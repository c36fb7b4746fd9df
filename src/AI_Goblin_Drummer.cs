/*
 * Drives a goblin that alternates between drumming and moving, and while drumming speeds up the
 * other goblins on the stage. attack() runs a two-state timer: in Drum it plays the attack
 * animation whenever allowed and inspires goblins, then after the drumming time switches to Move
 * for 0.5 to 2 seconds. move() separately keeps the drummer circling its target whenever no
 * movement pattern is active. Each goblin it affects is recorded in a list, so recoverNormal(),
 * run from OnDestroy, can reset its speed factors and remove the effect that was attached to it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex {
    public class AI_Goblin_Drummer : MonsterAI {
        /// <summary>
        /// Defaults to Drum, the enum's first value, so the first drumming phase lasts the initial
        /// 4 seconds.
        /// </summary>
        private GoblinDrummerState m_goblinDrummerState;

        private float drumming_timer = 4f;
        private float move_timer;
        public GameObject inspire_effect_prefab;
        /// <summary>
        /// Holds every Monster given the speed bonus; membership stops the same goblin from being
        /// boosted or decorated twice.
        /// </summary>
        private List<Monster> inspired_goblins;

        protected override void Start() {
            base.Start();
            inspired_goblins = new List<Monster>();
        }

        protected override void resetTarget() {
            base.resetTarget();

            if (null == attack_target) {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 10.0f);
            } else {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform);
            }
        }

        protected override void move() {
            base.move();

            if (m_moveType == MonsterMoveType.None) {
                beginMoveAroundForTargetOneSideAnotherWay(2.0f, Random.Range(3, 9), 0.2f);
            }
        }

        protected override void attack() {
            base.attack();

            if (m_goblinDrummerState == GoblinDrummerState.Drum) {
                // Unlike other monsters, doAttack is not required here; every time the animator
                // allows an attack it drums and re-runs the inspire pass.
                if (monsterAnim.isCanAtk()) {
                    doAttack = false;
                    monsterAnim.attack0();
                    inspireGoblins();
                }

                // The drumming countdown runs whether or not a drum beat was played this frame.
                drumming_timer -= Time.deltaTime;
                if (drumming_timer < 0) {
                    move_timer = Random.Range(0.5f, 2.0f);
                    m_goblinDrummerState = GoblinDrummerState.Move;
                }
            } else {
                move_timer -= Time.deltaTime;
                if (move_timer < 0) {
                    drumming_timer = Random.Range(2.0f, 5.0f);
                    m_goblinDrummerState = GoblinDrummerState.Drum;
                }
            }
        }

        /// <summary>
        /// 播放出"啪"特效
        /// </summary>
        /// <param name="dir">Dir.</param>
        private void showPon(int dir) {
            GameObject eff = ddSystem.effectsMgr.getEffectByName("SE_Pon");
            Vector3 v3 = transform.localPosition;
            v3.y -= 0.1f;
            eff.transform.localPosition = v3;

            // Every child of the effect is placed at a local height of 0.4.
            for (int i = 0; i < eff.transform.childCount; i++) {
                Transform chd = eff.transform.GetChild(i);
                Vector3 v3_chd = chd.localPosition;
                v3_chd.y = 0.4f;
                chd.localPosition = v3_chd;
            }

            // Combines the requested side with the facing: for example, dir 1 with facing -1 gives
            // -1, so the effect is mirrored with z scale -1 and a 180 degree yaw.
            dir *= monster.getDir();
            if (dir == 1) {
                Vector3 s = eff.transform.localScale;
                s.z = 1;
                eff.transform.localScale = s;

                Quaternion q = Quaternion.Euler(new Vector3(0, 0, 0));
                eff.transform.localRotation = q;

                eff.GetComponent<Entity>().changeDir(1);
            } else {
                Vector3 s = eff.transform.localScale;
                s.z = -1;
                eff.transform.localScale = s;

                Quaternion q = Quaternion.Euler(new Vector3(0, 180, 0));
                eff.transform.localRotation = q;
                
                eff.GetComponent<Entity>().changeDir(-1);
            }
        }

        private void OnDestroy() {
            // Monster死亡时，把影响的Monster恢复正常状态
            recoverNormal();
        }

        private void inspireGoblins() {
            Transform parent = ddSystem.stageCtrl.cur_stage.monster_layer;
            // Scans every direct child of the stage's monster layer, skipping itself, and picks
            // those whose name contains "goblin".
            for (int i = 0; i < parent.childCount; i++) {
                Transform cld = parent.GetChild(i);
                if (cld.name.Contains("goblin") && cld != transform) {
                    Monster monster = cld.GetComponent<Monster>();
                    if (!inspired_goblins.Contains(monster)) {
                        // Boosted goblins animate 25% faster and move 30% faster until
                        // recoverNormal() sets both factors back to 1.
                        monster.anim_speed_factor = 1.25f;
                        monster.moveSpeed_factor = 1.3f;

                        inspired_goblins.Add(monster);

                        GameObject effect = Instantiate(inspire_effect_prefab) as GameObject;
                        // The clone gets the prefab's name, so recoverNormal() can find it by path
                        // under the head.
                        effect.transform.name = inspire_effect_prefab.transform.name;
                        effect.transform.parent = cld.FindChild("noumenon/body/head");
                        effect.transform.localPosition = new Vector3(0.2f, 0.75f, -0.25f);
                        effect.transform.localScale = inspire_effect_prefab.transform.localScale;
                        effect.transform.localRotation = inspire_effect_prefab.transform.localRotation;
                    }
                }
            }
        }

        /// <summary>
        /// 恢复Drummer影响过的Monster
        /// </summary>
        private void recoverNormal() {
            // The list is null if Start never ran, in which case there is nothing to restore.
            if (inspired_goblins != null) {
                foreach (Monster monster in inspired_goblins) {
                    // A goblin already destroyed compares equal to null under Unity's overloaded
                    // equality and is skipped.
                    if (monster != null) {
                        monster.anim_speed_factor = 1f;
                        monster.moveSpeed_factor = 1f;

                        Transform effect_root = monster.transform.FindChild("noumenon/body/head/" + inspire_effect_prefab.transform.name);
                        if (effect_root != null) {
                            Destroy(effect_root.gameObject);
                        }
                    }
                }
            }
        }

        private enum GoblinDrummerState {
            Drum,
            Move
        }
    }
}
