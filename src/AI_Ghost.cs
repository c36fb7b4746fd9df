/*
 * Runs the behaviour of a ghost monster. It targets heroes within 10 units and wanders with a
 * random movement routine whenever idle. Its melee strike also passes the target to helper damage
 * objects through a broadcast message. The skill is used within 3 units. EvtTelesport, run on the
 * server, moves the ghost to a random free spot 2–6 units beside the target, avoiding stage
 * colliders tagged move_collider or wall.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace Solvenex
{
    public class AI_Ghost : MonsterAI
    {

        public AI_Ghost()
            :base()
        {

        }

        protected override void Start()
        {
            base.Start();
            // Set after base.Start(), so they replace any values set there.
            this.attack_rate = 3.0f;
            skill_rate = 4.5f;
        }

        protected override void resetTarget()
        {
            base.resetTarget();
            if (null == attack_target)
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, this.transform, 10);
            }
            else
            {
                Transform temp_target = MyAI.getRandomTransformDiscovered(hero_layer.transform, this.transform, 10);
                if (null != temp_target)
                {
                    attack_target = temp_target;
                }
            }
        }

        protected override void discoverTarget()
        {
            base.discoverTarget();
            this.reset_target_time = 3;
        }

        protected override void move()
        {
            base.move();

            if (MonsterMoveType.None == m_moveType)
            {
                // The chances are: value 0 rests (10%), 1 circles to the far side (10%), 2–3
                // circle one way (20%), 4–6 move around (30%), and 7–9 approach (30%). The int
                // Range(3, 6) gives 3, 4 or 5.
                int rand_int = UnityEngine.Random.Range(0, 10);
                if (rand_int == 0)
                {
                    this.beginRest(UnityEngine.Random.Range(0.5f, 1.5f));
                }
                else if (rand_int == 1)
                {
                    this.beginMoveAroundForTargetAnotherSide(5 , UnityEngine.Random.Range(3, 6), 0.12f);
                }
                else if(rand_int < 4)
                {
                    this.beginMoveAroundForTargetOneSideAnotherWay(4, UnityEngine.Random.Range(3, 6), 0.12f);
                }
                else if (rand_int < 7)
                {
                    this.beginMoveToAround(2, UnityEngine.Random.Range(3f, 5f), 2f);
                }
                else
                {
                    this.beginMoveToTargetYPrefered(3, 5, UnityEngine.Random.Range(2f, 3f));
                }
            }
        }

        protected override void attack()
        {
            base.attack();

            // A vertical gap of up to 1 unit is allowed, which is looser than most melee checks.
            if (doAttack && dist_2_target < monster.AttackDis && diff_y_abs < 1f  && monsterAnim.isCanAtk())
            {
                doAttack = false;
                monsterAnim.attack0();
                turnToTarget();
                // BroadcastMessage reaches every MonoBehaviour on this GameObject and its
                // children, not only Extra_DamageObject.
                this.GetComponent<Extra_DamageObject>().BroadcastMessage("MsgSetupAttackTarget", this.attack_target);
            }

            // The skill skips isCanSkill and is only blocked while an attack animation plays.
            if (doSkill && dist_2_target < 3 && !monsterAnim.isAttacking())
            {
                doSkill = false;
                monsterAnim.skill();
            }
        }

        void EvtTelesport()
        {
            if (null == attack_target)
                return;

            if (!isServer)
                return;

            // This is the fallback spot: if every try lands in a collider, the ghost lands on the
            // target's own position.
            Vector3 teleport_pos = attack_target.localPosition;
            // Only BoxCollider2D components tagged move_collider or wall in the current stage
            // count as blocked ground.
            BoxCollider2D[] colliders = ddSystem.stageCtrl.cur_stage.GetComponentsInChildren<BoxCollider2D>();
            List<BoxCollider2D> s_colliders = new List<BoxCollider2D>();
            for (int i = 0; i < colliders.Length; ++i)
            {
                if (null != colliders[i])
                {
                    if (colliders[i].tag.Equals("move_collider") || colliders[i].tag.Equals("wall"))
                    {
                        s_colliders.Add(colliders[i]);
                    }
                }
            }

            // Up to 10 random tries are made, and the first point inside none of the collected
            // colliders is used. For example, a target at (10, 0) with a +3.5 x offset and a −0.4
            // y offset gives (13.5, −0.4).
            for (int i = 0; i < 10; ++i)
            {
                Vector2 dir = Vector2.zero;
                dir = attack_target.localPosition;
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    dir.x += UnityEngine.Random.Range(-6f, -2f);
                }
                else
                {
                    dir.x += UnityEngine.Random.Range(2f, 6f);
                }

                dir.y += UnityEngine.Random.Range(-1f, 1f);
                bool is_next = true;
                for (int j = 0; j < s_colliders.Count; j++)
                {
                    if (s_colliders[j].OverlapPoint(dir))
                    {
                        is_next = false;
                        break;
                    }
                }
                if (is_next == true)
                {
                    teleport_pos = dir;
                    break;
                }
            }

            this.transform.localPosition = teleport_pos;
            // Turning happens after the move, so the ghost faces the target from its new side.
            turnToTarget();
        }

    }
}
