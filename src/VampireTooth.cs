/*
 * Passive treasure that heals its owner by a share of max HP for each enemy kill it is notified
 * of. PickUp subscribes it to the enemy-killed subject and OnDestroy unsubscribes it, so
 * notifications stop once the object is gone.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Solvenex
{
    public class VampireTooth : PropTreasure, Observer
    {
        public int gain_hp_percent_per_enemy = 2;

        protected override void Start()
        {
            base.Start();
        }

        protected override void PickUp()
        {
            base.PickUp();
            EnemyKilledSub.getSingleton().addObserver(this);
            Debug.Log("pick up vampire tooth");
        }

		void OnDestroy()
		{
			ClearSelfFromSub();
		}

        public void ClearSelfFromSub()
        {
            EnemyKilledSub.getSingleton().removeObserver(this);
        }

        public void onNotify(ObEvent obEvent)
        {
            Debug.Log("onNotify");
            switch (obEvent.type)
            {
                case ObEventType.EnemyKilled:
                    if (props.owner.isAlive)
                    { 
                        // Integer math plus 1 keeps the gain at 1 or more. A maxHp of 120 at 2
                        // percent gives 240 / 100 = 2, plus 1 makes 3, while a maxHp of 40 gives 0
                        // + 1.
                        int hp_recover_value = props.owner.propertiesInspector.maxHp * gain_hp_percent_per_enemy / 100 + 1;

                        props.owner.propertiesInspector.CurrentHp += hp_recover_value;
                        int dir = props.owner.transform.localScale.z > 0 ? -1 : 1;
                        props.owner.DamageValueShow(hp_recover_value, dir);

                        GameObject get_supply_effect = ddSystem.effectsMgr.getEffectByName("getSupplyEffect");
                        Transform noumenon = props.owner.transform.FindChild("noumenon");
                        get_supply_effect.transform.parent = noumenon;
                        // Cancels noumenon's own x offset and lowers the effect by BodyHeight
                        // within noumenon's space.
                        get_supply_effect.transform.localPosition = new Vector3(-noumenon.transform.localPosition.x, -props.owner.BodyHeight, 0);

                        if(props.owner.isLocalPlayer)
                            PassivePropsTriggerSub.GetInstance().PassivePropsTrigger(props);
                    }
                break;
            }
        }
    }
}
