/*
 * Hatches spiders on the server: BornSpider picks a random prefab, places it just above the egg,
 * hands it atk_target and spawns it over the network, adding a second copy for prefab names
 * containing tumour.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

namespace Solvenex {
	public class AI_Spider_Egg : MonsterAI {
		public List<GameObject> spider_prefab_list;
		public Transform atk_target;
		protected override void Start(){
			base.Start ();
			needNotFoundTargetMove = false;
		}		
		
		/// <summary>
		/// Empty override, so the inherited per-frame update never runs for the egg.
		/// </summary>
		protected override void Update () {
		}
		
		public void BornSpider() {
			if(!isServer)
			{
				return;
			}
			
			Vector3 born_pos = transform.position;
			
			born_pos.y += 0.05f;
			
			// The int overload of Random.Range excludes the maximum, so every index from 0 to
			// Count-1 can be picked.
			GameObject spider_pb = spider_prefab_list[Random.Range(0, spider_prefab_list.Count)];
			
			GameObject spider_go = GameObject.Instantiate(spider_pb);
			
			spider_go.transform.position = born_pos;
			
			if(null != atk_target) {
				spider_go.GetComponent<MonsterAI>().setAttackTarget(atk_target);
			}
            
			
			NetworkServer.Spawn(spider_go);

			if(spider_pb.name.Contains("tumour"))
			{
				GameObject spider_go2 = GameObject.Instantiate(spider_pb);
				
				born_pos.x += 0.3f;
				
				spider_go2.transform.position = born_pos;
				
				NetworkServer.Spawn(spider_go2);
				
				// With the egg at x = 2 the second spider sits at 2.3, and subtracting 0.6 moves
				// the first to 1.7, splitting the pair around the egg.
				born_pos.x -= 0.6f;
				
				spider_go.transform.position = born_pos;
				
				if(null != atk_target) {
					spider_go2.GetComponent<MonsterAI>().setAttackTarget(atk_target);
				}
			}
		}
	}
}
