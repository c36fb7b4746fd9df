/*
 * Drives a goblin melee fighter with two attacks: a short-range strike that fires only in the
 * outer half of its attack distance, and a skill used at middle range. Both need the target nearly
 * level on y, and each is followed by a pause half of the time.
 */
using UnityEngine;

namespace Solvenex {
	public class AI_Goblin_Mohicans : MonsterAI
	{
		protected override void Start()
		{
			base.Start();

			// Overrides the base skill rate, which gates when doSkill is set.
			skill_rate = 3.5f;
		}

		protected override void resetTarget()
		{
			base.resetTarget();

			if (null == attack_target)
			{
				attack_target = MyAI.getNearestTransform (hero_layer.transform, transform, 7.5f);
			} else
			{
				attack_target = MyAI.getNearestTransform (hero_layer.transform, transform, 15f);
			}
		}

		protected override void move()
		{
			base.move();

			if (m_moveType == MonsterMoveType.None)
			{
				// Rests on 0 (10%), picks the three-way approach on 1 to 3 (30%), and otherwise
				// approaches preferring y (60%).
				int r = Random.Range(0, 10);
				if (r == 0)
				{
					beginRest(Random.Range(0.5f, 1.5f));
				} else if (r < 4) {
					beginMoveToTargetThreeWay(5.0f, 2.5f);
				} else {
					beginMoveToTargetYPrefered (3.0f, 10, 1.2f);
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

			// The x gap must be over half the attack distance: with AttackDis 2, the strike fires
			// only for x gaps between 1 and 2.
			if (dist_2_target < monster.AttackDis && diff_y_abs < 0.2f && diff_x_abs > monster.AttackDis/2 && doAttack && monsterAnim.isCanAtk())
			{
				doAttack = false;
				turnToTarget();
				monsterAnim.attack0();

				if (Random.Range(0, 10) < 5)
				{
					beginRest(Random.Range(0.2f, 1.0f));
				}
			}

			if (dist_2_target > 2 && dist_2_target < 6 && diff_y_abs < 0.2f && doSkill && monsterAnim.isCanSkill())
			{
				doSkill = false;
				turnToTarget();
				monsterAnim.attack1();
				// Sets the travel distance of the extra damage object for this skill to 6.
				GetComponent<Extra_DamageObject>().fly_Dist = 6;

				if (Random.Range(0, 10) < 5)
				{
					beginRest(Random.Range(0.2f, 1.0f));
				}
			}
		}
	}

}
