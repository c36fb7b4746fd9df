/*
 * Plays a hit reaction for the spider boss but ignores hits during skill, attack1 and attack2;
 * otherwise it alternates by parity, with even times giving beAttackedA and odd giving
 * beAttackedB, e.g. 3 gives B.
 */
using UnityEngine;

namespace Solvenex
{
	// boss蜘蛛特有的动画，Beatt3动画需要动画分流
	public class BossDevilSpiderAnim : MonsterAnim{
		public override void beAttackedA(int times){
			UpdateCurrentStateInfo();
			if(this.cur_stateInfo.fullPathHash==Animator.StringToHash("Base Layer.skill") ||
				this.cur_stateInfo.fullPathHash==Animator.StringToHash("Base Layer.attack1") ||
				this.cur_stateInfo.fullPathHash==Animator.StringToHash("Base Layer.attack2")){
				return ;
			}
			if (times % 2 == 0) {
				
				this.animator.CrossFade ("beAttackedA", 0.1f);
			} else {
				this.animator.CrossFade ("beAttackedB", 0.1f);
			}
		}
	}
}
