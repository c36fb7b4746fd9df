/*
 * Steers a spider larva that approaches in three ways and bites when level, pausing after 4 bites
 * in 10.
 */
using UnityEngine;

namespace Solvenex {
	public class AI_Spider_Larva : AI_Spider {
		protected override void Start(){
			base.Start ();
		}	
		
		protected override void resetTarget() {
			base.resetTarget ();
			if(null == attack_target) {
				attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 8f);
			} else {
				attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 18f);
			}
		}
		
		protected override void move() {
			base.move ();
			
			if(m_moveType == MonsterMoveType.None) {
				// 0 rests (1 in 10); 1–9 take the three-way approach.
				int r = Random.Range(0, 10);
				if(r == 0) {
					beginRest(Random.Range(0.2f, 1.5f));
				} else {
					beginMoveToTargetThreeWay(4.0f, 2.5f); 
				}
			}
			
			if(monster.moveHandler.isBlock()) {
				beginBlockMove(2.0f);				
			}
		}
		
		protected override void attack() {
			base.attack();
			// Clearing doAttack limits each set flag to one bite.
			if(doAttack && 
			   dist_2_target < monster.AttackDis  && 
			   diff_y_abs < 0.2 &&
			   monsterAnim.isCanAtk()) {
				doAttack = false;
				monsterAnim.attack0();
				// A negative product means the target is behind the facing direction, so a turn is
				// flagged.
				if(diff_x * monster.getDir() < 0) {
					monster.moveHandler.needTurn = true;
				}
				
				if(Random.Range(0,10) < 4) {
					beginRest(Random.Range(0.2f, 1.0f));
				}
			}
		}
	}
}
