/*
 * Runs the behaviour of a ghost wood monster through a small state machine. It starts in the
 * unactivated animation and in Un_Active, where its own move and attack branches do nothing. Each
 * resetTarget() with no target sets Born for 1 second. Born then counts down to Normal, where the
 * monster stays put, faces the target and attacks. Below one third of max HP it switches to Escape
 * and retreats while still attacking.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace Solvenex
{
    public class AI_GhostWood : MonsterAI
    {
        private enum GhostWoodState
        { 
            Un_Active,
            Born,
            Normal,
            Escape,
        }

        /// <summary>
        /// Defaults to Un_Active, the first enum member, and no shown code moves it out of Escape.
        /// </summary>
        private GhostWoodState m_state;
        private float m_state_timer;

        public AI_GhostWood()
            :base()
        {

        }

        protected override void Start()
        {
            base.Start();
            monsterAnim.unactivated();
            this.attack_rate = 2.5f;
        }

        protected override void resetTarget()
        {
            base.resetTarget();
            if (null == attack_target)
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, this.transform, 8);
                // This is set whenever the target was null before the search, whatever the search
                // returns.
                m_state = GhostWoodState.Born;
                m_state_timer = 1;
            }
            else
            {
                Transform temp_target = MyAI.getRandomTransformDiscovered(hero_layer.transform, this.transform, 12);
                if (null != temp_target)
                {
                    attack_target = temp_target;
                }
            }
        }

        protected override void discoverTarget()
        {
            base.discoverTarget();
            monsterAnim.born();
            this.reset_target_time = 4;
        }

        protected override void move()
        {
            base.move();
            if (GhostWoodState.Born == m_state)
            {
                m_state_timer -= UnityEngine.Time.deltaTime;
                if (m_state_timer < 0)
                {
                    m_state = GhostWoodState.Normal;
                }
            }
            else if (GhostWoodState.Normal == m_state)
            {
                if (MonsterMoveType.None == m_moveType)
                {
                    this.beginRest(1);
                }

                // When the signs of diff_x and the facing direction differ, the target is behind.
                // For example, facing 1 with diff_x −2 gives −2 < 0, so the monster turns, unless
                // an attack is playing.
                if (diff_x * monster.getDir() < 0)
                {
                    if (!monsterAnim.isAttacking())
                    {  
                        monster.moveHandler.needTurn = true;
                    }
                }

                // For example, with maxHp 90 the switch happens below 30 HP.
                if (monster.propertiesInspector.CurrentHp < monster.propertiesInspector.maxHp / 3)
                {
                    m_state = GhostWoodState.Escape;
                }
            }
            else if (GhostWoodState.Escape == m_state)
            {
                if (MonsterMoveType.None == m_moveType)
                {
                    this.beginMoveAwayTargetXAwayYNear(2.0f);
                }
            }
        }

        protected override void attack()
        {
            base.attack();
            if (GhostWoodState.Normal == m_state || GhostWoodState.Escape == m_state)
            {
                if (doAttack && monsterAnim.isNotInState("unactivated"))
                {
                    // The distance is recomputed here from world positions rather than read from
                    // dist_2_target.
                    float temp_dist_2_target = MyMath.Distance(attack_target.position, this.transform.position);
                    // Close targets (under 2.5 with a height gap under 1) get attack0. Anything
                    // farther than 2 that fails this check gets attack1. What remains is a target
                    // within 2 units but 1 or more apart in height.
                    if (temp_dist_2_target < 2.5f && diff_y_abs < 1f)
                    {
                        doAttack = false;
                        monsterAnim.attack0();
                        // attack_rate is switched per attack kind: 2.0 after melee and 3.5 after
                        // the ranged attack.
                        this.attack_rate = 2.0f;
                    }
                    else if (temp_dist_2_target > 2f)
                    {
                        doAttack = false;
                        monsterAnim.attack1();
                        BroadcastMessage("MsgSetupAttackTarget", this.attack_target);
                        this.attack_rate = 3.5f;
                    }
                    else
                    {
                        // Drains reset_target_timer at double rate, so an unreachable close target
                        // is given up sooner.
                        this.reset_target_timer -= UnityEngine.Time.deltaTime * 2;
                    }
                }   
            }
        }
    }
}
