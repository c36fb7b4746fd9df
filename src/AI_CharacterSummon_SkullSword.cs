/*
 * Melee summon behaviour: it targets the nearest creature within 8 units in the monster layer, may
 * switch to a random discovered one within 5, closes in along varied paths, backs off when very
 * close, and swings when level with the target or when blocked.
 */
using UnityEngine;

namespace Solvenex
{
	public class AI_CharacterSummon_SkullSword : AI_CharacterSummon_Monster
	{
		protected override void Start()
		{
			base.Start();
			
			if (master != null && master.isLocalPlayer)
			{
				// The achievement is granted only on the machine where the master is the local
				// player.
				ddSystem.achievementMgr.GainAchievement(AchievementType.Skull_Servants);
			}
		}

		protected override void resetTarget()
		{
			base.resetTarget();

			if (null == attack_target)
			{
				attack_target = MyAI.getNearestTransform(monster_layer, transform, 8.0f);
			}
			else
			{
				Transform tmp = MyAI.getRandomTransformDiscovered(monster_layer, transform, 5.0f);
				if (tmp != null)
				{
					attack_target = tmp;
				}
			}
		}
		
		protected override void discoverTarget()
		{
			base.discoverTarget();
			reset_target_time = 3;
		}
		
		protected override void move()
		{
			base.move();
			
			if (m_moveType == MonsterMoveType.None)
			{
				// Rolls 0 to 9: 0 or 1 rests; within 0.5 of the target, 2 to 4 moves away and 5 to
				// 9 backs off; farther, 2 to 5 approaches preferring Y and 6 to 9 follows a
				// three-way path, so a roll of 2 at 4 units starts beginMoveToTargetYPrefered.
				int tmp = Random.Range(0, 10);
				if (tmp < 2)
				{
					//rest
					beginRest(Random.Range(0.5f, 1.5f));
				}
				else if (dist_2_target < 0.5)
				{
					if (tmp < 5)
					{
						//move_away
						beginMoveAwayForTarget(Random.Range(0.5f, 2.0f), Random.Range(3f, 5f), Random.Range(0,0.15f));
					}
					else
					{
						//protect
						beginMoveAwayTargetXAwayYNear(Random.Range(0.5f, 2.0f));
					}
				}
				else
				{
					if (tmp < 6)
					{
						//moveToTargetYPrefered
						beginMoveToTargetYPrefered(3, 5, 1.3f);
					}
					else
					{
						//moveToTargetThreeWay
						beginMoveToTargetThreeWay(3, 3);
					}
				}
			}
		}
		
		protected override void attack()
		{
			base.attack();
			if (doAttack && anim.isCanAtk())
			{
				// Because && binds tighter than ||, being blocked alone is enough to swing.
				if (dist_2_target < monster.AttackDis && diff_y_abs < 0.2f && diff_x_abs > 0.3f ||
				(monster.moveHandler.isBlock()))
				{
					doAttack = false;
					turnToTarget();
					
					int tmp = Random.Range(0, 10);
					// Within 1.1 it uses attack1 on rolls 0 to 6, otherwise attack0.
					if(tmp < 7 && dist_2_target < 1.1f)
						anim.attack1();
					else
						anim.attack0();
					
					// A 40% chance to rest afterwards.
					if (Random.Range(0,10) < 4)
					{
						beginRest(Random.Range(0.4f,1.0f));
					}
				}
			}
		}
	}
}
