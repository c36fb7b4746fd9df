/*
 * Talent that rolls on each EffectiveStageChange against addHpProb[level - 1]. On success it sends
 * the owner a heal of recover_hp_percent of max HP through CallRpcRecoverHp.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex {
    public class ProtectionGenius : Genius, Observer {
        Hero owner;
        public List<int> addHpProb;
        public int recover_hp_percent = 5;
        protected override void Start () {
            base.Start ();
            EffectiveStageChangeSub.GetInstance().addObserver(this);
        }
        public override void TakeEffect(Hero h) {
            base.TakeEffect(h);
            this.owner = h;
        }
        public void onNotify(ObEvent obEvent) {
            switch (obEvent.type) {
            case ObEventType.EffectiveStageChange: {
                    this.Trigger();
                    break;
                }
            default:
                break;
            }
        }
        void OnDestroy() {
            ClearSelfFromSub();
        }
        public void ClearSelfFromSub() {
            EffectiveStageChangeSub.GetInstance().removeObserver(this);
        }
        /// <summary>
        /// Random.Range(0, 100) yields 0 to 99, so an entry of 30 succeeds 30 percent of the time;
        /// 200 max HP at 5 percent heals 10, truncated to int.
        /// </summary>
        private void Trigger() {
            int percent = Random.Range(0, 100);
            if (percent < this.addHpProb [this.level - 1]) {
                int recoverValue = (int)(owner.propertiesInspector.maxHp * this.recover_hp_percent / 100.0f);
                owner.CallRpcRecoverHp(recoverValue);
            }
        }
    }
}
