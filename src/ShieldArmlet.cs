/*
 * On pickup and on every stage change, gives the owner a white-HP shield worth
 * resist_max_hp_percent of max HP, added to any white HP still left. The shield effect is shown on
 * the owner after a short delay. PickUp builds the first shield and subscribes to stage-change
 * events, and onNotify builds each later one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using System.Collections.Generic;
using Solvenex;

namespace Solvenex
{
    //防护臂镯
    public class ShieldArmlet : PropTreasure,Observer {
        public GameObject shield_armlet_effect_prefab;
        public int resist_max_hp_percent = 10;

        protected override void Start()
        {
            base.Start();
        }

        protected override void PickUp()
        {
            base.PickUp();
            NewShield();
            EffectiveStageChangeSub.GetInstance().addObserver(this);
        }

        /// <summary>
        /// 新建一个护盾
        /// </summary>
        void NewShield() {
            // Integer arithmetic truncates: maxHp 95 at 10% gives 9, so with 5 white HP left the
            // new value is 14.
            int new_hp = props.owner.propertiesInspector.maxHp * resist_max_hp_percent / 100 + props.owner.propertiesInspector.WhiteHp;
            // MaxWhiteHp is raised only when the new value exceeds it, so afterwards the white HP
            // never exceeds the maximum.
            if (new_hp > props.owner.propertiesInspector.MaxWhiteHp)
                props.owner.propertiesInspector.MaxWhiteHp = new_hp;

            props.owner.propertiesInspector.WhiteHp = new_hp;
            if (props.owner.isLocalPlayer) PassivePropsTriggerSub.GetInstance().PassivePropsTrigger(props);
            // Each shield triggers its own delayed effect, so every stage change adds another
            // effect object.
            StartCoroutine(castShieldEffect());
        }

        IEnumerator castShieldEffect() {
            // After 0.2 seconds the effect is spawned under the owner's noumenon child.
            yield return new WaitForSeconds(0.2f);
            GameObject shield_effect_obj = Instantiate(shield_armlet_effect_prefab);
            shield_effect_obj.transform.parent = props.owner.transform.FindChild("noumenon");
            shield_effect_obj.transform.localPosition = new Vector3(-0.3f, -0.3f, -0.02f);
        }

        public void onNotify(ObEvent obEvent)
        {
            switch (obEvent.type)
            {
                case ObEventType.EffectiveStageChange:                   
                    NewShield();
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

            return dirty | base.OnSerialize(writer, forceAll);
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }

        #endregion
    }
}
