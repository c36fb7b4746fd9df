/*
 * Makes the owning hero unattackable for 5.8 seconds, multiplies its incoming hard-value factor by
 * 20 and attaches an invincibility effect under its body. DestroyObj reverses each change: it
 * divides the factor by 20 again, restores attackability and removes the effect.
 */
using UnityEngine;

namespace Solvenex
{
	public class Skill_Immortal_Shield : ExtraObjInNet {
		
		public GameObject invincible_effect_prefab;
		private GameObject effect_obj;
		
		private float duration = 5f + 0.8f;
		
		protected override void Start() {
			base.Start();
			Hero owner_hero = owner_net.GetComponent<Hero>();
			owner_hero.CanBeAtackedLockTimer = duration;
			owner_hero.SetIsCanBeAttacked(false);
			owner_hero.beAttacked_hardValue_factor *= 20;
			owner_hero.ResetHardValueByArmor();
			effect_obj = Instantiate(invincible_effect_prefab);
			effect_obj.transform.parent = owner_hero.transform.FindChild("noumenon");
			effect_obj.transform.localPosition = new Vector3(-0.3f,-0.3f,-0.02f);
			destroy_timer = duration + 0.1f;
		}
		
		protected override void DestroyObj() {
			base.DestroyObj();
			if(owner_net != null){
				Hero owner_hero = owner_net.GetComponent<Hero>();
				owner_hero.beAttacked_hardValue_factor /= 20;
				owner_hero.SetIsCanBeAttacked(true);
				owner_hero.ResetHardValueByArmor();
				// If destroy_timer is still positive here, the object is going before its
				// countdown ended, so attackability is also forced back on.
				if(destroy_timer > 0){
					owner_hero.SetCanBeAttacked_Force();
				}
			}
			if(effect_obj != null){
				Destroy(effect_obj);
			}
		}
	}
}
