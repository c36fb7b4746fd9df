/*
 * On the server, drops supply apples just below the owning networked object at randomized
 * intervals until apple_num is reached, then arms the inherited destroy timer.
 */
using UnityEngine;

namespace Solvenex
{
	public class Harvest : ExtraObjInNet {
		public int apple_num;
		public float drop_interval;
		
		private int apple_timer;
		private float drop_timer;
		
		private bool isOver;
		
		protected override void Start() {
			base.Start();
			drop_timer = 0.05f;
			// The integer Random.Range excludes its upper bound, so this adds -1, 0 or 1; an
			// inspector value of 3 yields 2 to 4 apples.
			apple_num += Random.Range(-1,2);
		}
		
		protected override void Update() {
			base.Update();
			if(!isServer) return;
			if(isOver) return;
			drop_timer -= Time.deltaTime;
			if(drop_timer < 0f){
				// The first drop fires after 0.05 seconds, and each later one waits 0.5 to 1.2
				// times drop_interval.
				drop_timer = Random.Range(0.5f,1.2f) * drop_interval;
				Vector3 apple_pos = owner_net.transform.position;
				apple_pos.y -= 0.2f;
				ddSystem.itemDropSys.supply_dropSys.GetSupplyApple(apple_pos);
				apple_timer ++;
			}
			if(apple_timer >= apple_num){
				isOver = true;
				destroy_timer = 1f;
			}
		}
	}
}
