/*
 * Passive treasure that charges its owner's feet with titan power on a timer and releases it as a
 * damaging stomp. PickUp caches the foot effect transforms and arms a first countdown of 0.3
 * seconds. The server's Update counts down only while the owner is alive and no charge is pending,
 * then calls RpcTitanStompTrigger, which marks the charge and attaches the power objects on every
 * client. Trigger later runs TriggerDelay to spawn the jump effect, hide the foot effects and
 * destroy the power objects.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Solvenex
{
    public class TitanStomp : PropTreasure
    {
        public float duration = 8;
        public GameObject jump_effect_prefab;
        public GameObject titanPower_prefab;

        public int damage = 10;

        private GameObject LTitanPower_obj;
        private GameObject RTitanPower_obj;
        /// <summary>
        /// Reset to duration at each charge, but only decremented while IsTitanStompTrigger is
        /// false, so the next countdown waits until that flag is cleared.
        /// </summary>
        private float timer;

        private Transform owner_lFoot_effect;
        private Transform owner_rFoot_effect;

        protected override void PickUp()
        {
            base.PickUp();
            props.owner.IsTitanStompTrigger = false;     
            timer = 0.3f;
            props.owner.titanStomp = this;
            // Either path may be missing; every use below checks for null first.
            owner_lFoot_effect = props.owner.transform.FindChild("noumenon/Lfoot/spEffectLfoot");
            owner_rFoot_effect = props.owner.transform.FindChild("noumenon/Rfoot/spEffectRfoot");
        }

        [ServerCallback]
        void Update()
        {
            if (!NetworkServer.active)
            {
                return;
            }

            if (!props.isPickup)
            {
                return;
            }

            if (props.owner == null)
            {
                return;
            }
            if (props.owner.isAlive && !props.owner.IsTitanStompTrigger)
            {
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    timer = duration;
                    RpcTitanStompTrigger();
                }
            }
        }

        [ClientRpc]
        void RpcTitanStompTrigger()
        {
            props.owner.IsTitanStompTrigger = true;

            // Both foot objects are overwritten on each charge, and TriggerDelay destroys
            // whichever pair was stored last.
            LTitanPower_obj = Instantiate(titanPower_prefab);
            RTitanPower_obj = Instantiate(titanPower_prefab);

            LTitanPower_obj.transform.parent = props.owner.transform.FindChild("noumenon/Lfoot");
            RTitanPower_obj.transform.parent = props.owner.transform.FindChild("noumenon/Rfoot");

            Vector3 pos = Vector3.zero;
            pos.z = -1f;
            LTitanPower_obj.transform.localPosition = pos;
            RTitanPower_obj.transform.localPosition = pos;

            Quaternion rotate = Quaternion.Euler(new Vector3(-90f, 0, 0));
            LTitanPower_obj.transform.localRotation = rotate;
            RTitanPower_obj.transform.localRotation = rotate;

            if (owner_lFoot_effect != null)
            {
                owner_lFoot_effect.gameObject.SetActive(true);
            }
            if (owner_rFoot_effect != null)
            {
                owner_rFoot_effect.gameObject.SetActive(true);
            }

            if(props.owner.isLocalPlayer)
                PassivePropsTriggerSub.GetInstance().PassivePropsTrigger(props);
        }

        public void Trigger()
        {
            StartCoroutine(TriggerDelay());
        }

        IEnumerator TriggerDelay()
        {
            GameObject effect_obj = ddSystem.effectsMgr.getEffectByName(jump_effect_prefab.name);
            effect_obj.transform.position = props.owner.transform.position;
            effect_obj.GetComponent<Entity>().changeDir(props.owner.getDir());
            DamageInfo e_d_info = effect_obj.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            // Damage adds the owner's attack: a base of 10 with Attack 5 gives 15.
            e_d_info.damage = damage + props.owner.Attribute.Attack;
            e_d_info.tag = "mDamage_collider";

            if (owner_lFoot_effect != null)
            {
                owner_lFoot_effect.gameObject.SetActive(false);
            }
            if (owner_rFoot_effect != null)
            {
                owner_rFoot_effect.gameObject.SetActive(false);
            }
            Destroy(LTitanPower_obj);
            Destroy(RTitanPower_obj);

            ddSystem.camCtrl.Shake();

            // All of the work happens before this first yield, so the wait only delays the end of
            // the coroutine.
            yield return new WaitForSeconds(0.1f);
        }
    }
}
