/*
 * Talent that gives the owner a chance to regain HP when a monster or a boss is killed. Both kill
 * subjects lead to MonsterDead. On the server, it rolls against recover_prob[level - 1] and on
 * success sends a heal of recover_hp_percent of max HP through CallRpcRecoverHp. From game round 2
 * the level cap rises to 7.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex {
    public class LifeStealGenius : Genius, Observer {
        Hero owner;
        /// <summary>
        /// Percent chance per level, indexed by level - 1; it needs an entry for each level up to
        /// max_level, which GameRoundUp can raise to 7.
        /// </summary>
        public List<int> recover_prob;
        public int recover_hp_percent = 1;       
        protected override void Start () {
            base.Start ();
            BossKilledSub.GetInstance().addObserver(this);
            EnemyKilledSub.getSingleton().addObserver(this);
        }
        public override void TakeEffect(Hero h) {
            base.TakeEffect(h);
            this.owner = h;
        }
        public void onNotify(ObEvent obEvent) {
            switch (obEvent.type) {
            case ObEventType.MonsterKilled: {
                this.MonsterDead();
                break;
            }
            case ObEventType.BossKilled: {
                    this.MonsterDead();
                    break;
                }
            default:
                break;
            }
        }
        /// <summary>
        /// {0} is the next level's chance (current at max), {1} the current; at max the second text
        /// line is dropped.
        /// </summary>
        public override string Intro {
            get {
                int former_prob = level == 0 ? 0 : recover_prob[level - 1];
                int current_prob = level >= max_level ? recover_prob[max_level - 1] : recover_prob[level];
                string result = string.Format (base.Intro, current_prob, former_prob);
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
            
        private void MonsterDead() {
            // Only the server instance rolls, and the heal reaches the hero through the RPC call.
            if (!this.owner.isServer) {
                return;
            } 
            // Random.Range with int bounds excludes 100, giving 0 to 99, so an entry of 25
            // succeeds 25 percent of the time.
            int percent = Random.Range (0, 100);
            if (percent < this.recover_prob [this.level - 1]) {
                // Truncated to int: 150 max HP at 1 percent is 1.5, which becomes 1.
                int recoverValue = (int)(this.owner.propertiesInspector.maxHp * this.recover_hp_percent / 100.0f);
                owner.CallRpcRecoverHp (recoverValue);
            }
        }
        public override void GameRoundUp(int gameRound) {
            base.GameRoundUp(gameRound);
            if (gameRound >= 2) {
                max_level = 7;
            }
        }

        void OnDestroy() {
           ClearSelfFromSub ();
        }
        public void ClearSelfFromSub() {
            EnemyKilledSub.getSingleton().removeObserver(this);
            BossKilledSub.GetInstance().removeObserver(this);
        }
    }
}
