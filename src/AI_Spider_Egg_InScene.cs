/*
 * Hatches spiders like the spawned egg but hands no attack target to them, and looks for its own
 * target only while it has none. Start also launches the toOtherLayer coroutine with 0.5.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

namespace Solvenex {
	public class AI_Spider_Egg_InScene : MonsterAI {
		public List<GameObject> spider_prefab_list;

		protected override void Start(){
			base.Start ();
			needNotFoundTargetMove = false;
			StartCoroutine(toOtherLayer(0.5f));
		}		
		
		protected override void resetTarget() {
			base.resetTarget ();
			// An existing target is never replaced here; only a missing one is searched for within
			// 8.
			if(null == attack_target) {
				attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 8f);
			}
		}


		void BornSpider() {
			if(!isServer)
			{
				return;
			}
			
			Vector3 born_pos = transform.position;
			
			born_pos.y += 0.05f;

			GameObject spider_pb = spider_prefab_list[Random.Range(0, spider_prefab_list.Count)];
			
			GameObject spider_go = GameObject.Instantiate(spider_pb);
			
			spider_go.transform.position = born_pos;
			
			NetworkServer.Spawn(spider_go);

			if(spider_pb.name.Contains("tumour"))
			{
				GameObject spider_go2 = GameObject.Instantiate(spider_pb);
				
				born_pos.x += 0.3f;
				
				spider_go2.transform.position = born_pos;
				
				NetworkServer.Spawn(spider_go2);
				
				// From born_pos.x at egg + 0.3, this puts the first spider at egg − 0.3.
				born_pos.x -= 0.6f;
				
				spider_go.transform.position = born_pos;
			}
		}
	}
}
