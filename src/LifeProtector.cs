/*
 * Revives its owner once per eligible stage: after a hit that leaves the owner dead, health is set
 * to 1, the owner is marked alive, an effect is attached and attacks are blocked for 5 seconds.
 * Both observer subscriptions are made on pickup and removed on destroy.
 */
using UnityEngine;

namespace Solvenex
{
    /// <summary>
    /// 生命守护，角色死亡时复活并无敌5秒
    /// </summary>
    public class LifeProtector : PropTreasure, Observer
    {
        /// <summary>
        /// Armed on pickup; cleared by a revive and re-armed on a stage change only if the owner is
        /// alive then.
        /// </summary>
        bool isCanUse;
        public GameObject protect_effect_prefab;
        protected override void Start()
        {
            base.Start();
        }
        private void Update()
        {
            if (!props.isPickup)
            {
                return;
            }
        }
        protected override void PickUp()
        {
            base.PickUp();
            CharacterBeAttackedAfterSub.GetInstance().addObserver(this);
            EffectiveStageChangeSub.GetInstance().addObserver(this);

            isCanUse = true;
        }

        public void onNotify(ObEvent obEvent)
        {
            switch (obEvent.type)
            {
                case ObEventType.CharacterBeAttackedAfter:
                    AttackInfo msg = (AttackInfo)obEvent.obj;
                    BeAttack(msg);
                    break;
                case ObEventType.EffectiveStageChange:
                    // A dead owner is not re-armed, so a stage change cannot revive someone
                    // already dead.
                    if (props.owner.isAlive)
                    {
                        isCanUse = true;
                    }
                    break;
                default:
                    break;
            }
        }

        void OnDestroy()
        {
            ClearSelfFromSub();
        }
        public void ClearSelfFromSub()
        {
            EffectiveStageChangeSub.GetInstance().removeObserver(this);
            CharacterBeAttackedAfterSub.GetInstance().removeObserver(this);
        }

        void BeAttack(AttackInfo attackInfo)
        {
            // Only hits on this item's owner count, matched by object name.
            if (!attackInfo.injurer.name.Equals(props.owner.transform.name))
            {
                return;
            }

            if (isCanUse)
            {
                // Uses the after-attack event, so death is already applied when checked here.
                if (!props.owner.isAlive)
                {
                    isCanUse = false;

                    props.owner.propertiesInspector.CurrentHp = 1;
                    props.owner.NetworkisAlive = true;
                    if (props.owner.isLocalPlayer)
                    {
                        // The trigger notification is sent only on the owner's local player
                        // instance.
                        PassivePropsTriggerSub.GetInstance().PassivePropsTrigger(props);
                    }

                    GameObject gameobj = Instantiate(protect_effect_prefab);
                    gameobj.transform.parent = props.owner.transform.FindChild("noumenon");
                    // The effect is parented under the owner's noumenon child with a fixed local
                    // offset.
                    gameobj.transform.localPosition = new Vector3(-0.3f, -0.3f, -0.02f);
                    
                    props.owner.SetIsCanBeAttacked(false);
                    // 5 second lock paired with SetIsCanBeAttacked(false) above.
                    props.owner.CanBeAtackedLockTimer = 5f;
                    if(props.owner.isLocalPlayer)
                    {
                        ddSystem.achievementMgr.GainAchievement(AchievementType.Life_or_Death);
                    }
                }
            }
        }
    }
}
