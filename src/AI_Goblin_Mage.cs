/*
 * Drives a goblin mage that keeps circling its target and casts when the target is in range and
 * roughly level. The vertical tolerance alternates between shots, 0.2 then 0.8, because
 * isScreenBullet flips after each cast and starts false.
 */
using UnityEngine;

namespace Solvenex {
	public class AI_Goblin_Mage : MonsterAI
	{
		private bool isScreenBullet;

		protected override void resetTarget()
		{
			base.resetTarget();

			if (null == attack_target)
			{
				// With no target yet it only notices heroes within 8 units; an existing target is
				// re-chosen among heroes within 20.
				attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 8.0f);
			}
			else {
				attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 20.0f);
			}
		}

		protected override void move()
		{		
			base.move();

			if (m_moveType == MonsterMoveType.None)
			{
				int r = Random.Range(0, 10);
				if (r == 0)
				{
					beginRest(Random.Range(0.5f, 1.5f));
				}  else if (r == 1) {
					beginMoveAroundForTargetAnotherSide (5.0f, 6.0f, 0.2f);
				}else {
					beginMoveAroundForTargetOneSideAnotherWay (3.0f, 6.0f, 0.2f);
				}
			}

			if (monster.moveHandler.isBlock())
			{
				beginBlockMove(2f);
			}
		}

		protected override void attack()
		{
			base.attack();

			bool r = false;

			if(isScreenBullet && diff_y_abs < 0.8f) {
				r = true;
			} else if(diff_y_abs < 0.2f) {
				r = true;
			}

			if (dist_2_target < monster.AttackDis && r && doAttack && monsterAnim.isCanAtk())
			{
				doAttack = false;
				monsterAnim.attack0();
				turnToTarget();

				isScreenBullet = !isScreenBullet;

				// After 30% of casts, the mage pauses for 0.3 to 1 second.
				if (Random.Range(0, 100) < 30)
				{
					beginRest(Random.Range(0.3f, 1.0f));
				}
			}
		}
	}

}
