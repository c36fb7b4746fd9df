/*
 * Runs a networked monster's behaviour on the server. Each frame, Update waits out a short start
 * delay and refreshes the attack target on a timer. With no target it wanders; with a target it
 * updates the shared offsets and distance to it, then runs the current movement mode and the
 * attack and skill timers. Movement is a small state machine: a begin* method sets m_moveType with
 * its own timer and parameters, and move() sends each frame to the matching Update* method. That
 * method writes speed offsets into monster.moveHandler and drops back to None when its timer runs
 * out or its goal is reached.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex {
/// <summary>
/// Expects Monster and MonsterAnim components on the same GameObject and a scene object named
/// "system" carrying DDSystem; Start looks all three up.
/// </summary>
public class MonsterAI : NetworkBehaviour {
	// monster fields
	protected Monster monster;
	protected MonsterAnim monsterAnim;
	/// <summary>
	/// Refreshed from the current stage on every active Update and passed to
	/// MyAI.getNearestTransform as the search root in resetTarget.
	/// </summary>
	protected GameObject hero_layer;
	/// <summary>
	/// When false, a monster with no target skips notFoundTarget and so neither idles nor wanders
	/// from this class.
	/// </summary>
	public bool needNotFoundTargetMove = true;
	/// <summary>
	/// Countdown to the next resetTarget call; it is refilled from reset_target_time, which starts
	/// at 0.1s, becomes 0.5s after discoverTarget and 0 after a dead target is dropped, so
	/// retargeting then runs every frame.
	/// </summary>
	protected float reset_target_timer;
	protected float reset_target_time = 0.1f;
	protected Transform attack_target;	
	/// <summary>
	/// Cached Creature of attack_target, refreshed only on a retarget tick while a target exists;
	/// the death check in Update reads it.
	/// </summary>
	protected Creature attack_target_creature;
	/// <summary>
	/// While true, Update skips move() entirely but still runs attack(); nothing in this class sets
	/// it.
	/// </summary>
	protected bool isAttackCanTurnback;
	
	protected DDSystem ddSystem;

	/// <summary>
	/// Guards TargetDieResetDelay so only one copy of the coroutine runs per death.
	/// </summary>
	private bool isTargetDieResetDelay;

	/// <summary>
	/// Reset to false whenever the target is null, so the next target found triggers discoverTarget
	/// again.
	/// </summary>
	protected bool isDiscover;	// 是否发现玩家

	/// <summary>
	/// Set once the target's position has stayed equal for more than 3s; cleared the first frame it
	/// moves.
	/// </summary>
	protected bool isTargetMuzzy; // 怪物追踪目标是否迷失
	private Vector3 lastFrameTargetPos;
	private float TargetMuzzyTimer;

	/// <summary>
	/// Only read by UpdateAtkAfterHardValue; nothing in this class sets it.
	/// </summary>
	protected bool isNeedAtkAfterHardValue; // 受击硬直结束后需要马上攻击

	/// <summary>
	/// These start at int.MaxValue so a monster that has never had a target reads as infinitely
	/// far; each diff is target minus self, so a positive diff_x means the target lies to the
	/// right.
	/// </summary>
	protected float dist_2_target = int.MaxValue;
	protected float diff_y = int.MaxValue;
	protected float diff_y_abs = int.MaxValue;
	protected float diff_x = int.MaxValue;
	protected float diff_x_abs = int.MaxValue;
	
	/// <summary>
	/// Counts down only on the server; the AI does nothing until it reaches zero, and on that frame
	/// it asks the move handler to reset its facing.
	/// </summary>
	private float delay_ai_timer = 0.3f;	// 要间隔几秒调度ai行为，防止同一时刻系统connect
	
	/// <summary>
	/// Base interval for raising doAttack; attack() refills attack_timer with 0.8 to 1.1 times this
	/// value.
	/// </summary>
	public float attack_rate = 2f;
	protected float attack_timer = 1.1f;
	
	/// <summary>
	/// Same scheme as attack_rate but for doSkill, and its timer only runs while doSkill is false.
	/// </summary>
	protected float skill_rate = 4f;
	protected float skill_timer = 4f;

	/// <summary>
	/// Wander cycle with no target: idle for notFound_idle_time seconds, then walk
	/// notFound_move_time seconds along the angle notFound_move_dir in radians, then draw new
	/// values.
	/// </summary>
	protected float notFound_idle_time = 5;
	protected float notFound_move_time = 2;
	protected float notFound_move_dir;
	/// <summary>
	/// Both flags are only ever set to true in this class.
	/// </summary>
	protected bool doAttack;
	protected bool doSkill;
	
	// ------------------------------ monster move private
	protected enum MonsterMoveType {
		None,
		Rest,
		FindPath,
		BlockMove,
		MoveAwayForTarget,
		MoveToTargetThreeWay,
		MoveAroundTargetThreeWay,
		MoveToTargetYPrefered,
		RunToTargetYPrefered,
		MoveAroundForTargetOneSideAnotherWay,
		MoveAroundForTargetAnotherSide,
		MoveToAround,
		MoveAwayTargetXAwayYNear,
		RunToTargetAndForward
	}
	/// <summary>
	/// Each begin* returns early if its mode is already active, so a running mode keeps its
	/// original timer and parameters until it falls back to None or another begin* replaces it.
	/// </summary>
	protected MonsterMoveType m_moveType = MonsterMoveType.None;

	// find path fields
	private float findpath_timer;
	/// <summary>
	/// Waypoints from MyAISearch are consumed from the front; the list may be null if the
	/// pathfinder returned none.
	/// </summary>
	private List<Vector2> findpath_path;

	// block by other objects move fields
	private float blockMove_timer;
	private Vector2 blockMove_moveDiff;
	private float blockMove_moveDiffTimer;
	/// <summary>
	/// Which side the target was on when the block move began; the side is not updated while the
	/// move runs.
	/// </summary>
	private DIR blockMove_target_dir_in_y;
	private DIR blockMove_target_dir_in_x;

	// move away fields
	private float moveAway_timer;
	/// <summary>
	/// Fixed when the move begins, so it does not follow a target that moves afterwards.
	/// </summary>
	private Vector3 moveAway_to_pos;

	// rest fields
	private float rest_timer;

	// target thress way fields
	private float moveToTargetThreeWay_timer;
	private List<Vector3> moveToTargetThreeWay_path;
	/// <summary>
	/// If the target drifts further than this from the last waypoint, the three-way walk is
	/// abandoned.
	/// </summary>
	private float moveToTargetThreeWay_EndPoint2Target_MaxDist;

	// around target three way fields
	private float moveAroundTargetThreeWay_timer;
	private List<Vector3> moveAroundTargetThreeWay_path;
	private float moveAroundTargetThreeWay_endPoint2Target_MaxDist;
	
	// move to target y prefered fields
	private float moveToTargetYPrefered_timer;
	/// <summary>
	/// Passed straight to MyAI.moveToTargetYPreferred together with the speed.
	/// </summary>
	private int moveToTargetYPrefered_camber;
	private float moveToTargetYPrefered_stopDist;
	
	// run to target y prefered fields
	private float runToTargetYPrefered_timer;
	private int runToTargetYPrefered_camber;
	/// <summary>
	/// Shared with RunToTargetAndForward as the countdown between smoke puffs.
	/// </summary>
	private float runToTargetYPrefered_smokeTimer;
	private float runToTargetYPrefered_runSpeedFactor;

	// move around for target one side another way
	private float MoveAroundForTargetOneSideAnotherWay_timer;
	private Vector3 MoveAroundForTargetOneSideAnotherWay_toPos;

	// move around for target anotherSide another way
	private float MoveAroundForTargetAnotherSide_timer;
	private Vector3 MoveAroundForTargetAnotherSide_toPos;

	// move to around
	private float MoveToAround_timer;
	private float MoveToAround_awayDist;
	private float MoveToAround_otherInterval;

	// move away target x, away or near target y
	private float MoveAwayTargetXAwayYNear_timer;

	// run forward to target
	private float RunToTargetAndForward_timer;
	private bool RunToTargetAndForward_needAdjustRunDir;
	private bool RunToTargetAndForward_isForward;
	private float RunToTargetAndForward_distNotAdjustRunDir;
	private float RunToTargetAndForward_runSpeedFactor;
	private float RunToTargetAndForward_forwardTime;
	private float RunToTargetAndForward_stopTime;
	private float RunToTargetAndForward_camber;
	/// <summary>
	/// Unit direction of the charge; it is re-aimed each frame until the horizontal gap falls below
	/// RunToTargetAndForward_distNotAdjustRunDir, then stays locked.
	/// </summary>
	private Vector2 RunToTargetAndForward_runDir;
	// ------------------------------ monster move private

	public enum AnimalType : int {
		Dog,
		Frog
	}
	
	/// <summary>
	/// Spreading the first retarget check over 0 to 0.1s keeps monsters that start together from
	/// retargeting on the same frame.
	/// </summary>
	protected virtual void Start() {
		ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
		
		monster = GetComponent<Monster>();
		monsterAnim = GetComponent<MonsterAnim>();

		reset_target_timer = UnityEngine.Random.Range(0f, reset_target_time);
		
		// notFoundTarget fields
		notFound_idle_time = UnityEngine.Random.Range(3, 7);
		notFound_move_time = UnityEngine.Random.Range(1, 4);
		// Range(0, 314) over ints yields 0 to 313, so the angle is 0 to 3.13 radians; the random
		// sign flip below covers both halves of the circle.
		notFound_move_dir = UnityEngine.Random.Range(0, 314)/100f;
		if (UnityEngine.Random.Range(0, 2) == 0) {
			notFound_move_dir *= -1;
		}

		// difficulty mode nightmare parameters initialize
		if (GameDifficultyMode.getSingleton().Mode == GameDifficultyMode.DifficultyMode.Nightmare) {
			// In Nightmare the rate and animator changes are applied after the first frame ends
			// rather than in Start itself.
			StartCoroutine (SetNightmareParameterDelay ());
		}
	}
	/// <summary>
	/// With attack_rate 2 the multiplier gives 1.6, so attack intervals drop from 1.6 to 2.2s to
	/// 1.28 to 1.76s.
	/// </summary>
	private IEnumerator SetNightmareParameterDelay() {
		yield return new WaitForEndOfFrame ();
		attack_rate *= 0.8f;
		skill_rate *= 0.8f;
		monsterAnim.animator.speed = 1.1f;
	}
	
	/// <summary>
	/// ServerCallback together with the NetworkServer.active check keeps every AI decision on the
	/// server; clients only receive the Rpc effects.
	/// </summary>
	[ServerCallback]
	protected virtual void Update() {
		if (!NetworkServer.active) {
			return;
		}

		if (delay_ai_timer > 0) {
			delay_ai_timer -= Time.deltaTime;
			
			// This fires once, on the frame the delay ends; that frame still returns before any AI
			// runs.
			if (delay_ai_timer <= 0) {
				// on server 
				monster.moveHandler.needResetDir = true;
			}
			
			return;	
		}
		if (!GameStateController.getsSingleton().isPlaying()) {
			return;	
		}
		
		if (!monster.isAlive) {
			return;	
		}
		if (null == ddSystem.stageCtrl.cur_stage) {
			return;	
		}
		
		hero_layer = ddSystem.stageCtrl.cur_stage.hero_layer.gameObject;
		
		// ------------ update attack target		
		if (null == attack_target) {
			isDiscover = false;
		}
		
		// A dead target is not dropped at once; the coroutine waits 2s and only then clears it.
		if (null != attack_target_creature && !attack_target_creature.isAlive && !isTargetDieResetDelay) {
			isTargetDieResetDelay = true;
			StartCoroutine (TargetDieResetDelay());
		}
		
		reset_target_timer -= Time.deltaTime;
		if (reset_target_timer <= 0) {
			// The branches below leave isLastTargetNotNull true only when this retarget tick lost
			// a target that existed before it.
			bool isLastTargetNotNull = false;
			if (null != attack_target) {
				isLastTargetNotNull = true;	
			}
			
			reset_target_timer = reset_target_time;
			resetTarget();
			
			if (null != attack_target) {
				attack_target_creature = attack_target.GetComponent<Creature>();
			}
			
			if (null == attack_target && isLastTargetNotNull) {
				isLastTargetNotNull = true;	
			}else{
				isLastTargetNotNull = false;
			}
			
			if (isLastTargetNotNull) {
				// last fram has target
				if (!monsterAnim.isNotInState("move") || !monsterAnim.isNotInState("run")){
					monsterAnim.idle();	
				}
				
			}
		}
		// ------------ update attack target
		
		if (!isDiscover && null != attack_target) {
			// 首次发现玩家
			isDiscover = true;
			// The discovery frame returns right after discoverTarget, so no movement or attack
			// runs until the next frame.
			discoverTarget();
			
			return;
		}
		
		
		// With no target the diff and distance fields keep their last values.
		if (null == attack_target) {
			if (needNotFoundTargetMove) {
				notFoundTarget();
			}
				
			return;
		}else{
			// position
			if (null != attack_target) {
				diff_y = attack_target.transform.position.y - transform.position.y;
				diff_y_abs = Mathf.Abs(diff_y);
				// Example: target at (5, 2) and monster at (3, 3) give diff_x = 2, diff_y = -1,
				// with absolute values 2 and 1.
				diff_x = attack_target.transform.position.x - transform.position.x;
				diff_x_abs = Mathf.Abs(diff_x);
			}
			dist_2_target = MyMath.Distance(attack_target.position, transform.position);
		}
		
		// --- move and attack
		if (!monsterAnim.isAttacking() && !isAttackCanTurnback) {
			// resist move when attacking
			move();
		}
		attack();
		// --- move and attack
		
		// ------------Update Judge Target Muzzy
		UpdateJudgeTargetMuzzy();
		// ------------Update Judge Target Muzzy
		
		// ------------Update Atk After Hard Value
		UpdateAtkAfterHardValue();
		// ------------Update Atk After Hard Value
	}

	/// <summary>
	/// After 2s the target is cleared only if it is still dead, and the retarget interval drops to
	/// 0 so a new target is searched for every frame; the flag is released either way so a later
	/// death can start the delay again.
	/// </summary>
	private IEnumerator TargetDieResetDelay() {
		yield return new WaitForSeconds (2);
		if (!attack_target_creature.isAlive) {
			attack_target = null;
			attack_target_creature = null;	
			reset_target_time = 0;
		}
		
		if (!monsterAnim.isNotInState("move") || !monsterAnim.isNotInState("run")){
			monsterAnim.idle();	
		}
		isTargetDieResetDelay = false;
	}
	
	/// <summary>
	/// Write-only; setting it false makes the next Update with a target run discoverTarget again.
	/// </summary>
	public bool IsDiscover {
		set {
			isDiscover = value;	
		}
	}
	
	/// <summary>
	/// Plays the discover animation, slows retargeting to every 0.5s and turns toward the target. A
	/// product of diff_x and getDir() below zero means the target is on the side the monster is not
	/// facing; for example, facing right with the target 3 units left gives -3 times a positive
	/// value.
	/// </summary>
	protected virtual void discoverTarget() {
		monsterAnim.discover();
		
		reset_target_time = 0.5f;
		
		float diff_x = attack_target.transform.position.x - transform.position.x;
		if (diff_x * monster.getDir() < 0) {
			monster.moveHandler.needTurn = true;
		}	
	}	
	
	/// <summary>
	/// Only searches when there is no target and the monster has lost some HP; the search radius
	/// passed is 25. Once a target is set it is kept here, so it is replaced only when other code
	/// clears it.
	/// </summary>
	protected virtual void resetTarget() {
		if (null == attack_target && monster.propertiesInspector.CurrentHp < monster.propertiesInspector.maxHp) {
			// 怪物会反击那些强力的友方角色，但不会反击弱小的友方角色
			attack_target = MyAI.getNearestTransform(hero_layer.transform, this.transform, 25);
		}
	}
	
	/// <summary>
	/// Unity's Vector3 equality uses a small tolerance, so "unchanged" means the target stayed
	/// practically still. The timer grows while still and shrinks twice as fast while moving,
	/// floored at 0. For example, 3.1s of standing still sets the flag; 1.55s of movement brings
	/// the timer back to 0, though the flag clears on the first frame of movement.
	/// </summary>
	private void UpdateJudgeTargetMuzzy() {
		if (lastFrameTargetPos == attack_target.position) {
			TargetMuzzyTimer += Time.deltaTime;
			if (TargetMuzzyTimer > 3) {
				isTargetMuzzy = true;
			}
		} else {
			isTargetMuzzy = false;
			TargetMuzzyTimer -= Time.deltaTime * 2;
			if (TargetMuzzyTimer < 0) {
				TargetMuzzyTimer = 0;
			}
		}
		
		lastFrameTargetPos = attack_target.position;
	}
	
	/// <summary>
	/// While the flag is set, every frame in which isNotInState reports beAttackedA or beAttackedB
	/// raises doAttack.
	/// </summary>
	private void UpdateAtkAfterHardValue() {
		if (!isNeedAtkAfterHardValue) {
			return;	
		}
		
		if (!monsterAnim.isNotInState("beAttackedA") || !monsterAnim.isNotInState("beAttackedB")) {
			doAttack = true;	
		}
	}
	
	/// <summary>
	/// Virtual, so derived classes can replace the dispatch; Update calls it only while no attack
	/// animation plays.
	/// </summary>
	protected virtual void move() {
		if (MonsterMoveType.Rest == m_moveType) {
			UpdateRest();
		}else if(MonsterMoveType.FindPath == m_moveType) {
			UpdateFindPath();
		}else if(MonsterMoveType.BlockMove == m_moveType) {
			UpdateBlockMove();
		}else if(MonsterMoveType.MoveAwayForTarget == m_moveType) {
			UpdateMoveAwayForTarget();
		}else if(MonsterMoveType.MoveToTargetThreeWay == m_moveType) {
			UpdateMoveToTargetThreeWay();
		}else if(MonsterMoveType.MoveAroundTargetThreeWay == m_moveType) {
			UpdateMoveAroundTargetThreeWay();	
		}else if(MonsterMoveType.MoveToTargetYPrefered == m_moveType) {	
			UpdateMoveToTargetYPrefered();
		}else if(MonsterMoveType.RunToTargetYPrefered == m_moveType) {
			UpdateRunToTargetYPrefered();
		}else if(MonsterMoveType.MoveAroundForTargetOneSideAnotherWay == m_moveType) {
			UpdateMoveAroundForTargetOneSideAnotherWay();
		}else if(MonsterMoveType.MoveAroundForTargetAnotherSide == m_moveType) {
			UpdateMoveAroundForTargetAnotherSide();
		}else if(MonsterMoveType.MoveToAround == m_moveType) {
			UpdateMoveToAround();
		}else if(MonsterMoveType.MoveAwayTargetXAwayYNear == m_moveType) {
			UpdateMoveAwayTargetXAwayYNear();
		}else if(MonsterMoveType.RunToTargetAndForward == m_moveType) {
			UpdateRunToTargetAndForward();
		}

		// difficulty mode nightmare
		if (GameDifficultyMode.getSingleton().Mode == GameDifficultyMode.DifficultyMode.Nightmare) {
			if (MonsterMoveType.Rest == m_moveType) {
				rest_timer -= Time.deltaTime / 2;
			}
		}
	}
	
	/// <summary>
	/// The path is computed once, from the target's position at this moment, and is not recomputed
	/// while the mode runs.
	/// </summary>
	protected void beginFindPath(float time) {
		if (MonsterMoveType.FindPath == m_moveType) {
			return;
		}
		
		m_moveType = MonsterMoveType.FindPath;
		
		findpath_timer = time;
		findpath_path = MyAStarPathFind.getSingleton().getPathToTarget(transform.position, attack_target.position);		
	}
	
	/// <summary>
	/// Expiry only sets None; the rest of this step still runs for the frame.
	/// </summary>
	private void UpdateFindPath() {
		findpath_timer -= Time.deltaTime;
		if (findpath_timer < 0) {
			m_moveType = MonsterMoveType.None;	
		}
		
		if (null != findpath_path && findpath_path.Count > 0) {
			monsterAnim.move();

			Vector2 next_point = findpath_path[0];
			if (MyMath.Distance(transform.position, next_point) < 0.2f) {
				// The waypoint is dropped once within 0.2 units, but this frame still steers
				// toward it; List.Remove deletes the first equal entry, which is the one just
				// read.
				findpath_path.Remove(next_point);
			}
				
			Vector2 moveDiff = (next_point - (Vector2)transform.position).normalized * monster.MoveSpeed;
			
			monster.moveHandler.offset_x = moveDiff.x;
			monster.moveHandler.offset_y = moveDiff.y;	
			// Facing follows the target's side through diff_x, not the walking direction, so the
			// monster can walk backwards along a path.
			if (diff_x * monster.getDir() < 0) {
				monster.moveHandler.needTurn = true;
			}
		}else{
			monsterAnim.idle();
		}
	}
		
	protected void beginBlockMove(float time) {
		if (MonsterMoveType.BlockMove == m_moveType) {
			return;	
		}
		m_moveType = MonsterMoveType.BlockMove;
		
		blockMove_timer = time;

		// A target exactly level or exactly above in x counts as DOWN or LEFT.
		if (attack_target.position.y > transform.position.y) {
			blockMove_target_dir_in_y = DIR.UP;
		}else{
			blockMove_target_dir_in_y = DIR.DOWN;	
		}
		if (attack_target.position.x > transform.position.x) {
			blockMove_target_dir_in_x = DIR.RIGHT;
		}else{
			blockMove_target_dir_in_x = DIR.LEFT;	
		}
	}
	
	/// <summary>
	/// The move direction is recomputed at most every 0.5s and only while monsterAnim.move()
	/// reports the monster can move; between refreshes the stored offset is reused.
	/// </summary>
	private void UpdateBlockMove() {
		blockMove_timer -= Time.deltaTime;
		if (blockMove_timer < 0) {
			m_moveType = MonsterMoveType.None;	
		}

		bool isMoveNow = monsterAnim.move();
		if (isMoveNow) {
			// 更新blockMove_moveDiff
			blockMove_moveDiffTimer -= Time.deltaTime;
			if (blockMove_moveDiffTimer < 0) {
				blockMove_moveDiffTimer = 0.5f;
				
				blockMove_moveDiff = Vector2.zero;
				
				// 1.only block dir is front?
				if ((!monster.moveHandler.canLeft && monster.getDir() > 0) || (!monster.moveHandler.canRight && monster.getDir() < 0)) {
					// 直接找目标
					blockMove_moveDiff.x = attack_target.position.x - transform.position.x;
					blockMove_moveDiff.y = attack_target.position.y - transform.position.y;
				
				}else if (!monster.moveHandler.canLeft || !monster.moveHandler.canRight) {
					// 不能左右走
					if (blockMove_target_dir_in_y == DIR.UP) {
						blockMove_moveDiff.y = 1;
					}else{
						blockMove_moveDiff.y = -1;
					}
				}else if (!monster.moveHandler.canUp || !monster.moveHandler.canDown) {
					// 不能上下走
					if (blockMove_target_dir_in_x == DIR.RIGHT) {
						blockMove_moveDiff.x = 1;
					}else{
						blockMove_moveDiff.x = -1;
					}
					
					// The 0.1 nudge toward the free vertical side keeps it sliding along an
					// obstacle; with both sides free the two nudges cancel.
					if (monster.moveHandler.canUp) {
						// 防止被墙卡住
						blockMove_moveDiff.y += 0.1f;
					}
					if (monster.moveHandler.canDown) {
						blockMove_moveDiff.y -= 0.1f;
					}
				}else{
					// 目标就在身边，直接找目标
					blockMove_moveDiff.x = attack_target.position.x - transform.position.x;
					blockMove_moveDiff.y = attack_target.position.y - transform.position.y;
					
					// 目标是在身边，结束移动
					if (dist_2_target < 0.8) {
						// Reaching within 0.8 units ends the mode, though the offset computed here
						// is still applied this frame.
						m_moveType = MonsterMoveType.None;	
					}
				}
				// Tripling y before normalizing biases the step toward vertical: (1, 0.1) becomes
				// (1, 0.3), about (0.958, 0.287) after normalizing.
				blockMove_moveDiff.y *= 3;
				
				blockMove_moveDiff = blockMove_moveDiff.normalized * monster.MoveSpeed;
			}		
			
			monster.moveHandler.offset_x = blockMove_moveDiff.x;
			monster.moveHandler.offset_y = blockMove_moveDiff.y;	
			if (diff_x * monster.getDir() < 0) {
				monster.moveHandler.needTurn = true;
			}
		}
	}
	
	// 躲到目标一侧
	protected void beginMoveAwayForTarget(float time, float away_pos, float angle) {
		if (MonsterMoveType.MoveAwayForTarget == m_moveType) {
			return;
		}	
		m_moveType = MonsterMoveType.MoveAwayForTarget;
		
		moveAway_timer = time;
		// The destination comes from MyAI.getAroundForTargetOneSide with the given distance and
		// angle.
		moveAway_to_pos = MyAI.getAroundForTargetOneSide(attack_target, transform, away_pos, angle);
	}
		
	private void UpdateMoveAwayForTarget() {
		moveAway_timer -= Time.deltaTime;
		if (moveAway_timer < 0) {
			m_moveType = MonsterMoveType.None;	
		}
		
		bool isMoveNow = monsterAnim.move();
		if (isMoveNow) {
			Vector2 moveDiff = Vector2.zero;
			moveDiff.x = moveAway_to_pos.x - transform.position.x;
			moveDiff.y = moveAway_to_pos.y - transform.position.y;
			moveDiff = moveDiff.normalized * monster.MoveSpeed;
		
			monster.moveHandler.offset_x = moveDiff.x;
			monster.moveHandler.offset_y = moveDiff.y;	
			if (diff_x * monster.getDir() < 0) {
				monster.moveHandler.needTurn = true;
			}
			
			if (MyMath.Distance(transform.position, moveAway_to_pos) < 0.2f) {
				// Arrival zeroes the timer, so the mode ends on the next frame's countdown rather
				// than this one.
				moveAway_timer = 0;	
			}
		}
	}
	
	protected void beginRest(float time) {
		if (MonsterMoveType.Rest == m_moveType) {
			return;
		}	
		m_moveType = MonsterMoveType.Rest;
		// UpdateRest ends the rest once the timer falls below zero; move() shortens this in
		// Nightmare.
		rest_timer = time;
	}
	
	private void UpdateRest() {
		rest_timer -= Time.deltaTime;
		if (rest_timer < 0) {
			m_moveType = MonsterMoveType.None;	
		}
			
		monsterAnim.idle();
	}

	protected void beginMoveToTargetThreeWay(float time, float endPoint_2_target_MaxDist) {
		if (MonsterMoveType.MoveToTargetThreeWay == m_moveType) {
			return;
		}	
		m_moveType = MonsterMoveType.MoveToTargetThreeWay;

		moveToTargetThreeWay_timer = time;
		moveToTargetThreeWay_EndPoint2Target_MaxDist = endPoint_2_target_MaxDist;
		
		// The list is reused between runs and refilled from the array MyAI.moveToTargetThreeWay
		// returns.
		if (null == moveToTargetThreeWay_path) {
			moveToTargetThreeWay_path = new List<Vector3>();
		}else{
			moveToTargetThreeWay_path.Clear();
		}
		Vector3[] tempMoveToTargetThreeWay_path = MyAI.moveToTargetThreeWay(attack_target, transform);
		for (int i=0; i<tempMoveToTargetThreeWay_path.Length; i++) {
			moveToTargetThreeWay_path.Add(tempMoveToTargetThreeWay_path[i]);
		}
	}
		
	private void UpdateMoveToTargetThreeWay() {
		moveToTargetThreeWay_timer -= Time.deltaTime;
		if (moveToTargetThreeWay_timer < 0) {
			m_moveType = MonsterMoveType.None;	
		}
			
		bool isMoveNow = monsterAnim.move();
		if (isMoveNow) {
			// If the target has moved more than the allowed distance from the path's last
			// waypoint, the walk is abandoned instead of finishing a stale route.
			if (moveToTargetThreeWay_path.Count > 0 && MyMath.Distance(moveToTargetThreeWay_path[moveToTargetThreeWay_path.Count - 1], attack_target.position) > moveToTargetThreeWay_EndPoint2Target_MaxDist) {
				// 目标点距离
				m_moveType = MonsterMoveType.None;	
				return;
			}
			
			Vector3 moveToPos = new Vector3();
			if (moveToTargetThreeWay_path.Count > 0) {
				moveToPos = moveToTargetThreeWay_path[0];
			}else{
				m_moveType = MonsterMoveType.None;	
				return;
			}
			
			Vector2 moveDiff = Vector2.zero;
			moveDiff.x = moveToPos.x - transform.position.x;
			moveDiff.y = moveToPos.y - transform.position.y;
			moveDiff = moveDiff.normalized * monster.MoveSpeed;
		
			monster.moveHandler.offset_x = moveDiff.x;
			monster.moveHandler.offset_y = moveDiff.y;	
			if (diff_x * monster.getDir() < 0) {
				monster.moveHandler.needTurn = true;	
			}
			
			if (MyMath.Distance(moveToPos, transform.position) < 0.2f) {
				// Waypoints are visited in order and removed within 0.2 units; an emptied list
				// ends the mode on the next frame.
				moveToTargetThreeWay_path.Remove(moveToPos);	
			}
		}
	}
		
	/// <summary>
	/// Same waypoint scheme as the three-way walk toward the target, but the route from
	/// MyAI.moveAroundTargetThreeWay also takes away_dist.
	/// </summary>
	protected void beginMoveAroundTargetThreeWay(float time, float away_dist, float endPoint2Target_MaxDist) {
		if (MonsterMoveType.MoveAroundTargetThreeWay == m_moveType) {
			return;
		}	
		m_moveType = MonsterMoveType.MoveAroundTargetThreeWay;
		
		moveAroundTargetThreeWay_timer = time;
		moveAroundTargetThreeWay_endPoint2Target_MaxDist = endPoint2Target_MaxDist;
		
		if (null == moveAroundTargetThreeWay_path) {
			moveAroundTargetThreeWay_path = new List<Vector3>();
		}else{
			moveAroundTargetThreeWay_path.Clear();
		}
		Vector3[] tempAroundTargetThreeWay_path = MyAI.moveAroundTargetThreeWay(attack_target, transform, away_dist);
		for (int i=0; i<tempAroundTargetThreeWay_path.Length; i++) {
			moveAroundTargetThreeWay_path.Add(tempAroundTargetThreeWay_path[i]);
		}
	}
		
	private void UpdateMoveAroundTargetThreeWay() {
		moveAroundTargetThreeWay_timer -= Time.deltaTime;
		if (moveAroundTargetThreeWay_timer < 0) {
			m_moveType = MonsterMoveType.None;	
		}
			
		bool isMoveNow = monsterAnim.move();
		if (isMoveNow) {
			// Abandons the route once the target is further than the allowed distance from its
			// last waypoint.
			if (moveAroundTargetThreeWay_path.Count > 0 && MyMath.Distance(moveAroundTargetThreeWay_path[moveAroundTargetThreeWay_path.Count - 1], attack_target.position) > moveAroundTargetThreeWay_endPoint2Target_MaxDist) {
				// 目标点距离
				m_moveType = MonsterMoveType.None;	
				return;
			}
			
			Vector3 moveToPos = new Vector3();
			if (moveAroundTargetThreeWay_path.Count > 0) {
				moveToPos = moveAroundTargetThreeWay_path[0];
			}else{
				m_moveType = MonsterMoveType.None;	
				return;
			}
			
			Vector2 moveDiff = Vector2.zero;
			moveDiff.x = moveToPos.x - transform.position.x;
			moveDiff.y = moveToPos.y - transform.position.y;
			moveDiff = moveDiff.normalized * monster.MoveSpeed;
		
			monster.moveHandler.offset_x = moveDiff.x;
			monster.moveHandler.offset_y = moveDiff.y;	
			if (diff_x * monster.getDir() < 0) {
				monster.moveHandler.needTurn = true;	
			}
			
			if (MyMath.Distance(moveToPos, transform.position) < 0.2f) {
				moveAroundTargetThreeWay_path.Remove(moveToPos);	
			}
		}
	}
		
	/// <summary>
	/// Unlike the fixed-destination modes, the step is recomputed from the target's current
	/// position every frame.
	/// </summary>
	protected void beginMoveToTargetYPrefered(float time, int camber, float stop_dist) {
		if (MonsterMoveType.MoveToTargetYPrefered == m_moveType) {
			return;
		}	
		m_moveType = MonsterMoveType.MoveToTargetYPrefered;
		
		moveToTargetYPrefered_timer = time;
		moveToTargetYPrefered_camber = camber;
		moveToTargetYPrefered_stopDist = stop_dist;
	}
		
	private void UpdateMoveToTargetYPrefered() {
		moveToTargetYPrefered_timer -= Time.deltaTime;
		if (moveToTargetYPrefered_timer < 0) {
			m_moveType = MonsterMoveType.None;	
		}
		
		// The stop distance is checked before the animation call, so a monster already close
		// enough never starts the move animation here.
		if (MyMath.Distance(attack_target.position, transform.position) < moveToTargetYPrefered_stopDist) {
			m_moveType = MonsterMoveType.None;	
			return;
		}
			
		bool isMoveNow = monsterAnim.move();
		if (isMoveNow) {
			Vector2 moveDiff = MyAI.moveToTargetYPreferred(attack_target, transform, monster.MoveSpeed, moveToTargetYPrefered_camber);
		
			monster.moveHandler.offset_x = moveDiff.x;
			monster.moveHandler.offset_y = moveDiff.y;	
			// Facing follows the step's own x direction here, not the target's side.
			if (moveDiff.x * monster.getDir() < 0) {
				monster.moveHandler.needTurn = true;	
			}
		}
	}
	
	/// <summary>
	/// Same steering as MoveToTargetYPrefered but with the run animation, speed multiplied by
	/// run_speed_factor and no stop distance, so only the timer ends it.
	/// </summary>
	protected void beginRunToTargetYPrefered(float time, float run_speed_factor, int camber) {
		if (MonsterMoveType.RunToTargetYPrefered == m_moveType) {
			return;
		}	
		m_moveType = MonsterMoveType.RunToTargetYPrefered;
		
		runToTargetYPrefered_timer = time;
		runToTargetYPrefered_camber = camber;
		runToTargetYPrefered_runSpeedFactor = run_speed_factor;
	}
		
	private void UpdateRunToTargetYPrefered() {
		runToTargetYPrefered_timer -= Time.deltaTime;
		if (runToTargetYPrefered_timer < 0) {
			m_moveType = MonsterMoveType.None;	
		}
			
		bool isMoveNow = monsterAnim.run();
		if (isMoveNow) {
			Vector2 moveDiff = MyAI.moveToTargetYPreferred(attack_target, transform, monster.MoveSpeed * runToTargetYPrefered_runSpeedFactor, runToTargetYPrefered_camber);
		
			monster.moveHandler.offset_x = moveDiff.x;
			monster.moveHandler.offset_y = moveDiff.y;	
			if (moveDiff.x * monster.getDir() < 0) {
				monster.moveHandler.needTurn = true;	
			}
			
			// smoke
			runToTargetYPrefered_smokeTimer -= Time.deltaTime;
			if (runToTargetYPrefered_smokeTimer < 0) {
				runToTargetYPrefered_smokeTimer = UnityEngine.Random.Range( 0.15f, 0.3f);
				RpcSpawnSmoke(transform.localPosition);
			}
		}
	}
	
	protected void beginMoveAroundForTargetOneSideAnotherWay(float time, float away_dist, float angle) {
		if (MonsterMoveType.MoveAroundForTargetOneSideAnotherWay == m_moveType) {
			return;
		}	
		m_moveType = MonsterMoveType.MoveAroundForTargetOneSideAnotherWay;
		
		MoveAroundForTargetOneSideAnotherWay_timer = time;
		// Destination is fixed now from MyAI.getAroundForTargetOneSideAnotherWay.
		MoveAroundForTargetOneSideAnotherWay_toPos = MyAI.getAroundForTargetOneSideAnotherWay(attack_target, transform, away_dist, angle);
	}
	
	
	private void UpdateMoveAroundForTargetOneSideAnotherWay() {
		MoveAroundForTargetOneSideAnotherWay_timer -= Time.deltaTime;
		if (MoveAroundForTargetOneSideAnotherWay_timer < 0) {
			m_moveType = MonsterMoveType.None;	
		}
		
		bool isMoveNow = monsterAnim.move();
		if (isMoveNow) {
			Vector2 moveDiff = Vector2.zero;
			moveDiff.x = MoveAroundForTargetOneSideAnotherWay_toPos.x - transform.position.x;
			moveDiff.y = MoveAroundForTargetOneSideAnotherWay_toPos.y - transform.position.y;
			moveDiff = moveDiff.normalized * monster.MoveSpeed;
		
			monster.moveHandler.offset_x = moveDiff.x;
			monster.moveHandler.offset_y = moveDiff.y;	
			if (diff_x * monster.getDir() < 0) {
				monster.moveHandler.needTurn = true;
			}
			
			// Arrival within 0.2 units ends the mode at once.
			if (MyMath.Distance(MoveAroundForTargetOneSideAnotherWay_toPos, transform.position) < 0.2f) {
				m_moveType = MonsterMoveType.None;	
			}
		}
	}
	
	protected void beginMoveAroundForTargetAnotherSide(float time, float away_dist, float angle) {
		if (MonsterMoveType.MoveAroundForTargetAnotherSide == m_moveType) {
			return;
		}	
		m_moveType = MonsterMoveType.MoveAroundForTargetAnotherSide;
		
		MoveAroundForTargetAnotherSide_timer = time;
		// Destination is fixed now from MyAI.getAroundForTargetAnotherSide.
		MoveAroundForTargetAnotherSide_toPos = MyAI.getAroundForTargetAnotherSide(attack_target, transform, away_dist, angle);
	}
	
	
	private void UpdateMoveAroundForTargetAnotherSide() {
		MoveAroundForTargetAnotherSide_timer -= Time.deltaTime;
		if (MoveAroundForTargetAnotherSide_timer < 0) {
			m_moveType = MonsterMoveType.None;	
		}
		
		bool isMoveNow = monsterAnim.move();
		if (isMoveNow) {
			Vector2 moveDiff = Vector2.zero;
			moveDiff.x = MoveAroundForTargetAnotherSide_toPos.x - transform.position.x;
			moveDiff.y = MoveAroundForTargetAnotherSide_toPos.y - transform.position.y;
			moveDiff = moveDiff.normalized * monster.MoveSpeed;
		
			monster.moveHandler.offset_x = moveDiff.x;
			monster.moveHandler.offset_y = moveDiff.y;	
			if (diff_x * monster.getDir() < 0) {
				monster.moveHandler.needTurn = true;
			}
			
			if (MyMath.Distance(MoveAroundForTargetAnotherSide_toPos, transform.position) < 0.2f) {
				m_moveType = MonsterMoveType.None;	
			}
		}
	}
	
	protected void beginMoveToAround(float time, float awayDist, float otherInterval) {
		if (MonsterMoveType.MoveToAround == m_moveType) {
			return;
		}	
		m_moveType = MonsterMoveType.MoveToAround;
		
		MoveToAround_timer = time;
		MoveToAround_awayDist = awayDist;
		MoveToAround_otherInterval = otherInterval;
	}
		
	private void UpdateMoveToAround() {
		MoveToAround_timer -= Time.deltaTime;
		if (MoveToAround_timer < 0) {
			m_moveType = MonsterMoveType.None;	
		}
			
		bool isMoveNow = monsterAnim.move();
		if (isMoveNow) {
			// The step is recomputed each frame by MyAI.moveToAround from the live target, the
			// speed and both stored parameters.
			Vector2 moveDiff = MyAI.moveToAround(attack_target, transform, monster.MoveSpeed, MoveToAround_awayDist, MoveToAround_otherInterval);
	
			monster.moveHandler.offset_x = moveDiff.x;
			monster.moveHandler.offset_y = moveDiff.y;	
			if (diff_x * monster.getDir() < 0) {
				monster.moveHandler.needTurn = true;	
			}
		}
	}
	
	protected void beginMoveAwayTargetXAwayYNear(float time) {
		if (MonsterMoveType.MoveAwayTargetXAwayYNear == m_moveType) {
			return;
		}	
		m_moveType = MonsterMoveType.MoveAwayTargetXAwayYNear;
		
		MoveAwayTargetXAwayYNear_timer = time;
	}
		
	private void UpdateMoveAwayTargetXAwayYNear() {
		MoveAwayTargetXAwayYNear_timer -= Time.deltaTime;
		if (MoveAwayTargetXAwayYNear_timer < 0) {
			m_moveType = MonsterMoveType.None;	
		}
			
		bool isMoveNow = monsterAnim.move();
		if (isMoveNow) {
			// The step comes from MyAI.moveAwayTarget each frame; only the timer ends this mode.
			Vector2 moveDiff = MyAI.moveAwayTarget(attack_target, transform, monster.MoveSpeed);
	
			monster.moveHandler.offset_x = moveDiff.x;
			monster.moveHandler.offset_y = moveDiff.y;	
			if (diff_x * monster.getDir() < 0) {
				monster.moveHandler.needTurn = true;	
			}
		}
	}
	
	/// <summary>
	/// A charge at the target: it runs while the timer is above stopTime and brakes to a halt over
	/// the last stopTime seconds. Once the monster overtakes the target, the timer is refilled with
	/// forwardTime a single time to carry it past.
	/// </summary>
	protected void beginRunToTargetAndForward(float time, float run_speed_factor, float distNotAdjustDir, float forwardTime = 1.0f, float stopTime = 0.5f, float camber = 3) {
		if (MonsterMoveType.RunToTargetAndForward == m_moveType) {
			return;
		}	
		m_moveType = MonsterMoveType.RunToTargetAndForward;
		
		RunToTargetAndForward_needAdjustRunDir = true;
		RunToTargetAndForward_isForward = false;
		RunToTargetAndForward_timer = time;
		RunToTargetAndForward_runSpeedFactor = run_speed_factor;
		RunToTargetAndForward_distNotAdjustRunDir = distNotAdjustDir;
		RunToTargetAndForward_forwardTime = forwardTime;
		RunToTargetAndForward_stopTime = stopTime;
		RunToTargetAndForward_camber = camber;
		
	}
		
	private void UpdateRunToTargetAndForward() {
		RunToTargetAndForward_timer -= Time.deltaTime;
		// Unlike the other modes, expiry returns at once, and being hit also cancels the charge.
		if (RunToTargetAndForward_timer < 0) {
			m_moveType = MonsterMoveType.None;	
			return;
		}
		
		if (monsterAnim.isBeAttacked()) {
			m_moveType = MonsterMoveType.None;	
			return;
		}
		
		bool isStop = false;
		if (RunToTargetAndForward_timer > RunToTargetAndForward_stopTime) {
			// Before the braking window, the step only runs when monsterAnim.run() returns true;
			// inside the window the animation is forced to idle and the step always runs.
			isStop = monsterAnim.run();
		}else{
			monsterAnim.idle();	
			isStop = true;
		}
		
		if (isStop) {
			if (RunToTargetAndForward_needAdjustRunDir) {
				// add relax distance
				if (diff_x_abs < RunToTargetAndForward_distNotAdjustRunDir) {
					RunToTargetAndForward_needAdjustRunDir = false;
				}
				
				RunToTargetAndForward_runDir = attack_target.localPosition - transform.localPosition;
				// With camber 3, an offset of (4, 1) becomes (4, 3) and then (0.8, 0.6), so
				// vertical distance pulls harder on the aim.
				RunToTargetAndForward_runDir.y *= RunToTargetAndForward_camber;
				RunToTargetAndForward_runDir = RunToTargetAndForward_runDir.normalized;
			}
			Vector2 moveDiff = RunToTargetAndForward_runDir * monster.MoveSpeed * RunToTargetAndForward_runSpeedFactor;
			
			// run stop gradually
			if (RunToTargetAndForward_timer < RunToTargetAndForward_stopTime) {
				// Speed falls linearly in the braking window: 0.25s left of a 0.5s stopTime gives
				// half speed.
				moveDiff *= RunToTargetAndForward_timer / RunToTargetAndForward_stopTime;
				
				// During braking the smoke countdown drains five extra times per frame, and puffs
				// are scattered up to 1 unit sideways and 0.3 vertically.
				runToTargetYPrefered_smokeTimer -= Time.deltaTime * 5;
				if (runToTargetYPrefered_smokeTimer < 0) {
					runToTargetYPrefered_smokeTimer = UnityEngine.Random.Range(0.2f, 0.4f);
					
					Vector3 effectPos = transform.localPosition;
					effectPos.x += UnityEngine.Random.Range(-1f, 1f);
					effectPos.y += UnityEngine.Random.Range(-0.3f, 0.3f);
					RpcSpawnSmoke(effectPos);
				}
			}
		
			monster.moveHandler.offset_x = moveDiff.x;
			monster.moveHandler.offset_y = moveDiff.y;	
			// If the step points against the facing the monster turns. Otherwise, a target now
			// behind it means it has passed the target, and the timer is refilled with forwardTime
			// once per charge.
			if (moveDiff.x * monster.getDir() < 0) {
				monster.moveHandler.needTurn = true;	
			}else if (!RunToTargetAndForward_isForward && diff_x * monster.getDir() < 0){
				// 已经靠近，需要再往前冲点
				
				RunToTargetAndForward_isForward = true;
				RunToTargetAndForward_timer = RunToTargetAndForward_forwardTime;
			}
				
			// smoke
			runToTargetYPrefered_smokeTimer -= Time.deltaTime;
			if (runToTargetYPrefered_smokeTimer < 0) {
				runToTargetYPrefered_smokeTimer = UnityEngine.Random.Range( 0.2f, 0.4f);
				RpcSpawnSmoke(transform.localPosition);
			}
		}
	}
		
	/// <summary>
	/// Range(8, 12) over ints gives 8 to 11, so with attack_rate 2 the next interval is 1.6, 1.8,
	/// 2.0 or 2.2s. The skill timer only counts while doSkill is false, so a raised skill flag
	/// pauses it.
	/// </summary>
	protected virtual void attack() {
		attack_timer -= Time.deltaTime;
		if (attack_timer < 0) {
			attack_timer = UnityEngine.Random.Range(8, 12)*attack_rate/10.0f;
			doAttack = true;
		}
		
		if (!doSkill) {
			skill_timer -= Time.deltaTime;
			if (skill_timer < 0) {
				skill_timer = UnityEngine.Random.Range(8, 12)*skill_rate/10.0f;
				doSkill = true;
			}
		}
	}
	
	/// <summary>
	/// Cycles idle, then walk, then a redraw of all three values; the redraw frame itself neither
	/// idles nor moves.
	/// </summary>
	protected virtual void notFoundTarget() {
		if (notFound_idle_time > 0) {
			notFound_idle_time -= Time.deltaTime;
		
			monsterAnim.idle();			
		}else if (notFound_move_time > 0) {
			notFound_move_time -= Time.deltaTime;
			
			bool isMoveNow = monsterAnim.move();
			if (isMoveNow) {
				// The walk uses a fixed angle, so the offset is MoveSpeed times (cos, sin) of it;
				// an angle near ±3.13 walks left.
				monster.moveHandler.offset_x = monster.MoveSpeed * Mathf.Cos(notFound_move_dir);
				monster.moveHandler.offset_y = monster.MoveSpeed * Mathf.Sin(notFound_move_dir);
					
				if (monster.moveHandler.offset_x * monster.getDir() < 0) {
					monster.moveHandler.needTurn = true;	
				}
			}
		}else{
			// Integer ranges give 3 to 7 whole seconds of idle and 1 to 3 seconds of walking.
			notFound_idle_time = UnityEngine.Random.Range(3, 8);
			notFound_move_time = UnityEngine.Random.Range(1, 4);
			notFound_move_dir = UnityEngine.Random.Range(0, 314)/100f;
			if (UnityEngine.Random.Range(0, 2) == 0) {
				notFound_move_dir *= -1;
			}
		}
	}
	
	/// <summary>
	/// Only the Transform changes; attack_target_creature is refreshed on the next retarget tick.
	/// </summary>
	public void setAttackTarget(Transform attack_t) {
		attack_target = attack_t;
	}
	public Transform getAttackTarget() {
		return attack_target;
	}
	
	public void turnToTarget() {
		if (attack_target != null) {
			// Compares local positions, unlike the movement code, which compares world positions.
			float diff_x = attack_target.localPosition.x - transform.localPosition.x;
			if (diff_x * monster.getDir() < 0) {
				monster.moveHandler.needTurn = true;
			}
		}
	}
	
	[ClientRpc]
	protected virtual void RpcSpawnSmoke(Vector3 pos) {
		GameObject effect = ddSystem.effectsMgr.getEffectByName("runningEffect");
		effect.transform.localPosition = pos;
	}
	
	/// <summary>
	/// Places num "smallStoneEffect" instances at the same position, sets each one's speed and
	/// moves it under the stage's temp_objs_layer.
	/// </summary>
	[ClientRpc]
	protected virtual void RpcSpawnSmallStone(Vector3 pos, int num, float stone_speed) {
		for (int i=0; i<num; i++) {
			GameObject effect = ddSystem.effectsMgr.getEffectByName("smallStoneEffect");
			effect.GetComponent<SmallStoneEffect>().SetupStone(stone_speed);
			effect.transform.localPosition = pos;
			effect.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer.transform;
		}
		
	}
	
	// move the monster to other layer
	protected IEnumerator toOtherLayer(float delayTime) {
		yield return new WaitForSeconds(delayTime);
		transform.parent = ddSystem.stageCtrl.cur_stage.other_layer;
	}
	
	/// <summary>
	/// Empty virtual hook with nothing to do in this class.
	/// </summary>
	protected virtual void BeAttackedManyTimes() {
	}
		
	/// <summary>
	/// Caps the forward-dash speed so the dash spans at most 1.5 times the current target distance
	/// over its duration; for example, distance 4 and duration 2 cap the speed at 3, so a speed of
	/// 5 drops to 3.
	/// </summary>
	private void correctDashFontSpeed() {
		// 如果时间设计的过短导致需要瞬移，则需要进行速度修正
		float speed_corrected_by_duration = dist_2_target*1.5f / monster.dashFront_duration;
		if (speed_corrected_by_duration < monster.dashFront_speed) {
			monster.dashFront_speed = speed_corrected_by_duration;
		}
	}

	/// <summary>
	/// Server only. It does nothing for a missing, dead, fallen, boss or immobile monster;
	/// otherwise it spawns the chosen animal prefab on the network at this position, hands it this
	/// monster and idles.
	/// </summary>
	public void becomeAnimals(AnimalType animalType)
	{
		if (!isServer) {
			return;	
		}
		
		if (null == monster) {
			return;				
		}

		// cancel nullify skill
		if (!monster.isAlive) {
			return;	
		}
		// cancel nullify skill

		// 抛弃之后再生成
		if (monster.IsFellDown) {
			return;
		}
		
		// fixed dog not disappear 
		if (monster.m_isBoss)
		{
			return;
		}

		if (monster.MoveSpeed == 0)
		{
			return;
		}

		GameObject mAnimal = null;
		switch(animalType)
		{
			case AnimalType.Dog:
				mAnimal = ddSystem.prefabsInNet.monster_dog_prefab;
				break;

			case AnimalType.Frog:
				mAnimal = ddSystem.prefabsInNet.monster_frog_prefab;
				break;
		}

		if (mAnimal != null)
		{
			GameObject mObj = GameObject.Instantiate(mAnimal) as GameObject;
			mObj.transform.position = transform.position;
			NetworkServer.Spawn(mObj);

			MonsterAnimal components = mObj.GetComponent<MonsterAnimal>();
			components.setup(monster);
			monsterAnim.idle();
		}
	}

	/// <summary>
	/// Identifier for the small-stone RPC, assigned in the static constructor; it must match on
	/// server and clients.
	/// </summary>
	private static int kRpcRpcSpawnSmallStone;

	/// <summary>
	/// Client-side entry point for the small-stone RPC; it reads the position, count and speed in
	/// exactly the order CallRpcSpawnSmallStone writes them.
	/// </summary>
	protected static void InvokeRpcRpcSpawnSmallStone(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcSpawnSmallStone called on server.");
			return;
		}
		((MonsterAI)obj).RpcSpawnSmallStone(reader.ReadVector3(), (int)reader.ReadPackedUInt32(), reader.ReadSingle());
	}

	/// <summary>
	/// Server-side sender; the count is written as a packed uint and read back as an int, and any
	/// change to the argument order must be mirrored in InvokeRpcRpcSpawnSmallStone.
	/// </summary>
	public void CallRpcSpawnSmallStone(Vector3 pos, int num, float stone_speed)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcSpawnSmallStone called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)MonsterAI.kRpcRpcSpawnSmallStone);
		// The netId lets each client route the message to this same MonsterAI instance.
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(pos);
		networkWriter.WritePackedUInt32((uint)num);
		networkWriter.Write(stone_speed);
		base.SendRPCInternal(networkWriter, 0, "RpcSpawnSmallStone");
	}

	/// <summary>
	/// Registers InvokeRpcRpcSpawnSmallStone under kRpcRpcSpawnSmallStone so incoming RPCs with
	/// that id reach it, and registers the behaviour with NetworkCRC under the name "MonsterAI".
	/// </summary>
	static MonsterAI()
	{
		MonsterAI.kRpcRpcSpawnSmallStone = -1132722156;
		NetworkBehaviour.RegisterRpcDelegate(typeof(MonsterAI), MonsterAI.kRpcRpcSpawnSmallStone, new NetworkBehaviour.CmdDelegate(MonsterAI.InvokeRpcRpcSpawnSmallStone));
		NetworkCRC.RegisterBehaviour("MonsterAI", 0);
	}
}
}
