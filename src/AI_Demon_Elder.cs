/*
 * Controls a summoner demon that backs away from close targets and calls up at most one imp and
 * one small orthrus at a time. When an attack is allowed and a summon slot is empty, attack0 plays
 * and the target's position is stored as a fallback spawn point. summonDemon then runs on the
 * server only: it looks for a clear spot in front of the elder, spawns the missing kind, and
 * broadcasts a summon effect to clients. The two slot fields are its only record of living
 * summons. Its skill is a separate close-range action.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

namespace Solvenex
{
    public class AI_Demon_Elder : MonsterAI
    {
        public GameObject demon_imp_prefab;
        public GameObject demon_orthrus_S_prefab;

        /// <summary>
        /// A slot reads as free again once its GameObject is destroyed, because Unity's == null is
        /// true for destroyed objects.
        /// </summary>
        private GameObject summon_imp_obj = null;
        private GameObject summon_dog_obj = null;
        private Vector3 summon_pos;
        
        protected override void Start()
        {
            base.Start();

            attack_timer = 0f;
            skill_rate = 4f;
            skill_timer = 2f;
        }

        protected override void resetTarget()
        {
            base.resetTarget();
            if (null == attack_target)
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform,8f);
            }
            else
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform);
            }
        }

        protected override void move()
        {
            base.move();
            if (MonsterMoveType.None == m_moveType)
            {
                int ran = UnityEngine.Random.Range(0, 10);

                if (ran < 2)
                {
                    beginRest(Random.Range(0.5f, 1.5f));
                }
                else if (dist_2_target < 5f)
                {
                    // Any roll of 2 or more backs off while the target is within 5. From farther
                    // out, rolls 2–3 circle the target and 4–9 rest, so a distant elder rests 60%
                    // of the time.
                    beginMoveAwayForTarget(2f, UnityEngine.Random.Range(6f, 9f),0.12f);
                }
                else if (ran < 4)
                {
                    beginMoveAroundTargetThreeWay(4f, 7f, 9f);
                }
                else
                {
                    beginRest(Random.Range(0.5f, 1f));
                }
            }

            // This check sits outside the roll and runs on every call, so a block starts block
            // movement even while another movement is running.
            if (monster.moveHandler.isBlock())
            {
                beginBlockMove(2f);
            }
        }

        protected override void attack()
        {
            base.attack();
            if (doSkill && dist_2_target < 3f && diff_y_abs < 0.8f && monsterAnim.isCanSkill())
            {
                doSkill = false;

                turnToTarget();

                //skill
                monsterAnim.skill();

                beginRest(UnityEngine.Random.Range(0.5f, 1f));
            }
            if (doAttack && monsterAnim.isCanAtk())
            {
                // It only summons while a slot is free. Otherwise doAttack stays set, so the
                // summon can start on the first frame a slot frees up.
                if(summon_dog_obj == null || summon_imp_obj == null)
                {
                    doAttack = false;

                    turnToTarget();

                    //summon
                    monsterAnim.attack0();

                    // This is the fallback spawn point used by summonDemon if none of its tries
                    // finds a clear spot.
                    summon_pos = attack_target.position;

                    beginRest(UnityEngine.Random.Range(0.5f, 1f));
                }
                
            }
        }

        private void summonDemon()
        {
            if (!isServer)
            {
                return;
            }
            // Gathers the current stage's BoxCollider2Ds tagged move_collider or wall. A candidate
            // point inside any of them is rejected.
            BoxCollider2D[] all_colliders = ddSystem.stageCtrl.cur_stage.GetComponentsInChildren<BoxCollider2D>();
            List<BoxCollider2D> move_colliders = new List<BoxCollider2D>();
            for (int i = 0; i < all_colliders.Length; i++)
            {
                if (null != all_colliders[i])
                {
                    if (all_colliders[i].tag.Equals("move_collider") || all_colliders[i].tag.Equals("wall"))
                    {
                        move_colliders.Add(all_colliders[i]);
                    }
                }
            }
            
            // Makes up to 10 tries at a point 1–4 units ahead along the facing direction and
            // within 1 unit up or down. The first point outside every collider wins.
            for (int j = 0; j < 10; j++)
            {
                Vector2 newPos = Vector2.zero;
                newPos = (Vector2)transform.position;
                newPos.x += Random.Range(1f, 4f) * monster.getDir();
                newPos.y += Random.Range(-1f, 1f);
                
                bool isSuccess = true;
                for(int n=0;n< move_colliders.Count; n++)
                {
                    if (move_colliders[n].OverlapPoint(newPos))
                    { 
                        isSuccess = false;
                        break;
                    }
                }
                if (isSuccess)
                {
                    summon_pos = newPos;
                    break;
                }
            }
            
            GameObject demon_obj = null;
            // With both slots empty the choice is 50/50 between imp and orthrus; otherwise the
            // missing kind is chosen.
            if (summon_dog_obj == null && summon_imp_obj == null)
            {
                int ran = UnityEngine.Random.Range(0,10);
                if(ran<5)
                {
                    demon_obj = demon_imp_prefab;
                }
                else
                {
                    demon_obj = demon_orthrus_S_prefab;
                }
            }
            else if(summon_dog_obj == null)
            {
                demon_obj = demon_orthrus_S_prefab;
            }
            else
            {
                demon_obj = demon_imp_prefab;
            }
            GameObject newDemon = (GameObject)Instantiate(demon_obj);
            // The summon is spawned with drops turned off and facing the elder's direction, before
            // NetworkServer.Spawn creates it on clients.
            newDemon.GetComponent<Monster>().m_isDropThings = false;
            newDemon.transform.position = summon_pos;
            newDemon.GetComponent<Entity>().changeDir(monster.getDir());
            NetworkServer.Spawn(newDemon);

            Vector3 pos = summon_pos;
            // The effect is placed 0.1 below the spawn point.
            pos.y -= 0.1f;
            RpcSummonEffect(pos);
            // The new object fills the slot that matches the prefab used, which is what the slot
            // checks in attack and here rely on.
            if (demon_obj == demon_imp_prefab)
            {
                summon_imp_obj = newDemon;
            }
            else
            {
                summon_dog_obj = newDemon;
            }
        }

        /// <summary>
        /// Runs on each client to show the summon effect at the given position.
        /// </summary>
        [ClientRpc]
        private void RpcSummonEffect(Vector3 pos)
        {
            GameObject obj = ddSystem.effectsMgr.getEffectByName("summon_effect");
            obj.transform.position = pos;
        }
    }
}
