/*
 * On the server, for duration seconds, it repeatedly picks a random discovered monster within 8
 * units of the owner and has every client spawn a holy arrow at it. With no target, it drops one
 * at a random spot within ±3 by ±1.5 of the owner. Damage is fixed in Start from the owner's
 * attack times atk_damage_factor. Each client copies that damage and this object's damage tag onto
 * the spawned arrow.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
	public class Skill_HolyArrowFall : ExtraObjInNet {
		
		public float duration;
		public float atk_damage_factor;
		public GameObject holyArrow_prefab;
		
		private float duration_timer;
		private float cast_timer;
		
		private int atk_damage;
		private bool isOver;
		
		protected override void Start() {
			base.Start();
			cast_timer = 0.2f;
			Creature owner_creature = owner_net.GetComponent<Creature>();
			// With attack 100 and a factor of 1.5, this gives 150; the cast truncates fractions.
			atk_damage = (int)(owner_creature.propertiesInspector.attack * atk_damage_factor);
		}
		
		protected override void Update() {
			base.Update();
			if(!isServer) return;
			if(isOver) return;
			duration_timer += Time.deltaTime;
			if(duration_timer > duration){
				isOver = true;
				destroy_timer = 1f;
			}
			cast_timer -= Time.deltaTime;
			if(cast_timer < 0f){
				Transform monster_trans = MyAI.getRandomTransformDiscovered(
					ddSystem.stageCtrl.cur_stage.monster_layer,owner_net.transform,8f);
				if(monster_trans != null){
					// A targeted arrow retries after 0.1 to 1 seconds and faces randomly left or
					// right; the fallback below always faces 1.
					cast_timer = Random.Range(0.1f,1f);
					int cast_dir = 1;
					if(Random.Range(0,2) == 0){
						cast_dir = -1;
					}
					RpcCastArrow(monster_trans.position,cast_dir);
				}
				else{
					cast_timer = Random.Range(0.1f,0.8f);
					Vector3 cast_pos = owner_net.transform.position;
					cast_pos.x += Random.Range(-3f,3f);
					cast_pos.y += Random.Range(-1.5f,1.5f);
					RpcCastArrow(cast_pos,1);
				}
			}
		}
		
		[ClientRpc]
		void RpcCastArrow(Vector3 pos,int dir){
			// The arrow is lowered by 0.01 before placement.
			pos.y -= 0.01f;
			GameObject aroow = Instantiate(holyArrow_prefab);
			aroow.transform.position = pos;
			aroow.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
			aroow.GetComponent<Entity>().changeDir(dir);
			DamageInfo aroow_damage = aroow.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
			aroow_damage.damage = atk_damage;
			aroow_damage.tag = transform.FindChild("noumenon/damageObject").tag;
		}
	}
}
