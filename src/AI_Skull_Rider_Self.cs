/*
 * Steers a skull enemy that closes on a hero and strikes once level with it. resetTarget re-picks
 * the nearest hero, move starts a random movement whenever none is running, and attack spends
 * doAttack on one of two attacks.
 */
using UnityEngine;

namespace Solvenex {
	public class AI_Skull_Rider_Self : AI_Skull_Basic {
	
		protected override void Start(){
			base.Start ();
		}
		
		protected override void resetTarget() {
			base.resetTarget ();
			// The last argument is 10 with no target and 18 with one, so an existing target is
			// re-picked with the larger value.
			if(null == attack_target) {
				attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 10f);
			} else {
				attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 18f);
			}
		}
		
		protected override void move() {
			base.move ();
			
			if(m_moveType == MonsterMoveType.None) {
				int r = Random.Range(0, 10);
				if(r == 0) {
					beginRest(Random.Range(0.2f, 1.5f));
				} else if(r < 5){
					beginMoveToTargetThreeWay(3.0f, 2.5f);
				} else {
					beginMoveToTargetYPrefered(3.0f, 5, 1.2f);
				}
			}
			
			if(monster.moveHandler.isBlock()) {
				beginBlockMove(2.0f);				
			}
		}
		
		protected override void attack() {
			base.attack();
			// Clearing doAttack makes each set flag yield at most one attack, and the 0.2 limit
			// holds the swing until the target is nearly level.
			if(doAttack && dist_2_target < monster.AttackDis && diff_y_abs < 0.2 && monsterAnim.isCanAtk()) {
				doAttack = false;
				turnToTarget();
				int r = Random.Range(0,10);
				if(r < 5) {
					monsterAnim.attack0();
				} else {
					monsterAnim.attack1();
				}
				beginRest(Random.Range(0.2f, 1.0f));
			}
		}
	}
}
