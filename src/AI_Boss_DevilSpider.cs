/*
 * Server-side behaviour for a spider boss: each frame Update runs a four-state machine (Ready,
 * Rest, Normal, Rampage) that picks a movement routine, then gives attack0, attack1, shootVenom
 * and layEggs a chance to fire. Each attack keeps its own cooldown timer, which counts down only
 * while its method is being called. attack0, attack1 and shootVenom also need a living hero in
 * their forward window, and all four need the animator in idle or move. The two move routines
 * write velocity into monster.moveHandler and share move_target and m_state_timer with Update,
 * handing control back to Rest or Rampage. Poison on the melee hitbox is switched for clients
 * through a hand-built RPC, and new monsters in the stage layer get hero targets whenever the
 * layer's child count changes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using System.Collections.Generic;


namespace Solvenex
{
	public class AI_Boss_DevilSpider : BossAI {
		/// <summary>
		/// Half the stage width in world units. normalMove keeps its aim point at least 10 inside
		/// ±stage_width_half and rampageMove at least 6, e.g. with 21 that is ±11 and ±15.
		/// </summary>
		public float stage_width_half = 21f;
		//攻击计时器,每5秒自动攻击一次
		private float attack0_timer = 0f ;
		/// <summary>
		/// Together with the starting timer values, this staggers the opening attacks: attack0 may
		/// fire at once, attack1 after 5 s, venom after 10 s and eggs after 15 s of active states.
		/// </summary>
		private float attack0_interval = 5f;

		//蛛丝计时器，10秒自动攻击一次
		private float attack1_timer = 5f;
		private float attack1_interval = 10f;
		//射毒的计时器,10秒自动攻击一次
		private float shootVenom_timer = 10f;
		private float shootVenom_interval = 10f;
		//产蛋的计时器
		private float layEggs_timer = 15f;
		private float layEggs_interval = 20f;

		//成长蛛蛋的预制体
		public GameObject spider_egg_prefab;

		private DDSystem ddSystem;

		[SerializeField]
		private Monster monster;

		[SerializeField]
		private MonsterAnim monsterAnim;

		enum DevilSpiderState{
			Ready,
			Rest,
			Normal,
			Rampage
		}

		private DevilSpiderState m_state;
		/// <summary>
		/// Only read in Rest; Normal and rampageMove set it to a random 0.5–2.5 s or 1–4 s when
		/// they enter Rest.
		/// </summary>
		private float m_state_timer;//归零时，m_state 会跳转到其他状态，m_state_timer必须大于0

		/// <summary>
		/// RPC id used both by CallRpcSetDamagePoison and by the registration in the static
		/// constructor; the two must match for clients to route the message.
		/// </summary>
		private static int kRpcRpcSetDamagePoison;

		void Start(){
			ddSystem = GameObject.Find ("system").GetComponent<DDSystem> ();
			monster = transform.GetComponent<Monster> ();
			monsterAnim = transform.GetComponent<MonsterAnim> ();
			// Starts dormant; Update wakes it only when a hero comes near or it takes damage.
			m_state = DevilSpiderState.Ready;
			//噩梦难度需要加强BOSS攻击的力度
			if (GameDifficultyMode.getSingleton ().Mode == GameDifficultyMode.DifficultyMode.Nightmare) {
				// Nightmare cuts the three attack cooldowns to 80%, e.g. attack0 from 5 s to 4 s;
				// the egg interval is multiplied by 1 and stays 20 s.
				this.attack0_interval = this.attack0_interval * 0.8f;
				this.attack1_interval = this.attack1_interval * 0.8f;
				this.shootVenom_interval = this.shootVenom_interval * 0.8f;
				this.layEggs_interval = this.layEggs_interval * 1f;
			}

		}
		/// <summary>
		/// Coroutine that plays the egg-laying animation one second after it starts; it only runs
		/// when started with StartCoroutine.
		/// </summary>
		IEnumerator startLayEggs(){
			yield return new WaitForSeconds (1f);
			monsterAnim.attack3 ();
		}
		public override void PaintingEnd(){
			base.PaintingEnd ();
		}
		public override void StartAnim(){
			base.StartAnim ();
			monsterAnim.attack3 ();
		}
		bool isBossDIe = false;
		/// <summary>
		/// Server-only; the NetworkServer.active check repeats this guard inside the method.
		/// </summary>
		[ServerCallback]
		void Update(){
			if (!NetworkServer.active) {
				return;
			}
			if (isBossDIe) {
				return;
			}
			//通知所有下属，自己死了
			if (!monster.isAlive) {
				// Latched so the death broadcast happens once; the rest of this frame still runs,
				// and later frames return early at the check above.
				isBossDIe = true;
				for(int i=0;i<ddSystem.stageCtrl.cur_stage.monster_layer.childCount;++i){
					Monster temp = ddSystem.stageCtrl.cur_stage.monster_layer.GetChild(i).GetComponent<Monster>();
					// Every non-boss monster under the stage's monster layer cross-fades into its
					// die animation.
					if(!temp.m_isBoss)
					{
							temp.GetComponent<Animator>().CrossFade("die",0.1f);
					}
				}
			}
			if (m_state == DevilSpiderState.Ready) {
				//判断是否应该苏醒
				foreach (Hero temp in ddSystem.heros) {
					// Wakes when any hero, alive or not, is within 12 units on x; vertical
					// distance is ignored.
					if (Mathf.Abs(temp.transform.position.x - transform.position.x) < 12) {
						m_state = DevilSpiderState.Rest;
						break;
					}
				}
				// Any damage also wakes it, even with no hero nearby.
				if (monster.propertiesInspector.CurrentHp < monster.propertiesInspector.maxHp) {
					m_state = DevilSpiderState.Rest;
				}
			} else if (m_state == DevilSpiderState.Rest) {
				// Rest still lets every attack count down and fire; only movement stops.
				attack0 ();
				attack1 ();
				shootVenom ();
				layEggs ();
				monsterAnim.idle ();
				if (m_state_timer > 0) {
					m_state_timer -= Time.deltaTime;
				} else {
					// Rest ends only after m_state_timer runs out and no living hero stands in
					// front within 3.5–6.5 on x and 0–1 on y; while one does, it stays put to hit
					// it.
					if (!hasHeroInFront (3.5f, 6.5f, 0, 1)) {
						// Range(0,10) gives 0–9. Values 3–9 (70%) pick Normal above 30% HP and
						// Rampage otherwise, and values 0–2 always pick Rampage, so at 25% HP
						// every roll gives Rampage.
						int rand = UnityEngine.Random.Range (0, 10);
						if (rand > 2) {
							if (monster.propertiesInspector.CurrentHp > monster.propertiesInspector.maxHp * 0.3f) {
								m_state = DevilSpiderState.Normal;
								// Clearing move_target makes the next move routine choose a fresh
								// target.
								move_target = null;
							} else {
								m_state = DevilSpiderState.Rampage;
								move_target = null;
							}
						} else {
							m_state = DevilSpiderState.Rampage;
							move_target = null;
						}
					}
				}
			} else if (m_state == DevilSpiderState.Normal) {
				// Any attack animation ends Normal, and the boss rests 0.5–2.5 s before the next
				// decision.
				if (monsterAnim.isAttacking ()) {
					m_state = DevilSpiderState.Rest;
					m_state_timer = UnityEngine.Random.Range (0.5f, 2.5f);
					return;
				}
				normalMove ();
				attack0 ();
				attack1 ();
				shootVenom ();
				layEggs ();
			} else if (m_state == DevilSpiderState.Rampage) {
				rampageMove ();
				attack0 ();
				attack1 ();
				shootVenom ();
				layEggs ();
			} 
			// Runs in every state, including Ready.
			makesureSpidersHaveTargetWhenBorn ();
		}
		//受到连续攻击，重置放毒、放卵的cd
		protected override void BeAttackedManyTimes(){
			base.BeAttackedManyTimes ();
			// With the timers at zero, the next shootVenom and layEggs calls fire as soon as the
			// animator allows, and Rampage takes over on the next Update.
			layEggs_timer = 0f;
			shootVenom_timer = 0f;
			m_state = DevilSpiderState.Rampage;
		}
		/// <summary>
		/// Child count seen at the last scan. The scan repeats only when the count changes, so a
		/// swap that keeps the count equal is not picked up.
		/// </summary>
		int monster_num = 0;
		void makesureSpidersHaveTargetWhenBorn(){
			Transform temp_layer = ddSystem.stageCtrl.cur_stage.monster_layer;
			if (temp_layer.childCount != monster_num) {
				monster_num = temp_layer.childCount;
				//给monterAI 找攻击目标
				for (int i = 0; i < temp_layer.childCount; ++i) {
					Transform monster_temp = temp_layer.GetChild (i);
					MonsterAI tempAI = monster_temp.GetComponent<MonsterAI> ();
					// Only monsters that have a MonsterAI and no current target get one, and each
					// gets its own random pick from the hero layer.
					if (tempAI != null && tempAI.getAttackTarget () == null) {
						Transform target = MyAI.getRandomTransformDiscovered (ddSystem.stageCtrl.cur_stage.hero_layer.transform, this.transform, 25);
						tempAI.setAttackTarget (target);
					}
				}
			}
		}
		/// <summary>
		/// Shared by normalMove and rampageMove; null makes the next call choose a new target, and
		/// the state switches in both routines and in the Rest branch clear it.
		/// </summary>
		Transform move_target;//移动的目标对象
		private void normalMove(){
			//移动的时候，如果目标对象已经消失,攻击的时候不需要寻找目标
			if (monsterAnim.isAttacking ()) {
				return;
			}
			if (move_target == null) {
				move_target = MyAI.getNearestTransform (ddSystem.stageCtrl.cur_stage.hero_layer, this.transform,int.MaxValue);
			}
			if (move_target == null) {
				return;
			}
			Vector3 move_pos = move_target.position;

			// Aims 5 units behind the target relative to the boss's facing, e.g. facing +1 with
			// the hero at x=4 gives x=-1, which leaves room for the forward attacks that reach
			// 3.5–7 units.
			move_pos.x -= monster.getDir() * 5;
			// An aim point within 10 of either edge hands over to Rampage, which uses the waypoint
			// route instead.
			if ( move_pos.x<-this.stage_width_half+10 || move_pos.x > this.stage_width_half-10) {
				m_state = DevilSpiderState.Rampage;
				move_target = null;
				return;
			}
			if (MyMath.Distance (move_pos, transform.position) < 0.3f) {
				m_state = DevilSpiderState.Rest;
				m_state_timer = UnityEngine.Random.Range (0.5f, 2.5f);
				move_target = null;
				return;
			}
			bool moveState = monsterAnim.move();
			if (moveState) {
				Vector3 diff = move_pos - transform.position;

				// Tripling y before normalizing favours vertical alignment, e.g. diff (2,1)
				// becomes (2,3), then about (0.55,0.83) × MoveSpeed.
				diff.y *= 3f;
				diff.z = 0;
				// Moving toward the facing side uses MoveSpeed; backing away uses 1.5× MoveSpeed.
				if (diff.x * monster.getDir () > 0) {
					diff = diff.normalized * monster.MoveSpeed;
				} else {
					diff = diff.normalized * monster.MoveSpeed*1.5f;
				}
				monster.moveHandler.offset_x = diff.x;
				monster.moveHandler.offset_y = diff.y;
			}
		}
		/// <summary>
		/// Candidate waypoints along y=-4 at x 0, ±8 and ±16, built once.
		/// </summary>
		List<Vector3> rampageMove_points;
		/// <summary>
		/// Waypoint for the current rampage run. Vector3.zero doubles as "none chosen yet", and no
		/// candidate equals it.
		/// </summary>
		Vector3 rampageMove_p;
		/// <summary>
		/// False until the boss reaches rampageMove_p; after that it chases the aim point near
		/// move_target.
		/// </summary>
		bool is_reach_p = false;
		List<Vector3> rampageMove_path;
		//狂暴化的时候，先走中线，然后走另外一边
		private void rampageMove(){
			//移动的时候，如果目标对象已经消失,攻击的时候不需要寻找目标
			if (monsterAnim.isAttacking ()) {
				return;
			}
			// A new run starts only when move_target is null: it targets the farthest hero, then
			// picks a waypoint.
			if (move_target == null) {
				move_target = MyAI.getFarthestTransform (ddSystem.stageCtrl.cur_stage.hero_layer, this.transform,int.MaxValue);
				if (move_target == null) {
					return;
				}
				if (rampageMove_path == null) {
					rampageMove_path = new List<Vector3> ();
				}
				if (rampageMove_points == null) {
					rampageMove_points = new List<Vector3> ();
					rampageMove_points.Add (new Vector3 (0, -4));
					rampageMove_points.Add (new Vector3 (8, -4));
					rampageMove_points.Add (new Vector3 (16, -4));
					rampageMove_points.Add (new Vector3 (-8, -4));
					rampageMove_points.Add (new Vector3 (-16, -4));
				}
				//先确定一个路径点
				rampageMove_p =Vector3.zero;
				// Keeps only waypoints at least 12 from every hero, alive or not, and of those
				// takes the one closest to move_target, e.g. heroes at (0,-4) and (-8,-4) leave
				// only (16,-4).
				foreach (Vector3 temp_pos in rampageMove_points) {
					bool sign = true;
					foreach (Hero temp_hero in ddSystem.heros) {
						if (MyMath.Distance (temp_hero.transform.position, temp_pos) < 12) {
							sign = false;
							break;
						}
					}
					if (sign) {
						if (rampageMove_p == Vector3.zero) {
							rampageMove_p = temp_pos;
						} else {
							if (MyMath.Distance (rampageMove_p, move_target.position) > MyMath.Distance (temp_pos, move_target.position)) {
								rampageMove_p = temp_pos;
							}
						}
					}
				}
				// If every waypoint is near a hero, it falls back to (0,-4).
				if (rampageMove_p == Vector3.zero) {
					rampageMove_p = rampageMove_points [0];
				}

				is_reach_p = false;

			}
			bool moveState = monsterAnim.move();
			if (moveState) {
				//首先走到固定点,如果已经走到，则底下的代码不会有影响
				if(!is_reach_p){
					Vector3 diff_p = rampageMove_p - transform.position;

					// On the way to the waypoint it doubles y and moves at 1.4× MoveSpeed.
					diff_p.y *= 2f;
					diff_p.z = 0;
					diff_p = diff_p.normalized * monster.MoveSpeed*1.4f;
					monster.moveHandler.offset_x = diff_p.x;
					monster.moveHandler.offset_y = diff_p.y;
					if (MyMath.Distance (transform.position, rampageMove_p) < 0.3f) {
						is_reach_p = true;
						// On arrival it turns to face move_target if the target is behind. It then
						// forces one follow-up: a timer of -1 lets the next layEggs (35%) or
						// shootVenom (65%) call fire without waiting.
						float diff_x = move_target.position.x - transform.position.x;
						if (diff_x * monster.getDir () < 0) {
							monster.moveHandler.needTurn = true;
						}
						//放毒或者产卵
						if (UnityEngine.Random.Range (0, 100) < 35) {
							//放卵
							layEggs_timer= -1;
						} else {
							shootVenom_timer = -1;
						}

					}
				}
				else{
					Vector3 move_pos = move_target.position;
					
					// Second leg: the same aim point 5 units behind the target as normalMove, but
					// with a 6-unit edge margin. Outside it the boss stays in Rampage with a
					// cleared target, so the next frame picks a new waypoint.
					move_pos.x -= monster.getDir() * 5;
					if ( move_pos.x<-this.stage_width_half+6 || move_pos.x > this.stage_width_half-6) {
						m_state = DevilSpiderState.Rampage;
						move_target = null;
						return;
					}
				
					Vector3 diff = move_pos - transform.position;
					diff.y *= 3f;
					if (diff.x * monster.getDir () > 0) {
						diff = diff.normalized * monster.MoveSpeed;
					} else {
						diff = diff.normalized * monster.MoveSpeed*1.5f;
					}
					monster.moveHandler.offset_x = diff.x;
					monster.moveHandler.offset_y = diff.y;
					// Arrival is checked on x only, within 0.3 units, and is followed by 1–4 s of
					// rest.
					if (Mathf.Abs(move_pos.x-transform.position.x) < 0.3f) {
						m_state = DevilSpiderState.Rest;
						m_state_timer = UnityEngine.Random.Range (1f, 4f);
						move_target = null;
						return;
					}	
				}
			}
		}

		/// <summary>
		/// Short-range attack that needs a living hero in front with 3.5 &lt; |dx| &lt; 7 and |dy|
		/// &lt; 0.8. Firing also tells clients to clear poison from the damage object.
		/// </summary>
		private void attack0(){
			if (attack0_timer > 0) {
				attack0_timer -= Time.deltaTime;
				return;
			}
			bool sign = false;
			foreach (Hero temp in ddSystem.heros) {
				if (!temp.isAlive) {
					continue;
				}
				Vector3 temp_pos = temp.transform.position;
				float diff_x = temp_pos.x - transform.position.x;
				float diff_y = temp_pos.y - transform.position.y;
				//往右走，朝向右侧
				if ((diff_x * monster.getDir ()) < 0) {
					continue;
				}

				float diff_x_abs = Mathf.Abs (diff_x);
				float diff_y_abs = Mathf.Abs (diff_y);
				if (diff_x_abs > 3.5f&&diff_x_abs<7f && diff_y_abs < 0.8f ) {
					sign = true;
					break;
				}
			}
			if (sign) {
				// It fires only when isNotInState is false for idle or for move. Otherwise the
				// timer stays at or below zero and it retries on the next frame.
				if (!(monsterAnim.isNotInState ("idle")) ||
					!(monsterAnim.isNotInState ("move"))) {
					monsterAnim.attack0 ();
					attack0_timer = attack0_interval;

					//需要在一定的时间内的毒才是有效的，否则还要寻求机会射毒

					this.CallRpcSetDamagePoison (false);
				}
			}
		}
		/// <summary>
		/// Same check as attack0 with a narrower window (3.5 &lt; |dx| &lt; 6, |dy| &lt; 1); firing
		/// turns poison on for the damage object.
		/// </summary>
		private void attack1(){
			if (attack1_timer > 0) {
				attack1_timer -= Time.deltaTime;
				return;
			}
			bool sign = false;
			foreach (Hero temp in ddSystem.heros) {
				if (!temp.isAlive) {
					continue;
				}
				Vector3 temp_pos = temp.transform.position;
				float diff_x = temp_pos.x - transform.position.x;
				float diff_y = temp_pos.y - transform.position.y;
				//往右走，朝向右侧
				if ((diff_x * monster.getDir ()) < 0) {
					continue;
				}
				
				float diff_x_abs = Mathf.Abs (diff_x);
				float diff_y_abs = Mathf.Abs (diff_y);
				if (diff_x_abs > 3.5f&&diff_x_abs<6f && diff_y_abs < 1f ) {
					sign = true;
					break;
				}
			}
			if (sign) {
				if (!(monsterAnim.isNotInState ("idle")) ||
					!(monsterAnim.isNotInState ("move"))) {
					monsterAnim.attack1 ();
					attack1_timer = attack1_interval;
					//需要在一定的时间内的毒才是有效的，否则还要寻求机会射毒
					this.CallRpcSetDamagePoison (true);
				}
			}
		}

		//射毒
		private void shootVenom(){
			// Targets living heroes 4–12 units ahead that are more than 0.4 away vertically, so a
			// hero exactly level with the boss never triggers it.
			if (shootVenom_timer > 0) {
				shootVenom_timer -= Time.deltaTime;
				return;
			}
			bool sign = false;
			foreach (Hero temp in ddSystem.heros) {
				if (!temp.isAlive) {
					continue;
				}
				Vector3 temp_pos = temp.transform.position;
				float diff_x = temp_pos.x - transform.position.x;
				float diff_y = temp_pos.y - transform.position.y;
				//往右走，朝向右侧
				if ((diff_x * monster.getDir ()) < 0) {
					continue;
				}
				
				float diff_x_abs = Mathf.Abs (diff_x);
				float diff_y_abs = Mathf.Abs (diff_y);
				if (diff_x_abs > 4f && diff_x_abs < 12f && diff_y_abs>0.4f ) {
					sign = true;
					break;
				}
			}
			if (sign) {
				if (!(monsterAnim.isNotInState ("idle")) ||
					!(monsterAnim.isNotInState ("move"))) {
					monsterAnim.attack2 ();
					//需要在一定的时间内的毒才是有效的，否则还要寻求机会射毒
					shootVenom_timer = shootVenom_interval;
				}
			}
		}

		//产卵,动画里面产卵
		private void layEggs(){
			if (layEggs_timer > 0) {
				layEggs_timer -= Time.deltaTime;
				return;
			}
			// && binds tighter than ||, so this fires in idle whatever move_target is, and in move
			// only while move_target is set; no hero is required.
			if (!(monsterAnim.isNotInState ("idle")) ||
			    	!(monsterAnim.isNotInState ("move")) && move_target != null) {
				monsterAnim.attack3 ();
				layEggs_timer = layEggs_interval;
			}
		}
		//检测怪物的前方是否有英雄存在
		private bool hasHeroInFront(float diff_x_abs_min,float diff_x_abs_max,float diff_y_abs_min_,float diff_y_abs_max){
			bool hasHero = false;
			foreach (Hero temp in ddSystem.heros) {
				if (!temp.isAlive) {
					continue;
				}
				Vector3 temp_pos = temp.transform.position;
				float diff_x = temp_pos.x - transform.position.x;
				float diff_y = temp_pos.y - transform.position.y;
				//往右走，朝向右侧
				if ((diff_x * monster.getDir ()) < 0) {
					continue;
				}
				
				float diff_x_abs = Mathf.Abs (diff_x);
				float diff_y_abs = Mathf.Abs (diff_y);
				// All four bounds are strict, so the Rest check's y range of 0–1 excludes a hero
				// at exactly the boss's y.
				if (diff_x_abs > diff_x_abs_min && diff_x_abs < diff_x_abs_max && diff_y_abs>diff_y_abs_min_ && diff_y_abs<diff_y_abs_max ) {
					hasHero = true;
					break;
				}
			}
			return hasHero;
		}
		/// <summary>
		/// Server-only spawn of one egg at the noumenon/damageObject child. The "born" clip plays
		/// from time zero, and the egg gets a random entry from ddSystem.heros, alive or not, as
		/// atk_target when the list is not empty.
		/// </summary>
		void MsgBornEggs(){
			
			if (!isServer) {
				return;
			}
			Transform shootTrans = transform.FindChild ("noumenon/damageObject");
			Vector3 pos = shootTrans.position;
			GameObject temp = GameObject.Instantiate (spider_egg_prefab) as GameObject;
			
			temp.transform.position=pos;
			NetworkServer.Spawn(temp);
			temp.GetComponent<Animator> ().Play ("born", 0, 0);
			if (this.ddSystem.heros.Count > 0) {
				Transform target = this.ddSystem.heros [UnityEngine.Random.Range (0, ddSystem.heros.Count)].transform;
				temp.GetComponent<AI_Spider_Egg> ().atk_target = target;
			}

		}
		public override void BossDie(){
			base.BossDie ();
			monster.die ();
		}
		//发现英雄,被动怪物的发现动作
		public void discoverHero(){
			this.monsterAnim.discover ();
		}
		[ClientRpc]
		void RpcSetDamagePoison(bool poison){
			DamageInfo damageInfo = this.transform.FindChild ("noumenon/damageObject").GetComponent<DamageInfo> ();
			if (poison) {
				if (damageInfo.debuff_obj == null) {
					// Creates poison only when no debuff is set, so an existing one is kept;
					// strength is attack/4 + 1, e.g. attack 40 gives 11.
					Debuff.DebuffInfo temp = Debuff.DebuffInfo.getPoisonedInstance (monster.propertiesInspector.attack/4 + 1, 4f, 1f);
					damageInfo.debuff_obj = temp;
				}
			} else {
				damageInfo.debuff_obj = null;
			}
		}

		private void UNetVersion()
		{
		}

		/// <summary>
		/// Client entry point registered under kRpcRpcSetDamagePoison; it reads back the single
		/// bool written by CallRpcSetDamagePoison.
		/// </summary>
		protected static void InvokeRpcRpcSetDamagePoison(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active) {
				Debug.LogError ("RPC RpcSetDamagePoison called on server.");
				return;
			}
			((AI_Boss_DevilSpider)obj).RpcSetDamagePoison (reader.ReadBoolean ());
		}

		public void CallRpcSetDamagePoison(bool poison)
		{
			if (!NetworkServer.active) {
				Debug.LogError ("RPC Function RpcSetDamagePoison called on client.");
				return;
			}
			// Layout the client side reads: a zero short, MsgType.Rpc, the packed RPC id, this
			// object's netId, then the bool, sent on channel 0.
			NetworkWriter writer = new NetworkWriter ();
			writer.Write ((short)0);
			writer.Write ((short)MsgType.Rpc);
			writer.WritePackedUInt32 ((uint)kRpcRpcSetDamagePoison);
			writer.Write (GetComponent<NetworkIdentity> ().netId);
			writer.Write (poison);
			this.SendRPCInternal (writer, 0, "RpcSetDamagePoison");
		}

		/// <summary>
		/// Registers the handler for the RPC id before any instance is used, so messages from
		/// CallRpcSetDamagePoison can be dispatched.
		/// </summary>
		static AI_Boss_DevilSpider()
		{
			kRpcRpcSetDamagePoison = -1357767615;
			NetworkBehaviour.RegisterRpcDelegate (typeof(AI_Boss_DevilSpider), kRpcRpcSetDamagePoison, new NetworkBehaviour.CmdDelegate (InvokeRpcRpcSetDamagePoison));
			NetworkCRC.RegisterBehaviour ("AI_Boss_DevilSpider", 0);
		}

		/// <summary>
		/// The class adds no synced fields, so only the base state is written and its dirty flag is
		/// returned.
		/// </summary>
		public override bool OnSerialize(NetworkWriter writer, bool forceAll)
		{
			bool dirty = false;
			bool baseDirty = base.OnSerialize (writer, forceAll);
			return dirty | baseDirty;
		}

		public override void OnDeserialize(NetworkReader reader, bool initialState)
		{
			base.OnDeserialize (reader, initialState);
		}
	}
}
