/*
 * Runs the behaviour of a demon tamer monster. While it has no target it picks the nearest hero
 * within 9 units. While it has a target it may switch to a random discovered hero within 15 units.
 * Whenever no movement routine is running it starts a random one. In attack() it tries, in order,
 * a melee strike (attack0) and then an explosion (attack1) that has its own 3–5 second cooldown in
 * explosion_timer; a skill is checked separately. The explosion reaches clients through
 * EvtBornDemonExplosion on the server, which calls RpcBornDemonExplosion to place the effect and
 * give it this monster's damage.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class AI_Demon_Tamer : MonsterAI
    {
        /// <summary>
        /// Seconds left before attack1 may fire again. It starts at 0, so the first explosion is
        /// allowed at once. It keeps counting below zero until attack1 resets it.
        /// </summary>
        private float explosion_timer = 0;

        public AI_Demon_Tamer()
            :base()
        {

        }

        protected override void Start()
        {
            base.Start();
            // Assigned after base.Start(), so this value replaces any skill_rate set there.
            skill_rate = 5;
        }

        protected override void resetTarget()
        {
            base.resetTarget();
            // A null result from either search leaves the current target unchanged.
            if (null == attack_target)
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, this.transform, 9);
            }
            else
            {
                Transform temp_target = MyAI.getRandomTransformDiscovered(hero_layer.transform, this.transform, 15);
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
            // A new routine is picked only when none is running. Each int Range(0, 10) value is a
            // 10% slice. Values 0–1 rest. Otherwise a muzzy target is approached, and a target
            // within 3 units is backed away from. Otherwise values 2–5 approach and 6–9 circle.
            if (MonsterMoveType.None == m_moveType)
            {
                int rand_int = UnityEngine.Random.Range(0, 10);
                if (rand_int < 2)
                {
                    this.beginRest(UnityEngine.Random.Range(0.5f, 1.5f));
                }
                else if (isTargetMuzzy)
                {
                    this.beginMoveToTargetYPrefered(2, 10, 2.5f);
                }
                else if (dist_2_target < 3)
                { 
                    this.beginMoveAwayTargetXAwayYNear(2);
                }
                else if (rand_int < 6)
                {
                    this.beginMoveToTargetYPrefered(3, 5, 2.0f);
                }
                else
                {
                    this.beginMoveAroundForTargetOneSideAnotherWay(4, 5, 0.12f);
                }
            }
            // Sits outside the None check, so a blocked monster switches to block movement even in
            // the middle of another routine.
            if (this.monster.moveHandler.isBlock())
            {
                this.beginBlockMove(2.0f);
            }
        }

        protected override void attack()
        {
            base.attack();
            // Counts down on every attack() call, whether or not an attack happens.
            explosion_timer -= UnityEngine.Time.deltaTime;
            // Melee is tried first. Because attack1 needs the stricter dist_2_target < AttackDis,
            // the explosion only fires when the height gap is between 0.2 and 1.3. For example, a
            // target 0.8 units higher and inside AttackDis fails this branch and gets the
            // explosion.
            if (doAttack && dist_2_target < monster.AttackDis + 1 && diff_y_abs < 0.2f && monsterAnim.isCanAtk())
            {
                doAttack = false;
                turnToTarget();
                monsterAnim.attack0();
                // Rests after half of the melee strikes.
                if (UnityEngine.Random.Range(0, 10) < 5)
                {
                    this.beginRest(UnityEngine.Random.Range(0.3f, 1.0f));
                }
            }
            else if (explosion_timer < 0 && doAttack && dist_2_target < monster.AttackDis &&
                diff_y_abs < 1.3f && monsterAnim.isCanAtk())
            {
                doAttack = false; 
                this.turnToTarget();
                monsterAnim.attack1();
                // Starts the next explosion cooldown at 3 to 5 seconds.
                explosion_timer = UnityEngine.Random.Range(3f, 5f);
                this.beginRest(UnityEngine.Random.Range(0.3f, 1.0f));
            }

            // Checked on its own, so the skill can start in the same call as an attack.
            if (doSkill && dist_2_target < 2.5f && diff_y_abs < 0.4f && monsterAnim.isCanSkill())
            {
                doSkill = false;
                monsterAnim.skill();
                this.turnToTarget();
                
            }
        }

        private void EvtBornDemonExplosion()
        {
            // Only the server sends the explosion position, and only while a target exists.
            if (isServer && null != attack_target)
            {
                Vector3 target_p = attack_target.transform.position;
                target_p.y -= 0.01f;
                this.RpcBornDemonExplosion(target_p);
            }
        }

        /// <summary>
        /// Runs on every client. Both the pooled effect and this monster need a child at
        /// noumenon/damageObject that holds a DamageInfo.
        /// </summary>
        [ClientRpc]
        void RpcBornDemonExplosion(Vector3 target_p)
        {
            GameObject efx_demon_power_explode = this.ddSystem.effectsMgr.getEffectByName("demon_power_explode");
            efx_demon_power_explode.transform.position = target_p;

            DamageInfo c_dinfo = efx_demon_power_explode.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            DamageInfo s_dinfo = this.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            c_dinfo.damage = s_dinfo.damage;
            c_dinfo.tag = "eDamage_collider";
        }
    }
}
