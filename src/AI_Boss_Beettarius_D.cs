/*
 * Drives a boss's AI on the server as a state machine: Update, once PaintingEnd has run, ticks one
 * of five states and, inside them, separate cooldown timers for four attacks. Each attack picks a
 * random hero and fires only when that hero is inside its own distance band. Firing pushes back
 * the other attacks' timers, sets move_target (otherwise refreshed to the nearest hero each
 * second) and often snaps the state to Rest. Below 38% health the boss turns angry: shorter
 * intervals, faster movement and the demon AoE, which leaves a lasting field of random explosions.
 * Smoke and explosion effects reach clients through two ClientRpc methods, with their send and
 * receive stubs kept in the class.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
namespace Solvenex{
	public class AI_Boss_Beettarius_D : BossAI {
		/// <summary>
		/// Update does nothing until PaintingEnd sets this to true.
		/// </summary>
		private bool m_isStart = false;

		private Monster monster;
		private MonsterAnim monsterAnim;
		private DDSystem ddSystem;
		/// <summary>
		/// Once set, every later Update returns at once, so the AI stops for good.
		/// </summary>
		private bool m_isBossDIe = false;
		private enum BeettariusState{
			Ready,
			Rest,
			MoveToTarget,
			MoveAwayTarget,
			RunToTarget
		}
		private BeettariusState m_state;
		/// <summary>
		/// Countdown shared by all states; each state reads it as its own deadline and resets it on
		/// every transition.
		/// </summary>
		private float m_state_timer;

		private float normal_atk_interval = 3f;
		private Transform move_target;
		/// <summary>
		/// Starts at 0, so the first Update past the state switch already picks a nearest hero.
		/// </summary>
		private float reset_move_target_timer;
		private float move_smoke_timer;

		/// <summary>
		/// Counts how long the boss has been blocked without a break while backing away; after 0.5
		/// s it switches to the sidestep mode flagged below.
		/// </summary>
		private float moveAway_blockTimer = 0;
		private bool isMoveAway_blockMove = false;
		private Vector3 moveAway_toPos;
		private float normal_atk_timer;
		/// <summary>
		/// The do* flags arm an attack when its timer runs out and stay set until the range test
		/// passes, so an armed attack waits for a chance instead of being lost.
		/// </summary>
		private bool doNormalAtk = false;
		private Transform normal_atk_target;

		private float sagittarius_atk_interval = 5f;
		private float sagittarius_atk_timer;
		private bool doSagittariusAtk = false;

		private float dash_atk_interval = 7f;
		private float dash_atk_timer;
		private bool doDashAtk= false;
		private Transform dashAtkTarget;

		private float demon_aoe_interval = 6f;
		private float demon_aoe_timer;
		private bool doDemonAoe = false;
		/// <summary>
		/// Once set, UpdateDemonField keeps running from every Update, whatever the state.
		/// </summary>
		private bool is_demon_field = false;
		private float demon_field_timer;

		private bool isAngry = false;
		public ParticleSystem anger_gas;
		public ParticleSystem anger_halo;

		public override void PaintingEnd ()
		{
			base.PaintingEnd ();
			m_isStart = true;
		}
		/// <summary>
		/// Plays attack1 on top of the base start animation.
		/// </summary>
		public override void StartAnim(){
			base.StartAnim ();

			monsterAnim.attack1 ();
		}
		void Start () {
			monster = GetComponent<Monster> ();

			monsterAnim = GetComponent<MonsterAnim> ();

			ddSystem = GameObject.Find ("system").GetComponent<DDSystem> ();

			// Random first delays keep the attacks from firing together: normal 0 to 3 s,
			// sagittarius 2.5 to 7.5 s, dash 3.5 to 10.5 s.
			normal_atk_timer = UnityEngine.Random.Range (0, normal_atk_interval);
			sagittarius_atk_timer = UnityEngine.Random.Range (0.5f, 1.5f) * sagittarius_atk_interval;
			dash_atk_timer = UnityEngine.Random.Range (0.5f, 1.5f) * dash_atk_interval;

			m_state = BeettariusState.Ready;
			// The boss waits at most 20 s in Ready before it engages on its own.
			m_state_timer = 20f;
		}
		void Update () {
			// All decisions are made on the server; clients only see the results through
			// animations and RPCs.
			if (!isServer) {
				return;
			}
			if (!m_isStart) {
				return;
			}
			if (m_isBossDIe) {
				return;
			}
			if (!monster.isAlive) {
				m_isBossDIe = true;
				if (anger_gas != null) {
					anger_gas.Stop ();
				}
				if (anger_halo != null) {
					anger_halo.Stop ();
				}
			}
			// Checked once: the first frame HP drops below 38% of max, e.g. under 38 of 100, the
			// boss turns angry.
			if (!isAngry) {
				if (monster.propertiesInspector.CurrentHp < monster.propertiesInspector.maxHp * 0.38f) {
					isAngry = true;
					// Only three intervals shrink: 3 s becomes 2.7 s, 5 s becomes 4.5 s and 7 s
					// becomes 6.3 s. demon_aoe_interval keeps its value.
					normal_atk_interval *= 0.9f;
					sagittarius_atk_interval *= 0.9f;
					dash_atk_interval *= 0.9f;
					monster.moveSpeed_factor = 1.1f;
					Debug.Log ("boss is angry");
					demon_aoe_timer = 0; //剩余38%生命，检测立刻发射
					anger_gas.Play ();
					anger_halo.Play ();
				}
			}
			switch (m_state) {
			// Ready leaves for Rest in three cases: a hero comes within 12 units horizontally (1 s
			// rest), the boss has taken any damage, or the 20 s timer runs out.
			case BeettariusState.Ready:
				{
					m_state_timer -= Time.deltaTime;
					//-------------如果水平距离小于12，进入准备战斗
					foreach (Hero hero in ddSystem.heros) {
						if (Mathf.Abs (hero.transform.position.x - transform.position.x) < 12) {
							m_state = BeettariusState.Rest;
							m_state_timer = 1;
							break;
						}
					}
					if (monster.propertiesInspector.CurrentHp < monster.propertiesInspector.maxHp) {
						// Here m_state_timer is not reset, so if the hero check above did not set
						// it, Rest starts with whatever is left of the Ready countdown.
						m_state = BeettariusState.Rest;
					} else if (m_state_timer < 0) {
						// The timer is already negative here, so Rest picks its next move on the
						// next frame.
						m_state = BeettariusState.Rest;
					} 
				}
				break;
			case BeettariusState.Rest:
				{
					// Rest stands still; only the three attack checks below can end it early.
					monsterAnim.idle ();
					m_state_timer -= Time.deltaTime;
					if (m_state_timer < 0) {
						if (move_target != null) {
							float dis = MyMath.Distance (transform.position, move_target.position);
							// Too close (under 1), or a dash armed and the target under 5 away,
							// makes the boss back off. The dash needs more than 7 units to fire,
							// so backing off makes room for it.
							if (dis < 1 || doDashAtk && dis < 5) {
								m_state = BeettariusState.MoveAwayTarget;
							} else {
								m_state = BeettariusState.MoveToTarget;	
							}
							
							m_state_timer = UnityEngine.Random.Range (2f, 5f);
						}
					}
					if (move_target != null) {
						// The MyMath.DistanceYHalf check runs every frame, even before the timer
						// runs out, and overrides the choice above.
						float dis_y_half = MyMath.DistanceYHalf (transform.position, move_target.position);
						if (dis_y_half < 2.2f) {
							m_state = BeettariusState.MoveAwayTarget;
							m_state_timer = UnityEngine.Random.Range (0.5f, 2);
						}
					}
					UpdateNormalAtk ();
					UpdateSagittariusAtk ();
					UpdateDashAtk ();
					if (isAngry) {
						UpdateDemonAoe ();
					}
				}
				break;
			case BeettariusState.MoveToTarget:
				{
					UpdateMoveToTarget ();
					UpdateNormalAtk ();
					UpdateSagittariusAtk ();
					UpdateDashAtk ();
					if (isAngry) {
						UpdateDemonAoe ();
					}
				}
				break;
			case BeettariusState.MoveAwayTarget:
				{
					UpdateMoveAwayTarget ();
					UpdateNormalAtk ();
					UpdateSagittariusAtk ();
					UpdateDashAtk ();
					if (isAngry) {
						UpdateDemonAoe ();
					}
				}
				break;
			// While charging, only the dash logic runs; the other attacks and the demon AoE wait.
			case BeettariusState.RunToTarget:
				{
					UpdateRunToTarget ();
					UpdateDashAtk ();
				}
				break;
			}
			reset_move_target_timer -= Time.deltaTime;
			if (reset_move_target_timer < 0) {
				// Retargeting is paused during a charge so move_target cannot move off the dash
				// target. The timer stays negative meanwhile, so retargeting happens on the first
				// frame after the charge ends.
				if (m_state != BeettariusState.RunToTarget) {
					reset_move_target_timer = 1;
					Transform near_hero = MyAI.getNearestTransform (ddSystem.stageCtrl.cur_stage.hero_layer, transform);
					if (null != near_hero) {
						move_target = near_hero;
					}
				}
			}
			if (is_demon_field) {
				UpdateDemonField ();
			}
		} 

		/// <summary>
		/// Walks toward move_target with vertical error weighted five times. It stops into Rest
		/// when the MyMath.DistanceYHalf value falls below 2. It backs off when the target is
		/// nearly straight above or below (x under 1, y over 0.5).
		/// </summary>
		private void UpdateMoveToTarget(){
			if (move_target == null) {
				return;
			}
			m_state_timer -= Time.deltaTime;
			// The state switches to Rest but the method does not return, so this frame still
			// moves.
			if (m_state_timer < 0) {
				m_state = BeettariusState.Rest;
				m_state_timer = UnityEngine.Random.Range (0.5f, 1.5f);
			}
			float hero_dis_y_half = MyMath.DistanceYHalf (transform.position, move_target.position);
			float dis_abs_x = Mathf.Abs (move_target.position.x - transform.position.x);
			float dis_abs_y = Mathf.Abs (move_target.position.y - transform.position.y);
			if (hero_dis_y_half < 2) {
				m_state = BeettariusState.Rest;
				m_state_timer = UnityEngine.Random.Range (0.5f, 1);
				return;
			}
			if (dis_abs_x < 1 && dis_abs_y > 0.5f) {
				m_state = BeettariusState.MoveAwayTarget;
				m_state_timer = UnityEngine.Random.Range (0.5f, 1);
				isMoveAway_blockMove = false;
				return;
			} 
			bool is_can_move = monsterAnim.move ();
			if (is_can_move) {
				Vector3 dif = move_target.position - transform.position;
				// With y weighted five times, a target at (+4, +1) gives a direction of (4, 5)
				// before normalizing, so the boss lines up vertically before it closes in.
				dif.y *= 5;
				// When a side is blocked, the vertical part is replaced to push the boss back
				// toward the y band from -1 to 1, e.g. at y = -2 it heads up with dif.y = 4.
				if (!monster.moveHandler.canLeft || !monster.moveHandler.canRight) {
					if (transform.position.y < -1) {
						dif.y = 4;
					} else if (transform.position.y > 1) {
						dif.y = -4;
					}
				}
				dif = dif.normalized * monster.MoveSpeed; 
				monster.moveHandler.offset_x = dif.x;
				monster.moveHandler.offset_y = dif.y;
				// Sets needTurn when the move runs against the current facing, so the boss faces
				// its direction of travel.
				if (dif.x * monster.getDir () < 0) {
					monster.moveHandler.needTurn = true;
				}
				move_smoke_timer -= Time.deltaTime;
				if (move_smoke_timer < 0) {
					move_smoke_timer = UnityEngine.Random.Range (0.1f, 0.2f);
					Vector3 pos = transform.position;
					pos.x += UnityEngine.Random.Range (-0.5f, 0.5f);
					pos.y += UnityEngine.Random.Range (-0.3f, 0.2f);
					// Smoke puffs every 0.1 to 0.2 s are sent to clients with a small random
					// offset under the feet.
					CallRpcSpawnSmoke (pos);
				}
			}
		}
		/// <summary>
		/// Backs away from move_target at 1.5 times MoveSpeed while still facing it. It ends in
		/// Rest when the timer runs out or the target is more than 5 away.
		/// </summary>
		private void UpdateMoveAwayTarget(){
			if (move_target == null) {
				return;
			}
			// Only a block lasting 0.5 s without a break switches to sidestep mode; any unblocked
			// frame resets the count.
			if (!isMoveAway_blockMove && monster.moveHandler.isBlock ()) {
				moveAway_blockTimer += Time.deltaTime;
				if (moveAway_blockTimer > 0.5f) {
					isMoveAway_blockMove = true;
					m_state_timer = UnityEngine.Random.Range (2f, 4f);
				}
			} else {
				moveAway_blockTimer = 0;
			}
			m_state_timer -= Time.deltaTime;
			if (m_state_timer < 0) {
				m_state = BeettariusState.Rest;
				m_state_timer = UnityEngine.Random.Range (0.5f, 1.5f);
				isMoveAway_blockMove = false;
				return;
			}

			float hero_dis = MyMath.Distance (transform.position, move_target.position);
			if (hero_dis > 5) {
				m_state = BeettariusState.Rest;
				m_state_timer = UnityEngine.Random.Range (0.5f, 1.5f);
				isMoveAway_blockMove = false;
				return;
			}
			bool is_can_move = monsterAnim.move ();
			if (is_can_move) {
				Vector3 target_pos = move_target.position;
				if (isMoveAway_blockMove) {
					// In sidestep mode the reference point moves 5 units sideways. Because the
					// offset is negated below, a boss at x > 20 escapes to the left and any other
					// boss escapes to the right.
					if (transform.position.x > 20) {
						target_pos.x += 5; 
					} else {
						target_pos.x -= 5; 
					}
				}
				Vector3 dif = target_pos - transform.position;
				// Makes |dif.x| at least |dif.y| with the sign of x kept, e.g. (0.5, 2) becomes
				// (2, 2), then (2, 3) after the y scaling, so the retreat always has a real
				// sideways part.
				if (Mathf.Abs (dif.x) < Mathf.Abs (dif.y)) {
					if (dif.x > 0) {
						dif.x = Mathf.Abs (dif.y);
					} else {
						dif.x = -Mathf.Abs (dif.y);
					}
				}
				dif.y *= 1.5f;
				dif = dif.normalized * monster.MoveSpeed * 1.5f; 
				// Only x is negated: the boss moves sideways away from the point, while y still
				// moves it toward the target's height.
				monster.moveHandler.offset_x = -1 * dif.x;
				monster.moveHandler.offset_y = dif.y;
				// The turn test uses the un-negated dif.x, so the boss turns to face the target
				// and backpedals.
				if (dif.x * monster.getDir () < 0) {
					monster.moveHandler.needTurn = true;
				}
				move_smoke_timer -= Time.deltaTime;
				if (move_smoke_timer < 0) {
					move_smoke_timer = UnityEngine.Random.Range (0.1f, 0.2f);
					Vector3 pos = transform.position;
					pos.x += UnityEngine.Random.Range (-0.5f, 0.5f);
					pos.y += UnityEngine.Random.Range (-0.3f, 0.2f);
					CallRpcSpawnSmoke (pos);
				}
			}
		}
		/// <summary>
		/// Charges at dashAtkTarget at 2.5 times MoveSpeed. The charge ends in Rest on timeout, on
		/// overshoot, or when a hit animation interrupts it. UpdateDashAtk, which runs alongside,
		/// starts the actual dashAttack when the boss is close enough.
		/// </summary>
		private void UpdateRunToTarget(){
			if (dashAtkTarget == null) {
				m_state = BeettariusState.Rest;
				m_state_timer = 1;
				return;
			}
			m_state_timer -= Time.deltaTime;
			if (m_state_timer < 0) {
				m_state = BeettariusState.Rest;
				m_state_timer = UnityEngine.Random.Range (1f, 2f);
			}
			//BOSS是否冲过了头
			float dis_target = dashAtkTarget.position.x - transform.position.x;
			// A negative product means the target is now behind the facing direction, so the
			// charge has passed it.
			if (dis_target * monster.getDir () < 0) {
				m_state = BeettariusState.Rest;
				m_state_timer = UnityEngine.Random.Range (1f, 2f);
				return;
			}
			bool can_run = monsterAnim.run ();
			if (can_run) {
				Vector3 rate = dashAtkTarget.position - transform.position;
				// Vertical error is weighted three times here, less than the walk's five, so the
				// charge stays mostly horizontal.
				rate.y *= 3;
				if (!monster.moveHandler.canLeft || !monster.moveHandler.canRight) {
					if (transform.position.y < -1) {
						rate.y = 4;
					} else if (transform.position.y > 1) {
						rate.y = -4;
					}
				}
				rate = rate.normalized * monster.MoveSpeed * 2.5f; 
				monster.moveHandler.offset_x = rate.x;
				monster.moveHandler.offset_y = rate.y;
				if (rate.x * monster.getDir () < 0) {
					monster.moveHandler.needTurn = true;
				}
				move_smoke_timer -= Time.deltaTime;
				if (move_smoke_timer < 0) {
					// The smoke interval is shorter than when walking (0.03 to 0.1 s), so the
					// charge leaves a denser trail.
					move_smoke_timer = UnityEngine.Random.Range (0.03f, 0.1f);
					Vector3 pos = transform.position;
					pos.x += UnityEngine.Random.Range (-0.5f, 0.5f);
					pos.y += UnityEngine.Random.Range (-0.3f, 0.2f);
					CallRpcSpawnSmoke (pos);
				}
			}
			//-------被打断
			if (!monsterAnim.isNotInState ("beAttackedA") 
				|| !monsterAnim.isNotInState ("beAttackedB") 
				|| !monsterAnim.isNotInState ("beKnockedDown")) {
				m_state = BeettariusState.Rest;
				m_state_timer = UnityEngine.Random.Range (1f, 2f);
			}
		}
		private void UpdateNormalAtk(){
			//--------------attack0
			normal_atk_timer -= Time.deltaTime;
			// Armed by the timer. It fires only when the random hero is 2 to 4.5 units away
			// horizontally and within 0.5 vertically.
			if (normal_atk_timer < 0) {
				doNormalAtk = true;
			}
			if (doNormalAtk) {
				if (monsterAnim.isCanAtk ()) {
					Creature hero = getRandomHero();
					if (hero != null) { 
						if (hero.isAlive) {
							float hero_dis_x = Mathf.Abs (transform.position.x - hero.transform.position.x);
							float hero_dis_y = Mathf.Abs (transform.position.y - hero.transform.position.y);
							if (hero_dis_x < 4.5f && hero_dis_x > 2 && hero_dis_y < 0.5f) {
								doNormalAtk = false;
								normal_atk_timer = UnityEngine.Random.Range (0.8f, 1.2f) * normal_atk_interval;
								// Each attack delays the others by a random amount so two attacks
								// do not start back to back.
								sagittarius_atk_timer += UnityEngine.Random.Range (0.5f, 1f);
								dash_atk_timer += UnityEngine.Random.Range (0.5f, 1f);
								demon_aoe_timer += UnityEngine.Random.Range (0.5f, 1f);
								monsterAnim.attack0 ();
								turnToTarget (hero.transform);
								move_target = hero.transform;
								normal_atk_target = hero.transform;
								//--50%概率马上进入反击准备
								if (UnityEngine.Random.Range (0, 10) < 5) {
									m_state = BeettariusState.Rest;
									m_state_timer = UnityEngine.Random.Range (0.5f, 1.5f);
								} 
							}
						}
					}
				}
			}
			// During the forward dash of attack0, the dash direction follows the target's height
			// every frame, and forward speed drops to 0 within 1.5 units so the boss does not pass
			// through the hero.
			if (normal_atk_target != null) {
				if (monster.isDashFont) {
					if (!monsterAnim.isNotInState ("attack0")) {
						//---实时根据玩家的位置更新dir
						Vector2 dir_p = Vector2.zero;
						dir_p.x = monster.getDir ();
						dir_p.y = normal_atk_target.position.y - transform.position.y;
						monster.dash_dir = dir_p;
						float dis = MyMath.Distance (transform.position, normal_atk_target.position);
						if (dis < 1.5f) {
							monster.dashFront_speed = 0;
						}
					}
				}
			}
		}
		private void UpdateSagittariusAtk(){
			sagittarius_atk_timer -= Time.deltaTime;
			if (sagittarius_atk_timer < 0) {
				doSagittariusAtk = true;
			}
			if (doSagittariusAtk) {
				if (monsterAnim.isCanAtk ()) {
					Creature hero = getRandomHero();
					if (hero != null) { 
						if (hero.isAlive) {
							float hero_dis_x = Mathf.Abs (transform.position.x - hero.transform.position.x);
							float hero_dis_y = Mathf.Abs (transform.position.y - hero.transform.position.y);
							// Sagittarius uses a farther band than the normal attack: 3 to 8 units
							// horizontally and within 0.5 vertically. It pushes back the other
							// timers by 1 to 2 s instead of 0.5 to 1 s.
							if (hero_dis_x < 8 && hero_dis_x > 3 && hero_dis_y < 0.5f) {
								doSagittariusAtk = false;
								sagittarius_atk_timer = UnityEngine.Random.Range (0.8f, 1.2f) * sagittarius_atk_interval;
								normal_atk_timer += UnityEngine.Random.Range (1f, 2f);
								dash_atk_timer += UnityEngine.Random.Range (1f, 2f);
								demon_aoe_timer += UnityEngine.Random.Range (1f, 2f);
								monsterAnim.attack1 ();
								turnToTarget (hero.transform);
								move_target = hero.transform;
								//--50%概率马上进入反击准备
								if (UnityEngine.Random.Range (0, 10) < 5) {
									m_state = BeettariusState.Rest;
									m_state_timer = UnityEngine.Random.Range (0.5f, 1.5f);
								} 
							}
						}
					}
				}
			}
		}
		private void UpdateDashAtk(){
			dash_atk_timer -= Time.deltaTime;
			if (dash_atk_timer < 0) {
				doDashAtk = true;
			}
			if (doDashAtk) {
				if (monsterAnim.isCanAtk ()) {
					Creature hero = getRandomHero();
					if (hero != null) { 
						if (hero.isAlive) {
							float hero_dis = MyMath.Distance (transform.position, hero.transform.position);
							float hero_dis_y = Mathf.Abs (transform.position.y - hero.transform.position.y);
							// Needs more than 7 units of distance and a vertical gap under a
							// quarter of it. At distance 8, for example, the vertical gap must be
							// under 2.
							if (hero_dis > 7 && hero_dis / 4f > hero_dis_y) {
								doDashAtk = false;
								dash_atk_timer = UnityEngine.Random.Range (0.8f, 1.2f) * dash_atk_interval;
								normal_atk_timer += UnityEngine.Random.Range (0.5f, 1f);
								sagittarius_atk_timer += UnityEngine.Random.Range (0.5f, 1f);
								demon_aoe_timer += UnityEngine.Random.Range (0.5f, 1f);
								turnToTarget (hero.transform);
								move_target = hero.transform;
								dashAtkTarget = hero.transform;
								// Switches to RunToTarget for 4 to 6 s and starts the run
								// animation through the monster's attack RPC.
								m_state = BeettariusState.RunToTarget;
								m_state_timer = UnityEngine.Random.Range (4f, 6f);
								monster.CallRpcDoAttack ("run");
							}
						}
					}
				}
			}
			// Checked each frame while the run animation plays: within 4.5 units in total or 3
			// horizontally, the charge turns into dashAttack and the boss rests 1 to 2 s.
			if (dashAtkTarget != null && !monsterAnim.isNotInState ("run")) {
				//------------------距离够近，停止冲撞
				float hero_dis = MyMath.Distance (transform.position, dashAtkTarget.position);
				float hero_dis_x = Mathf.Abs (transform.position.x - dashAtkTarget.position.x);
				if (hero_dis < 4.5f || hero_dis_x < 3) {
					monsterAnim.dashAttack ();
					m_state = BeettariusState.Rest;
					m_state_timer = UnityEngine.Random.Range (1f, 2f);
				}
			}
			// Same height tracking as attack0, with a tighter 1.2 stop distance during
			// dashAttack's forward dash.
			if (dashAtkTarget != null) {
				if (monster.isDashFont) {
					if (!monsterAnim.isNotInState ("dashAttack")) {
						//---实时根据玩家的位置更新dir
						Vector2 dir_p = Vector2.zero;
						dir_p.x = monster.getDir ();
						dir_p.y = dashAtkTarget.position.y - transform.position.y;
						monster.dash_dir = dir_p;
						float dis = MyMath.Distance (transform.position, dashAtkTarget.position);
						if (dis < 1.2f) {
							monster.dashFront_speed = 0;
						}
					}
				}
			}

		}
		/// <summary>
		/// Only called while angry. The first call after turning angry arms it at once, since
		/// demon_aoe_timer is set to 0.
		/// </summary>
		private void UpdateDemonAoe(){
			demon_aoe_timer -= Time.deltaTime;
			if (demon_aoe_timer < 0) {
				doDemonAoe = true;
			}
			if (doDemonAoe) {
				if (monsterAnim.isCanSkill ()) {
					int hero_count = ddSystem.heros.Count;
					// Picks from ddSystem.heros, not from the hero layer that getRandomHero uses.
					// A hero within 4 units in total and 1.5 vertically triggers the skill
					// animation.
					int k = UnityEngine.Random.Range (0, hero_count);
					Hero hero = ddSystem.heros [k];
					if (hero != null) { 
						if (hero.isAlive) {
							float hero_dis = MyMath.Distance (hero.transform.position, transform.position);
							float hero_dis_y = Mathf.Abs (transform.position.y - hero.transform.position.y);
							if (hero_dis < 4f && hero_dis_y < 1.5f) {
								doDemonAoe = false;
								// Becoming angry does not shrink demon_aoe_interval, so this
								// cooldown stays at 4.8 to 7.2 s.
								demon_aoe_timer = UnityEngine.Random.Range (0.8f, 1.2f) * demon_aoe_interval;
								normal_atk_timer += UnityEngine.Random.Range (0.5f, 1f);
								sagittarius_atk_timer += UnityEngine.Random.Range (0.5f, 1f);
								dash_atk_timer += UnityEngine.Random.Range (0.5f, 1f);
								monsterAnim.skill ();
								turnToTarget (hero.transform);
								move_target = hero.transform;
								//--50%概率马上进入反击准备
								if (UnityEngine.Random.Range (0, 10) < 5) {
									m_state = BeettariusState.Rest;
									m_state_timer = UnityEngine.Random.Range (0.5f, 1.5f);
								} 
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Cached from the boss's own damage object by BeginDemonAoe and then applied by
		/// RpcCastDemonExplode.
		/// </summary>
		private int demon_power_explode_damage;
		private void EvtBeginDemonAoe(){
			StartCoroutine (BeginDemonAoe ());
		}
		/// <summary>
		/// Places eight explosions in a ring around the boss, mirrored by its facing: 2.5 units to
		/// the front and back, and 1.3 units at the sides, above and below. After a first 0.1 s
		/// wait they come in groups {0}, {1,2}, {3,4}, {5,6}, {7}, spaced 0.1 s apart.
		/// </summary>
		IEnumerator BeginDemonAoe(){
			int dir = monster.getDir ();
			Vector3[] effect_pos = new Vector3[8];
			effect_pos [0] = new Vector3(2.5f * dir,  0) + transform.position ;
			effect_pos [1] = new Vector3(1.3f * dir,  0.7f)  + transform.position ;
			effect_pos [2] = new Vector3(1.3f * dir,  -0.7f)  + transform.position ;
			effect_pos [3] = new Vector3(0,  1.3f)  + transform.position ;
			effect_pos [4] = new Vector3(0,  -1.3f)  + transform.position ;
			effect_pos [5] = new Vector3(-1.3f * dir,  0.7f)  + transform.position ;
			effect_pos [6] = new Vector3(-1.3f * dir,  -0.7f)  + transform.position ;
			effect_pos [7] = new Vector3(-2.5f * dir,  0)  + transform.position ;
			yield return new WaitForSeconds (0.1f);
			//-------------创建爆炸特效
			for (int i = 0; i < 8; i++) {
				GameObject effect_o = ddSystem.effectsMgr.getEffectByName("demon_power_explode");
				effect_o.transform.position = effect_pos[i];
				DamageInfo d_info = effect_o.transform.FindChild ("noumenon/damageObject").GetComponent<DamageInfo> ();
				DamageInfo d_info_boss = transform.FindChild ("noumenon/damageObject").GetComponent<DamageInfo> ();
				// Each explosion deals the same damage as the boss's own damage object and gets
				// the enemy damage tag.
				d_info.damage = d_info_boss.damage;
				d_info.tag = "eDamage_collider";
				demon_power_explode_damage = d_info_boss.damage;
				//-------------爆炸有快有慢
				if (i == 0 || i == 2 || i == 4 || i == 6 || i == 7) {
					yield return new WaitForSeconds (0.1f);
				}
			}
			//-------------创建恶魔之力
			if (!is_demon_field) {
				is_demon_field = true;
				demon_field_timer = 3; //三秒后正式开始
			}
		}
		/// <summary>
		/// After the first 3 s, this casts an explosion every 0.5 to 2 s at a random alive hero,
		/// offset up to 2 units horizontally and 1 vertically, with the RPC so every client shows
		/// it.
		/// </summary>
		private void UpdateDemonField(){
			if (!is_demon_field) {
				return;
			}
			demon_field_timer -= Time.deltaTime;
			if (demon_field_timer < 0) {
				demon_field_timer = UnityEngine.Random.Range (0.5f, 2);
				Creature hero = getRandomHero ();
				if (hero != null) {
					Vector3 explode_pos = hero.transform.position;
					explode_pos.x += UnityEngine.Random.Range (-2f, 2f);
					explode_pos.y += UnityEngine.Random.Range (-1f, 1f);
					CallRpcCastDemonExplode (explode_pos);
				}
			}
		}
		[ClientRpc]
		void RpcCastDemonExplode(Vector3 explode_pos){
			GameObject effect_o = ddSystem.effectsMgr.getEffectByName("demon_power_explode");
			Vector3 pos = explode_pos;
			// The explosion is placed 0.1 below the given point.
			pos.y -= 0.1f;
			effect_o.transform.position = pos;
			DamageInfo d_info = effect_o.transform.FindChild ("noumenon/damageObject").GetComponent<DamageInfo> ();
			d_info.damage = demon_power_explode_damage;
			d_info.tag = "eDamage_collider";
		}
		/// <summary>
		/// Draws random children of the hero layer with replacement, for at most six tries, and
		/// returns the first alive one. It returns null if none of those draws finds one, even when
		/// a living hero exists.
		/// </summary>
		private Creature getRandomHero(){
			Creature find_creature = null;
			int j = 0;
			while (true) {
				int count = ddSystem.stageCtrl.cur_stage.hero_layer.childCount;
				int k = UnityEngine.Random.Range (0, count);
				// Random.Range(0, 0) returns 0, so an empty layer is skipped here instead of
				// calling GetChild.
				if (ddSystem.stageCtrl.cur_stage.hero_layer.childCount > 0) {
					Transform hero = ddSystem.stageCtrl.cur_stage.hero_layer.GetChild (k);
					if (hero != null) {
						Creature creature = hero.GetComponent<Creature> ();
						if (creature.isAlive) {
							find_creature = creature;
							break;
						}
					}
				}
				j++;
				if (j > 5) {
					break;
				}
			}
			return find_creature;
		}
		private void turnToTarget(Transform target){
			if (target != null) {
				// Compares localPosition, not the world positions used elsewhere in the class.
				float hero_dis = target.localPosition.x - transform.localPosition.x;
				if (hero_dis * monster.getDir () < 0) {
					monster.moveHandler.needTurn = true;
				}
			}
		}
		/// <summary>
		/// Runs the base boss death, then the monster's own die.
		/// </summary>
		public override void BossDie(){
			base.BossDie ();
			monster.die ();
		}
		[ClientRpc]
		void RpcSpawnSmoke(Vector3 pos){
			// Runs on clients only: places the pooled running-smoke effect at the position sent by
			// the server.
			GameObject smoke = ddSystem.effectsMgr.getEffectByName ("runningEffect");
			smoke.transform.localPosition = pos;
		}

		/// <summary>
		/// RPC ids, set in the static constructor, that link each sent message to its Invoke
		/// handler.
		/// </summary>
		private static int kRpcRpcCastDemonExplode;
		private static int kRpcRpcSpawnSmoke;

		/// <summary>
		/// Receive side: rejects the call unless a client is active, then reads the Vector3 the
		/// sender wrote and runs the RPC body.
		/// </summary>
		protected static void InvokeRpcRpcCastDemonExplode(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError("RPC RpcCastDemonExplode called on server.");
				return;
			}
			((AI_Boss_Beettarius_D)obj).RpcCastDemonExplode(reader.ReadVector3());
		}

		protected static void InvokeRpcRpcSpawnSmoke(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError("RPC RpcSpawnSmoke called on server.");
				return;
			}
			((AI_Boss_Beettarius_D)obj).RpcSpawnSmoke(reader.ReadVector3());
		}

		/// <summary>
		/// Send side: allowed only on an active server. It writes a two-short header, the RPC id
		/// and this object's netId, then the position, in the order the Invoke handler reads them,
		/// and sends on channel 0.
		/// </summary>
		public void CallRpcCastDemonExplode(Vector3 explode_pos)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError("RPC Function RpcCastDemonExplode called on client.");
				return;
			}
			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)2);
			networkWriter.WritePackedUInt32((uint)AI_Boss_Beettarius_D.kRpcRpcCastDemonExplode);
			networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
			networkWriter.Write(explode_pos);
			base.SendRPCInternal(networkWriter, 0, "RpcCastDemonExplode");
		}

		/// <summary>
		/// Same message layout as CallRpcCastDemonExplode, with the smoke RPC id.
		/// </summary>
		public void CallRpcSpawnSmoke(Vector3 pos)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError("RPC Function RpcSpawnSmoke called on client.");
				return;
			}
			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)2);
			networkWriter.WritePackedUInt32((uint)AI_Boss_Beettarius_D.kRpcRpcSpawnSmoke);
			networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
			networkWriter.Write(pos);
			base.SendRPCInternal(networkWriter, 0, "RpcSpawnSmoke");
		}

		/// <summary>
		/// Runs once before the class is first used. It binds each RPC id to its Invoke handler, so
		/// incoming messages reach the right method on this type.
		/// </summary>
		static AI_Boss_Beettarius_D()
		{
			AI_Boss_Beettarius_D.kRpcRpcCastDemonExplode = 1248520204;
			NetworkBehaviour.RegisterRpcDelegate(typeof(AI_Boss_Beettarius_D), AI_Boss_Beettarius_D.kRpcRpcCastDemonExplode, new NetworkBehaviour.CmdDelegate(AI_Boss_Beettarius_D.InvokeRpcRpcCastDemonExplode));
			AI_Boss_Beettarius_D.kRpcRpcSpawnSmoke = -1050015490;
			NetworkBehaviour.RegisterRpcDelegate(typeof(AI_Boss_Beettarius_D), AI_Boss_Beettarius_D.kRpcRpcSpawnSmoke, new NetworkBehaviour.CmdDelegate(AI_Boss_Beettarius_D.InvokeRpcRpcSpawnSmoke));
			NetworkCRC.RegisterBehaviour("AI_Boss_Beettarius_D", 0);
		}
	}
}
