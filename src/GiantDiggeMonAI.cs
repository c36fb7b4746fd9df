/*
 * Runs a monster that cycles on timers through three attack phases: walking and scratching,
 * repeated rolling charges, then burrowing and tackling. attack() advances digge_status and asks
 * GiantDiggeMonAnim to cross-fade animations. move() reads the animation's currentState on each
 * call and turns it into offsets and turn requests on monster.moveHandler. The roll and
 * underground fields are shared between the two, so the ChangeAction and Dig states reset them
 * before Rolling and MoveUnderground use them.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex {
	public class GiantDiggeMonAI : MonsterAI {

		/// <summary>
		/// Base rolling time in seconds, randomized in attack(); resetTarget also passes it to the
		/// target lookup when there is no current target.
		/// </summary>
		const float roll_duration = 10; 
		private GiantDiggeMonAnim diggeAnim;

		/// <summary>
		/// Counts down from 1: during the in-place pause it stops at 0.5, and during slowdown it
		/// runs to 0 while scaling roll_dir by sin(π/2·factor).
		/// </summary>
		private float roll_speed_factor = 1;

		private float roll_duration_timer;
		private Vector3 roll_target;
		private Vector3 roll_dir;

		private bool isRollSlowDown;
		private bool isResetDir;
		private bool isInplace;

		private float move_underground_speed_factor;
		private bool ready_tackle;

		private DiggeStatus digge_status;
		private float status_timer;

		enum DiggeStatus {
			Status_1, //攻击-移动
			Status_2, //攻击-滚动冲锋
			Status_3, //攻击-钻地冲锋攻击
		}

		public GiantDiggeMonAI()
		{

		}
		// Use this for initialization
		protected override void Start ()
		{
			base.Start ();
			diggeAnim = GetComponent<GiantDiggeMonAnim> ();
			attack_rate = 2.5f;

			// The int overload of Random.Range excludes the maximum, so this gives 10 to 29
			// seconds of walking before the first roll.
			status_timer = Random.Range (10, 30);
			digge_status = DiggeStatus.Status_1;
			BroadcastMessage ("setBroadcastCollideWall", true);
		}

		protected override void Update() {
			base.Update ();
		}

		protected override void resetTarget ()
		{
			base.resetTarget ();
			if (attack_target == null) {
				// With no current target, the lookup is given roll_duration as an extra limit;
				// with a target, the plain overload is used.
				attack_target = MyAI.getNearestTransform (hero_layer.transform, transform, roll_duration);

			} else {
				attack_target = MyAI.getNearestTransform (hero_layer.transform, transform);
			}

			// If no target was found, a roll ends in dizziness and an underground run ends in a
			// tackle, since MoveUnderground steers toward attack_target on every frame.
			if (attack_target == null && diggeAnim.currentState == GiantDiggeMonAnim.DiggeState.Rolling) {
				diggeAnim.dizzyAfterRolling ();
			} else if (attack_target == null && diggeAnim.currentState == GiantDiggeMonAnim.DiggeState.MoveUnderground) {
				diggeAnim.tackle ();
			}
		}

		protected override void move() 
		{			
			base.move ();

			//正常寻敌
			if (diggeAnim.currentState == GiantDiggeMonAnim.DiggeState.Idle 
				|| diggeAnim.currentState == GiantDiggeMonAnim.DiggeState.Move) {

				//在攻击范围直接攻击
				if (dist_2_target < monster.AttackDis) {
					diggeAnim.idle ();
					// A negative product means the target lies behind the facing: facing +1 with
					// the target at a smaller x gives a negative value, which requests a turn.
					if ((attack_target.transform.position.x - transform.position.x ) * monster.getDir() < 0) {				
						monster.moveHandler.needTurn = true;
					}
				} else {
					// Offsets are only written when the animation reports that it accepted the
					// move.
					bool a = diggeAnim.move (); 
					if (a) {
						Vector3 dir = MyAI.moveToTargetYPreferred (attack_target, transform, monster.MoveSpeed,10);
						monster.moveHandler.offset_x = dir.x;
						monster.moveHandler.offset_y = dir.y;
						if (dir.x * monster.getDir() < 0) {
							monster.moveHandler.needTurn = true;
						}
					}
				}

		    }

			//==========转圈圈============
			if (diggeAnim.currentState == GiantDiggeMonAnim.DiggeState.ChangeAction) {
				// ChangeAction is the wind-up before rolling: this makes the first Rolling frame
				// re-aim at the target and start with an in-place pause.
				isResetDir = true;		
				roll_speed_factor = 1;
				isRollSlowDown = false;
				isInplace = true;

				BroadcastMessage ("setIgnoreHero", true);
			}

			if (diggeAnim.currentState == GiantDiggeMonAnim.DiggeState.Rolling) {
				if (isResetDir) {
					isResetDir = false;
					roll_target = attack_target.transform.position;

					roll_speed_factor = 1;
					isRollSlowDown = false;
					if ((roll_target.x - transform.position.x) * monster.getDir() < 0) {
						monster.moveHandler.needTurn = true;
					}
				}

				// With the factor dropping by deltaTime from 1, the pause lasts about half a
				// second and writes no offsets.
				if (isInplace) {
					roll_speed_factor -= Time.deltaTime;
					if (roll_speed_factor < 0.5f) {
						roll_speed_factor = 1;
						isInplace = false;
					}
				} else {
					// Straight-line XY distance to the point captured when aiming; the roll starts
					// braking within 1 unit.
					float dist_x2y = Mathf.Pow (Mathf.Pow (roll_target.x - transform.position.x, 2) + Mathf.Pow (roll_target.y - transform.position.y, 2), 0.5f);
					if (dist_x2y < 1 && !isRollSlowDown) {
						isRollSlowDown = true;

					}

					// Over about one second the speed eases from the last roll_dir to zero (at
					// factor 0.5, about 0.71 of it); after that the roll pauses and re-aims, so
					// rolling repeats until attack() ends it.
					if (isRollSlowDown) {
						roll_speed_factor -= Time.deltaTime * 1;
						if (roll_speed_factor >= 0) {
							Vector3 dir = roll_dir * Mathf.Sin (Mathf.PI * 0.5f * roll_speed_factor);
							monster.moveHandler.offset_x = dir.x;
							monster.moveHandler.offset_y = dir.y;
						} else {
							isInplace = true;
							isResetDir = true;
						}
					} else {
						// Recomputed every frame at speed 25 and kept so that the slowdown keeps
						// the last heading.
						roll_dir = MyAI.moveToTargetYPreferred (roll_target, transform.position, 25,10);
						Vector3 dir = roll_dir;
						monster.moveHandler.offset_x = dir.x;
						monster.moveHandler.offset_y = dir.y;

					}
				}			
			}


			if (diggeAnim.currentState == GiantDiggeMonAnim.DiggeState.DizzyAfterRolling) {
				BroadcastMessage ("setIgnoreHero", false);
				AnimatorStateInfo stateInfo = diggeAnim.animator.GetCurrentAnimatorStateInfo (0);
				// Only in the first 10% of the dizzy clip, this dashes along the facing with
				// progress normalizedTime/0.1; for example, 0.05 gives 0.5.
				if (stateInfo.normalizedTime <= 0.1f) {
					int dir = monster.getDir ();
					Vector3 dir_x = MyAI.dashX_cos_0_0x5pi (dir, 20, stateInfo.normalizedTime / 0.1f);
					monster.moveHandler.offset_x = dir_x.x;
					monster.moveHandler.offset_y = dir_x.y;
				}
			}


			//==========冲锋============
			if (diggeAnim.currentState == GiantDiggeMonAnim.DiggeState.Dig) {
				move_underground_speed_factor = 0.2f;
				ready_tackle = false;
				BroadcastMessage ("setIgnoreHero", true);
			}


			if (diggeAnim.currentState == GiantDiggeMonAnim.DiggeState.MoveUnderground) {
				
				// Adding deltaTime/5 takes the factor from 0.2 to 1 in about 4 seconds, so the
				// speed 5·sin(π/2·factor) rises from about 1.55 to 5.
				if (move_underground_speed_factor < 1f) {
					move_underground_speed_factor += Time.deltaTime / 5f;
				}
				float move_underground_speed = 5f * Mathf.Sin (Mathf.PI * 0.5f * move_underground_speed_factor);

				Vector3 offset = MyAI.moveToTargetYPreferred (attack_target.transform.position, transform.position, move_underground_speed,10);
				monster.moveHandler.offset_x = offset.x;
				monster.moveHandler.offset_y = offset.y;
				if (offset.x*monster.getDir() < 0) {
					monster.moveHandler.needTurn = true;
				}

				// attack() reads this flag and triggers the tackle.
				if (dist_2_target < 1.5f) {

					ready_tackle = true;
				}
			}

			if (diggeAnim.currentState == GiantDiggeMonAnim.DiggeState.Tackle) {
				BroadcastMessage ("setIgnoreHero", false);
			}
		
		}

		//接触到墙壁
		public void collideWall() {
			// Only in the rolling phase: the target is picked again and the roll re-aims without
			// the in-place pause.
			if (digge_status == DiggeStatus.Status_2) {
				resetTarget ();
				isResetDir = true;
				isInplace = false;
			}
		}

		protected override void attack() 
		{
			base.attack ();

			// Counts down in every phase; in phases 2 and 3, once it reaches zero the monster
			// stops scratching even at close range.
			status_timer -= Time.deltaTime;




			if (digge_status == DiggeStatus.Status_1) { //移动状态


				if (doAttack && dist_2_target < monster.AttackDis) {
					doAttack = false;
					diggeAnim.scratch ();
				}
				// The phase only switches while in Idle or Move, so a scratch in progress is not
				// cut off.
				if (status_timer < 0) {
					if( diggeAnim.currentState == GiantDiggeMonAnim.DiggeState.Idle 
						|| diggeAnim.currentState == GiantDiggeMonAnim.DiggeState.Move)
					{
						digge_status = DiggeStatus.Status_2;
						status_timer = Random.Range (5, 15);
					}
				}



			} else if (digge_status == DiggeStatus.Status_2) { //滚动进攻状态


				// Otherwise changeAction is requested on every frame; the animation only honors it
				// from Idle or Move.
				if (dist_2_target < monster.AttackDis*1.5f && status_timer > 0) {
					if (doAttack) {
						doAttack = false;
						diggeAnim.scratch ();
					}
				} else 	{
					diggeAnim.changeAction ();
				}

				if (diggeAnim.currentState == GiantDiggeMonAnim.DiggeState.ChangeAction) {
					// This is reset on each frame spent in ChangeAction, so the countdown
					// effectively starts with Rolling and lasts 10 + (-3..4) = 7 to 14 seconds.
					roll_duration_timer = roll_duration + Random.Range (-3, 5);
				}

			
				if (diggeAnim.currentState == GiantDiggeMonAnim.DiggeState.Rolling) {
					roll_duration_timer -= Time.deltaTime;
					if(roll_duration_timer < 0) {
						diggeAnim.dizzyAfterRolling ();
					}
				}

				// Dizziness marks the end of the rolling phase, which hands over to burrowing for
				// 10 to 19 seconds.
				if (diggeAnim.currentState == GiantDiggeMonAnim.DiggeState.DizzyAfterRolling) {
					digge_status = DiggeStatus.Status_3;
					status_timer = Random.Range (10, 20);
				}
            

			} else if (digge_status == DiggeStatus.Status_3) { //钻地进攻状态


				if (dist_2_target < monster.AttackDis*1.5f && status_timer > 0) {
					if (doAttack) {
						doAttack = false;
						diggeAnim.scratch ();
					}
				} else 	{
					diggeAnim.dig ();
				}

				// ready_tackle is set by move() once the monster is within 1.5 units underground.
				if (diggeAnim.currentState == GiantDiggeMonAnim.DiggeState.MoveUnderground) {
					if (ready_tackle) {
						diggeAnim.tackle ();
					}
				}

				// The tackle closes the cycle and returns the monster to walking.
				if (diggeAnim.currentState == GiantDiggeMonAnim.DiggeState.Tackle) {
					digge_status = DiggeStatus.Status_1;
					status_timer = Random.Range (10, 20);
				}

			}



		}
		#region UNetVersion
		private void UNetVersion ()
		{
		}
	
		    
		/// <summary>
		/// This script adds no synced data, so only the base class's dirty result is returned.
		/// </summary>
		public override bool OnSerialize (NetworkWriter writer, bool forceAll)
		{
			bool dirtyBitsSet = default(bool);
	        
			// Nothing is synced in this script..
	        
			bool baseDirtyBits = base.OnSerialize (writer, forceAll);
			return dirtyBitsSet || baseDirtyBits;
		}
	    
		public override void OnDeserialize (NetworkReader reader, bool initialState)
		{
			base.OnDeserialize (reader, initialState);
		}
		#endregion UNetVersion

	}
}
