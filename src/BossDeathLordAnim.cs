/*
 * Drives the boss's Animator. Hit reactions alternate between two clips unless an attack or skill
 * state is playing, an event handler jumps straight to running, and the query methods compare the
 * stored state hash with named states.
 */
using UnityEngine;

namespace Solvenex
{
	public class BossDeathLordAnim : MonsterAnim{	
		public BossDeathLordAnim(){
			
		}
		
		public override void beAttackedA (int times) {
			UpdateCurrentStateInfo ();
			// A hit during skill, dashAttack or any attack state returns early, so that clip keeps
			// playing.
			if (cur_stateInfo.fullPathHash == Animator.StringToHash ("Base Layer.skill")
			    || cur_stateInfo.fullPathHash == Animator.StringToHash ("Base Layer.dashAttack")
			    || cur_stateInfo.fullPathHash == Animator.StringToHash ("Base Layer.attack0")
			    || cur_stateInfo.fullPathHash == Animator.StringToHash ("Base Layer.attack1")
			    || cur_stateInfo.fullPathHash == Animator.StringToHash ("Base Layer.attack2")
			    ) {
				return;		
			}
			// The parity of times picks the clip: times 4 plays beAttackedA, and times 3 plays
			// beAttackedB.
			if (times % 2 == 0) {
				animator.CrossFade ("beAttackedA", 0.1f);
			}
			else{
				animator.CrossFade ("beAttackedB", 0.1f);
			}
		}
		
		public void Event(){
			animator.Play ("run", 0, 0);
			// Update(0) applies the run pose at once without advancing time.
			animator.Update (0);
		}
		
		public bool IsDoingAttack1(){
			// This and the other queries read cur_stateInfo as it is and do not call
			// UpdateCurrentStateInfo.
			if (cur_stateInfo.fullPathHash == Animator.StringToHash ("Base Layer.attack1")) {
				return true;
			} 
			return false;
		}
		
		public bool IsDoingAttack0(){
			if (cur_stateInfo.fullPathHash == Animator.StringToHash ("Base Layer.attack0")) {
				return true;
			} 
			return false;
		}
		
		public bool IsDoingAttack2(){
			if (cur_stateInfo.fullPathHash == Animator.StringToHash ("Base Layer.attack2")) {
				return true;
			} 
			return false;
		}
		
		public bool IsMoving(){
			if (cur_stateInfo.fullPathHash == Animator.StringToHash ("Base Layer.move")
			    || cur_stateInfo.fullPathHash == Animator.StringToHash ("Base Layer.run")) {
				return true;
			} 
			return false;
		}
	}
}
