/*
 * Steers a skull enemy that roams around its target and, after each attack, either pauses or backs
 * off. attack picks attack0 7 times in 10, then rolls again for the follow-up.
 */
using UnityEngine;


namespace  Solvenex{
	public class AI_Skull_Soldier : AI_Skull_Basic {
		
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
				} else {
					beginMoveToAround(3.0f, 1.0f, 2.0f);
				}
			}
			
			if(monster.moveHandler.isBlock()) {
				beginBlockMove(2.0f);				
			}
		}
		
		protected override void attack() {
			base.attack();
			if(dist_2_target < monster.AttackDis  
			   && diff_y_abs < 0.2
			   && doAttack 
			   && monsterAnim.isCanAtk()) {
				doAttack = false;
				int r = Random.Range(0,10);
				if(r < 7) {
					monsterAnim.attack0();
				} else {
					monsterAnim.attack1();
				}
				// A negative product means the target lies opposite the facing direction, so a
				// turn is flagged for the move handler rather than turning before the swing.
				if(diff_x * monster.getDir() < 0) {
					monster.moveHandler.needTurn = true;
				}
				
				// Second roll: 0–5 rest (6 in 10), 6–9 back away using random lengths (4 in 10).
				r = Random.Range(0,10);
				if(r < 6) { 
					beginRest(Random.Range(0.2f, 1.0f));
				} else {
					beginMoveAwayForTarget(Random.Range(1.0f, 2.0f), Random.Range(1.0f, 3.0f), 0.12f);
				}
			}
		}
	}
}
