/*
 * Drives a goblin that fights in one of three ways: it carries a bomb to a mortar and fires it,
 * picks up a bomb and throws it, or punches when no bomb is available. Each frame, move() first
 * picks the attack way from whether the bomb and mortar objects still exist and whether the target
 * stands near the mortar. It then updates the hold-bomb flag from the animator and runs the chosen
 * branch. The rest timer blocks every branch until it runs out, so each pick, shot or throw is
 * followed by a pause.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex {
	public class AI_Goblin_Bomber : MonsterAI {
		/// <summary>
		/// Starts as Mortar, the enum's first value, and keeps its last value on frames where
		/// move() assigns none.
		/// </summary>
		private AttackWay attackWay;
		private Anim_Goblin_Bomber anim;
		/// <summary>
		/// Copied from the animator near the end of each move(), so the attack-way choice at the
		/// top of move() sees the previous frame's value.
		/// </summary>
		private bool isPickBomb;
		public Transform mortar;
		public Transform bombs;
		public int bomb_damage;
		public int bomb_hard_value;
		/// <summary>
		/// While positive, move() only counts it down and returns before any walking or attacking.
		/// </summary>
		private float bomber_rest_timer = 0.0f;
		/// <summary>
		/// Once true, the discover call below is skipped, so the discover animation plays at most
		/// once.
		/// </summary>
		private bool isBecomeBombAttackWay = false;

		protected override void Start () {
			base.Start ();
			anim = GetComponent<Anim_Goblin_Bomber> ();
		}

		protected override void resetTarget () {
			base.resetTarget ();

			if (attack_target == null) {
				attack_target = MyAI.getNearestTransform (hero_layer.transform, transform, 16.0f);
			} else { 
				attack_target = MyAI.getRandomTransformDiscovered (hero_layer.transform, transform, 20.0f);
			}
		}

		protected override void move() {
			base.move ();

			if (bombs == null && !isPickBomb) {
				attackWay = AttackWay.Fist;
			} else {
				if (mortar != null) {
					// The target within 2.5 units of the mortar on x switches to throwing;
					// otherwise the way stays as it was, which is Mortar unless an earlier frame
					// changed it.
					if (Mathf.Abs (attack_target.localPosition.x - mortar.localPosition.x) < 2.5f) {
						attackWay = AttackWay.Bomb;
					}
				}

				if (mortar == null) {
					attackWay = AttackWay.Bomb;
				}
			}

			if (!isBecomeBombAttackWay) {
				if (attackWay == AttackWay.Bomb || attackWay == AttackWay.Fist) {
					// Discover is only started from idle or move, so it does not cut into an
					// attack or pick animation.
					if (monsterAnim.cur_stateInfo.fullPathHash == Animator.StringToHash ("Base Layer.idle") || monsterAnim.cur_stateInfo.fullPathHash == Animator.StringToHash ("Base Layer.move")) {
						monsterAnim.discover ();
						isBecomeBombAttackWay = true;
					}
				}

				// Taking any damage also ends the wait, without playing discover.
				if (monster.propertiesInspector.CurrentHp < monster.propertiesInspector.maxHp) {
					isBecomeBombAttackWay = true;
				}
			}

			isPickBomb = anim.isHoldBomb ();

			if (bomber_rest_timer > 0) {
				bomber_rest_timer -= Time.deltaTime;
				return;
			}

			if (attackWay == AttackWay.Mortar) {
				if (isPickBomb == false) {
					bool b = anim.move ();
					// Movement and distance checks run only when the move animation reports that
					// it was accepted.
					if (b) {
						Vector3 dir = bombs.localPosition - transform.localPosition;
						dir = dir.normalized * monster.MoveSpeed;
						monster.moveHandler.offset_x = dir.x;
						monster.moveHandler.offset_y = dir.y;
						// A negative product means the step points against the facing; for
						// example, facing 1 with dir.x = -0.4 gives -0.4, so a turn is requested.
						if (dir.x * monster.getDir () < 0) {
							monster.moveHandler.needTurn = true;
						}

						float dist = MyMath.DistanceYHalf (bombs.position, transform.position);
						if (dist < 1.0f) {
							anim.pick ();

							// Also plays the pick animation on the bomb object itself.
							bombs.GetComponent<Animator>().CrossFade ("pick", 0.01f);
						}
					}
				} else {
					bool b = anim.move_sp ();
					if (b) {
						Vector3 dir = mortar.localPosition - transform.localPosition;
						dir = dir.normalized * monster.MoveSpeed;
						monster.moveHandler.offset_x = dir.x;
						monster.moveHandler.offset_y = dir.y;
						if (dir.x * monster.getDir () < 0) {
							monster.moveHandler.needTurn = true;
						}
						float dist_x = Mathf.Abs (mortar.position.x - transform.position.x);
						float dist_y = Mathf.Abs (mortar.position.y - transform.position.y);		
						if(dist_x < 1.3f && dist_y < 0.4f) {
							anim.mortar ();
							// After a shot the goblin pauses for 1.5 to 3.5 seconds before it acts
							// again.
							bomber_rest_timer = Random.Range (1.5f, 3.5f);
							mortar.GetComponent<Mortar> ().RpcShoot (bomb_damage, bomb_hard_value, attack_target.localPosition);
						}
					}
				}
			} else if (attackWay == AttackWay.Bomb) {
				if (isPickBomb == false) {
					bool b = anim.move ();
					if (b) {
						Vector3 dir = bombs.localPosition - transform.localPosition;
						dir = dir.normalized * monster.MoveSpeed;
						monster.moveHandler.offset_x = dir.x;
						monster.moveHandler.offset_y = dir.y;
						if (dir.x * monster.getDir () < 0) {
							monster.moveHandler.needTurn = true;
						}

						float dist = MyMath.DistanceYHalf (bombs.position, transform.position);
						if (dist < 1.0f) {
							anim.pick ();
							bomber_rest_timer = Random.Range (1.0f, 1.5f);
						}
					}
				} else {
					bool b = anim.move_sp ();
					if (b) {
						// While holding the bomb it walks toward the target instead of the mortar,
						// and throws once within 5 units.
						Vector3 dir = MyAI.moveToTargetYPreferred (attack_target, transform, monster.MoveSpeed, 2);
						monster.moveHandler.offset_x = dir.x;
						monster.moveHandler.offset_y = dir.y;
						if (dir.x * monster.getDir () < 0) {
							monster.moveHandler.needTurn = true;
						}
						if (dist_2_target < 5.0f) {
							// Writes the bomb damage values into the goblin's own damage object on
							// clients before the throw animation starts.
							RpcThrowBomb ();
							anim.throw_();
							bomber_rest_timer = Random.Range (1.0f, 2.0f);

							// Passes the current target to every script on this object and its
							// children.
							BroadcastMessage ("MsgSetupAttackTarget", attack_target);
						}
					}
				}
			} else if (attackWay == AttackWay.Fist) {
				bool b = anim.move ();
				if (b) {
					Vector3 dir = MyAI.moveToTargetYPreferred (attack_target, transform, monster.MoveSpeed, 2);
					monster.moveHandler.offset_x = dir.x;
					monster.moveHandler.offset_y = dir.y;
					if (dir.x * monster.getDir () < 0) {
						monster.moveHandler.needTurn = true;
					}

					float dist_y = Mathf.Abs (attack_target.position.y - transform.position.y);
					// A punch needs the target both close (under 1.15) and almost level on y
					// (under 0.2).
					if (dist_2_target < 1.15f && dist_y < 0.2f) {
						anim.attack0 ();
					}
				}
			}
		}

		protected override void attack() {
			base.attack ();
		}

		/// <summary>
		/// Spawns the extra damage prefab at this goblin's damage object, 0.3 units lower, with a
		/// 0.1 second fuse, and copies the bomb damage and hard value into the new bomb's own
		/// DamageInfo.
		/// </summary>
		public void holdBombAndExplode() {
			GameObject po = GetComponent<Extra_DamageObject> ().extra_damageObject;
			Anim_Bomb bomb = (Instantiate (po) as GameObject).GetComponent<Anim_Bomb>();
			bomb.transform.localPosition = transform.FindChild ("noumenon/damageObject").position;
			Vector3 t_v3 = bomb.transform.localPosition;
			t_v3.y -= 0.3f;
			bomb.transform.localPosition = t_v3;
			bomb.before_explode_time = 0.1f;
			DamageInfo damageInfo_proto = bomb.transform.FindChild ("noumenon/damageObject").GetComponent<DamageInfo> ();
			damageInfo_proto.damage = bomb_damage;
			damageInfo_proto.hard_value = bomb_hard_value;
		}

		enum AttackWay
		{
			Mortar,
			Bomb,
			Fist
		};

		/// <summary>
		/// As a ClientRpc, the call is made on the server and the body runs on every client.
		/// </summary>
		[ClientRpc]
		void RpcThrowBomb()
		{
			DamageInfo damageInfo_proto = transform.FindChild ("noumenon/damageObject").GetComponent<DamageInfo> ();
			damageInfo_proto.damage = bomb_damage;
			damageInfo_proto.hard_value = bomb_hard_value;
		}
	}

}
