/*
 * Turns a monster into a wandering animal. The server's setup disables the monster's AI, and
 * Update then drives its move handler through random idle and move cycles. setup must run before
 * Start, because Start reads monster.netId so that every client can give BecomeAnimalCtrl the same
 * creature. AnimalOver turns the AI back on, on the server only.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
	public class MonsterAnimal : Entity{
		
		private Monster monster;
		private MonsterAI monster_ai;
		
		
		private Animator animator;
		private BecomeAnimalCtrl animCtrl;
		
		protected float idle_time;
		protected float move_time;
		protected float move_dir;
		
		protected override void Start() {
			base.Start();
			
			animCtrl = GetComponent<BecomeAnimalCtrl>();
			animator = GetComponent<Animator>();
			
			idle_time = Random.Range(1f,4f);
			move_time = Random.Range(1f,4f);
			// The heading is an angle in radians from 0 to 3.13, which points into the upper
			// half-plane; later cycles may negate it.
			move_dir = Random.Range(0,314) / 100f;
			
			if(isServer){
				// Clients look the creature up by network id. The server then jitters the
				// control's duration by up to ±20%, so a duration of 10 becomes 8 to 12.
				RpcSetupAnimal(monster.netId);
				//结算计时长度
				animCtrl.duration = Random.Range(animCtrl.duration * 0.8f,animCtrl.duration * 1.2f);
			}
		}
		
		[Server]
		public void setup(Monster m){
			monster = m;
			monster_ai = monster.GetComponent<MonsterAI>();
			monster_ai.enabled = false;
		}
		
		[ClientRpc]
		void RpcSetupAnimal(NetworkInstanceId netId){
			Creature monster_creature = ClientScene.objects[netId].GetComponent<Creature>();
			GetComponent<BecomeAnimalCtrl>().setup(monster_creature);
		}
		
		[ServerCallback]
		protected override void Update() {
			base.Update();
			
			UpdateMove();
		}
		
		protected virtual void UpdateMove(){
			AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
			if(idle_time > 0f){
				idle_time -= Time.deltaTime;
			}
			else if(move_time > 0f){
				move_time -= Time.deltaTime;
				// Offsets are only written while the animator is in idle or move, so other states
				// keep their own motion.
				if(stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle") ||
				stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move")){
					monster.moveHandler.offset_x = animCtrl.animal_move_speed * Mathf.Cos(move_dir);
					monster.moveHandler.offset_y = animCtrl.animal_move_speed * Mathf.Sin(move_dir);
					// If the horizontal offset and the facing have opposite signs, the product is
					// negative and the monster is flagged to turn.
					if(monster.moveHandler.offset_x * monster.getDir() < 0f){
						monster.moveHandler.needTurn = true;
					}
				}
			}
			else{
				// Both timers have run out, so a new cycle starts. Negating the angle half the
				// time lets headings reach the lower half-plane.
				idle_time = Random.Range(1f,4f);
				move_time = Random.Range(1f,4f);
				move_dir = Random.Range(0,314) / 100f;
				if(Random.Range(0,2) == 0){
					move_dir *= -1;
				}
			}
		}
		
		void AnimalOver(){
			if(isServer){
				monster_ai.enabled = true;
			}
		}
	}
}
