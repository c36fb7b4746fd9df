/*
 * Talent that sets the hero's actPropsDamageFactor from a per-level percentage list, shows the
 * next and current percentages in its intro, and raises the level cap to 7 from game round 2.
 */
using System.Collections.Generic;
namespace Solvenex{
    public class ToolMasterGenius : Genius {
        /// <summary>
        /// Percent bonus per level, indexed by level - 1; it needs entries up to max_level,
        /// including after the raise to 7.
        /// </summary>
        public List<int> tool_damage_factor;
        public override void TakeEffect(Hero h) {
            base.TakeEffect(h);
            // An entry of 20 gives a factor of 20 / 100 + 1 = 1.2.
            h.actPropsDamageFactor = this.tool_damage_factor[this.level - 1] / 100.0f + 1;
        }
        public override string Intro {
            get {
                int former_tool_damage_factor = this.level == 0 ? 0 : this.tool_damage_factor[this.level - 1];
                int tool_damage_factor = this.level >= max_level ? this.tool_damage_factor[this.max_level - 1] : this.tool_damage_factor[this.level];
                // {0} is the next level's percent (current at max) and {1} the current; at max the
                // second text line is removed.
                string result = string.Format (base.Intro, tool_damage_factor, former_tool_damage_factor);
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
        public override void GameRoundUp(int gameRound) {
            base.GameRoundUp(gameRound);
            if (gameRound >= 2) {
                max_level = 7;
            }
        }
    }
}
