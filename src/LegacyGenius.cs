/*
 * Talent that sets how GeniusMgr.RecoverSoul removes souls. Each level subtracts
 * soul_recover_percent from 100 for the removal percent and picks a per-level soul floor from
 * recover_mini_soul. The same two assignments run in Start, TakeEffect and LevelUp, so the manager
 * follows the level at each of those points.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex {
    public class LegacyGenius : Genius {
        /// <summary>
        /// Soul floor per level, indexed by level - 1; Intro also reads index level, so it needs
        /// max_level entries.
        /// </summary>
        public List<int> recover_mini_soul;
        public int soul_recover_percent = 10;
        
        protected override void Start () {
            base.Start ();
            // For example, level 2 with 10 per level gives 100 - 20 = 80% removed.
            geniusMgr.recover_soul_percent = 100 - (level * soul_recover_percent);
            geniusMgr.recover_mini_soul = recover_mini_soul[this.level - 1];
        }
        public override void TakeEffect (Hero h) {
            base.TakeEffect (h);
            geniusMgr.recover_soul_percent = 100 - (level * soul_recover_percent);
            geniusMgr.recover_mini_soul = recover_mini_soul[this.level - 1];
        }
        
        public override void LevelUp () {
            base.LevelUp ();
            geniusMgr.recover_soul_percent = 100 - (level * soul_recover_percent);
            geniusMgr.recover_mini_soul = recover_mini_soul[this.level - 1];
        }
        /// <summary>
        /// Format arguments: {0} next level's percent, {1} current percent, {2} next floor (or
        /// current at max), {3} current floor. Level 1 at 10 gives {0}=20 and {1}=10.
        /// </summary>
        public override string Intro {
            get {
                int former_percent = level == 0 ? 0 : level * soul_recover_percent;
                int former_mini = 0;
                if (level > 0) {
                    former_mini = recover_mini_soul [this.level - 1];
                }
                int current_mini = 0;
                if (level < this.max_level) {
                    current_mini = recover_mini_soul [this.level];
                } else {
                    current_mini = recover_mini_soul [this.level - 1];                    
                }
                string result = string.Format (base.Intro, (this.level + 1) * soul_recover_percent, former_percent, current_mini, former_mini);
                // At max level the text is split on newlines and rebuilt without its second line,
                // each kept line ending in a newline.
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
