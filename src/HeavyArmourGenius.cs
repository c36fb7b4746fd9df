/*
 * Talent that sets the hero's isProHeavyArmour flag after the base effect.
 */
using UnityEngine;
namespace Solvenex {
    public class HeavyArmourGenius : Genius {
        public override void TakeEffect (Hero h) {
            base.TakeEffect(h);
            h.isProHeavyArmour = true;
        }
    }
}
