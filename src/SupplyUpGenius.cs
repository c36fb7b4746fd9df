/*
 * Talent that sets the hero's supply_heal_add_value to supply_heal_value times the level, and
 * shows the next and current totals in its intro.
 */
namespace Solvenex {
    public class SupplyUpGenius : Genius {
        public int supply_heal_value = 5;       
        public override void TakeEffect(Hero h) {
            base.TakeEffect(h);
            // Level 3 at the default of 5 gives 15, replacing any earlier value rather than adding
            // to it.
            h.supply_heal_add_value = this.supply_heal_value * this.level;
        }
        public override string Intro {
            get {
                // {0} is the next level's total and {1} the current; at max the second text line
                // is removed.
                string result = string.Format (base.Intro, this.supply_heal_value * (this.level + 1), this.supply_heal_value * (this.level));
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
