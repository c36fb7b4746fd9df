/*
 * Steers a poison tumour spider with the same charge-and-explode cycle as AI_Spider_TumourGrume,
 * and adds a poisoned debuff to its damage object. Within 5 of the target the server starts a
 * red-tint countdown on clients, then plays attack0, while the sprite fades run each frame.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex {
	public class AI_Spider_TumourVenom : AI_Spider {
		bool isToExplode = false;
		float toExplode_timer;
		SpriteRenderer[] sr;
		/// <summary>
		/// Damage value handed to the poisoned debuff built in Start.
		/// </summary>
		int poison_damage = 3;
		
		protected override void Start(){
			base.Start ();
			attack_rate = 1.5f;
			// Needs a child at noumenon/damageObject holding a DamageInfo; its debuff_obj becomes
			// a poisoned debuff built from poison_damage, 4f and 1f.
			DamageInfo damage_info = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
			Debuff.DebuffInfo df = Debuff.DebuffInfo.getPoisonedInstance(poison_damage, 4f, 1f);
			
			damage_info.debuff_obj = df;
		}
		
		protected override void Update () {
			if(!monster.isAlive) {
				UpdateDie();
			}
			// Death and countdown effects run each frame before base.Update.
			UpdateToExplode();
			base.Update();
		}
		
		protected override void resetTarget() {
			base.resetTarget ();
			if(null == attack_target) {
				attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 7.5f);
			} else {
				attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 20f);
			}
		}
		
		protected override void move() {
			base.move ();
			
			if(m_moveType == MonsterMoveType.None) {
				beginMoveToTargetYPrefered(3.0f, 5, 0.8f);
			}
			
			if(monster.moveHandler.isBlock()) {
				beginBlockMove(2.0f);				
			}
		}
		
		protected override void attack() {
			base.attack();
			// isToExplode keeps a running countdown from being restarted.
			if(doAttack && !isToExplode && dist_2_target < 5f) {
				RpcBeginToExplode();
			}
		}

		[ClientRpc]
		void RpcBeginToExplode() {
			isToExplode = true;
			toExplode_timer = 0f;
			sr = GetComponentsInChildren<SpriteRenderer>();
		}
		
		void UpdateToExplode()
		{
			if(isToExplode) {
				toExplode_timer += Time.deltaTime;
				for(int i = 0; i < sr.Length; i++){
					SpriteRenderer sprite = sr[i]; 
					Color c = sprite.color;
					c.g -= 0.5f * Time.deltaTime;
					c.b -= 0.5f * Time.deltaTime;
					sprite.color = c;
				}
				// The countdown ends after 2 s or when the target is within 0.8; only the server
				// plays attack0.
				if(toExplode_timer > 2f || dist_2_target < 0.8f) {
					isToExplode = false;
					if(isServer) {
						monsterAnim.attack0();
					}
				}
			}
			if(monsterAnim.isAttacking()) {
				float normalizedTime = monsterAnim.cur_stateInfo.normalizedTime;
				// Below 0.25 normalized time, green and blue clamp at 0 as they fall, and alpha
				// drops by 2 per second.
				if(normalizedTime < 0.25f)	{
					for(int i = 0; i < sr.Length; i++){
						SpriteRenderer sprite = sr[i]; 
						Color c = sprite.color;
						c.g -= 0.5f * Time.deltaTime;
						if(c.g < 0f) {
							c.g = 0f;
						}
						c.b -= 0.5f * Time.deltaTime;
						if(c.b < 0f) {
							c.b = 0f;
						}
						c.a -= 2f * Time.deltaTime;
						sprite.color = c;
					}
				}
			}
		}
		
		void UpdateDie() {
			if(monsterAnim.isNotInState("die")) {
				return;
			}
			
			float nt = monsterAnim.cur_stateInfo.normalizedTime;
			// Fetched here as well, because death can occur before any countdown cached the list.
			if(null == sr) {
				sr = GetComponentsInChildren<SpriteRenderer>();
			}
			if(nt < 0.3) {
				for(int i = 0; i < sr.Length; i++){
					SpriteRenderer sprite = sr[i];
					Color c = Color.red;
					// nt 0 gives alpha 1, 0.125 gives 0.5, and 0.25 or later gives 0.
					c.a = 4f*(0.25f - nt);
					if(c.a < 0f) {
						c.a = 0f;
					}
					sprite.color = c;
				}
			}
		}
	}
}
