/*
 * Controls one meteor cast. On the server, Start precomputes meteor_num landing points in front of
 * the owner. Each interval, Update pops the next point, rolls whether that meteor is huge, and has
 * every client fetch one from the effects manager. Damage is the owner's attack times
 * atk_damage_factor, or 40 when the owner has no Creature. Once the list is empty, the destroy
 * timer is armed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
	public class Skill_MeteorCtrl : ExtraObjInNet {
		
		public GameObject meteor_prefab;
		public GameObject meteor_huge_prefab;
		public int meteor_num;
		public float atk_damage_factor;
		public float cast_interval;
		public int meteor_huge_percent;
		
		/// <summary>
		/// 相邻陨石间的最小中心距离，不然有可能挨很近
		/// </summary>
		private float meteor_min_interval = 0.8f;
		
		/// <summary>
		/// 陨石掉落点列表，服务器运作，存放所有要掉落的陨石位置
		/// </summary>
		private List<Vector3> meteor_pos_list;
		
		/// <summary>
		/// 陨石cd计时器
		/// </summary>
		private float cast_timer;
		
		private bool isOver;
		
		private int atk_damage;
		
		// 这个对象作为技能的总控制
		
		protected override void Start() {
			base.Start();
			
			cast_timer = 0.05f;
			
			Creature owner_creature = owner_net.GetComponent<Creature>();
			if(null == owner_creature){
				atk_damage = 40;
			}
			else {
				atk_damage = (int)(atk_damage_factor * owner_creature.propertiesInspector.attack);
			}
			
			if(isServer){
				meteor_pos_list = new List<Vector3>();
				setupMeteorPosList();
			}
		}
		
		protected override void Update() {
			base.Update();
			if(!isServer) return;
			if(isOver) return;
			cast_timer -= Time.deltaTime;
			if(cast_timer < 0f){
				// The wait is 0.5 to 1 times cast_interval, so with an interval of 0.4, meteors
				// land 0.2 to 0.4 seconds apart.
				cast_timer = Random.Range(0.5f,1.0f) * cast_interval;
				
				// 从 meteor_pos_list 中取出陨石的信息，并且从list中删除
				Vector3 meteor_pos = meteor_pos_list[0];
				meteor_pos_list.RemoveAt(0);
				
				// 判断是什么类型的陨石
				int rand = Random.Range(0,100);
				// rand is 0 to 99, so a meteor_huge_percent of 30 makes 30% of meteors huge, and 0
				// makes none huge.
				if(rand < meteor_huge_percent){
					// 在客户端生成一个陨石
					RpcCastMeteor(meteor_pos,true);
				}
				else{
					// 在客户端生成一个陨石
					RpcCastMeteor(meteor_pos,false);
				}
				 
				// 如果 meteor_pos_list 空了，说明这一轮陨石就发射完了
				if(meteor_pos_list.Count == 0){
					isOver = true;
					destroy_timer = 1f;
				}
			}
		}
		
		void setupMeteorPosList(){
			// Points go 1 to 9 units out along the facing. They alternate between 0.2 and 1.5
			// units above and below the start height, beginning on a random side.
			int dir = getDir();
			int flip = 1;
			if(Random.Range(0,2) == 0){
				flip = -1;
			}
			
			
			BoxCollider2D[] colliders = ddSystem.stageCtrl.cur_stage.GetComponentsInChildren<BoxCollider2D>();
			List<BoxCollider2D> obstacle = new List<BoxCollider2D>();
			for(int i = 0; i < colliders.Length;i ++){
				if(colliders[i] != null){
					if(colliders[i].tag.Equals("move_collider") || colliders[i].tag.Equals("wall")){
						obstacle.Add(colliders[i]);
					}
				}
			}
			
			for(int i = 0; i < meteor_num; i ++){
				Vector3 new_pos = transform.position;
				// Each meteor gets up to 10 tries to find a spot at least meteor_min_interval from
				// earlier points and outside every wall or move_collider box. If all 10 fail, it
				// uses the skill's own position.
				for(int j = 0; j < 10; j ++){
					Vector3 candidate = new_pos;
					candidate.x += Random.Range(1f,9f) * dir;
					candidate.y += Random.Range(0.2f,1.5f) * flip;
					bool availabe = true;
					for(int k = 0; k < meteor_pos_list.Count; k ++){
						if(MyMath.Distance(candidate,meteor_pos_list[k])<meteor_min_interval){
							availabe = false;
							break;
						}
					}
					if(availabe){
						for(int k = 0; k < obstacle.Count; k ++){
							if(obstacle[k].OverlapPoint(candidate)){
								availabe = false;
								break;
							}
						}
					}
					if(availabe){
						new_pos = candidate;
						break;
					}
				}
				flip *= -1;
				meteor_pos_list.Add(new_pos);
			}
		}
		
		[ClientRpc]
		void RpcCastMeteor(Vector3 pos,bool isHuge){
			// 陨石落点调整
			int dir = getDir();
			// Each client moves the point 5 units back against the facing, so with facing 1 and x
			// = 7 the meteor is placed at x = 2.
			pos.x -= 5 * dir;
			// 获得陨石
			GameObject new_meteor = null;
			if(isHuge == true){
				new_meteor = ddSystem.effectsMgr.getEffectByName(meteor_huge_prefab.name);
			}
			else{
				new_meteor = ddSystem.effectsMgr.getEffectByName(meteor_prefab.name);
			}
			// 设置陨石信息
			new_meteor.GetComponent<Entity>().changeDir(dir);
			new_meteor.transform.position = pos;
			
			// 获得陨石危害信息
			DamageInfo new_meteor_damage_info = new_meteor.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
			// Meteors take this skill's own damage tag and the damage precomputed in Start.
			new_meteor_damage_info.tag = damageInfo.tag;
			new_meteor_damage_info.damage = atk_damage;
		}
	}
}
