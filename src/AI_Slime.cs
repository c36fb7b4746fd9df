/*
 * Steers a slime that approaches the hero with the least vertical gap and dashes forward as its
 * attack. attack starts the dash and remembers who it was aimed at, then while isDashFont holds it
 * keeps steering the dash and stops it within 0.8 of that hero.
 */
using UnityEngine;

namespace Solvenex {
	public class AI_Slime : MonsterAI {
		Transform dashAtk_target;
		protected override void Start(){
			base.Start ();
			// Set after base.Start so this rate replaces the inherited one.
			attack_rate = 1.8f;
		}	
		
		protected override void resetTarget() {
			base.resetTarget ();
			if(null == attack_target) {
				attack_target = MyAI.getLeastYDiffTransform(hero_layer.transform, transform, 5.5f);
			} else {
				attack_target = MyAI.getLeastYDiffTransform(hero_layer.transform, transform, 15f);
			}
		}
		
		protected override void move() {
			base.move ();
			
			if(m_moveType == MonsterMoveType.None) {
				int r = Random.Range(0, 10);
				if(r == 0) {
					beginRest(Random.Range(0.5f, 1.0f));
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
			if(doAttack && dist_2_target < monster.AttackDis && monsterAnim.isCanAtk()) {
				doAttack = false;
				monsterAnim.attack0();
				turnToTarget();
				// Fixed at launch, so the stopping distance below is measured to this hero even if
				// attack_target is re-picked mid-dash.
				dashAtk_target = attack_target;
			}
			
			if(monster.isDashFont) {
				Vector2 dash_dir = Vector2.zero;
				dash_dir.x = monster.getDir();
				dash_dir.y = attack_target.position.y - transform.position.y;
				
				monster.dash_dir = dash_dir;
				float dist = MyMath.Distance(transform.position, dashAtk_target.transform.position);
				
				if(dist < 0.8f) {
					monster.dashFront_speed = 0f;
				}
			}
		}
	}
}
