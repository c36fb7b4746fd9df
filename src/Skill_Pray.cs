/*
 * Heals the owner once on start by recover_percent of its max HP. It shows a pickup effect, plays
 * a sound and shows a number popup, then destroys itself after one second.
 */
using UnityEngine;

namespace Solvenex{
	public class Skill_Pray : ExtraObjInNet {
		
		public float recover_percent;
		protected override void Start(){
			base.Start();
			if(owner_net != null){
				Creature creature = owner_net.GetComponent<Creature>();
				// With max HP 500 and a recover_percent of 0.2, the heal is 100; fractions are
				// truncated.
				int add_hp = (int)(creature.propertiesInspector.maxHp * recover_percent);
				GameObject effect = ddSystem.effectsMgr.getEffectByName("getSupplyEffect");
				effect.transform.parent = creature.transform;
				effect.transform.localPosition = Vector3.zero;
				
				ddSystem.audioMgr.playSoundEffect(AudioCategory.pickup_supply.ToString(),false,false,true);
				
				// The popup's direction is -1 when the body's z scale is positive and 1 otherwise.
				int dir = creature.transform.localScale.z > 0f?-1:1;
				creature.DamageValueShow(add_hp,dir,false,Vector3.zero,Debuff.DebuffType.None);
				creature.propertiesInspector.CurrentHp += add_hp;
			}
			destroy_timer = 1f;
		}
		
		protected override void Update() {
			base.Update();
		}
	}
}
