/*
 * Passive treasure that, on the server, periodically imbues its owner's weapon with element_type
 * and tells clients through an RPC. Update counts imbue_timer down only while the owner has no
 * element. Once the timer runs out and a hand holds a weapon imbue, it sets IsImbueElement,
 * restarts the timer and sends the RPC.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class ImbueWeaponWithElementForce : PropTreasure
    {
        public WeaponImbue.WeaponImbueType element_type;
        private const float imbue_interval = 10f;

        /// <summary>
        /// Starts at 1, so the first imbue comes about one second after pickup.
        /// </summary>
        private float imbue_timer = 1;
       

        protected override void Start()
        {
            base.Start();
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
            if (imbue_timer > 0 && !props.owner.IsImbueElement)//当前没有被附著元素的武器cd计时
            {
                imbue_timer -= Time.deltaTime;
            }
            else if (!props.owner.IsImbueElement)
            {
                if (props.owner.weaponImbue_lHand != null || props.owner.weaponImbue_rHand != null)
                {
                    props.owner.IsImbueElement = true;
                    // With imbue_interval at 10, the next wait is 8 to 13 seconds. It counts down
                    // only after IsImbueElement becomes false again.
                    imbue_timer = Random.Range(0.8f, 1.3f) * imbue_interval;//interval与该道具相关
                    RpcImbueWeaponWithElementForce();
                }
            }
            
        }

        [ClientRpc]
        void RpcImbueWeaponWithElementForce()
        {
            // Runs on every client, but only the local player who owns the item raises the passive
            // trigger notification.
            props.owner.imbueWeapon(element_type);
            if(props.owner.isLocalPlayer)
                PassivePropsTriggerSub.GetInstance().PassivePropsTrigger(props);
        }
        protected override void PickUp()
        {
            base.PickUp();
        }
    }
}
