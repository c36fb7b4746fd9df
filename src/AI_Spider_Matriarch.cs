/*
 * Steers a spider mother whose attack only plays attack0 and counts it. After the first attack,
 * move steers it away from its target, and after 8 it dies once attack0 is no longer playing.
 * BornSpiderEgg spawns an egg on the server at a child's position.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex {
	public class AI_Spider_Matriarch : AI_Spider {
		public GameObject spider_egg_prefab;
		
		/// <summary>
		/// Set by the first attack and never cleared, switching move into retreat.
		/// </summary>
		bool AfterLayEggMoveOnInit;
		int layEggNum;
		protected override void Start(){
			base.Start ();
			attack_rate = 4;
		}		
		
		protected override void resetTarget() {
			base.resetTarget ();
			if(null == attack_target) {
				attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 8f);
			} else {
				attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 15f);
			}
		}
		
		protected override void discoverTarget() {
			base.discoverTarget ();
			// Cleared after the base call so finding a target does not make it turn.
			monster.moveHandler.needTurn = false;
		}

		protected override void move() {
			base.move ();
			
			if(AfterLayEggMoveOnInit)
			{
				bool temp = monsterAnim.move();
				
				if(temp)
				{
					Vector3 to_pos = MyAI.moveAwayTarget(attack_target, transform, monster.MoveSpeed);
					
					monster.moveHandler.offset_x = to_pos.x;
					monster.moveHandler.offset_y = to_pos.y;
					
					if(to_pos.x * monster.getDir() < 0) {
						monster.moveHandler.needTurn = true;
					}
				}
			}
			
		}
		
		protected override void attack() {
			base.attack();
			// No distance or alignment check: any set doAttack starts attack0.
			if(doAttack) {
				doAttack = false;
				AfterLayEggMoveOnInit = true;

				monsterAnim.attack0();
				
				layEggNum++;
			}
			
			// Counts attack0 starts, so the 8th start ends its life once that animation finishes.
			if(layEggNum >=  8 && !monsterAnim.isAttacking())
			{
				monster.isAlive = false;
			
				monsterAnim.die();
			}
		}

		public void BornSpiderEgg()
		{
			if(!isServer)
			{
				return;
			}
			
			Transform born_parent = transform.FindChild("noumenon/damageObject");
			
			Vector3 born_pos = born_parent.position;
			
			GameObject new_go = GameObject.Instantiate(spider_egg_prefab);
			
			new_go.transform.position = born_pos;
			
			NetworkServer.Spawn(new_go);

			// Played from time 0 on layer 0 right after spawning, so the egg begins at the start
			// of its born state.
			new_go.GetComponent<Animator>().Play("born", 0, 0);
		}
	}
}
