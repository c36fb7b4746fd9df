/*
 * Controls a werewolf enemy that charges from afar, keeps its spacing up close, and uses two melee
 * attacks plus a skill that heals it when the skill connects. move picks one movement plan
 * whenever none is active, and attack launches dash, normal or skill attacks and writes the
 * matching hit effect name into the DamageInfo looked up in Start. attackCollided adds HP only
 * after a skill has set canEatBlood. attack uses d_info without a null check, so the lookup in
 * Start has to find the component.
 */
using UnityEngine;

namespace Solvenex
{
    public class AI_Werewolf : MonsterAI {


        #region protected method

        protected override void Start()
        {
            base.Start();

            skill_rate = 5f;
            // The path is relative to this transform; attack later writes the hit effect name into
            // this component for each attack kind.
            d_info = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
        }

        protected override void resetTarget() {
            base.resetTarget();

            // While running toward its target in RunToTargetYPrefered the target is not switched,
            // so a charge is not redirected midway; otherwise a random discovered hero within 10
            // units replaces it, and a null result keeps the current one.
            if (null == attack_target) {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 9f);
            } else if (m_moveType != MonsterMoveType.RunToTargetYPrefered) {
                Transform ret = MyAI.getRandomTransformDiscovered(hero_layer.transform, transform, 10f);
                if (null != ret) {
                    attack_target = ret;
                }
            }
        }

        protected override void discoverTarget() {
            base.discoverTarget();
            reset_target_time = 2f;
        }

        protected override void move()
        {
            base.move();

            if (MonsterMoveType.None == m_moveType) {
                // rnd 0 or 1 (20%) rests; otherwise the first matching branch wins: far in x
                // charges, a muzzy target is approached, within 1.2 it backs off, a pending skill
                // approaches, rnd 2 to 7 uses the three-way approach, and rnd 8 or 9 retreats.
                // Example: rnd 5 with diff_x_abs 3, a clear target, distance 2 and no skill gives
                // the three-way approach.
                int rnd = Random.Range(0, 10);
                if (rnd < 2) {
                    beginRest(Random.Range(0.5f, 1f));
                } else {                                                // random move

                    // run to target
                    if (diff_x_abs > 6) {
                        beginRunToTargetYPrefered(4, 2.5f, 4);
                    } else if (isTargetMuzzy) {
                        beginMoveToTargetYPrefered(2, 8, 1.5f);
                    } else if (dist_2_target < 1.2f) {
                        beginMoveAwayTargetXAwayYNear(Random.Range(0.5f, 2));
                    } else if (doSkill) {
                        beginMoveToTargetYPrefered(2, 5, 1.5f);
                    }else if (rnd < 8) {
                        beginMoveToTargetThreeWay(4, 1.5f);
                    } else {
                        beginMoveAwayForTarget(2, 7, Random.Range(-0.1f, 0.1f));
                    }
                }
            }

            if (monster.moveHandler.isBlock())
            {
                beginBlockMove(2f);
            }
        }

        protected override void attack() {
            base.attack();

            // While running it ignores doAttack and fires a dash attack as soon as the target is
            // within 3.3 units, then rests.
            if (monsterAnim.isRun()) {
                if (dist_2_target < 3.3f) {
                    monsterAnim.dashAttack();
                    d_info.attack_effect = "beSlashed";
                    beginRest(Random.Range(0.2f, 1f));
                }
            } else {
                if (doAttack && diff_y_abs < 0.2f && dist_2_target < monster.AttackDis && monsterAnim.isCanAtk()) {
                    doAttack = false;
                    turnToTarget();
           
                    int rnd = Random.Range(0, 10);
                    if (rnd < 5) {
                        monsterAnim.attack0();
                    } else {
                        monsterAnim.attack1();
                    }

                    d_info.attack_effect = "beSlashed";

                    // rest
                    if (Random.Range(0, 10) < 5) {
                        beginRest(Random.Range(0.3f, 1f));
                    }
                }

                // skill
                if (doSkill && diff_y_abs < 0.2f && dist_2_target < monster.AttackDis && monsterAnim.isCanSkill()) {
                    doSkill = false;
                    turnToTarget();
                    monsterAnim.skill();

                    // Arms the heal that attackCollided consumes on the next collision while the
                    // animator is in the skill state.
                    canEatBlood = true;
                    d_info.attack_effect = "blood_spread_effect";
                    // rest 
                    if (Random.Range(0, 10) < 5) {
                        beginRest(Random.Range(0.3f, 1f));
                    }
                }
            }

            // The dash direction keeps x at the facing sign and sets y to the vertical gap, e.g.
            // facing left with the target 0.5 higher gives (-1, 0.5).
            if (monster.isDashFont) {
                Vector2 dash_dir = Vector2.zero;
                dash_dir.x = monster.getDir();
                dash_dir.y = attack_target.position.y - transform.position.y;
                monster.dash_dir = dash_dir;
            }
        }

        /// <summary>
        /// Heals 100 HP once per skill: it returns when dead, when not armed, or when isNotInState
        /// reports it outside skill. canEatBlood is cleared only after a heal, so the armed flag
        /// survives collisions that happen outside the skill state.
        /// </summary>
        private void attackCollided()
        {
            if (!monster.isAlive) {
                return;
            }

            if (!canEatBlood) {
                return;
            }

            if (!monsterAnim.isNotInState("skill"))
            {
                int hp = 100;
                monster.propertiesInspector.CurrentHp += hp;

                // effect
                GameObject effect = ddSystem.effectsMgr.getEffectByName("getSupplyEffect");
                effect.transform.parent = transform;
                effect.transform.localPosition = new Vector3(0f, 0f, -0.2f);

                // show value
                int dir = transform.localScale.z > 0 ? -1 : 1;
                monster.DamageValueShow(hp, dir, false, Vector3.zero, Debuff.DebuffType.None);

                // play sound effect
                ddSystem.audioMgr.playSoundEffect(AudioCategory.pickup_supply.ToString(), false, false, true);

                canEatBlood = false;
            }
        }
        #endregion

        private bool           canEatBlood = false;
        private DamageInfo     d_info;
    }
}
