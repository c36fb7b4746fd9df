/*
 * Steers a skull enemy that walks or runs at a hero, slashes when level and dash-attacks when it
 * reaches one while running. move chooses between backing off, running and approaching from the
 * gaps to the target, and attack feeds the dash direction while isDashFont holds.
 */
using UnityEngine;

namespace Solvenex {
	public class AI_Skull_Sword : AI_Skull_Basic {
	
		protected override void Start(){
			base.Start ();
		}		
		
		protected override void resetTarget() {
			base.resetTarget ();
			if(null == attack_target) {
				attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 10f);
			} else {
				// With a target held, a random discovered hero within 8 replaces it; if none is
				// found, the current target stays.
				Transform temp = MyAI.getRandomTransformDiscovered(hero_layer.transform, transform, 8f);
				if(null != temp) {
					attack_target = temp;
				}
			}
		}
		
		protected override void discoverTarget() {
			base.discoverTarget ();
			// Set after the base call so this value replaces whatever that call leaves.
			reset_target_time = 4.0f;
		}
		
		protected override void move() {
			base.move ();
			
			if(m_moveType == MonsterMoveType.None) {
				int r = Random.Range(0, 10);
				if(r == 0) {
					beginRest(Random.Range(0.2f, 1.5f));
				} else if(diff_y_abs > 0.7f && diff_x_abs < 2.5f){
					beginMoveAwayTargetXAwayYNear(Random.Range(0.5f, 3f));
				} else if(diff_x_abs > 3.0f && dist_2_target > 5) {
					beginRunToTargetYPrefered(6f, 3f, 5);
				} else if(Random.Range(0, 10) < 5) {
					beginMoveToTargetYPrefered(2.0f, 10, 1.2f);
				} else {
					beginMoveToAround(2.0f, 1.0f, 3.0f);
				}
			}
			
			// No block move is started while the run is in progress.
			if(m_moveType != MonsterMoveType.RunToTargetYPrefered && monster.moveHandler.isBlock()) {
				beginBlockMove(2.0f);
			}
		}
		
		protected override void attack() {
			base.attack();
			if(!monsterAnim.isRun()) {
				if(doAttack && 
				   dist_2_target < monster.AttackDis && 
				   diff_y_abs < 0.2f && 
				   monsterAnim.isCanAtk()) {
					doAttack = false;
					int r = Random.Range(0,10);
					if(r < 3) {
						monsterAnim.attack0();
					} else {
						monsterAnim.attack1();
					}
					
					if(diff_x * monster.getDir() < 0) {
						monster.moveHandler.needTurn = true;
					}
				}
			} else if(dist_2_target < 2.5f && monsterAnim.isCanAtk()) {
				doAttack = false;
				monsterAnim.dashAttack();
				if(diff_x * monster.getDir() < 0) {
					monster.moveHandler.needTurn = true;
				}
				beginRest(Random.Range(0.2f, 1.5f));
			}
			
			if(monster.isDashFont) {
				Vector2 dash_dir = Vector2.zero;
				dash_dir.x = monster.getDir();
				// x carries only the facing sign; y is the raw vertical gap to the target.
				dash_dir.y = attack_target.position.y - transform.position.y;
				
				monster.dash_dir = dash_dir;
			}
		}
	}
}
