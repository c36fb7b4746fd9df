/*
 * Makes the owner summon a skull. It sets the skull prefab on the owner's Extra_DamageObject and
 * calls its spawn method with the Player creature type.
 */
using UnityEngine;

namespace Solvenex
{
    public class SummonSkull : PropActive
    {
        public GameObject skull_prefab;

        public override void Use()
        {
            base.Use();
            Extra_DamageObject extraObj = props.owner.GetComponent<Extra_DamageObject>();
            extraObj.Extra_damageObject_inNet = skull_prefab;
            extraObj.bornExtraDamageObj_inNet(Creature.CreatureType.Player);
        }
    }
}
