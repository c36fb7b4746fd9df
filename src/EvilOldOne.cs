/*
 * Summons a presence that follows its owner and fires dark attacks around it for a set duration.
 * Start fixes the damage and, for a Hero owner, starts a delayed health cost on that hero. Update
 * keeps the object just under the owner on every peer. The server alone runs the duration and cast
 * timers and sends each attack position to the clients through RpcCastEvilAtk.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

namespace Solvenex
{
    public class EvilOldOne : ExtraObjInNet
    {
        public float duration;
        public GameObject evil_atk_prefab;

        public float cast_interval;

        private bool isOver;

        private float duration_timer;

        private float cast_timer;

        private int atk_damage;

        // Use this for initialization
        protected override void Start()
        {
            base.Start();

            this.cast_timer = 0.8f;
            this.atk_damage = 30;

            if (this.owner_net != null)
            {
                Hero hero = this.owner_net.GetComponent<Hero>();
                if (hero != null)
                {
                    // Only a Hero owner changes the damage from 30, to 22 plus its attack, and
                    // pays the health price.
                    this.atk_damage = 22 + hero.Attribute.Attack;
                    this.StartCoroutine(this.CastPrice());
                }
            }
        }

        IEnumerator CastPrice()
        {
            yield return new WaitForSeconds(0.7f);

            Hero hero = this.owner_net.GetComponent<Hero>();

            // This is ten percent of max HP, truncated, then capped at one below current HP: maxHp
            // 200 at 15 current HP gives 14 instead of 20. Defence is then added on top before the
            // amount goes to BeAttacked.
            int damage = (int)(0.10f * hero.propertiesInspector.maxHp);

            if (damage >= hero.propertiesInspector.CurrentHp)
            {
                damage = hero.propertiesInspector.CurrentHp-1;
            }

            damage += hero.propertiesInspector.defence;

            hero.BeAttacked(damage, 0.0f);

            

            

            // The achievement is granted only on the machine where this hero is the local player.
            if (hero.isLocalPlayer)
            {
                this.ddSystem.achievementMgr.GainAchievement(AchievementType.Eroded);
            }


        }

        // Update is called once per frame
        protected override void Update()
        {
            base.Update();

            if (this.owner_net != null)
            {
                // This runs on every peer before the server check, so clients track the owner too.
                Vector3 pos = this.owner_net.transform.position;
                pos.y -= 0.02f;
                this.transform.position = pos;
            }


            #region 功能逻辑部分


            if (!this.isServer)
                return;

            if (this.isOver)
                return;


            this.duration_timer += Time.deltaTime;

            // There is no return here, so a cast due in the same frame still goes out.
            if (this.duration_timer > this.duration)
            {
                this.isOver = true;
                this.destroy_timer = 1.0f;
            }





            this.cast_timer -= Time.deltaTime;
            if (this.cast_timer < 0.0f)
            {

                Transform target;
                // A player-owned summon picks a target from the monster layer and any other from
                // the hero layer, passing 9.0f to the search.
                if (this.ownerType == Creature.CreatureType.Player)
                {
                    target = MyAI.getRandomTransformDiscovered(this.ddSystem.stageCtrl.cur_stage.monster_layer, this.transform,9.0f);

                }
                else
                {
                    target = MyAI.getRandomTransformDiscovered(this.ddSystem.stageCtrl.cur_stage.hero_layer, this.transform,9.0f);
                }

                if (target != null)
                {
                    this.cast_timer = Random.Range(0.4f, 1.5f) * this.cast_interval;
                    this.RpcCastEvilAtk(target.position);
                }
                else
                {
                    // With no target, the delay is shorter and the blast lands at a random spot
                    // within 3 units sideways and 1.5 vertically. The Vector2 becomes a Vector3
                    // with z of 0 when passed.
                    this.cast_timer = Random.Range(0.4f, 1.0f) * this.cast_interval;

                    Vector2 pos = (Vector2)this.transform.position;
                    pos.x += Random.Range(-3f, 3f);
                    pos.y += Random.Range(-1.5f, 1.5f);
                    this.RpcCastEvilAtk(pos);
                }



            }


            #endregion


        }



        [ClientRpc]
        private void RpcCastEvilAtk(Vector3 atk_pos)
        {
            GameObject obj = this.ddSystem.effectsMgr.getEffectByName(this.evil_atk_prefab.name);
            atk_pos.y -= 0.05f;
            obj.transform.position = atk_pos;


            DamageInfo d_info = obj.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();

            d_info.tag = this.damageInfo.tag;
            d_info.damage = this.atk_damage;
        }




    }
}
