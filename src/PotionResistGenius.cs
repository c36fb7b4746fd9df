/*
 * Talent copying its resist_percent onto the hero's badPotionResistPercent when it takes effect.
 */
using UnityEngine;

namespace Solvenex {
    public class PotionResistGenius : Genius {
        public int resist_percent;

        void Start () {
	    }
        public override void TakeEffect (Hero h) {
            base.TakeEffect (h);
            h.badPotionResistPercent = this.resist_percent;
        }
    }
}
