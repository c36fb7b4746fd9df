/*
 * Restores the owner to full HP when the item is used. It attaches the supply effect under the
 * owner's "noumenon" child, cancelling that child's x offset and lowering it by BodyHeight, then
 * plays the pickup sound and destroys the item.
 */
using UnityEngine;

namespace Solvenex
{
    public class Mandara : PropActive
    {
        public override void Use()
        {
            base.Use();
            props.owner.propertiesInspector.CurrentHp = props.owner.propertiesInspector.maxHp;
            GameObject effect = ddSystem.effectsMgr.getEffectByName("getSupplyEffect");
            Transform tmp = props.owner.transform.FindChild("noumenon");
            effect.transform.parent = tmp;
            effect.transform.localPosition = new Vector3(-tmp.transform.localPosition.x, -props.owner.BodyHeight, 0);
            ddSystem.audioMgr.playSoundEffect(AudioCategory.pickup_supply.ToString(), false, false, true);
            Destroy(gameObject);
        }
    }
}
