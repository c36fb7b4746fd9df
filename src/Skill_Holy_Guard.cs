/*
 * Spawns a guard that trails the owning hero and mirrors its attacks. When the hero's animator is
 * in one of five attack states, the guard plays the matching clip and copies the hero's damage
 * settings, scaled, onto its own damage object. Awake hides the body, and it is shown at the end
 * of the first frame, after Start has started the skill clip. Once duration has passed, the guard
 * crossfades to die as soon as it is idle or nearly through its clip, and the inherited timer then
 * removes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
	public class Skill_Holy_Guard : ExtraObjInNet {
		
		public float duration;
		public float damage_factor;
		
		private Hero hero;
		
		private Animator hero_animator;
		private Animator m_animator;
		
		private bool isOver;
		private float duration_timer;
		
		private void Awake() {
			transform.FindChild("noumenon").gameObject.SetActive(false);
		}
		
		protected override void Start() {
			base.Start();
			
			m_animator = GetComponent<Animator>();
			
			hero = owner_net.GetComponent<Hero>();
			hero_animator = owner_net.GetComponent<Animator>();
			m_animator.Play("skill",0,0.01f);
			StartCoroutine(showDelay());
		}
		
		IEnumerator showDelay(){
			yield return new WaitForEndOfFrame();
			transform.FindChild("noumenon").gameObject.SetActive(true);
		}
		
		protected override void Update() {
			base.Update();
			
			changeDir(hero.getDir());
			
			Vector3 move_pos = hero.transform.position;
			// The guard sits 0.1 units behind the hero along its facing and slightly above it.
			// This runs even after isOver, so the dying guard keeps following.
			move_pos.x -= 0.1f*getDir();
			move_pos.y += 0.02f;
			transform.position = move_pos;
			
			if(isOver) return;
			
			AnimatorStateInfo hero_stateInfo = hero_animator.GetCurrentAnimatorStateInfo(0);
			AnimatorStateInfo skill_stateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
			
			// No mirroring happens during the guard's own skill clip. In each branch, the second
			// check stops the clip from restarting every frame while the hero stays in that state.
			if(skill_stateInfo.fullPathHash != Animator.StringToHash("Base Layer.skill.skill")){
				if(hero_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackA") &&
				skill_stateInfo.fullPathHash != Animator.StringToHash("Base Layer.attack.attackA")){
					m_animator.Play("attackA");
					setupDamageInfo();
				}
				else if(hero_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAA") &&
				skill_stateInfo.fullPathHash != Animator.StringToHash("Base Layer.attack.attackAA")){
					m_animator.Play("attackAA");
					setupDamageInfo();
				}
				else if(hero_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAAA") &&
				skill_stateInfo.fullPathHash != Animator.StringToHash("Base Layer.attack.attackAAA")){
					m_animator.Play("attackAAA");
					setupDamageInfo();
				}
				else if(hero_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.dashAttack") &&
				skill_stateInfo.fullPathHash != Animator.StringToHash("Base Layer.dashAttack")){
					m_animator.Play("dashAttack");
					setupDamageInfo();
				}
				else if(hero_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.jump_attack") &&
				skill_stateInfo.fullPathHash != Animator.StringToHash("Base Layer.jump_attack")){
					m_animator.Play("jump_attack");
					setupDamageInfo();
				}
			}
			
			duration_timer += Time.deltaTime;
			
			if(duration_timer > duration){
				if(skill_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle")){
					isOver = true;
					m_animator.CrossFade("die",0.1f);
					destroy_timer = 2f;
				}
				else if(skill_stateInfo.normalizedTime > 0.9f){
					isOver = true;
					m_animator.CrossFade("die",0.1f);
					destroy_timer = 2f;
				}
			}	
		}
		
		void setupDamageInfo(){
			DamageInfo hero_damage = hero.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
			DamageInfo skill_damage = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
			// With hero damage 100 and a damage_factor of 1.5, the guard deals 120. The hard value
			// is fixed at 8, and the damage width is 1.5 times the hero's.
			skill_damage.damage = (int)(hero_damage.damage * damage_factor * 0.8f);
			skill_damage.hard_value = 8;
			skill_damage.attack_effect = hero_damage.attack_effect;
			skill_damage.damage_width = hero_damage.damage_width * 1.5f;
			skill_damage.back_dis = hero_damage.back_dis;
			skill_damage.fell_dowm_dis = hero_damage.fell_dowm_dis;
		}
	}
}
