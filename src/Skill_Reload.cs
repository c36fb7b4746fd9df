/*
 * Empowers the hero's next attack_num actions with the current weapon. It observes
 * CharacterDoActionEnd events, and each event from its owner scales the owner's damage object by
 * atk_damage_factor, sets its critical value and hides one bullet icon. The effect follows the
 * owner every frame and ends when the count is spent or the weapon changes. The server also
 * destroys it after 15 seconds regardless, and OnDestroy unregisters the observer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
	public class Skill_Reload : ExtraObjInNet, Observer {
		
		public int attack_num;
		public float atk_damage_factor;
		public int atk_critical_percent;
		public GameObject bullet_1, bullet_2, bullet_3, bullet_4, bullet_5;
		
		private bool isOver;
		
		private Hero hero;
		private Equipment hero_weapon;
		private int attack_timer;
		
		protected override void Start() {
			base.Start();
			
			CharacterDoActionEndSub.GetInstance().addObserver(this);
			
			hero = owner_net.GetComponent<Hero>();
			hero_weapon = hero.Weapon;
			
			attack_timer = attack_num;
			
			// 效果随着主角的移动
			Vector3 pos = owner_net.transform.position;
			pos.y -= 0.01f;
			transform.position = pos;
			
			// 改变朝向
			changeDir(1);
			
			if(isServer){
				StartCoroutine(DestroyDelayLong());
			}
		}
		
		protected override void DestroyObj(){
			base.DestroyObj();
		}
		
		protected override void OnDestroy(){
			base.OnDestroy();
			
			ClearSelfFromSub();
		}
		
		public void ClearSelfFromSub(){
			CharacterDoActionEndSub.GetInstance().removeObserver(this);
		}
		
		protected override void Update() {
			base.Update();
			
			// 效果随着主角的移动
			Vector3 pos = owner_net.transform.position;
			pos.y -= 0.01f;
			transform.position = pos;
			
			if(isOver){
				return;
			}
			
			// 判断是否还指着最初的枪
			if(hero_weapon == null || hero_weapon != hero.Weapon){
				isOver = true;
				destroy_timer = 1f;
			}
			
			// 攻击次数用完了
			if(attack_timer <= 0){
				isOver = true;
				destroy_timer = 1f;
			}
		}
		
		public void onNotify(ObEvent obEvent){
			
			if(isOver){
				return;
			}
			
			if(obEvent.type == ObEventType.CharacterDoActionEnd){
				NetworkInstanceId charactorID = (NetworkInstanceId)obEvent.obj;
				if(charactorID == this.ownerNetId){
					
					DamageInfo bullet_info = owner_net.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
					
					// The factor multiplies whatever value is on the owner's damage object at that
					// moment, so 100 with a factor of 1.5 becomes 150.
					bullet_info.damage = (int)(bullet_info.damage * atk_damage_factor);
					bullet_info.critical = atk_critical_percent;
					
					// Icons hide from bullet_5 down to bullet_1 as attack_timer counts down. With
					// an attack_num of 3, only bullets 3, 2 and 1 are hidden.
					if(attack_timer == 5 && bullet_5 != null){
						bullet_5.SetActive(false);
					}
					else if(attack_timer == 4 && bullet_4 != null){
						bullet_4.SetActive(false);
					}
					else if(attack_timer == 3 && bullet_3 != null){
						bullet_3.SetActive(false);
					}
					else if(attack_timer == 2 && bullet_2 != null){
						bullet_2.SetActive(false);
					}
					else if(attack_timer == 1 && bullet_1 != null){
						bullet_1.SetActive(false);
					}
					
					attack_timer --;
				}
			}
		}
		
		IEnumerator DestroyDelayLong(){
			yield return new WaitForSeconds(15f);
			Destroy(gameObject);
		}
	}
}
