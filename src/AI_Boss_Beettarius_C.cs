/*
 * Drives a boss monster on the server. It idles in Ready until a hero comes near, a 20 s timer
 * runs out or it takes damage. After that it cycles between resting, closing in on the nearest
 * hero and backing away from it. Outside Ready, four attack routines (normal, sagittarius, jump,
 * and, below 38% health, a demon AoE) each count down a timer, fire when a random hero is in
 * range, and push the other timers back. Smoke puffs and demon-field explosions reach clients
 * through two ClientRpc methods, whose send and receive halves are paired by ids registered in the
 * static constructor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
	public class AI_Boss_Beettarius_C : BossAI {

		/// <summary>
		/// Started when the boss turns angry and stopped, where assigned, when it dies.
		/// </summary>
		public ParticleSystem anger_gas;
		public ParticleSystem anger_halo;

		/// <summary>
		/// Set by PaintingEnd; Update does nothing until then.
		/// </summary>
		bool m_isStart = false;
		bool isAngry = false;
		/// <summary>
		/// Latches once monster.isAlive goes false, so Update returns early from the next frame on.
		/// </summary>
		bool m_isBossDIe = false;
		Monster monster = null;
		MonsterAnim monsterAnim = null;
		DDSystem ddSystem = null;

		/// <summary>
		/// Base seconds between attack attempts. The first three are cut by 10% on turning angry (3
		/// becomes 2.7, 5 becomes 4.5); the demon AoE interval stays 6.
		/// </summary>
		float normal_atk_interval = 3;
		float sagittarius_atk_interval = 5;
		float jump_atk_interval = 5;
		float demon_aoe_interval = 6;

		/// <summary>
		/// Attacks are checked only in the last three states; Ready is the wait before combat.
		/// </summary>
		enum BeettariusState
		{
			Ready,
			Rest,
			MoveToTarget,
			MoveAwayTarget,
		}
		BeettariusState m_state = BeettariusState.Ready;
		/// <summary>
		/// Time left in the current state; each transition sets a fresh value.
		/// </summary>
		float m_state_timer = 0;
		Transform move_target = null;
		/// <summary>
		/// Starts at 0, so the first active frame picks a move target; after that it is refreshed
		/// once per second.
		/// </summary>
		float reset_move_target_timer = 0;
		float move_smoke_timer = 0;
		/// <summary>
		/// Seconds spent blocked while backing away; past 0.5 s, isMoveAway_blockMove switches on.
		/// </summary>
		float moveAway_blockTimer = 0;
		bool isMoveAway_blockMove = false;
		Vector3 moveAway_toPos = Vector3.zero;

		float normal_atk_timer = 0;
		/// <summary>
		/// Each do flag latches true when its timer runs out and stays true until the attack fires,
		/// so a due attack waits for its range condition instead of being dropped.
		/// </summary>
		bool doNormalAtk = false;
		/// <summary>
		/// Kept after attack0 fires so UpdateNormalAtk can steer the dash toward it.
		/// </summary>
		Transform normal_atk_target = null;

		float sagittarius_atk_timer = 0;
		bool doSagittariusAtk = false;

		float jump_atk_timer = 0;
		bool doJumpAtk = false;
		Transform jumpAtkTarget = null;

		float demon_aoe_timer = 0;
		bool doDemonAoe = false;

		bool is_demon_field = false;
		float demon_field_timer = 0;
		/// <summary>
		/// Copied from the boss in BeginDemonAoe and reused by each later field explosion in
		/// RpcCastDemonExplode.
		/// </summary>
		int demon_power_explode_damage = 0;

		/// <summary>
		/// Unblocks Update, which returns early until this has run.
		/// </summary>
		public override void PaintingEnd ()
		{
			base.PaintingEnd ();
			m_isStart = true;
		}

		public override void StartAnim ()
		{
			base.StartAnim ();
			// monsterAnim is assigned in Start, so this needs Start to have run first.
			monsterAnim.attack1 ();
		}
		
		void Start()
		{
			monster = GetComponent<Monster>();
			monsterAnim = GetComponent<MonsterAnim>();
			ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
			// Staggered start: the normal attack comes due within 0–3 s, sagittarius and jump
			// within 2.5–7.5 s, so they do not all fire together.
			normal_atk_timer = Random.Range(0.0f, normal_atk_interval);
			sagittarius_atk_timer = Random.Range(0.5f, 1.5f) * sagittarius_atk_interval;
			jump_atk_timer = Random.Range(0.5f, 1.5f) * jump_atk_interval;
			m_state = BeettariusState.Ready;
			m_state_timer = 20;
		}
		
		void Update()
		{
			// All decisions run only on the server; clients see results through animation and the
			// Rpc calls.
			if (!isServer)
				return;
			
			if (!m_isStart)
				return;

			if (m_isBossDIe)
				return;

			// The rest of the frame in which death is detected still runs.
			if (!monster.isAlive)
			{
				m_isBossDIe = true;
				if (anger_gas != null)
					anger_gas.Stop ();
				if (anger_halo != null)
					anger_halo.Stop ();
			}

			// Triggers once, below 38% of max HP, for example under 380 of 1000.
			if (!isAngry && monster.propertiesInspector.CurrentHp < monster.propertiesInspector.maxHp * 0.38f)
			{
				isAngry = true;
				normal_atk_interval *= 0.9f;
				sagittarius_atk_interval *= 0.9f;
				jump_atk_interval *= 0.9f;
				monster.moveSpeed_factor = 1.1f;
				Debug.Log (transform.name + "is angry");
				// Zero makes the first demon AoE due on its next UpdateDemonAoe call.
				demon_aoe_timer = 0;
				anger_gas.Play ();
				anger_halo.Play ();
			}

			if (m_state == BeettariusState.Ready)
			{
				m_state_timer -= Time.deltaTime;
				foreach (Hero hero in ddSystem.heros)
				{
					// A hero within 12 units horizontally wakes the boss into a 1 s Rest.
					if (Mathf.Abs(hero.transform.position.x - transform.position.x) < 12)
					{
						m_state = BeettariusState.Rest;
						m_state_timer = 1;
						break;
					}
				}

				// Any damage taken while in Ready wakes the boss at once and clears the timer, so
				// Rest may move on immediately.
				if (monster.propertiesInspector.CurrentHp < monster.propertiesInspector.maxHp)
				{
					m_state = BeettariusState.Rest;
					m_state_timer = 0;
				}
				else if (m_state_timer < 0)
				{
					// Rest starts with a timer already below 0, so it picks a move on its first
					// frame if a target exists.
					m_state = BeettariusState.Rest;
				}
			}
			else if (m_state == BeettariusState.Rest)
			{
				monsterAnim.idle();
				m_state_timer -= Time.deltaTime;
				// After resting, the boss backs off when within 1 unit of the target, or within 3
				// while a jump attack is pending; otherwise it approaches for 2–5 s.
				if (m_state_timer < 0 && move_target!=null)
				{
					float dis = MyMath.Distance(transform.position,move_target.position);
					if (dis < 1 || (doJumpAtk && dis < 3))//遇见敌人就暂时退开避免被击
					{
						m_state = BeettariusState.MoveAwayTarget;
					}
					else
					{
						m_state = BeettariusState.MoveToTarget;
					}
					m_state_timer = Random.Range(2.0f, 5.0f);
				}

				// Checked on every Rest frame regardless of the timer, so a target this close cuts
				// the rest short and overrides the choice above.
				if (move_target != null)
				{
					float twoD_dis = MyMath.DistanceYHalf(transform.position,move_target.position);
					if(twoD_dis<2.2f)
					{
						m_state = BeettariusState.MoveAwayTarget;
						m_state_timer = Random.Range(0.5f, 1.5f);
					}
				}

				// Attack routines may set m_state themselves, overriding the transition chosen
				// earlier in the same frame.
				UpdateNormalAtk();
				UpdateSagittariusAtk();
				UpdateJumpAtk();
				if (isAngry)
				{
					UpdateDemonAoe();
				}
			}
			else if (m_state == BeettariusState.MoveToTarget)
			{
				UpdateMoveToTarget();
				UpdateNormalAtk();					
				UpdateSagittariusAtk();
				UpdateJumpAtk();
				if (isAngry)
				{
					UpdateDemonAoe();
				}
			}
			else if (m_state == BeettariusState.MoveAwayTarget)
			{
				UpdateMoveAwayTarget();
				UpdateNormalAtk();
				UpdateSagittariusAtk();
				UpdateJumpAtk();
				if (isAngry)
				{
					UpdateDemonAoe();
				}
			}

			// Runs in every state after the state logic, so move_target is still null during the
			// first frame's state logic. A null result keeps the previous target.
			reset_move_target_timer -= Time.deltaTime;
			if (reset_move_target_timer < 0)
			{
				reset_move_target_timer = 1;
				Transform hero = MyAI.getNearestTransform(ddSystem.stageCtrl.cur_stage.hero_layer,transform);
				if (null != hero)
				{
					move_target = hero;
				}
			}

			// Once BeginDemonAoe starts the field, its explosions continue in every state.
			if (is_demon_field)
			{
				UpdateDemonField();
			}
		}

		void UpdateMoveToTarget()
		{
			if (move_target == null)
				return;
			
			// On timeout the state becomes Rest, but the boss still moves this frame unless a
			// check below returns.
			m_state_timer -= Time.deltaTime;
			if (m_state_timer < 0)
			{
				m_state = BeettariusState.Rest;
				m_state_timer = Random.Range(0.5f, 1.5f);
			}
			
			float twoD_dis = MyMath.DistanceYHalf(transform.position,move_target.position);
			float dif_x = Mathf.Abs(move_target.position.x-transform.position.x);
			float dif_y = Mathf.Abs(move_target.position.y-transform.position.y);
			if (twoD_dis < 2)
			{
				m_state = BeettariusState.Rest;
				m_state_timer = Random.Range(0.5f, 1.0f);
				return;
			}
			else if (dif_x <1 && dif_y > 0.5f)
			{
				m_state = BeettariusState.MoveAwayTarget;
				m_state_timer = Random.Range(0.5f, 1.0f);
				isMoveAway_blockMove = false;
				return;
			}

			bool result = monsterAnim.move();
			if (result)
			{
				Vector3 moveing = move_target.position - transform.position;
				// The vertical gap is weighted 5 times before normalising, so the boss lines up
				// with the target's row quickly. For example, offset (4, 0.4) becomes (4, 2),
				// about (0.89, 0.45) times MoveSpeed.
				moveing.y *= 5;
				// When blocked on either side and more than 1 unit from y = 0, the vertical push
				// is forced toward that band.
				if (!monster.moveHandler.canLeft || !monster.moveHandler.canRight)
				{
					if (transform.position.y < -1)
					{
						moveing.y = 4;
					}
					else if (transform.position.y > 1)
					{
						moveing.y = -4;
					}
				}
				moveing = moveing.normalized * monster.MoveSpeed;
				monster.moveHandler.offset_x = moveing.x;
				monster.moveHandler.offset_y = moveing.y;
				// A negative product means movement opposes the facing, so a turn is flagged.
				if (moveing.x * monster.getDir() < 0)
				{
					monster.moveHandler.needTurn = true;
				}
				
				// Drops a smoke puff every 0.1–0.2 s at a jittered spot and sends it to clients.
				move_smoke_timer -= Time.deltaTime;
				if (move_smoke_timer < 0)
				{
					move_smoke_timer = Random.Range(0.1f, 0.2f);
					Vector3 pos = transform.position;
					pos.x += Random.Range(-0.5f, 0.5f);
					pos.y += Random.Range(-0.3f, 0.2f);
					CallRpcSpawnSmoke(pos);
				}
			}
		}

		void UpdateMoveAwayTarget()
		{
			if (move_target == null)
				return;

			// Block time builds up only before block mode starts; entering block mode grants a
			// fresh 2–4 s of retreat.
			if (!isMoveAway_blockMove && monster.moveHandler.isBlock())
			{
				moveAway_blockTimer += Time.deltaTime;
				if (moveAway_blockTimer > 0.5f)
				{
					isMoveAway_blockMove = true;
					m_state_timer = Random.Range(2.0f, 4.0f);
				}
			}
			else
			{
				// Any unblocked frame, and any frame already in block mode, resets the count.
				moveAway_blockTimer = 0;
			}

			m_state_timer -= Time.deltaTime;
			if (m_state_timer < 0)
			{
				m_state = BeettariusState.Rest;
				m_state_timer = Random.Range(0.5f, 1.5f);
				isMoveAway_blockMove = false;
				return;
			}

			float dis = MyMath.Distance(transform.position,move_target.position);
			// More than 5 units away counts as far enough.
			if (dis > 5)
			{
				m_state = BeettariusState.Rest;
				m_state_timer = Random.Range(0.5f, 1.5f);
				isMoveAway_blockMove = false;
				return;
			}

			bool result = monsterAnim.move();
			if (result)
			{
				Vector3 to = move_target.position;
				// Block mode aims 5 units past the target; because x is negated below, this flips
				// the horizontal direction. With the boss at x 22 and the target at 21, the offset
				// of -1 normally becomes +1 (right); in block mode the aim is 26 and the offset of
				// 4 becomes -4 (left).
				if (isMoveAway_blockMove)
				{
					if (transform.position.x > 20)
					{
						to.x += 5;
					}
					else
					{
						to.x -=5;
					}
				}

				Vector3 moveing = to - transform.position;
				// Raises the horizontal part to at least the vertical size, keeping its sign (zero
				// counts as negative). For example, (0.5, -2) becomes (2, -2), then (2, -3) after
				// the 1.5 y scale.
				if (Mathf.Abs(moveing.x) < Mathf.Abs(moveing.y))
				{
					if (moveing.x > 0)
					{
						moveing.x = Mathf.Abs(moveing.y);
					}
					else
					{
						moveing.x = -Mathf.Abs(moveing.y);
					}
				}
				moveing.y *= 1.5f;
				moveing = moveing.normalized * monster.MoveSpeed * 1.5f;
				// Only x is negated; speed is 1.5 times MoveSpeed.
				monster.moveHandler.offset_x = -1.0f * moveing.x;
				monster.moveHandler.offset_y = moveing.y;
				// The turn test uses the direction toward the target, so the boss keeps facing it
				// while backing off.
				if (moveing.x * monster.getDir() < 0)
				{
					monster.moveHandler.needTurn = true;
				}

				move_smoke_timer -= Time.deltaTime;
				if (move_smoke_timer < 0)
				{
					move_smoke_timer = Random.Range(0.1f, 0.2f);
					Vector3 pos = transform.position;
					pos.x += Random.Range(-0.5f, 0.5f);
					pos.y += Random.Range(-0.3f, 0.2f);
					CallRpcSpawnSmoke(pos);
				}
			}
		}

		/// <summary>
		/// Fires attack0 when isCanAtk allows and a random living hero is 1.7–3.2 units away
		/// horizontally and within 0.5 vertically.
		/// </summary>
		void UpdateNormalAtk()
		{
			normal_atk_timer -= Time.deltaTime;
			if (normal_atk_timer < 0)
			{
				doNormalAtk = true;
			}

			if (doNormalAtk && monsterAnim.isCanAtk())
			{
				Creature target = getRandomHero();
				if (target != null && target.isAlive)
				{
					float dif_x = Mathf.Abs(transform.position.x - target.transform.position.x);
					float dif_y = Mathf.Abs(transform.position.y - target.transform.position.y);
					if (dif_x < 3.2f && dif_x > 1.7f && dif_y < 0.5f)
					{
						doNormalAtk = false;
						// Resets its own timer to 0.8–1.2 times the interval (2.4–3.6 s at base)
						// and pushes the other three timers back 0.5–1 s.
						normal_atk_timer = Random.Range(0.8f, 1.2f) * normal_atk_interval;
						sagittarius_atk_timer +=  Random.Range(0.5f, 1.0f);
						jump_atk_timer += Random.Range(0.5f, 1.0f);
						demon_aoe_timer += Random.Range(0.5f, 1.0f);

						monsterAnim.attack0();
						turnToTarget(target.transform);
						move_target = target.transform;
						normal_atk_target = target.transform;

						// The int Random.Range excludes 10, so 5 of the 10 values give a 50%
						// chance of a short Rest.
						if (Random.Range(0, 10) < 5)
						{
							m_state = BeettariusState.Rest;
							m_state_timer = Random.Range(0.5f, 1.5f);
						}
					}
				}
			}

			// While dashing in attack0, the dash keeps x as the facing and tracks the target's
			// height in y; dash speed drops to 0 within 1.5 units.
			if (normal_atk_target != null && monster.isDashFont && !monsterAnim.isNotInState("attack0"))
			{
				Vector2 dir = Vector2.zero;
				dir.x = monster.getDir();
				dir.y = normal_atk_target.position.y - transform.position.y;
				monster.dash_dir = dir;
				
				float dis = MyMath.Distance(transform.position,normal_atk_target.position);
				if (dis < 1.5f)
				{
					monster.dashFront_speed = 0;
				}
			}
		}

		/// <summary>
		/// Fires attack1 for a hero 2–5 units away horizontally and within 0.5 vertically, and
		/// pushes the other timers back 1–2 s.
		/// </summary>
		void UpdateSagittariusAtk()
		{
			sagittarius_atk_timer -= Time.deltaTime;
			if (sagittarius_atk_timer < 0)
			{
				doSagittariusAtk = true;
			}
			if (doSagittariusAtk && monsterAnim.isCanAtk())
			{
				Creature target = getRandomHero();
				if (target != null && target.isAlive)
				{
					float dif_x = Mathf.Abs(transform.position.x - target.transform.position.x);
					float dif_y = Mathf.Abs(transform.position.y - target.transform.position.y);
					if (dif_x < 5f && dif_x > 2.0f && dif_y < 0.5f)
					{
						doSagittariusAtk = false;
						sagittarius_atk_timer = Random.Range(0.8f, 1.2f) * sagittarius_atk_interval;
						normal_atk_timer +=  Random.Range(1.0f, 2.0f);
						jump_atk_timer += Random.Range(1.0f, 2.0f);
						demon_aoe_timer += Random.Range(1.0f, 2.0f);

						monsterAnim.attack1();
						turnToTarget(target.transform);
						move_target = target.transform;
						
						if (Random.Range(0, 10) < 5)
						{
							m_state = BeettariusState.Rest;
							m_state_timer = Random.Range(0.5f, 1.5f);
						}
					}
				}
			}
		}

		/// <summary>
		/// Fires attack2 for a straight-line distance of 4–7 with a y gap under 2, then steers the
		/// dash like the normal attack, stopping within 1.2 units.
		/// </summary>
		void UpdateJumpAtk()
		{
			jump_atk_timer -= Time.deltaTime;
			if (jump_atk_timer < 0)
			{
				doJumpAtk = true;
			}

			if (doJumpAtk && monsterAnim.isCanAtk())
			{
				Creature target = getRandomHero();
				if (target != null && target.isAlive)
				{
					float dis = MyMath.Distance(transform.position,target.transform.position);
					float dif_y = Mathf.Abs(transform.position.y - target.transform.position.y);
					if (dis > 4f && dis < 7 && dif_y < 2.0f)
					{
						doJumpAtk = false;
						jump_atk_timer = Random.Range(0.8f, 1.2f) * jump_atk_interval;
						normal_atk_timer +=  Random.Range(1.0f, 1.5f);
						sagittarius_atk_timer += Random.Range(1.0f, 1.5f);
						demon_aoe_timer += Random.Range(1.0f, 1.5f);

						monsterAnim.attack2();
						turnToTarget(target.transform);
						move_target = target.transform;
						jumpAtkTarget = target.transform;
						
						if (Random.Range(0, 10) < 5)
						{
							m_state = BeettariusState.Rest;
							m_state_timer = Random.Range(0.5f, 1.5f);
						}
					}
				}
			}

			if (jumpAtkTarget != null && monster.isDashFont && !monsterAnim.isNotInState("attack2"))
			{
				Vector2 dir = Vector2.zero;
				dir.x = monster.getDir();
				dir.y = jumpAtkTarget.position.y - transform.position.y;
				monster.dash_dir = dir;			
				
				float dis = MyMath.Distance(transform.position,jumpAtkTarget.position);
				if (dis < 1.2f)
				{
					monster.dashFront_speed = 0;
				}
			}
		}

		/// <summary>
		/// Runs only while angry. It draws its target from ddSystem.heros instead of the hero
		/// layer, waits for isCanSkill, and needs a distance under 4 with a y gap under 1.5.
		/// </summary>
		void UpdateDemonAoe()
		{
			demon_aoe_timer -= Time.deltaTime;
			if (demon_aoe_timer < 0)
			{
				doDemonAoe = true;
			}

			if (doDemonAoe && monsterAnim.isCanSkill())
			{
				Hero target = ddSystem.heros[Random.Range(0, ddSystem.heros.Count)];
				if (target != null && target.isAlive) 
				{
					float dis = MyMath.Distance(target.transform.position,transform.position);
					float dif_y = Mathf.Abs(transform.position.y - target.transform.position.y);
					if (dis < 4 && dif_y < 1.5f) 
					{
						doDemonAoe = false;
						demon_aoe_timer = Random.Range(0.8f, 1.2f) * demon_aoe_interval;
						normal_atk_timer +=  Random.Range(0.5f, 1.0f);
						sagittarius_atk_timer += Random.Range(0.5f, 1.0f);
						jump_atk_timer += Random.Range(0.5f, 1.0f);

						monsterAnim.skill();
						turnToTarget(target.transform);
						move_target = target.transform;
						
						if (Random.Range(0, 10) < 5)
						{
							m_state = BeettariusState.Rest;
							m_state_timer = Random.Range(0.5f, 1.5f);
						}
					}
				}
			}
		}

		//事件
		void EvtBeginDemonAoe()
		{
			// As a coroutine, the staggered waits below do not block the caller.
			StartCoroutine(BeginDemonAoe());
		}

		IEnumerator BeginDemonAoe()
		{
			// Eight explosions form a ring mirrored by facing: front and back at 2.5, four
			// diagonals at 1.3 by 0.7, above and below at 1.3.
			int dir = monster.getDir();
			Vector3[] effect_pos = new Vector3[8];
			effect_pos[0] = new Vector3(2.5f * dir, 0) + transform.position;
			effect_pos[1] = new Vector3(1.3f * dir, 0.7f) + transform.position;
			effect_pos[2] = new Vector3(1.3f * dir, -0.7f) + transform.position;
			effect_pos[3] = new Vector3(0, 1.3f) + transform.position;
			effect_pos[4] = new Vector3(0, -1.3f) + transform.position;
			effect_pos[5] = new Vector3(-1.3f * dir, 0.7f) + transform.position;
			effect_pos[6] = new Vector3(-1.3f * dir, -0.7f) + transform.position;
			effect_pos[7] = new Vector3(-2.5f * dir, 0) + transform.position;
			
			// After 0.1 s they go off in bursts of 0, 1–2, 3–4, 5–6 and 7, with 0.1 s between
			// bursts.
			yield return new WaitForSeconds(0.1f);
			for (int i=0; i<8; ++i)
			{
				GameObject effect_o = ddSystem.effectsMgr.getEffectByName("demon_power_explode");
				effect_o.transform.position = effect_pos[i];
				DamageInfo d_info = effect_o.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
				// Each explosion takes the boss's current damage from its damageObject, and the
				// value is kept for field explosions.
				DamageInfo d_info_boss = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
				d_info.damage = d_info_boss.damage;
				d_info.tag = "eDamage_collider";
				demon_power_explode_damage = d_info_boss.damage;
				if(i == 0 || i == 2 || i == 4 || i == 6 || i == 7)
				{
					yield return new WaitForSeconds(0.1f);
				}
			}

			//施法后会生成持续的炸场
			if (is_demon_field == false)
			{
				// A repeat cast while the field is active leaves its timer alone; the first field
				// explosion comes 3 s after the field starts.
				is_demon_field = true;
				demon_field_timer = 3;
			}
		}

		//场地持续特效,真正造成伤害是RPC的效果
		void UpdateDemonField()
		{
			if (!is_demon_field)
				return;

			demon_field_timer -= Time.deltaTime;
			if (demon_field_timer < 0)
			{
				// Each tick schedules the next in 0.5–2 s and drops an explosion within ±2 x and
				// ±1 y of a random living hero. If no hero is found, there is no explosion.
				demon_field_timer = Random.Range(0.5f, 2);

				Creature hero = getRandomHero();
				if (hero != null)
				{
					Vector3 explode_pos = hero.transform.position;
					explode_pos.x += Random.Range(-2f, 2f);
					explode_pos.y += Random.Range(-1f, 1f);
					CallRpcCastDemonExplode(explode_pos);
				}
			}
		}

		[ClientRpc]
		void RpcCastDemonExplode(Vector3 explode_pos)
		{
			// Only the position is sent; damage comes from this instance's
			// demon_power_explode_damage, which stays 0 until BeginDemonAoe runs here.
			GameObject effect_o = ddSystem.effectsMgr.getEffectByName("demon_power_explode");
			Vector3 pos = explode_pos;
			pos.y -= 0.1f;
			effect_o.transform.position = pos;
			DamageInfo d_info = effect_o.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
			
			d_info.damage = demon_power_explode_damage;
			d_info.tag = "eDamage_collider";
		}

		Creature getRandomHero()
		{
			// Samples a random child of the stage's hero layer up to six times and returns the
			// first living Creature, or null if the layer is empty or no try finds one alive.
			Creature result = null;
			int i = 0;
			while (true)
			{
				int index = Random.Range(0, ddSystem.stageCtrl.cur_stage.hero_layer.childCount);
				if (ddSystem.stageCtrl.cur_stage.hero_layer.childCount > 0)
				{
					Transform trans = ddSystem.stageCtrl.cur_stage.hero_layer.GetChild(index);
					if (trans != null)
					{
						Creature c = trans.GetComponent<Creature>();
						if (c.isAlive)
						{
							result = c;
							break;
						}
					}
				}

				++i;
				if (i > 5)
				{
					break;
				}
			}
			return result;
		}

		public override void BossDie()
		{
			base.BossDie ();
			monster.die();
		}

		void turnToTarget(Transform target)
		{
			if (target != null)
			{
				// Compares local x positions against getDir and flags a turn when the target is
				// behind; a null target is ignored.
				float dif_x = target.localPosition.x - transform.localPosition.x;
				if (dif_x * monster.getDir() < 0)
				{
					monster.moveHandler.needTurn = true;
				}
			}
		}

		[ClientRpc]
		void RpcSpawnSmoke(Vector3 pos)
		{
			GameObject effect_o = ddSystem.effectsMgr.getEffectByName("runningEffect");
			// The sent point is applied as localPosition.
			effect_o.transform.localPosition = pos;
		}

		/// <summary>
		/// Ids tying each Call method to its client handler; set and registered in the static
		/// constructor.
		/// </summary>
		private static int kRpcRpcCastDemonExplode;
		private static int kRpcRpcSpawnSmoke;

		protected static void InvokeRpcRpcCastDemonExplode(NetworkBehaviour obj, NetworkReader reader)
		{
			// Each handler reads back the single Vector3 that its Call method writes last, so both
			// halves must change together.
			if (!NetworkClient.active)
			{
				Debug.LogError("RPC RpcCastDemonExplode called on server.");
				return;
			}
			((AI_Boss_Beettarius_C)obj).RpcCastDemonExplode(reader.ReadVector3());
		}

		protected static void InvokeRpcRpcSpawnSmoke(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError("RPC RpcSpawnSmoke called on server.");
				return;
			}
			((AI_Boss_Beettarius_C)obj).RpcSpawnSmoke(reader.ReadVector3());
		}

		public void CallRpcCastDemonExplode(Vector3 explode_pos)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError("RPC Function RpcCastDemonExplode called on client.");
				return;
			}
			// Writes two leading shorts, the rpc id, this object's netId and then the payload, and
			// sends it on channel 0.
			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)2);
			networkWriter.WritePackedUInt32((uint)AI_Boss_Beettarius_C.kRpcRpcCastDemonExplode);
			networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
			networkWriter.Write(explode_pos);
			base.SendRPCInternal(networkWriter, 0, "RpcCastDemonExplode");
		}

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
			networkWriter.WritePackedUInt32((uint)AI_Boss_Beettarius_C.kRpcRpcSpawnSmoke);
			networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
			networkWriter.Write(pos);
			base.SendRPCInternal(networkWriter, 0, "RpcSpawnSmoke");
		}

		static AI_Boss_Beettarius_C()
		{
			// Runs before the type is first used; the Call methods write these same ids, so
			// changing one side alone breaks dispatch.
			AI_Boss_Beettarius_C.kRpcRpcCastDemonExplode = -232281620;
			NetworkBehaviour.RegisterRpcDelegate(typeof(AI_Boss_Beettarius_C), AI_Boss_Beettarius_C.kRpcRpcCastDemonExplode, new NetworkBehaviour.CmdDelegate(AI_Boss_Beettarius_C.InvokeRpcRpcCastDemonExplode));
			AI_Boss_Beettarius_C.kRpcRpcSpawnSmoke = -831756757;
			NetworkBehaviour.RegisterRpcDelegate(typeof(AI_Boss_Beettarius_C), AI_Boss_Beettarius_C.kRpcRpcSpawnSmoke, new NetworkBehaviour.CmdDelegate(AI_Boss_Beettarius_C.InvokeRpcRpcSpawnSmoke));
			NetworkCRC.RegisterBehaviour("AI_Boss_Beettarius_C", 0);
		}
	}
}
