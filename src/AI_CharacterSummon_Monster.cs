/*
 * Runs the AI of a summoned creature that fights for its master, on the server only: Start parents
 * it to the hero layer, marks its creature type as Player and, after a 0.3 s delay, lets Update
 * run. Each frame Update drops dead or inactive targets, ends the summon when its lifetime runs
 * out, refreshes the target on a timer through the overridable resetTarget, then either follows
 * the master or measures offsets to the target and runs move and attack. Movement is a small state
 * machine: a begin method sets m_moveType and that state's private fields, and the matching Update
 * method steers through monster.moveHandler until a timer or distance check returns it to None.
 * attack only arms the doAttack and doSkill flags; derived classes decide what to do with them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

namespace Solvenex
{
	public class AI_CharacterSummon_Monster : NetworkBehaviour
	{
		/// <summary>
		/// Followed whenever there is no target; notFoundTargetMove reads its transform without a
		/// null check, so it needs a value once the AI starts.
		/// </summary>
		public Creature master;
		/// <summary>
		/// When true, Start plays the born animation.
		/// </summary>
		public bool isNeedBorn;
		/// <summary>
		/// Lifetime in seconds, counted by exist_duration_timer in Update; once it is exceeded the
		/// summon dies on the first frame it is not attacking.
		/// </summary>
		public float exist_duration = 40.0f;
		protected DDSystem ddSystem;
		protected Monster monster;
		protected MonsterAnim anim;
		protected Transform monster_layer;
		protected Transform attack_target;
		protected Creature attack_target_creature;
		/// <summary>
		/// Interval between target refreshes; it starts at 0.1 s, the base resetTarget sets it to
		/// 0.5 s, and the skull subclasses set 3 s on discovery.
		/// </summary>
		protected float reset_target_time = 0.1f;
		/// <summary>
		/// Starts at zero, so the first frame that reaches the refresh step refreshes at once.
		/// </summary>
		protected float reset_target_timer;
		/// <summary>
		/// Set on the first frame a target exists so discoverTarget runs once per acquisition;
		/// Update clears it whenever attack_target is null.
		/// </summary>
		protected bool isDiscover;
		/// <summary>
		/// The diff fields and dist_2_target hold target minus own position and are recomputed each
		/// frame a target exists, before move and attack read them.
		/// </summary>
		protected float diff_y;
		protected float diff_y_abs;
		protected float diff_x;
		protected float diff_x_abs;
		protected float dist_2_target;
		/// <summary>
		/// Set by attack when attack_timer runs out or by UpdateAtkAfterHardValue; the derived
		/// classes clear it after attacking, and its countdown pauses while it is set.
		/// </summary>
		protected bool doAttack;
		protected bool doSkill;
		/// <summary>
		/// Drawn between 1.5 and 3 in Start; the summon idles when this close to its master.
		/// </summary>
		private float notFoundTarget_stopDist;
		private bool isBegin_ai = false;
		private float exist_duration_timer = 0;
		protected bool isNeedAtkAfterHardValue = true;
		//atk
		protected float attack_rate = 1.7f;
		/// <summary>
		/// Starting at 1 s, the first attack is armed one second after the AI begins.
		/// </summary>
		protected float attack_timer = 1.0f;
		//skill
		protected float skill_rate = 4.0f;
		/// <summary>
		/// Starting at 4 s, the first skill flag is armed four seconds after the AI begins.
		/// </summary>
		protected float skill_timer = 4.0f;
		//move
		protected enum MonsterMoveType
		{
			/// <summary>
			/// No movement state: the base move does nothing, and the derived move methods pick a
			/// new state.
			/// </summary>
			None,

			Rest,
			BlockMove,
			MoveToTargetYPrefered,
			MoveAwayTargetXAwayYNear,
			MoveAwayForTarget,
			MoveToTargetThreeWay,
			MoveAroundForTargetOneSideAnotherWay,
		}
		protected MonsterMoveType m_moveType;
		//rest
		private float rest_timer;
		//moveToTargetYPrefered
		private float moveToTargetYPrefered_timer;
		private int moveToTargetYPrefered_camber;
		private float moveToTargetYPrefered_stopDist;
		//blockMove
		private float blockMove_timer;
		private Vector2 blockMove_moveDiff;
		private DIR blockMove_target_dir_in_y;
		private DIR blockMove_target_dir_in_x;
		/// <summary>
		/// Direction is recomputed when this runs out; beginBlockMove does not reset it, so a new
		/// block move can keep the previous direction for up to 0.5 s.
		/// </summary>
		private float blockMove_moveDiffTimer;
		//MoveAwayTargetXAwayYNear
		private float MoveAwayTargetXAwayYNear_timer;
		//move_away
		private float moveAway_timer;
		/// <summary>
		/// Fixed at begin; it does not follow the target afterwards.
		/// </summary>
		private Vector3 moveAway_to_pos;
		//moveToTargetThreeWay
		private float moveToTargetThreeWay_timer;
		/// <summary>
		/// Waypoints in order; element 0 is the current goal and is removed once reached.
		/// </summary>
		private System.Collections.Generic.List<Vector3> moveToTargetThreeWay_path;
		/// <summary>
		/// How far the target may drift from the last waypoint before the path is abandoned.
		/// </summary>
		private float moveToTargetThreeWay_EndPoint2Target_MaxDist;
		//MoveAroundForTargetOneSideAnotherWay
		private float MoveAroundForTargetOneSideAnotherWay_timer;
		private Vector3 MoveAroundForTargetOneSideAnotherWay_toPos;

		protected virtual void Start()
		{
			// Needs a scene object named system carrying DDSystem; stage, effects and achievements
			// are all reached through it.
			ddSystem = GameObject.Find ("system").GetComponent<DDSystem>();
			monster = this.GetComponent<Monster>();
			anim = GetComponent<MonsterAnim>();
			if(isNeedBorn)
				anim.born();
			
			notFoundTarget_stopDist = Random.Range(1.5f, 3.0f);
			// The summon lives among the heroes, while the derived classes look for targets in
			// monster_layer.
			this.transform.parent = ddSystem.stageCtrl.cur_stage.hero_layer;

			monster.MyCreateureType = Creature.CreatureType.Player;

			StartCoroutine(beginAiDelay());
		}

		/// <summary>
		/// Waits 0.3 s, sets the creature type to Player again, then lets Update run the AI.
		/// </summary>
		IEnumerator beginAiDelay()
		{
			yield return new WaitForSeconds(0.3F);
			monster.MyCreateureType = Creature.CreatureType.Player;
			isBegin_ai = true;
		}
        
        protected virtual void Update()
        {
			// Guards in order: server only, after the start delay, while the game is playing,
			// while alive, and only with a current stage.
			if(!isServer)
			{
				return;
			}

			if (!isBegin_ai)
			{
				return;
			}

			if (!GameStateController.getsSingleton().isPlaying())
			{
				return;
			}
			
			if (!monster.isAlive)
			{
				return;
			}
			
			if (null == ddSystem.stageCtrl.cur_stage)
			{
				return;
			}
			
			// Inactive targets are dropped before anything else uses attack_target this frame.
			if (null != attack_target)
			{
				if (!attack_target.gameObject.activeInHierarchy)
				{
					attack_target = null;
				}
			}
			
			exist_duration_timer += Time.deltaTime;
			if (exist_duration_timer > exist_duration)
			{
				if (!anim.isAttacking())
				{
					// Death sets the networked alive flag, breaks any BreakableEntity, plays the
					// die animation and skips the rest of the frame.
					monster.NetworkisAlive = false;
					BreakableEntity be = GetComponent<BreakableEntity>();
					if (be != null)
					{
						// Both bounds are int literals, so Random.Range returns -1, 0 or 1 (upper
						// bound excluded) and the cast changes nothing.
						be.Break((int)Random.Range(-1, 2), 0);
					}
					anim.die();
					return;
				}
				//else do it next time
			}
			
			// Reread every frame so target searches follow the current stage.
			monster_layer = ddSystem.stageCtrl.cur_stage.monster_layer.transform;
			if (null == attack_target)
			{
				isDiscover = false;
			}
			
			// A dead target clears both references and zeroes the timer so the next frame searches
			// again; this frame does no movement.
			if (attack_target_creature != null)
			{
				if (!attack_target_creature.isAlive)
				{
					attack_target = null;
					attack_target_creature = null;
					reset_target_timer = 0;
					return;
				}
			}
			reset_target_timer -= Time.deltaTime;
			if (reset_target_timer <= 0.0f)
			{
				// The timer takes the interval before resetTarget runs, so a value written by
				// resetTarget or discoverTarget only applies from the next refresh. With the skull
				// subclasses: the first wait is 0.1 s, the base sets 0.5 and discovery sets 3, so
				// the next wait is 3 s, after which the base's 0.5 s applies again.
				reset_target_timer = reset_target_time;
				resetTarget();
				if (null != attack_target)
				{
					attack_target_creature = attack_target.GetComponent<Creature>();
				}
			}
			
			if (!isDiscover)
			{
				if (null != attack_target)
				{
					isDiscover = true;
					discoverTarget();
				}
			}
			
			// Without a target the summon follows its master and neither moves in a state nor
			// attacks.
			if (null == attack_target)
			{
				notFoundTargetMove();
				return;
			}
			
			diff_y = attack_target.transform.position.y - transform.position.y;
			diff_y_abs = Mathf.Abs(diff_y);
			diff_x = attack_target.transform.position.x - transform.position.x;
			diff_x_abs = Mathf.Abs(diff_x);
			dist_2_target = MyMath.Distance(attack_target.position, transform.position);
			
			// Movement pauses during attack animations, but attack still runs so its timers keep
			// counting.
			if (!anim.isAttacking())
			{
				move();
			}
			attack();

			UpdateAtkAfterHardValue();
		}
		
		//find and update target
        protected virtual void resetTarget()
        {
        	// Derived classes call this first and then choose attack_target; it does not search by
        	// itself.
        	reset_target_time = 0.5f;
        }
        
        /// <summary>
        /// Hook called once when a target is first acquired after having none.
        /// </summary>
        protected virtual void discoverTarget()
        {
        }
		
		//atk
        protected virtual void attack()
        {
			// This only arms flags and never plays an animation; each countdown resumes after a
			// derived class clears its flag.
			if (!doAttack)
			{
				attack_timer -= Time.deltaTime;
				if (attack_timer < 0.0f)
				{
					// Random.Range with int bounds returns 8 to 11, so with attack_rate 1.7 the
					// next wait is 1.36 to 1.87 s.
					attack_timer = Random.Range(8, 12)*attack_rate/10; 
					doAttack = true;
				}
			}
        	
			if (!doSkill)
			{
				skill_timer -= Time.deltaTime;
				if (skill_timer < 0.0f)
				{
					// With skill_rate 4 the next wait is 3.2 to 4.4 s.
					skill_timer = Random.Range(8, 12)*skill_rate/10; 
					doSkill = true;
				}
			}
        }
        
        protected virtual void UpdateAtkAfterHardValue()
        {
			if (!isNeedAtkAfterHardValue)
				return;
			// isNotInState is false while either hit-reaction state plays, so being hit arms an
			// attack at once.
			if (!anim.isNotInState("beAttackedA") || !anim.isNotInState("beAttackedB"))
			{
				doAttack = true;
			}
        }
		
		//move
        protected virtual void move()
        {
			// Dispatch to the current state's update; None does nothing here.
			if (m_moveType == MonsterMoveType.Rest)
			{
				UpdateRest();
			}
			else if (m_moveType == MonsterMoveType.MoveToTargetYPrefered)
			{
				UpdateMoveToTargetYPrefered();
			}
			else if (m_moveType == MonsterMoveType.BlockMove)
			{
				UpdateBlockMove();
			}
			else if (m_moveType == MonsterMoveType.MoveAwayTargetXAwayYNear)
			{
				UpdateMoveAwayTargetXAwayYNear();
			}
			else if (m_moveType == MonsterMoveType.MoveAwayForTarget)
			{
				UpdateMoveAwayForTarget();
			}
			else if (m_moveType == MonsterMoveType.MoveToTargetThreeWay)
			{
				UpdateMoveToTargetThreeWay();
			}
			else if (m_moveType == MonsterMoveType.MoveAroundForTargetOneSideAnotherWay)
			{
				UpdateMoveAroundForTargetOneSideAnotherWay();
			}
        }
		
        /// <summary>
        /// Example with stop distance 2: at 1.5 away and vertical gap 1 (below 2/1.4 ≈ 1.43) it
        /// idles; at 2.5 away and horizontal gap 1 it walks straight sideways; at 4 away it uses
        /// MyAI.moveToAround with radius 1.5.
        /// </summary>
        protected virtual void notFoundTargetMove() 
        {
			float userDist = MyMath.Distance(transform.position, master.transform.position);
			float xDiff = (master.transform.position.x - transform.position.x);
			float yDiff = (master.transform.position.y - transform.position.y);
			
			if (userDist < notFoundTarget_stopDist && Mathf.Abs(yDiff) < notFoundTarget_stopDist/1.4f)
			{
				anim.idle();
			}
			else
			{
            	// anim.move returns a flag, and offsets are written only when it is true; the
            	// state updates below follow the same pattern.
            	bool flag = anim.move();
				if (flag)
				{
					if (userDist < notFoundTarget_stopDist + 1.0f && Mathf.Abs(xDiff) > 0.5f)
					{
						int dir_x = 1;
						if (master.transform.position.x < transform.position.x)
							dir_x = -1;
						monster.moveHandler.offset_x = monster.MoveSpeed * dir_x;
						monster.moveHandler.offset_y = 0;
					}
					else
					{
						Vector3 tmp_dir = MyAI.moveToAround(master.transform, transform, monster.MoveSpeed, notFoundTarget_stopDist-0.5f, 2.0f);
						monster.moveHandler.offset_x = tmp_dir.x;
						monster.moveHandler.offset_y = tmp_dir.y;
					}
					
					// A negative product means the facing sign and the side the master is on
					// disagree, so a turn is requested.
					if (xDiff*monster.getDir() < 0)
					{
						monster.moveHandler.needTurn = true;
					}
				}
			}
        }
		
		/// <summary>
		/// Each begin method ignores calls while its state is already active, so repeated requests
		/// do not restart the timer or recompute the destination.
		/// </summary>
		protected void beginRest(float time)
		{
			if (m_moveType == MonsterMoveType.Rest)
			{
				return;
			}
			m_moveType = MonsterMoveType.Rest;
			rest_timer = time;
		}
		
		/// <summary>
		/// When the timer expires the state becomes None, but idle still plays this frame.
		/// </summary>
		void UpdateRest()
		{
			rest_timer -= Time.deltaTime;
			if (rest_timer < 0.0f)
        	{
        		m_moveType = MonsterMoveType.None;
        	}
			anim.idle();
		}
		
		protected void beginMoveToTargetYPrefered(float time, int camber, float stop_dist)
		{
			if (m_moveType == MonsterMoveType.MoveToTargetYPrefered)
			{
				return;
			}
			m_moveType = MonsterMoveType.MoveToTargetYPrefered;
			moveToTargetYPrefered_timer = time;
			moveToTargetYPrefered_camber = camber;
			moveToTargetYPrefered_stopDist = stop_dist;
		}
		
		/// <summary>
		/// Ends early once within stop distance of the target; if only the timer expired, the
		/// summon still moves this frame.
		/// </summary>
		void UpdateMoveToTargetYPrefered()
		{
			moveToTargetYPrefered_timer -= Time.deltaTime;
			if (moveToTargetYPrefered_timer < 0.0f)
        	{
        		m_moveType = MonsterMoveType.None;
        	}
			if (MyMath.Distance(attack_target.position, transform.position) < moveToTargetYPrefered_stopDist)
			{
				m_moveType = MonsterMoveType.None;
				return;
			}
			bool flag = anim.move();
			if (flag)
			{
				Vector2 tmp_dir = MyAI.moveToTargetYPreferred(attack_target, transform, monster.MoveSpeed, moveToTargetYPrefered_camber);
				monster.moveHandler.offset_x = tmp_dir.x;
				monster.moveHandler.offset_y = tmp_dir.y;
				
				if (tmp_dir.x*monster.getDir() < 0)
				{
					monster.moveHandler.needTurn = true;
				}
			}
		}
		
		//tip: set the target before begin
		protected void beginBlockMove(float time)
		{
			if (m_moveType == MonsterMoveType.BlockMove)
			{
				return;
			}
			m_moveType = MonsterMoveType.BlockMove;
			blockMove_timer = time;
			
			// The target's side is captured once here and kept for the whole block move, so
			// attack_target must be set.
			if (attack_target.position.y > transform.position.y)
			{
				blockMove_target_dir_in_y = DIR.UP;
			}
			else
			{
				blockMove_target_dir_in_y = DIR.DOWN;
			}
			if (attack_target.position.x > transform.position.x)
			{
				blockMove_target_dir_in_x = DIR.RIGHT;
			}
			else
			{
				blockMove_target_dir_in_x = DIR.LEFT;
			}
		}
		
		void UpdateBlockMove()
		{
			blockMove_timer -= Time.deltaTime;
			if (blockMove_timer < 0.0f)
        	{
        		m_moveType = MonsterMoveType.None;
        	}
			bool flag = anim.move();
			if (flag)
			{
				blockMove_moveDiffTimer -= Time.deltaTime;
				// The direction is recomputed every 0.5 s and reused between recomputations.
				if (blockMove_moveDiffTimer < 0.0f)
				{
					blockMove_moveDiffTimer = 0.5f;
					blockMove_moveDiff = Vector2.zero;
					
					// The blocked horizontal side is opposite the facing sign, so it heads
					// straight at the target.
					if ((!monster.moveHandler.canLeft && monster.getDir() > 0) ||
						 (!monster.moveHandler.canRight && monster.getDir() < 0))
					{
						blockMove_moveDiff.x = attack_target.position.x - transform.position.x;
						blockMove_moveDiff.y = attack_target.position.y - transform.position.y;
					}
					else if (!monster.moveHandler.canLeft || !monster.moveHandler.canRight)
					{
						if (blockMove_target_dir_in_y == DIR.UP)
						{
							blockMove_moveDiff.y = 1.0f;
						}
						else
						{
							blockMove_moveDiff.y = -1.0f;
						}
					}
					else if (!monster.moveHandler.canUp || !monster.moveHandler.canDown)
					{
						if (blockMove_target_dir_in_x == DIR.RIGHT)
						{
							blockMove_moveDiff.x = 1.0f;
						}
						else
						{
							blockMove_moveDiff.x = -1.0f;
						}
						
						if (monster.moveHandler.canUp)
						{
							blockMove_moveDiff.y = blockMove_moveDiff.y + 0.1f;
						}
						if (monster.moveHandler.canDown)
						{
							blockMove_moveDiff.y = blockMove_moveDiff.y - 0.1f;
						}
					}
					else
					{
						// Unblocked: head straight at the target and end the state once within 0.8
						// of it.
						blockMove_moveDiff.x = attack_target.position.x - transform.position.x;
						blockMove_moveDiff.y = attack_target.position.y - transform.position.y;
						
						if (dist_2_target < 0.8)
						{
							m_moveType = MonsterMoveType.None;
						}
					}
					
					// Tripling the vertical part before normalizing favors vertical motion: a diff
					// of (1, 1) becomes (1, 3), about (0.32, 0.95) times MoveSpeed.
					blockMove_moveDiff.y = blockMove_moveDiff.y * 3.0f;
					blockMove_moveDiff = blockMove_moveDiff.normalized * monster.MoveSpeed;
				}
				
				monster.moveHandler.offset_x = blockMove_moveDiff.x;
				monster.moveHandler.offset_y = blockMove_moveDiff.y;
				
				if (diff_x*monster.getDir() < 0)
				{
					monster.moveHandler.needTurn = true;
				}
			}
		}
		
		///protect
		protected void beginMoveAwayTargetXAwayYNear(float time)
		{
			if (m_moveType == MonsterMoveType.MoveAwayTargetXAwayYNear)
			{
				return;
			}
			m_moveType = MonsterMoveType.MoveAwayTargetXAwayYNear;
			MoveAwayTargetXAwayYNear_timer = time;
		}

		void UpdateMoveAwayTargetXAwayYNear()
		{
			// Steering comes from MyAI.moveAwayTarget each frame; only the timer ends this state.
			MoveAwayTargetXAwayYNear_timer -= Time.deltaTime;
			if (MoveAwayTargetXAwayYNear_timer < 0.0f)
        	{
        		m_moveType = MonsterMoveType.None;
        	}
			bool flag = anim.move();
			if (flag)
			{
				Vector2 tmp_dir = MyAI.moveAwayTarget(attack_target, transform, monster.MoveSpeed);
				monster.moveHandler.offset_x = tmp_dir.x;
				monster.moveHandler.offset_y = tmp_dir.y;
				
				if (diff_x*monster.getDir() < 0)
				{
					monster.moveHandler.needTurn = true;
				}
			}
		}
		
		//move_away
		protected void beginMoveAwayForTarget(float time, float away_pos, float angle)
		{
			if (m_moveType == MonsterMoveType.MoveAwayForTarget)
			{
				return;
			}
			m_moveType = MonsterMoveType.MoveAwayForTarget;
			moveAway_timer = time;
			// Destination computed once from the target's position at begin.
			moveAway_to_pos = MyAI.getAroundForTargetOneSide(attack_target, transform, away_pos, angle);
		}

		void UpdateMoveAwayForTarget()
		{
			moveAway_timer -= Time.deltaTime;
			if (moveAway_timer < 0.0f)
        	{
        		m_moveType = MonsterMoveType.None;
        	}
			bool flag = anim.move();
			if (flag)
			{
				Vector2 moveDiff = Vector2.zero;
				moveDiff.x = moveAway_to_pos.x - transform.position.x;
				moveDiff.y = moveAway_to_pos.y - transform.position.y;
				moveDiff = moveDiff.normalized * monster.MoveSpeed;

				monster.moveHandler.offset_x = moveDiff.x;
				monster.moveHandler.offset_y = moveDiff.y;
				
				if (diff_x*monster.getDir() < 0)
				{
					monster.moveHandler.needTurn = true;
				}

				// Arriving within 0.2 zeroes the timer, so the next frame's countdown ends the
				// state.
				if (MyMath.Distance(transform.position, moveAway_to_pos) < 0.2f)
				{
					moveAway_timer = 0;
				}
			}
		}
		
		//moveToTargetThreeWay
		protected void beginMoveToTargetThreeWay(float time, float endPoint_2_target_MaxDist)
		{
			if (m_moveType == MonsterMoveType.MoveToTargetThreeWay)
			{
				return;
			}
			m_moveType = MonsterMoveType.MoveToTargetThreeWay;
			moveToTargetThreeWay_timer = time;
			moveToTargetThreeWay_EndPoint2Target_MaxDist = endPoint_2_target_MaxDist;
			
			// The list is reused across calls and refilled from MyAI.moveToTargetThreeWay.
			if (moveToTargetThreeWay_path == null)
			{
				moveToTargetThreeWay_path = new System.Collections.Generic.List<Vector3>();
			}
			else
			{
				moveToTargetThreeWay_path.Clear();
			}
			Vector3[] tmp_path = MyAI.moveToTargetThreeWay(attack_target, transform);
			for (int i = 0; i < tmp_path.Length; i++)
			{
				moveToTargetThreeWay_path.Add(tmp_path[i]);
			}
		}

		void UpdateMoveToTargetThreeWay()
		{
			moveToTargetThreeWay_timer -= Time.deltaTime;
			if (moveToTargetThreeWay_timer < 0.0f)
        	{
        		m_moveType = MonsterMoveType.None;
        	}
			bool flag = anim.move();
			if (flag)
			{
				// The path is abandoned once the target is farther than the allowed distance from
				// the last waypoint; an empty path also ends the state.
				if (moveToTargetThreeWay_path.Count != 0 &&
					MyMath.Distance(moveToTargetThreeWay_path[moveToTargetThreeWay_path.Count-1], attack_target.position) >
					moveToTargetThreeWay_EndPoint2Target_MaxDist)
				{
					m_moveType = MonsterMoveType.None;
					return;
				}
				
				Vector3 toPos = Vector3.zero;
				if (moveToTargetThreeWay_path.Count != 0)
				{
					toPos = moveToTargetThreeWay_path[0];
				}
				else
				{
					m_moveType = MonsterMoveType.None;
					return;
				}
				
				Vector2 moveDiff = Vector2.zero;
				moveDiff.x = toPos.x - transform.position.x;
				moveDiff.y = toPos.y - transform.position.y;
				moveDiff = moveDiff.normalized * monster.MoveSpeed;

				monster.moveHandler.offset_x = moveDiff.x;
				monster.moveHandler.offset_y = moveDiff.y;
				
				if (diff_x*monster.getDir() < 0)
				{
					monster.moveHandler.needTurn = true;
				}

				if (MyMath.Distance(toPos, transform.position) < 0.2f)
				{
					// Removes the waypoint just reached, element 0, so the next one becomes the
					// goal.
					moveToTargetThreeWay_path.Remove(toPos);
				}
			}
		}
		
		//MoveAroundForTargetOneSideAnotherWay
		protected void beginMoveAroundForTargetOneSideAnotherWay(float time, float away_dist, float angle)
		{
			if (m_moveType == MonsterMoveType.MoveAroundForTargetOneSideAnotherWay)
			{
				return;
			}
			m_moveType = MonsterMoveType.MoveAroundForTargetOneSideAnotherWay;
			MoveAroundForTargetOneSideAnotherWay_timer = time;
			MoveAroundForTargetOneSideAnotherWay_toPos = MyAI.getAroundForTargetOneSideAnotherWay(attack_target, transform, away_dist, angle);
		}

		void UpdateMoveAroundForTargetOneSideAnotherWay()
		{
			// Ends on the timer or when within 0.2 of the fixed destination.
			MoveAroundForTargetOneSideAnotherWay_timer -= Time.deltaTime;
			if (MoveAroundForTargetOneSideAnotherWay_timer < 0.0f)
        	{
        		m_moveType = MonsterMoveType.None;
        	}
			bool flag = anim.move();
			if (flag)
			{
				Vector2 moveDiff = Vector2.zero;
				moveDiff.x = MoveAroundForTargetOneSideAnotherWay_toPos.x - transform.position.x;
				moveDiff.y = MoveAroundForTargetOneSideAnotherWay_toPos.y - transform.position.y;
				moveDiff = moveDiff.normalized * monster.MoveSpeed;

				monster.moveHandler.offset_x = moveDiff.x;
				monster.moveHandler.offset_y = moveDiff.y;
				
				if (diff_x*monster.getDir() < 0)
				{
					monster.moveHandler.needTurn = true;
				}

				if (MyMath.Distance(MoveAroundForTargetOneSideAnotherWay_toPos, transform.position) < 0.2f)
				{
					m_moveType = MonsterMoveType.None;
				}
			}
		}
		
		public void turnToTarget()
		{
			// Requests a turn when the target lies on the side opposite the facing sign; does
			// nothing without a target.
			if (attack_target != null)
			{
				float xDiff = attack_target.localPosition.x - transform.localPosition.x;
				if (xDiff * monster.getDir() < 0)
				{
					monster.moveHandler.needTurn = true;
				}
			}
		}
		
		/// <summary>
		/// Runs on clients and places the effect named runningEffect at the given local position.
		/// </summary>
		[ClientRpc]
		protected virtual void RpcSpawnSmoke(Vector3 pos)
		{
			GameObject effect = ddSystem.effectsMgr.getEffectByName("runningEffect");
			effect.transform.localPosition = pos;
		}
	}
}
