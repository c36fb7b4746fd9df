/*
 * Steers a tumour spider that charges and explodes. Within 5 of its target the server tells
 * clients to start a countdown that tints the sprites red, and when it ends the server plays
 * attack0. Sprites fade early in attack0, and on death they flash red and fade.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex {
	public class AI_Spider_TumourGrume : AI_Spider {
		bool isToExplode = false;
		float toExplode_timer;
		SpriteRenderer[] sr;
		
		protected override void Start(){
			base.Start ();
			attack_rate = 1.5f;
		}	
		
		protected override void resetTarget() {
			base.resetTarget ();
			if(null == attack_target) {
				attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 7);
			} else {
				attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 20);
			}
		}
		
		protected override void Update () {
			if(!monster.isAlive) {
				UpdateDie();
			}
			UpdateToExplode();
			base.Update();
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
			// isToExplode keeps the countdown from restarting while it runs.
			if(doAttack && !isToExplode && dist_2_target < 5f) {
				RpcBeginToExplode();
			}
		}

		/// <summary>
		/// A ClientRpc: called on the server and run on clients, so each client caches its own
		/// sprite list.
		/// </summary>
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
					// Green and blue fall by 0.5 per second, so over the 2 s countdown they drop
					// by 1, the full colour range.
					c.g -= 0.5f * Time.deltaTime;
					c.b -= 0.5f * Time.deltaTime;
					sprite.color = c;
				}
				// Ends after 2 s, or sooner once the target is within 0.8; only the server plays
				// attack0.
				if(toExplode_timer > 2f || dist_2_target < 0.8f) {
					isToExplode = false;
					if(isServer) {
						monsterAnim.attack0();
					}
				}
			}
			if(monsterAnim.isAttacking()) {
				float normalizedTime = monsterAnim.cur_stateInfo.normalizedTime;
				// Below 0.25 normalized time, green and blue keep falling but clamp at 0, and
				// alpha drops by 2 per second.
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
			// Fetched here too, since death can come without the countdown having cached the list.
			if(null == sr) {
				sr = GetComponentsInChildren<SpriteRenderer>();
			}
			if(nt < 0.3) {
				for(int i = 0; i < sr.Length; i++){
					SpriteRenderer sprite = sr[i];
					Color c = Color.red;
					// nt 0 gives alpha 1, 0.125 gives 0.5, and 0.25 or later gives 0; after 0.3
					// nothing is written.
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
