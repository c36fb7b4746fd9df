/*
 * Grants resistance to the one debuff type set in anti_type. PickUp registers this component on
 * the owner in the field for that type and ends any matching debuffs already on the owner. Trigger
 * receives a new debuff, ends it and plays the resist effect. Both paths get the effect from the
 * effects manager and attach it to the owner's noumenon child.
 */
using UnityEngine;
using UnityEngine.Networking;
using Solvenex;

namespace Solvenex
{
    //元素抗性
    public class SourceOfResistance : PropTreasure {
        public int damage_reduce = 50;
        public Debuff.DebuffType anti_type;

        public GameObject resist_effect_prefab;

        protected override void PickUp() {
            base.PickUp();

            // Debuffs are gathered from the owner and its children; if anti_type is none of the
            // three cases, nothing is registered or ended.
            Debuff[] debuffs = props.owner.GetComponentsInChildren<Debuff>();
            //处理当前状态
            switch (anti_type) {
                case Debuff.DebuffType.Burned:
                    props.owner.burnedResistance = this;
                    for (int i = 0; i < debuffs.Length; i++) {
                        // DebufferTrigger is called on every debuff, whatever its type, before the
                        // type check.
                        debuffs[i].DebufferTrigger();
                        if (debuffs[i].getInfo().debuffType == Debuff.DebuffType.Burned) {
                            // Each matching debuff is ended and gets its own effect, so two burns
                            // produce two effects.
                            debuffs[i].debuffOver();
                            resistEffect("resist_burn_effect");
                        }
                    }
                    break;
                case Debuff.DebuffType.Freezing:
                    props.owner.freezingResistance = this;
                    for (int i = 0; i < debuffs.Length; i++) {
                        debuffs[i].DebufferTrigger();
                        if (debuffs[i].getInfo().debuffType == Debuff.DebuffType.Freezing) {
                            debuffs[i].debuffOver();
                            resistEffect("resist_freeze_effect");
                        }
                    }
                    break;
                case Debuff.DebuffType.Poisoned:
                    props.owner.poisonedResistance = this;
                    for (int i = 0; i < debuffs.Length; i++)
                    {
                        debuffs[i].DebufferTrigger();
                        if (debuffs[i].getInfo().debuffType == Debuff.DebuffType.Poisoned)
                        {
                            debuffs[i].debuffOver();
                            resistEffect("resist_poison_effect");
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 元素抗性生效
        /// </summary>
        /// <param name="debuff"></param>
        public void Trigger(Debuff debuff) {
            // The notice is raised before the switch. Any debuff passed in is ended whatever its
            // own type; anti_type only picks which effect plays, and for an unlisted type nothing
            // is ended.
            if (props.owner.isLocalPlayer) PassivePropsTriggerSub.GetInstance().PassivePropsTrigger(props);
            switch (anti_type)
            {
                case Debuff.DebuffType.Burned:
                    debuff.debuffOver();
                    resistEffect("resist_burn_effect");
                    break;
                case Debuff.DebuffType.Freezing:
                    debuff.debuffOver();
                    resistEffect("resist_freeze_effect");
                    break;
                case Debuff.DebuffType.Poisoned:
                    debuff.debuffOver();
                    resistEffect("resist_poison_effect");
                    break;
            }
        }

        /// <summary>
        /// 抵抗特效
        /// </summary>
        /// <param name="effect_name"></param>
        void resistEffect(string effect_name) 
        {
            GameObject effect_obj = ddSystem.effectsMgr.getEffectByName(effect_name);
            Transform noumenon_trans = props.owner.transform.FindChild("noumenon");
            effect_obj.transform.parent = noumenon_trans;
            // The two-argument Vector3 constructor sets z to 0.
            effect_obj.transform.localPosition = new Vector3(-0.3f,-0.3f);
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
