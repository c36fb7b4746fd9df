/*
 * Talent that increases the souls a boss drops. On BossKilled it acts only if this instance is in
 * the game data manager's sync talent list. It merges the boss's small and big soul drops into one
 * total, scales it by add_soul_percent[level - 1], and splits it back. From round 2 the level cap
 * rises to 7, and Intro formats the next and current percentages.
 */
using System.Collections.Generic;

namespace Solvenex {
    public class SoulReceiverGenius : Genius, Observer {
        /// <summary>
        /// Bonus percent per level, indexed by level - 1; it needs entries up to max_level, which
        /// can become 7.
        /// </summary>
        public List<int> add_soul_percent;
        DDSystem ddSystem;
        protected override void Start () {
            base.Start();
            ddSystem = UnityEngine.GameObject.Find ("system").GetComponent<DDSystem> ();
            BossKilledSub.GetInstance().addObserver(this);
        }
        public override void TakeEffect () {
            base.TakeEffect ();
        }
        /// <summary>
        /// {0} is the next level's percent (current at max), {1} the current; at max the second
        /// text line is dropped.
        /// </summary>
        public override string Intro {
            get {
                int former_precent = level == 0 ? 0 : add_soul_percent[level - 1];
                int precent = level >= max_level ? add_soul_percent[max_level - 1] : add_soul_percent[level];
                string result = string.Format (base.Intro, precent, former_precent);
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

        public void onNotify(ObEvent obEvent) {
            switch (obEvent.type) {
            case ObEventType.BossKilled: {
                List<Genius> sync_genius_list = ddSystem.gameDataMgr.GetSyncGeniuList();
                foreach (Genius genius in sync_genius_list) {
                    if (genius == this) {
                        // The event object must be a Monster, or the cast throws.
                        Monster monster = (Monster)obEvent.obj;
                        // A big soul counts as 10 small ones in this total.
                        int monster_soul_num = monster.m_dropSoulNum + monster.m_dropBigSoulNum * 10;
                        // 3 small and 2 big make 23; at 50 percent, 23 * 150 / 100 = 34.5
                        // truncates to 34, which splits into 4 small and 3 big.
                        int after_add = (int)(monster_soul_num * (this.add_soul_percent[this.level - 1] + 100) / 100f);
                        monster.m_dropSoulNum = after_add % 10;
                        monster.m_dropBigSoulNum = after_add / 10;
                    }
                }
                break;
                }
            default:
                break;
            }
        }

        public override void GameRoundUp(int gameRound) {
            base.GameRoundUp(gameRound);
            if (gameRound >= 2) {
                max_level = 7;
            }
        }
        void OnDestroy() {
            ClearSelfFromSub();
        }
        public void ClearSelfFromSub() {
            BossKilledSub.GetInstance().removeObserver(this);
        }
    }
}
