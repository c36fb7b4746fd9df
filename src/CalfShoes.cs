/*
 * On pickup adds 1 defence to the owner. It then cancels damage to its owner from attackers whose
 * names start with "sting" or "mine_plant" by zeroing the damage on the AttackInfo carried by the
 * pre-attack notification.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class CalfShoes : PropTreasure, Observer
    {


        public int damage_reduce_percent = 100;


        protected override void PickUp()
        {
            base.PickUp();
            CharacterBeAttackedSub.GetInstance().addObserver(this);
            // 因为确定触发是防御型，所以一次性添加防御力给人物属性
            this.props.owner.propertiesInspector.defence += 1;
            this.props.owner.Attribute.Defence += 1;
        }

        public void onNotify(ObEvent obEvent)
        {
            switch (obEvent.type)
            {
                case ObEventType.CharacterBeAttacked:
                    AttackInfo attackInfo = (AttackInfo)obEvent.obj;
                    // The injurer is matched by transform name; for any other character the return
                    // leaves onNotify without touching damage.
                    if (!attackInfo.injurer.name.Equals(this.props.owner.transform.name))
                    {
                        return;
                    }
                    else if(attackInfo.attacker != null && attackInfo.attacker.name.StartsWith("sting"))
                    {
                        attackInfo.damage = 0;
                    }else if(attackInfo.attacker != null &&  attackInfo.attacker.name.StartsWith("mine_plant"))
                    {
                        attackInfo.damage = 0;
                    }
                    break;
            }
        }

        void OnDestroy()
        {
            ClearSelfFromSub();
        }
        public void ClearSelfFromSub()
        {
            CharacterBeAttackedSub.GetInstance().removeObserver(this);
        }

    }
}
