/*
 * Talent adding 5 attack and 5 defence to both the hero's Attribute and its propertiesInspector.
 */
using UnityEngine;
namespace Solvenex {
    public class PaladinGenius : Genius {
        public override void TakeEffect (Hero h) {
            base.TakeEffect(h);
            h.Attribute.Defence += 5;
            h.propertiesInspector.defence += 5;
            h.Attribute.Attack += 5;
            h.propertiesInspector.attack += 5;
        }
    }
}
