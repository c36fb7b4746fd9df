/*
 * On the server, watches the owner's animation and rolls once per common-attack animation state
 * for a chance to launch a fire projectile. The roll happens only after the state passes 20% of
 * its normalized time, and attack_namehash records which state has already rolled. A successful
 * roll calls a client RPC. The RPC instantiates fire_prefab at the owner's position, takes its
 * damage from the owner's attack stat and its facing from the owner, and reports the passive
 * trigger on the local player's machine.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class Flintstone : PropTreasure
    {
        public GameObject fire_prefab;
        public int cast_fire_prob_per_attack = 10;
        /// <summary>
        /// Full-path hash of the attack state that has already rolled; 0 means none.
        /// </summary>
        int attack_namehash;
        HeroAnim heroAnim;

        public Flintstone()
        {
        }

        protected override void Start()
        {
            base.Start();
        }

        void Update()
        {
            if (null == props.owner)
            {
                return;
            }
            if (!isServer)
            {
                return;
            }
            if (props.isPickup && heroAnim.isCommonAttack())
            {
                float normalTime = heroAnim.cur_stateInfo.normalizedTime;
                if (normalTime < 0.2f) //攻击动作过渡时间
                {
                    // Cleared during the transition so that the same attack state, when played
                    // again, rolls again.
                    attack_namehash = 0;
                }
                else if (attack_namehash != heroAnim.cur_stateInfo.fullPathHash)
                {
                    attack_namehash = heroAnim.cur_stateInfo.fullPathHash;
                    // Example: cast_fire_prob_per_attack 10 accepts 10 of the 100 values 0..99, a
                    // 10% chance.
                    int res = Random.Range(0, 100);
                    if(res < cast_fire_prob_per_attack)
                    {
                        RpcCastBullet();
                    }
                }
            }
        }

        protected override void PickUp()
        {
            base.PickUp();
            heroAnim = props.owner.GetComponent<HeroAnim>();
        }

        [ClientRpc]
        private void RpcCastBullet()
        {
            GameObject fire_obj = Instantiate(fire_prefab);
            fire_obj.name = fire_obj.name.Replace("(Clone)", string.Empty);
            fire_obj.GetComponent<FlyingObj>().SetFlyDir(0);
            DamageInfo damageInfo = fire_obj.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            // Damage is copied from the owner's attack at cast time.
            damageInfo.damage = props.owner.propertiesInspector.attack;
            damageInfo.hard_value = 1;
            damageInfo.gameObject.tag = "mDamage_collider";
            fire_obj.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
            Vector3 pos_init = props.owner.transform.localPosition;
            pos_init.y += 0.01f;//防止在同一个层次
            fire_obj.transform.localPosition = pos_init;
            int init_dir = props.owner.getDir();
            fire_obj.GetComponent<Entity>().changeDir(init_dir);

            if (props.owner.isLocalPlayer)
            {
                PassivePropsTriggerSub.GetInstance().PassivePropsTrigger(props);
            }
        }
    }
}
