/*
 * Ranged summon behaviour: it targets the nearest creature within 8 units in the monster layer,
 * may later switch to a random discovered one within 6.5, keeps its distance and shoots only when
 * level with the target.
 */
using UnityEngine;

namespace Solvenex
{
	public class AI_CharacterSummon_SkullBow : AI_CharacterSummon_Monster
	{
		protected override void Start()
		{
			base.Start();
			
			// The achievement is granted only on the machine where the master is the local player.
			if (master != null && master.isLocalPlayer)
			{
				ddSystem.achievementMgr.GainAchievement(AchievementType.Skull_Servants);
			}
		}

		protected override void resetTarget()
		{
			base.resetTarget();

			// With no target it takes the nearest one within 8; otherwise it may switch to a
			// random discovered one within 6.5, keeping the current one if none is found.
			if (null == attack_target)
			{
				attack_target = MyAI.getNearestTransform(monster_layer, transform, 8.0f);
			}
			else
			{
				Transform tmp = MyAI.getRandomTransformDiscovered(monster_layer, transform, 6.5f);
				if (tmp != null)
				{
					attack_target = tmp;
				}
			}
		}
		
		protected override void discoverTarget()
		{
			base.discoverTarget();
			// Applies from the next refresh on.
			reset_target_time = 3;
		}
		
		protected override void move()
		{
			base.move();
			
			if (m_moveType == MonsterMoveType.None)
			{
				// Rolls 0 to 9: 0 to 2 rests; otherwise within 3 units it backs off, or it circles
				// to a point 4.5 to 7 away.
				int tmp = Random.Range(0, 10);
				if (tmp < 3)
				{
					//rest
					beginRest(Random.Range(0.5f, 1.0f));
				}
				else if (dist_2_target < 3)
				{
					//protect
					beginMoveAwayTargetXAwayYNear(Random.Range(0.5f, 2.0f));
				}
				else
				{
					beginMoveAroundForTargetOneSideAnotherWay(2, Random.Range(4.5f, 7.0f), Random.Range(0, 0.15f));
				}
			}
			
			// Checked every frame after the choice, so a block replaces the chosen state with a 2
			// s block move.
			if (monster.moveHandler.isBlock())
			{
				beginBlockMove(2);
			}
		}
		
		protected override void attack()
		{
			base.attack();
			// Needs an armed flag, range, a vertical gap under 0.2 and a horizontal gap over 0.3;
			// the following rest holds it still.
			if (doAttack && dist_2_target < monster.AttackDis && diff_y_abs < 0.2f && diff_x_abs > 0.3f && anim.isCanAtk())
			{
				doAttack = false;
				turnToTarget();
				anim.attack0();
				beginRest(Random.Range(0.2f,1.0f));
			}
		}
	}
}
