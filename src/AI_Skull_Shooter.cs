/*
 * Steers a skull enemy that backs off when crowded and otherwise circles its target. Its attacks
 * alternate a strict and a loose vertical tolerance, and isScreenBullet carries that alternation
 * from one attack call to the next.
 */
using UnityEngine;


namespace Solvenex {
	public class AI_Skull_Shooter : AI_Skull_Basic {
		/// <summary>
		/// Flipped on every attack; true loosens the vertical check for the next one.
		/// </summary>
		bool isScreenBullet = false;
		
		protected override void Start(){
			base.Start ();
		}
		
		protected override void resetTarget() {
			base.resetTarget ();
			if(null == attack_target) {
				attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 10f);
			} else {
				attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 15f);
			}
		}
		
		protected override void move() {
			base.move ();
			
			if(m_moveType == MonsterMoveType.None) {
				int r = Random.Range(0, 10);
				if(r == 0) {
					beginRest(Random.Range(0.2f, 1.5f));
				} else if(dist_2_target < 3.0f){
					beginMoveAwayTargetXAwayYNear(2.0f);
				} else if(r < 6) {
					beginMoveAroundTargetThreeWay(5.0f, 6.0f, 8.0f);
				} else {
					beginMoveAroundForTargetOneSideAnotherWay(5.0f, 5.5f, 0.12f);
				}
			}
			
			if(monster.moveHandler.isBlock()) {
				beginBlockMove(2.0f);				
			}
		}
		
		protected override void attack() {
			base.attack();
			bool condition_diff_y = false;
			if(isScreenBullet && diff_y_abs < 1.0) {
				condition_diff_y = true;
			} else if(diff_y_abs < 0.2) {
				condition_diff_y = true;
			}
					
			if(dist_2_target < monster.AttackDis 
			  && condition_diff_y
			  && doAttack 
			  && monsterAnim.isCanAtk()) {
				doAttack = false;
				turnToTarget();
				// The flag is read before this flip, so attacks alternate between |dy| < 0.2 and
				// |dy| < 1.0, starting with the strict one.
				isScreenBullet = !isScreenBullet;
				if(dist_2_target > 1.5f) {
					monsterAnim.attack0();
				} else {
					monsterAnim.attack1();
				}
				// r 0–2 rests, so 3 attacks in 10 are followed by a pause.
				if(Random.Range(0, 10) < 3) {
					beginRest(Random.Range(0.2f, 1.5f));
				}
			}
		}
	}
}
