/*
 * Talent that heals the owner over time once HP falls below 30 percent. Each EffectiveStageChange
 * event re-arms a single trigger. When armed and HP is low, it heals at once, then again every
 * second for duration_list[level - 1] seconds. Each heal adds recover_hp_percent of max HP and
 * attaches a supply effect under the owner's "noumenon" child.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex {
    public class LifeRecoverGenius : Genius, Observer {
        Hero owner;
        DDSystem ddSystem;
        /// <summary>
        /// Set by EffectiveStageChange and cleared on firing, so each arming starts at most one
        /// heal sequence.
        /// </summary>
        bool isCanTrigger;
        public List<int> duration_list;
        /// <summary>
        /// Seconds of healing left; 0 or less means idle. TakeEffect resets it to 0.
        /// </summary>
        float timer;
        /// <summary>
        /// Countdown to the next heal tick, reset to 1 second after each tick.
        /// </summary>
        float interval_timer;
        public int recover_hp_percent = 5;
        protected override void Start () {
            base.Start ();
            EffectiveStageChangeSub.GetInstance().addObserver(this);
            this.ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        }
        public override void TakeEffect(Hero h) {
            base.TakeEffect(h);
            this.owner = h;
            this.timer = 0;
        }
        /// <summary>
        /// Nothing runs before an owner is bound or while the owner is dead, base.Update included.
        /// </summary>
        protected override void Update () {
            if (this.owner == null) {
                return;
            }
            if (!this.owner.isAlive) {
                return;
            }
            base.Update();
            float pro = (float)this.owner.propertiesInspector.CurrentHp/(float)this.owner.propertiesInspector.maxHp;
            if (this.isCanTrigger && pro < 0.3f) {
                this.isCanTrigger = false;
                // With a duration of 5 there is one heal now, then about one per second while the
                // timer stays above zero, around five more.
                this.timer = duration_list[level - 1];
                this.interval_timer = 1;
                Healing();
            }
            if (this.timer > 0) {
                this.timer -= Time.deltaTime;
                this.interval_timer -= Time.deltaTime;
                if (interval_timer <= 0) {
                    this.interval_timer = 1;
                    Healing();
                }
            }
        }
        public void onNotify(ObEvent obEvent) {
            switch (obEvent.type) {
            case ObEventType.EffectiveStageChange: {
                this.isCanTrigger = true;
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
        void Healing() {
            // 5 percent of 400 max HP gives 20, floored to a whole number.
            int recoverValue = Mathf.FloorToInt (recover_hp_percent / 100f * owner.propertiesInspector.maxHp);
            this.owner.propertiesInspector.CurrentHp += recoverValue;
            GameObject healingEffect = ddSystem.effectsMgr.getEffectByName ("getSupplyEffect");
            
            Transform noumenon = this.owner.transform.FindChild("noumenon");
            healingEffect.transform.parent = noumenon;
            // Cancels the noumenon's own x offset, lowers the effect by the owner's BodyHeight,
            // then turns it to face the owner's direction.
            healingEffect.transform.localPosition = new Vector3 (-noumenon.transform.localPosition.x, -owner.BodyHeight, 0);
            healingEffect.GetComponent<Entity> ().changeDir (owner.getDir ());
        }
        /// <summary>
        /// {0} is the next level's duration (current at max), {1} the current one; at max the
        /// second text line is dropped.
        /// </summary>
        public override string Intro {
            get {
                int former_time = level == 0 ? 0 : duration_list[level - 1];
                int time = level >= max_level ? duration_list[max_level - 1] : duration_list[level];
                string result = string.Format (base.Intro, time, former_time);
                if (level >= max_level) {
                    string[] res = result.Split('\n');
                    result = string.Empty;
                    for (int i = 0; i < res.Length; i++) {
                        if (i == 1) {
                            continue;
                        }
                        result += res[i] + "\n";
                    }
                }
                return result;
            }
        }
        
    }
}
