/*
 * Turns a picked-up item into a rechargeable shield of armlets around the owner, where each armlet
 * absorbs one hit. On the server, Start spawns one armlet per charge and tags each with this
 * object's netId. PickUp gathers the armlets under this transform, lays them out on a ring and
 * subscribes to stage-change and be-attacked events. onNotify sends a hit on the owner to
 * WithStandDamage, which spends a charge and breaks an armlet, and sends a stage change to
 * AddWithStandTimes, which restores one charge. Update follows the owner and, once no charges
 * remain, undoes what the hits changed.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using Solvenex;

namespace Solvenex
{
    //神秘骨盾
    public class MysteriousBone : PropTreasure,Observer {
        /// <summary>
        /// Spawned once per charge on the server; each instance must carry a BoneArmlet component.
        /// </summary>
        public GameObject bone_prefab;
        /// <summary>
        /// Charge count at pickup and ceiling for recharges, and also the number of armlets spawned
        /// and placed; PickUp divides 360 by it, so zero throws.
        /// </summary>
        public int m_maxWithStandTimes = 3;
        /// <summary>
        /// Charges left; it also indexes bone_list, so armlets 0 to m_withStandTimes-1 are the
        /// intact ones.
        /// </summary>
        private int m_withStandTimes = 0;

        /// <summary>
        /// Empty until PickUp fills it; both event handlers index it, and the subscriptions are
        /// only made in PickUp after it is filled.
        /// </summary>
        private List<BoneArmlet> bone_list = null;
        /// <summary>
        /// True while no block is in effect; WithStandDamage clears it when it applies the block so
        /// Update undoes the block exactly once.
        /// </summary>
        private bool m_isSetAttack = true;

        // Use this for initialization
        protected override void Start()
        {
            base.Start();
            // Created on every peer so that the Count test in PickUp works before any armlets are
            // collected.
            bone_list = new List<BoneArmlet>();
            if (isServer)
            {
                for (int i = 0; i < m_maxWithStandTimes; i++)
                {
                    GameObject boneArmlet = Instantiate(bone_prefab);
                    // Each armlet records this item's netId; PickUp later finds the armlets among
                    // this transform's children.
                    boneArmlet.GetComponent<BoneArmlet>().NetworkparentID = netId;
                    NetworkServer.Spawn(boneArmlet);
                }
                
            }
        }

        void Update()
        {

            if (!props.isPickup) return;

            if (props.owner == null) return;

            // Copies the owner's local position every frame so the ring's centre follows the
            // owner.
            transform.localPosition = props.owner.transform.localPosition;

            if (m_withStandTimes < 1)
            {
                // Runs once per exhaustion: dividing by 20 reverses the multiplication in
                // WithStandDamage and the owner becomes hittable again. Setting the flag back to
                // true lets a recharge followed by a hit apply the block again.
                if (!m_isSetAttack)
                {
                    m_isSetAttack = true;
                    props.owner.beAttacked_hardValue_factor /= 20;
                    props.owner.ResetHardValueByArmor();
                    props.owner.SetIsCanBeAttacked(true);
                }
                return;
             }

        }

        protected override void PickUp() {
            base.PickUp();
            // Collected only on the first pickup; there must be at least m_maxWithStandTimes
            // armlets by then, or bone_list[i] below throws.
            if (bone_list.Count == 0)
            {
                BoneArmlet[] b = transform.GetComponentsInChildren<BoneArmlet>();
                bone_list = new List<BoneArmlet>(b);
            }
            
            transform.localPosition = props.owner.transform.localPosition;
            // Hides the item's own body and shadow; DiscardProps shows them again.
            props.BodyTransform.gameObject.SetActive(false);
            props.ShadowTransform.gameObject.SetActive(false);

            // Integer division before the float conversion: with 3 charges the step is 120
            // degrees.
            float extend_angle = 360 / m_maxWithStandTimes;
            for (int i = 0; i < m_maxWithStandTimes; i++)
            {
                BoneArmlet boneArmlet = bone_list[i];
                Vector3 pos = new Vector3(0,0,0);
                float angle = extend_angle * i;
                DIR dir = DIR.LEFT;
                // The quadrant of the slot angle sets the armlet's facing: with 3 charges, 0 gives
                // RIGHT, 120 gives UP and 240 gives LEFT; DOWN applies only from 270 up.
                if (angle >= 0f && angle < 90f)
                {
                    dir = DIR.RIGHT;
                }
                else if (angle >= 90f && angle < 180f)
                {
                    dir = DIR.UP;
                }
                else if (angle >= 180f && angle < 270f)
                {
                    dir = DIR.LEFT;
                }
                else {
                    dir = DIR.DOWN;
                }

                // Angles past 180 are shifted into the negative range for cos and for sin. The
                // results equal those of the unshifted angle: slot 2 at 240 gets cos(-120) = -0.5
                // and sin(-60) ≈ -0.866, which puts it lower left.
                angle = angle > 180 ? angle - 360 : angle;
                float x = Mathf.Cos(angle / 180f * Mathf.PI);
                angle = extend_angle * i;
                angle = angle > 180 ? 180 - angle : angle;
                float y = Mathf.Sin(angle / 180f * Mathf.PI);

                // The per-armlet radii scale the two axes separately, so the ring can be an
                // ellipse: slot 1 at 120 degrees lands at (-0.5·x_radius, 0.866·y_radius).
                pos.x += boneArmlet.x_radius * x;
                pos.y += boneArmlet.y_radius * y;
                boneArmlet.transform.localPosition = pos;

                boneArmlet.Init(props.owner, dir);
            }

            // Every pickup restores the full charge count.
            m_withStandTimes = m_maxWithStandTimes;

            //subscribe
            EffectiveStageChangeSub.GetInstance().addObserver(this);
            CharacterBeAttackedSub.GetInstance().addObserver(this);
        }

        /// <summary>
        /// Shows the body and shadow hidden in PickUp again; the observers stay registered until
        /// ClearSelfFromSub runs.
        /// </summary>
        public void DiscardProps()
        {
            props.BodyTransform.gameObject.SetActive(true);
            props.ShadowTransform.gameObject.SetActive(true);
        }

        public void onNotify(ObEvent obEvent)
        {
            switch (obEvent.type)
            {
                case ObEventType.EffectiveStageChange:
                    AddWithStandTimes();
                    break;

                case ObEventType.CharacterBeAttacked:
                    AttackInfo a = (AttackInfo)obEvent.obj;
                    // Only hits on the owner count, and the match is made by transform name rather
                    // than by reference.
                    if (!a.injurer.name.Equals(props.owner.transform.name)) return;
                    WithStandDamage();
                    break;
            }
        }

        void OnDestroy()
        {
            // Removes this component from both subjects it joined in PickUp.
            ClearSelfFromSub();
        }

        public void ClearSelfFromSub()
        {
            EffectiveStageChangeSub.GetInstance().removeObserver(this);
            CharacterBeAttackedSub.GetInstance().removeObserver(this);
        }

        /// <summary>
        /// 抵挡一次伤害
        /// </summary>
        void WithStandDamage()
        {
            // The first absorbed hit multiplies the hard-value factor by 20; each hit makes the owner
            // unhittable; armlets break from the highest index down.
            if (m_withStandTimes >= 1)
            {
                // Decrementing first makes the new count the index to break, so with 3 charges the
                // hits break bone_list[2], then [1], then [0].
                m_withStandTimes--;
                if (m_isSetAttack)
                {
                    m_isSetAttack = false;
                    props.owner.beAttacked_hardValue_factor *= 20;
                }
                // The hard value is recomputed from armor after the factor changes. The owner
                // stays unhittable until Update sees zero charges.
                props.owner.ResetHardValueByArmor();
                props.owner.SetIsCanBeAttacked(false);
                bone_list[m_withStandTimes].Break();
                if (m_withStandTimes == 0)
                {
                    m_isSetAttack = false;
                }
                
            }
        }

        void AddWithStandTimes()
        {
            // Adds at most one charge per stage change, capped at the maximum. It then reshows
            // every armlet up to the new count, including ones already shown: 1 charge becomes 2,
            // and armlets 0 and 1 are reshown.
            if (m_withStandTimes < m_maxWithStandTimes)
            {
                m_withStandTimes++;
            }

            for (int i = 0; i < m_withStandTimes; i++)
            {
                bone_list[i].ReShow();
            }
        }


        #region UNET
        // ----- SyncVar -----

        void UNetVersion()
        {
        }

        // ----- SyncList -----

        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool dirty = false;

            // This class adds no state of its own, so only the base result decides whether
            // anything is dirty.
            return dirty | base.OnSerialize(writer, forceAll);
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }

        #endregion
    }
}
