/*
 * Moves like a thrown bomb, with a landing point fixed relative to its owner: 4.5 units along
 * m_ent.getDir() and 0.15 lower. Start derives speeds from that distance, and Update runs the
 * bounce and the fuse. It explodes when the fuse runs out while it is low, or earlier when it
 * overlaps an eBody_collider while the noumenon child is below 0.55. Both paths go through
 * bombExplode.
 */
using UnityEngine;

namespace Solvenex{
public class Anim_Bomb_Character : FlyingObj {
		[System.NonSerialized]
		public Vector3 target_pos;
		private bool isExploded = false;
		private float y_speed = 0;
		private Vector3 move_speed;
		private float rotation_speed = 0;
		[System.NonSerialized]
		public float before_explode_time = 2;
		private float start_height = 1;

		protected override void Start(){
			base.Start();
			target_pos = transform.position;
			target_pos.x += m_ent.getDir()*4.5f;
			target_pos.y -= 0.15f;
			//=============================
			// init movement
			y_speed = MyMath.Distance(target_pos, transform.localPosition)*1.0f;
			move_speed = (new Vector2(target_pos.x - transform.localPosition.x, target_pos.y-transform.localPosition.y)).normalized;
			move_speed *= (0.4f+MyMath.Distance(target_pos, transform.localPosition)/2);
			//---------------------------
			rotation_speed = move_speed.magnitude;
			Vector3 down_pos = noumenon.localPosition;
			down_pos.y =  start_height;
			noumenon.localPosition = down_pos;
		}
		protected override void Update(){
			base.Update();
			if(!isExploded){
				y_speed +=-10*Time.deltaTime;
				Vector3 noumenon_pos = noumenon.localPosition;
				noumenon_pos.y += y_speed*Time.deltaTime;
				// Each bounce keeps 55% of the vertical speed, 90% of the ground speed and 80% of
				// the spin.
				if(noumenon_pos.y <= 0.3f){
					move_speed*=0.9f;
					y_speed = -y_speed*0.55f;
					noumenon_pos.y = 0.3f;
					rotation_speed *= 0.8f;
				}
				noumenon.localPosition = noumenon_pos;
				if(noumenon_pos.y>0.31f){
					Vector3 pos = transform.localPosition;
					pos += move_speed*Time.deltaTime;
					transform.localPosition = pos;
					
					noumenon.Rotate(0,0,-120*rotation_speed*Time.deltaTime);
				}
				// Near the apex, or once settled, the fuse loses three times real time per second.
				if(Mathf.Abs(y_speed) <= 0.35f){
					before_explode_time-=Time.deltaTime*2;
				}
				before_explode_time-=Time.deltaTime;
				if(before_explode_time<0 && noumenon_pos.y < 0.35f ){
					bombExplode();
				}
			}
		}

	/// <summary>
	/// isExploded guards both Update and OnTriggerStay2D, so the cross-fade is requested only once.
	/// </summary>
	private void bombExplode(){
		isExploded = true;
		animator.CrossFade("explode", 0.1f);
	}

		void OnTriggerStay2D(Collider2D other){
			if(isExploded == false && other.tag.Equals("eBody_collider")){
				// Contact detonates only a bomb near the ground; one passing overhead keeps
				// flying.
				if(noumenon.localPosition.y < 0.55f){
					bombExplode();
				}
			}
		}


		/// <summary>
		/// Each branch forces the component away from the wall, so repeated wall events cannot flip
		/// it back into the wall.
		/// </summary>
		protected override void collideWall(DIR collide_dir){
			base.collideWall(collide_dir);

			if(collide_dir == DIR.LEFT){
				move_speed.x = Mathf.Abs(move_speed.x);
			}else if(collide_dir == DIR.RIGHT){
				move_speed.x = -Mathf.Abs(move_speed.x);
			}else if(collide_dir == DIR.UP){
				move_speed.y = -Mathf.Abs(move_speed.y);
			}else if(collide_dir == DIR.DOWN){
				move_speed.y = Mathf.Abs(move_speed.y);
			}
		}
	}
}
