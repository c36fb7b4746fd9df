/*
 * Runs a networked boss fight in which a king rides a tank pushed by three drudgery figures toward
 * the heroes. Start caches animators and places the heroes. StartAnim plays a timed intro
 * coroutine, and PaintingEnd sets isStart so that Update begins. In Update every instance steers
 * the camera, and only the server advances the timer-driven boss_state machine: move, dash, stop,
 * spawn soldiers, volleys of fire, then move again. BossDie goes through an RPC to the TankBreak,
 * KingFrightened and KingDie states. The isBreak and isHeroDie flags reach clients through
 * dirty-bit serialization.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex{


/// <summary>
/// Each timed state sets its own timer when entered, counts it down by Time.deltaTime, and on
/// expiry switches state and cross-fades the animations for the next step.
/// </summary>
public class GoblinKing_AI : BossAI{

	public GoblinKing_state boss_state;

	public Transform king;
	public Transform tank;
	public Transform drudgery0;
	public Transform drudgery1;
	public Transform drudgery2;


	private Animator king_animator;
	private Animator tank_animator;
	private Animator drudgery0_animator;
	private Animator drudgery1_animator;
	private Animator drudgery2_animator;



	// Use this for initialization
	void Start () {
		// These animator references are used by every coroutine and state, so the five transforms
		// must be assigned before Start runs.
		king_animator = king.GetComponent<Animator>();
		tank_animator = tank.GetComponent<Animator>();
		drudgery0_animator = drudgery0.GetComponent<Animator>();
		drudgery1_animator = drudgery1.GetComponent<Animator>();
		drudgery2_animator = drudgery2.GetComponent<Animator>();
		// The game object named "system" must exist, because hero lists, stage layers and the soul
		// pool are all reached through ddSystem.
		ddSystem = GameObject.Find ("system").GetComponent<DDSystem> ();
		soldiers = new List<Monster> ();
		run_tips = Camera.main.transform.FindChild ( "ui_run" ).gameObject;
		foreach (Hero hero in ddSystem.heros) {
			hero.setToNextStageParam (1.5f,new Vector3 (Random.Range(1.8f,2.2f),Random.Range(-1.7f,-1.3f), 0), false);
			hero.changeDir (1);
		}
		// The king starts at x scale 1 (facing the drudgery); kingToHero flips it to -1.
		kingToDrudgery ();
	}

	/// <summary>
	/// Intro cutscene with no fight logic: it alternates king poses, turns him to the heroes and
	/// back, shocks the drudgery and ends on "fire". It takes 1.5×4 + 1.0 + 0.3 + 1.0 + 0.3 = 8.6
	/// seconds.
	/// </summary>
	IEnumerator BeforeBossPainting(){
		king_animator.Play ("fire");
		tank_animator.Play ("idle");
		drudgery0_animator.Play ("idle");
		drudgery1_animator.Play ("idle");
		drudgery2_animator.Play ("idle");
		yield return new WaitForSeconds (1.5f);
		king_animator.CrossFade ("angry",0.1f);
		yield return new WaitForSeconds (1.5f);
		king_animator.CrossFade ("fire",0.1f);
		yield return new WaitForSeconds (1.5f);
		king_animator.CrossFade ("angry",0.1f);
		yield return new WaitForSeconds (1.5f);
		kingToHero ();
		king_animator.CrossFade ("discover",0.1f);
		yield return new WaitForSeconds (1.0f);
		kingToDrudgery ();
		king_animator.CrossFade ("angry",0.1f);
		yield return new WaitForSeconds (0.3f);
		drudgery0_animator.CrossFade ("shocked",0.1f);
		drudgery1_animator.CrossFade ("shocked",0.1f);
		drudgery2_animator.CrossFade ("shocked",0.1f);
		yield return new WaitForSeconds (1.0f);
		kingToHero ();
		yield return new WaitForSeconds (0.3f);
		king_animator.CrossFade ("fire",0.1f);
	}

	[Server]
	IEnumerator startDiscover(){
		Debug.Log ("startDiscover");
		king_animator.CrossFade ("discover",0.1f);
		drudgery0_animator.CrossFade ("shocked",0.1f);
		drudgery1_animator.CrossFade ("shocked",0.1f);
		drudgery2_animator.CrossFade ("shocked",0.1f);
		yield return new WaitForSeconds (1.5f);
		kingToDrudgery ();
		yield return new WaitForSeconds (0.5f);
		king_animator.CrossFade ("fire",0.1f);
		yield return new WaitForSeconds (1.0f);
		drudgery0_animator.CrossFade ("push",0.1f);
		drudgery1_animator.CrossFade ("push",0.1f);
		drudgery2_animator.CrossFade ("push",0.1f);
		tank_animator.CrossFade ("move",0.1f);
		yield return new WaitForSeconds (0.3f);
		kingToHero ();
		isStart = true;
		start_timer = 3.0f;
		tankSpeed = 2.0f;
	}



	public override void StartAnim(){
		base.StartAnim ();
		// The intro runs as a coroutine, so StartAnim returns at once and the animations advance
		// over the following frames.
		StartCoroutine(BeforeBossPainting ());
	}

	/// <summary>
	/// Starts the fight on this instance. Update does nothing until isStart is true. tankSpeed
	/// begins at 2 and then ramps toward tank_move_speed in the Start state.
	/// </summary>
	public override void PaintingEnd(){
		base.PaintingEnd ();
		drudgery0_animator.CrossFade ("push",0.1f);
		drudgery1_animator.CrossFade ("push",0.1f);
		drudgery2_animator.CrossFade ("push",0.1f);
		tank_animator.CrossFade ("move",0.1f);
		isStart = true;
		start_timer = 3.0f;
		tankSpeed = 2.0f;
	}

	void Update(){
		if (!isStart) {
			return;
		}

		// Camera follow runs on every instance, server or client, but stops once the tank is
		// broken or all heroes are dead. It takes the x-span of local heroes and sets the follow
		// offset to boss minus span centre, shifted left by 7 while moving, 8 while dashing,
		// otherwise 6.
		if (!isBreak && !isHeroDie) {
			Vector3 minLoc = new Vector3 (2147483647, 0);
			Vector3 maxLoc = new Vector3 (-2147483647, 0);
			foreach (var hero in ddSystem.heros) {				
				if (hero.isLocalPlayer == true) {
					Vector3 loc = hero.transform.localPosition;
					if (loc.x < minLoc.x) {
						minLoc.x = loc.x;
					}
					if (loc.x > maxLoc.x) {
						maxLoc.x = loc.x;
					}
				}
			}
			Vector3 centerLoc = (minLoc + maxLoc) / 2; 
			Vector2 offest = (Vector2)(transform.localPosition - centerLoc);
			if (boss_state == GoblinKing_state.Move) {
				offest.x -= 7.0f;
			} else if (boss_state == GoblinKing_state.Move_2_Dash || boss_state == GoblinKing_state.Dash) {
				offest.x -= 8.0f;
			} else {
				offest.x -= 6.0f;
			}
			Camera.main.GetComponent<CameraCtrl> ().follow_offset = offest;
		}
		// Everything below is server-only. Clients get only the synced flags and whatever
		// RpcTankBreak sets.
		if (!isServer) {
			return;
		}
		// 剧情阶段判断
		{
			// Each of these two checks fires once per change, because NetworkisHeroDie updates
			// isHeroDie before the next frame. All heroes dead disables the "noumenon" collider; a
			// revival re-enables it and resumes from Rest after 1 second.
			if (isHeroDie == false && ddSystem.isHerosDie ()) {
				NetworkisHeroDie = true;
				boss_state = GoblinKing_state.HeroDie;
				hero_die_timer = 1.0f;				
				transform.FindChild ("noumenon").GetComponent<BoxCollider2D> ().enabled = false;
			}
			if (isHeroDie == true && ddSystem.isHerosDie () == false) {
				NetworkisHeroDie = false;
				boss_state = GoblinKing_state.Rest;
				rest_timer = 1.0f;
				transform.FindChild ("noumenon").GetComponent<BoxCollider2D> ().enabled = true;
			}
		}

		switch (boss_state) {
		case GoblinKing_state.Start:
			if (run_tips.activeSelf == false) {
				run_tips.SetActive (true);
			}
			if (tankSpeed < tank_move_speed) {
				// The tank accelerates at half of tank_move_speed per second. For example, with
				// tank_move_speed 4 and the initial 2, it reaches 4 after 2/(4×0.5) = 1 second.
				// The last step can overshoot the cap slightly.
				tankSpeed += tank_move_speed * Time.deltaTime * 0.5f;
			}
			moveTank ();
			start_timer -= Time.deltaTime;
			if (start_timer < 0) {
				boss_state = GoblinKing_state.Move;
				// The integer overload of Random.Range excludes the upper bound, so a move phase
				// lasts 7, 8 or 9 seconds.
				move_timer = Random.Range (7, 10);
			}
			break;
		case GoblinKing_state.Move:
			if (run_tips.activeSelf == false) {
				run_tips.SetActive (true);
			}
			if (tankSpeed < tank_move_speed) {
				tankSpeed += tank_move_speed * Time.deltaTime * 0.5f;
			}
			moveTank ();
			move_timer -= Time.deltaTime;
			if (move_timer < 0) {
				boss_state = GoblinKing_state.Move_2_Dash;
				move_2_dash_timer = 0.8f;
				// The 0.8 second Move_2_Dash keeps the current speed while the king plays
				// "excited", and only then does the dash begin.
				king_animator.CrossFade ("excited",0.2f);
			}
			break;
		case GoblinKing_state.Move_2_Dash: 
			moveTank ();
			move_2_dash_timer -= Time.deltaTime;
			if (move_2_dash_timer < 0) {
				boss_state = GoblinKing_state.Dash;
				dash_timer = Random.Range (5.0f, 7.0f);
				drudgery0_animator.CrossFade ("pushHeavily",0.2f);
				drudgery1_animator.CrossFade ("pushHeavily",0.2f);
				drudgery2_animator.CrossFade ("pushHeavily",0.2f);
			}
			break;
		case GoblinKing_state.Dash:
			// Dash acceleration is 0.35 × tank_dash_speed per second, so from zero it needs about
			// 2.9 seconds to reach full dash speed.
			if (tankSpeed < tank_dash_speed) {
				tankSpeed += tank_dash_speed * Time.deltaTime * 0.35f;
			}
			moveTank ();
			dash_timer -= Time.deltaTime;
			if (dash_timer < 0) {
				boss_state = GoblinKing_state.Dash_2_Stop;
				king_animator.CrossFade ("idle",0.1f);
			}
			break;
		case GoblinKing_state.Dash_2_Stop:
			// The tank brakes at tank_dash_speed per second, so from full dash it stops within
			// about one second. A negative value is clamped to 0 on entering Stop.
			tankSpeed -= tank_dash_speed * Time.deltaTime;
			if (tankSpeed < 0) {
				boss_state = GoblinKing_state.Stop;
				stop_timer = 1.0f;
				tankSpeed = 0;
				tank_animator.CrossFade ("idle",0.1f);
				drudgery0_animator.CrossFade ("exhausted",0.1f);
				drudgery1_animator.CrossFade ("exhausted",0.1f);
				drudgery2_animator.CrossFade ("exhausted",0.1f);
			} else {
				moveTank ();
			}
			break;
		case GoblinKing_state.Stop:
			if (run_tips.activeSelf == true) {
				run_tips.SetActive (false);
			}
			stop_timer -= Time.deltaTime;
			if (stop_timer < 0) {
				boss_state = GoblinKing_state.Rest;
				rest_timer = 1.5f;
				kingToDrudgery ();
				king_animator.CrossFade ("idle",0.1f);
				// A stop always yields one soldier and one shooter through bornSoldiers, plus more
				// in Nightmare mode. Rest and King_Angry then add further units.
				bornSoldiers ();
			}
			break;
		case GoblinKing_state.Rest:
			rest_timer -= Time.deltaTime;
			if (rest_timer < 0) {
				boss_state = GoblinKing_state.King_Angry;
				king_angry_timer = 3.5f;
				king_animator.CrossFade ("silence",0.1f);
				// The extra berserker appears only when more than one hero is present.
				if (ddSystem.heros.Count > 1) {
					bornSoldier (goblin_berserker_prefab);
				}
			}
			break;
		case GoblinKing_state.King_Angry:
			king_angry_timer -= Time.deltaTime;
			if (king_angry_timer < 0) {
				boss_state = GoblinKing_state.Angry_Over;
				angry_over_timer = 0.5f;
				kingToHero ();
				bornSoldier (goblin_shooter_prefab);
				bornSoldier (goblin_soldier_prefab);
			}
			break;
		case GoblinKing_state.Angry_Over:
			angry_over_timer -= Time.deltaTime;
			if (angry_over_timer < 0) {
				boss_state = GoblinKing_state.Order_2_Fire;
				order_2_fire_timer = 1;
				// The Move state always ends with move_timer below zero. A positive move_timer
				// therefore means an axe hit cut the move phase short, and that gives a 2–3 shot
				// volley. A completed move gives 4–5 shots.
				if (move_timer > 0) {
					fire_count = Random.Range (2, 4);
				} else {
					fire_count = Random.Range (4, 6);
				}
				kingToHero ();
			}
			break;
		case GoblinKing_state.Order_2_Fire:
			order_2_fire_timer -= Time.deltaTime;
			if (order_2_fire_timer < 0) {
				boss_state = GoblinKing_state.Fire;
				fire_timer = 0.8f;
				king_animator.CrossFade ("fire",0.1f);
			}
			break;
		case GoblinKing_state.Fire:
			fire_timer -= Time.deltaTime;
			if (fire_timer < 0) {
				// The count is decremented after each shot. For example, fire_count 3 gives Order
				// (1 s), Fire, Order (4 s), Fire, Order (4 s), Fire, then Fire_Over. The tank
				// "fire" animation at the end of this block plays once per shot.
				fire_count--;
				if (fire_count > 0) {
					boss_state = GoblinKing_state.Order_2_Fire;
					order_2_fire_timer = 4;
					drudgery0_animator.CrossFade ("fire",0.1f);
					drudgery1_animator.CrossFade ("fire",0.1f);
					drudgery2_animator.CrossFade ("fire",0.1f);
				} else {
					boss_state = GoblinKing_state.Fire_Over;
					fire_over_timer = 1.5f;
				}
				tank_animator.CrossFade ( "fire", 0.1f );
			}
			break;
		case GoblinKing_state.Fire_Over:
			fire_over_timer -= Time.deltaTime;
			if (fire_over_timer < 0) {
				boss_state = GoblinKing_state.Fire_Over_2_Ready_Move;
				fire_over_2_ready_move_timer = 1f;
				kingToDrudgery ();
				king_animator.CrossFade ("angry",0.1f);
			}
			break;
		case GoblinKing_state.Fire_Over_2_Ready_Move:
			fire_over_2_ready_move_timer -= Time.deltaTime;
			if (fire_over_2_ready_move_timer < 0) {
				boss_state = GoblinKing_state.Ready_Move;
				ready_move_timer = 1.5f;
				drudgery0_animator.CrossFade ("shocked",0.1f);
				drudgery1_animator.CrossFade ("shocked",0.1f);
				drudgery2_animator.CrossFade ("shocked",0.1f);
			}
			break;
		case GoblinKing_state.Ready_Move:
			ready_move_timer -= Time.deltaTime;
			if (ready_move_timer < 0) {
				boss_state = GoblinKing_state.Move;
				move_timer = Random.Range (7, 10);
				kingToHero ();
				king_animator.CrossFade ("excited",0.1f);
				tank_animator.CrossFade ("move",0.1f);
			}
			break;
		case GoblinKing_state.TankBreak:
			if (run_tips.activeSelf == true) {
				run_tips.SetActive (false);
			}
			// While breaking, the camera frames the rightmost local hero, with the boss 3 units
			// further offset, instead of the moving-state offsets.
			Vector3 maxLoc = new Vector3 (-2147483647, 0);
			foreach (var hero in ddSystem.heros) {				
				if (hero.isLocalPlayer == true) {
					Vector3 loc = hero.transform.localPosition;
					if (loc.x > maxLoc.x) {
						maxLoc.x = loc.x;
					}
				}
			}
			Vector2 offest = (Vector2)(transform.localPosition - maxLoc);
			offest.x -= 3f;
			Camera.main.GetComponent<CameraCtrl> ().follow_offset = offest;

			tank_break_timer -= Time.deltaTime;
			if (tank_break_timer < 0) {
				boss_state = GoblinKing_state.KingFrightened;
				king_frightened_timer = 1.5f;
				king_animator.CrossFade ("shocked",0.1f);
				drudgery0_animator.CrossFade ("shocked",0.1f);
				drudgery1_animator.CrossFade ("shocked",0.1f);
				drudgery2_animator.CrossFade ("shocked",0.1f);
			}
			break;
		case GoblinKing_state.KingFrightened:
			king_frightened_timer -= Time.deltaTime;
			if (king_frightened_timer < 0) {
				boss_state = GoblinKing_state.KingDie;
				// After 6.1 seconds of the drudgery being knocked down, the state moves to
				// Destroy. No case handles Destroy, so the machine stops there.
				king_die_timer = 6.1f;
				drudgery0_animator.CrossFade ("beKnockedDown",0.1f);
				drudgery1_animator.CrossFade ("beKnockedDown",0.1f);
				drudgery2_animator.CrossFade ("beKnockedDown",0.1f);
			}
			break;
		case GoblinKing_state.KingDie:
			king_die_timer -= Time.deltaTime;
			if (king_die_timer < 0) {
				boss_state = GoblinKing_state.Destroy;
				king_animator.CrossFade ("die",0.1f);
				CallRpcHeroWin ();
				DropSoul ();
			}
			break;
		case GoblinKing_state.HeroDie:
			hero_die_timer -= Time.deltaTime;
			if (hero_die_timer < 0) {
				// 搜索全部玩家
				{
					// The nearest hero decides the ending. If it is farther than 9 units, the tank
					// closes in at speed 3 until a hero is within 7 units. The gap between 9 and 7
					// means the tank travels at least 2 units before it stops.
					float minDis = 2147483647f;
					foreach (var hero in ddSystem.heros) {				
						if (MyMath.Distance (hero.transform.position, transform.position) < minDis) {
							minDis = MyMath.Distance (hero.transform.position, transform.position);
						}
					}
					if (minDis > 9.0f) {
						boss_state = GoblinKing_state.HeroDie_GetClose;
						king_animator.CrossFade ("idle",0.1f);
						drudgery0_animator.CrossFade ("push",0.1f);
						drudgery1_animator.CrossFade ("push",0.1f);
						drudgery2_animator.CrossFade ("push",0.1f);
						tank_animator.CrossFade ("move",0.1f);
					} else {
						boss_state = GoblinKing_state.HeroDie_Over;
						king_animator.CrossFade ("excited",0.1f);
						drudgery0_animator.CrossFade ("fire",0.1f);
						drudgery1_animator.CrossFade ("fire",0.1f);
						drudgery2_animator.CrossFade ("fire",0.1f);
						tank_animator.CrossFade ("idle",0.1f);
						heroDie ();
					}
				}	
			}
			break;
		case GoblinKing_state.HeroDie_GetClose:
			tankSpeed = 3.0f;
			moveTank ();
			{
				float minDis = 2147483647f;
				foreach (var hero in ddSystem.heros) {				
					if (MyMath.Distance (hero.transform.position, transform.position) < minDis) {
						minDis = MyMath.Distance (hero.transform.position, transform.position);
					}
				}
				if (minDis < 7.0f) {
					boss_state = GoblinKing_state.HeroDie_Over;
					king_animator.CrossFade ("excited",0.1f);
					drudgery0_animator.CrossFade ("fire",0.1f);
					drudgery1_animator.CrossFade ("fire",0.1f);
					drudgery2_animator.CrossFade ("fire",0.1f);
					tank_animator.CrossFade ("idle",0.1f);
					heroDie ();
				}
			}
			break;
		case GoblinKing_state.HeroDie_Over:
			break;
		}
		// Soldier cleanup and the blocked-attack timer run every server frame, whatever the state.
		UpdateSoldiers ();
	}

	/// <summary>
	/// Each loop runs once, so the base spawn is one soldier and one shooter. Nightmare difficulty
	/// adds one soldier, one shooter and one berserker, for five in all.
	/// </summary>
	void bornSoldiers(){
		for (int i = 0; i < 1; i++) {
			bornSoldier (goblin_soldier_prefab);
		}
		for (int i = 0; i < 1; i++) {
			bornSoldier (goblin_shooter_prefab);
		}

		// for nightmare
		if (GameDifficultyMode.getSingleton ().Mode == GameDifficultyMode.DifficultyMode.Nightmare) {
			bornSoldier (goblin_soldier_prefab);
			bornSoldier (goblin_shooter_prefab);
			bornSoldier (goblin_berserker_prefab);
		}
	}

	/// <summary>
	/// Server-side spawn: the unit aims at the nearest transform in the current stage's hero layer
	/// and drops no items or souls. It sits in the monster layer 16 local units toward negative x,
	/// the tank's direction of travel, with a random y offset in [-2, 4). It is then tracked in
	/// soldiers and spawned on clients.
	/// </summary>
	void bornSoldier(GameObject prefab){
		GameObject soldier = GameObject.Instantiate( prefab);
		Transform target = MyAI.getNearestTransform ( ddSystem.stageCtrl.cur_stage.hero_layer, soldier.transform );
		soldier.GetComponent<MonsterAI> ().setAttackTarget ( target );
		soldier.GetComponent<Monster> ().m_isDropThings = false;
		soldier.transform.parent = ddSystem.stageCtrl.cur_stage.monster_layer;
		Vector3 loc = transform.localPosition;
		loc.x -= 16;
		loc.y += UnityEngine.Random.Range ( -2f, 4f);
		soldier.transform.localPosition = loc;
		soldiers.Add ( soldier.GetComponent<Monster> () );
		soldier.GetComponent<Monster> ().m_dropSoulNum = 0;	
		NetworkServer.Spawn ( soldier );
	}

	void UpdateSoldiers(){
		// delete arrived soilders
		Monster notArrive = null;
		// Only the first soldier found within 3.3 units of the boss is removed and destroyed per
		// frame. Remove with a null argument leaves the list unchanged when none is close.
		foreach (var item in soldiers) {
			if (item != null && MyMath.Distance ( item.transform.position, this.transform.position ) < 3.3f) {
				notArrive = item;
				break;
			}
		}
		soldiers.Remove ( notArrive );
		if (null != notArrive  ) {
			Object.Destroy ( notArrive.gameObject );
		}

		// for animation, sometimes enemy go straight to tank rather than stop!
		foreach (var item in soldiers) {
			// soldier_atk_timer is shared and drained once per blocked soldier. With two blocked
			// soldiers it drains twice as fast, yet only the soldier that hits zero attacks, and
			// then the 2 second wait restarts.
			if (item != null && item.moveHandler.isBlock () ) {
				soldier_atk_timer -= Time.deltaTime;
				if (soldier_atk_timer < 0) {
					soldier_atk_timer = 2;
					item.GetComponent<MonsterAnim> ().attack0 ();
				}
			}
		}
		// After the tank breaks, one tracked soldier per frame is marked not alive and sent
		// through HardValueHandle. Its entry is removed even if the object is already gone, so the
		// list empties one entry per frame.
		if (isBreak == true && soldiers.Count != 0) {
			Monster monster = soldiers [0];
			if (monster != null) {
				monster.NetworkisAlive = false;
				monster.HardValueHandle (1, -1, new Vector3 (-1, 0), 1, 10);
			}
 			soldiers.Remove (monster);
		}
	}

	public void axeCollideHero(){
		// Any axe hit quarters the current speed, for example 8 to 2. From a moving or dashing
		// state it forces braking, so the Dash_2_Stop deceleration starts from the reduced value.
		tankSpeed = tankSpeed / 4;
		if (boss_state == GoblinKing_state.Move_2_Dash
			|| boss_state == GoblinKing_state.Dash
			|| boss_state == GoblinKing_state.Move
		) {
			boss_state = GoblinKing_state.Dash_2_Stop;
		}
	}
		
	public override void BossDie(){
		base.BossDie ();
		// base.BossDie runs first, then the server broadcasts the break so every client switches
		// to TankBreak.
		CallRpcTankBreak ();
	}

	[ClientRpc]
	public void RpcTankBreak(){	
		// Sets the synced isBreak flag, which also stops the camera follow in Update and starts
		// the soldier purge in UpdateSoldiers. The collider is disabled so the broken tank no
		// longer receives hits.
		NetworkisBreak = true;
		boss_state = GoblinKing_state.TankBreak;
		tank_break_timer = 1.5f;
		tank_animator.CrossFade ("break",0.1f);
		transform.FindChild ("noumenon").GetComponent<BoxCollider2D> ().enabled = false;
	}

	public bool isTankBroken(){
		return isBreak;
	}

	[ClientRpc]
	void RpcHeroWin(){
	}

	/// <summary>
	/// Drops souls around a point 7 units left of and 0.5 above the boss, and only on the server.
	/// Each of m_dropSoulNum small souls drops with probability m_dropSoulProb percent, since
	/// Random.Range(0, 100) gives 0–99 (prob 30 drops about 30%). Every big soul drops.
	/// </summary>
	void DropSoul(){
		Monster monster = this.GetComponent<Monster> ();
		Vector3 loc = transform.position;
		loc.x -= 7;
		loc.y += 0.5f;
		if (true == base.isServer && 0 != monster.m_dropSoulNum) {
			for (int var = 0; var < monster.m_dropSoulNum; var++) {
				int dropProb = Random.Range ( 0, 100 );
				if (dropProb < monster.m_dropSoulProb) {
					Soul soul = ddSystem.soulMgr.GetSoul ();
					Vector3 temLoc = loc;
					temLoc.x += Random.Range ( -2f, 2f );
					temLoc.y += Random.Range ( -1f, 1f );
					// Each soul is scattered ±2 in x and ±1 in y, activated, and given a random
					// velocity. It is then spawned on clients, and CallRpcDrop is sent after the
					// spawn.
					soul.transform.position = temLoc;
					soul.gameObject.SetActive( true );
					DropEntity dropEntity = soul.GetComponent<DropEntity> ();
					float speedx = UnityEngine.Random.Range ( -6f, 6f );
					float speedy = UnityEngine.Random.Range ( -3f, 3f );
					dropEntity.SetSpeed ( speedx, speedy );
					NetworkServer.Spawn ( soul.gameObject );
					dropEntity.CallRpcDrop ();
				}
			}
		}


		if (true == base.isServer && 0 != monster.m_dropBigSoulNum) {
			for (int var = 0; var < monster.m_dropBigSoulNum; var++) {
				Soul soul = ddSystem.soulMgr.GetBigSoul ();;
				Vector3 temLoc = loc;
				temLoc.x += Random.Range ( -2f, 2f );
				temLoc.y += Random.Range ( -1f, 1f );
				soul.transform.position = temLoc;
				soul.gameObject.SetActive( true );
				DropEntity dropEntity = soul.GetComponent<DropEntity> ();
				float speedx = UnityEngine.Random.Range ( -6f, 6f );
				float speedy = UnityEngine.Random.Range ( -3f, 3f );
				dropEntity.SetSpeed ( speedx, speedy );
				NetworkServer.Spawn ( soul.gameObject );
				dropEntity.CallRpcDrop ();
			}
		}
	}

	void heroDie(){
	}

	/// <summary>
	/// Only the x scale is changed, so the king's y and z scale are preserved when he turns.
	/// </summary>
	void kingToDrudgery (){
		Vector3 scale = king.localScale;
		scale.x = 1;
		king.localScale = scale;
	}

	void kingToHero(){
		Vector3 scale = king.localScale;
		scale.x = -1;
		king.localScale = scale;
	}

	void moveTank(){
		// Starts from a very large value so that the first hero sets the minimum.
		float minDis = 2147483647f;
		foreach (var hero in ddSystem.heros) {				
			if (MyMath.Distance (hero.transform.position, transform.position) < minDis) {
				minDis = MyMath.Distance (hero.transform.position, transform.position);
			}
		}
		Vector3 loc = transform.localPosition;
		// The tank moves toward negative x, faster the farther the nearest hero is. For example,
		// tankSpeed 2 and a nearest hero 20 units away give 2 × (1 + 20/40) = 3 units per second.
		loc.x -= tankSpeed * Time.deltaTime * (1 + minDis/40);
		transform.localPosition = loc;
	}

	void UNetVersion(){}
	/// <summary>
	/// The setter goes through SetSyncVar with dirty bit 1, which OnSerialize and OnDeserialize use
	/// to find isBreak. Assigning the field directly would not mark it for sending.
	/// </summary>
	public bool NetworkisBreak
	{
		get {
			return isBreak;
		}
		[param: In]
		set {
			base.SetSyncVar<bool> (value, ref this.isBreak, 1u);
		}
	}
	/// <summary>
	/// Dirty bit 2 identifies isHeroDie in the serialization mask.
	/// </summary>
	public bool NetworkisHeroDie
	{
		get {
			return isHeroDie;
		}
		[param: In]
		set {
			base.SetSyncVar<bool> (value, ref this.isHeroDie, 2u);
		}
	}
	/// <summary>
	/// Receive-side handler registered for the RpcTankBreak id. It runs the method only when a
	/// client is active, and otherwise logs an error.
	/// </summary>
	protected static void InvokeRpcRpcTankBreak(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError ("RPC RpcTankBreak called on server.");
		}
		else
		{
			((GoblinKing_AI)obj).RpcTankBreak ();
		}
	}
	protected static void InvokeRpcRpcHeroWin(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError ("RPC RpcHeroWin called on server.");
		}
		else
		{
			((GoblinKing_AI)obj).RpcHeroWin ();
		}
	}
	/// <summary>
	/// Server-only sender: it writes a header, the RpcTankBreak id and this object's netId, then
	/// sends the message to clients. Calling it without an active server only logs an error.
	/// </summary>
	public void CallRpcTankBreak()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError ("RPC Function RpcTankBreak called on client.");
		}
		else
		{
			NetworkWriter value = new NetworkWriter ();
			value.Write ((short)0);
			value.Write ((short)2);
			value.WritePackedUInt32 ((uint)GoblinKing_AI.kRpcRpcTankBreak);
			value.Write (this.GetComponent<NetworkIdentity> ().netId);
			this.SendRPCInternal (value, 0, "RpcTankBreak");
		}
	}
	/// <summary>
	/// Builds the message the same way as CallRpcTankBreak but with the RpcHeroWin id.
	/// </summary>
	public void CallRpcHeroWin()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError ("RPC Function RpcHeroWin called on client.");
		}
		else
		{
			NetworkWriter value = new NetworkWriter ();
			value.Write ((short)0);
			value.Write ((short)2);
			value.WritePackedUInt32 ((uint)GoblinKing_AI.kRpcRpcHeroWin);
			value.Write (this.GetComponent<NetworkIdentity> ().netId);
			this.SendRPCInternal (value, 0, "RpcHeroWin");
		}
	}
	/// <summary>
	/// Registers both RPC ids with their handler delegates when the type first loads, so incoming
	/// calls can be dispatched to this class.
	/// </summary>
	static GoblinKing_AI ()
	{
		GoblinKing_AI.kRpcRpcTankBreak = 679630086;
		NetworkBehaviour.RegisterRpcDelegate (typeof(GoblinKing_AI), GoblinKing_AI.kRpcRpcTankBreak, new NetworkBehaviour.CmdDelegate (GoblinKing_AI.InvokeRpcRpcTankBreak));
		GoblinKing_AI.kRpcRpcHeroWin = -1757812589;
		NetworkBehaviour.RegisterRpcDelegate (typeof(GoblinKing_AI), GoblinKing_AI.kRpcRpcHeroWin, new NetworkBehaviour.CmdDelegate (GoblinKing_AI.InvokeRpcRpcHeroWin));
		NetworkCRC.RegisterBehaviour ("GoblinKing_AI", 0);
	}
	/// <summary>
	/// A full update writes both flags in declaration order. A partial update writes the dirty mask
	/// once, before the first changed flag, followed only by the changed flags, and writes the mask
	/// alone when neither changed. OnDeserialize must read in the same order.
	/// </summary>
	public override bool OnSerialize (NetworkWriter writer, bool forceAll)
	{
		bool baseResult = base.OnSerialize (writer, forceAll);
		bool result;
		bool flag;
		if (forceAll)
		{
			writer.Write (this.isBreak);
			writer.Write (this.isHeroDie);
			result = true;
		} else {		
			flag = false;
			if ((base.syncVarDirtyBits & 1u) != 0u)
			{
				if (!flag)
				{
					writer.WritePackedUInt32 (base.syncVarDirtyBits);
					flag = true;
				}
				writer.Write (this.isBreak);
			}
			if ((base.syncVarDirtyBits & 2u) != 0u)
			{
				if (!flag)
				{
					writer.WritePackedUInt32 (base.syncVarDirtyBits);
					flag = true;
				}
				writer.Write (this.isHeroDie);
			}
			if (!flag)
			{
				writer.WritePackedUInt32 (base.syncVarDirtyBits);
			}
			result = (flag || baseResult);
		}
		return result;
	}
	public override void OnDeserialize (NetworkReader reader, bool initialState)
	{
		base.OnDeserialize (reader, initialState);
		if (initialState)
		{
			this.isBreak = reader.ReadBoolean ();
			this.isHeroDie = reader.ReadBoolean ();
			return;
		}
		// The mask bits match the setters: 1 means an isBreak value follows, 2 means isHeroDie
		// follows, and both can be present.
		int num = (int)reader.ReadPackedUInt32 ();
		if ((num & 1) != 0)
		{
			this.isBreak = reader.ReadBoolean ();
		}
		if ((num & 2) != 0)
		{
			this.isHeroDie = reader.ReadBoolean ();
		}
	}

	/// <summary>
	/// Synced from server to clients. Writes should go through NetworkisBreak so the change is
	/// sent.
	/// </summary>
	[SyncVar]
	private bool isBreak;
	[SyncVar]
	private bool isHeroDie;

	private DDSystem ddSystem;

	/// <summary>
	/// Local, not synced: each instance sets it in PaintingEnd or startDiscover to let Update run.
	/// </summary>
	private bool isStart;

	/// <summary>
	/// Current tank speed in local units per second before the distance factor in moveTank. The
	/// states ramp it, brake it, and axeCollideHero quarters it.
	/// </summary>
	private float tankSpeed;

	private float start_timer;

	private float move_timer;
	private float move_2_dash_timer;
	private float dash_timer;
	private float stop_timer;
	private float rest_timer;
	private float king_angry_timer;
	private float angry_over_timer;
	private float order_2_fire_timer;
	private float fire_timer;
	/// <summary>
	/// Remaining shots in the current volley, set in Angry_Over and decremented at the end of each
	/// Fire.
	/// </summary>
	private int fire_count  ;
	private float fire_over_timer;
	private float fire_over_2_ready_move_timer;
	private float ready_move_timer;
	private float tank_break_timer;
	private float king_frightened_timer;
	private float king_die_timer;
	private float hero_die_timer;

	public float tank_move_speed;
	public float tank_dash_speed;
	public int tank_axe_damage;
	public int tank_bomb_damage;

	private GameObject run_tips;
	private List<Monster> soldiers;

	public GameObject goblin_soldier_prefab;
	public GameObject goblin_shooter_prefab;
	public GameObject goblin_berserker_prefab;
	/// <summary>
	/// One timer shared by all blocked soldiers, not one per soldier.
	/// </summary>
	private float soldier_atk_timer;

	private static int kRpcRpcTankBreak;
	private static int kRpcRpcHeroWin;

	/// <summary>
	/// States of the server machine in Update. Destroy and HeroDie_Over have no transitions out,
	/// and TankBreak is entered only through RpcTankBreak.
	/// </summary>
	public enum GoblinKing_state{
		Start, 
		Move,
		Move_2_Dash,
		Dash,
		Dash_2_Stop,
		Stop,
		Rest,
		King_Angry,
		Angry_Over,
		Order_2_Fire,
		Fire,
		Fire_Over,
		Fire_Over_2_Ready_Move,
		Ready_Move,
		TankBreak,
		KingFrightened,
		KingDie,
		Destroy,
		HeroDie,
		HeroDie_GetClose,
		HeroDie_Over
	}
}

}
