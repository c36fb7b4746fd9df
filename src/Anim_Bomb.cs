/*
 * Animates a thrown bomb as a fake 3D bounce: the root transform slides over the ground plane
 * while the noumenon child's local y stands for height. Start picks a landing point and derives
 * launch speeds from its distance. Update applies gravity, bounces and a fuse each frame, and
 * collideWall turns the ground velocity away from walls. When the fuse has run out and the bomb is
 * low, the explode animation is cross-faded in and all movement stops.
 */
using UnityEngine;

namespace Solvenex{
public class Anim_Bomb : FlyingObj {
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
			// A non-zero attack_pos overrides the target's position; with neither, the bomb aims
			// at its own position.
			if(attack_target == null){
				target_pos = transform.position;
			}else{
				target_pos = attack_target.position;
			}
			if(attack_pos != Vector3.zero){
				target_pos = attack_pos;
			}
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
				// The floor for the noumenon is 0.3. Each bounce keeps 55% of the vertical speed,
				// 90% of the ground speed and 80% of the spin.
				if(noumenon_pos.y <= 0.3f){
					move_speed*=0.9f;
					y_speed = -y_speed*0.55f;
					noumenon_pos.y = 0.3f;
					rotation_speed *= 0.8f;
				}
				noumenon.localPosition = noumenon_pos;
				// The 0.31 threshold sits just above the 0.3 floor, so a bomb resting on the floor
				// stops sliding and spinning.
				if(noumenon_pos.y>0.31f){
					Vector3 pos = transform.localPosition;
					pos += move_speed*Time.deltaTime;
					transform.localPosition = pos;
					
					noumenon.Rotate(0,0,-120*rotation_speed*Time.deltaTime);
				}
				// Near the apex of a bounce, or once it has settled, the fuse burns three times as
				// fast as normal.
				if(Mathf.Abs(y_speed) <= 0.35f){
					before_explode_time-=Time.deltaTime*2;
				}
				before_explode_time-=Time.deltaTime;
				// It only explodes close to the ground, so a fuse that ends mid-air waits for the
				// next landing.
				if(before_explode_time<0 && noumenon_pos.y < 0.35f ){
					animator.CrossFade("explode", 0.1f);
					isExploded = true;
				}
			}
		}
		/// <summary>
		/// Each branch forces the velocity component away from the wall, so repeated wall events
		/// cannot push it back into the wall.
		/// </summary>
		protected override void collideWall(DIR collide_dir){
			base.collideWall(collide_dir);
            if (collide_dir == DIR.LEFT)
            {
                move_speed.x = Mathf.Abs(move_speed.x);
            }
            else if (collide_dir == DIR.RIGHT)
            {
                move_speed.x = -Mathf.Abs(move_speed.x);
            }
            else if (collide_dir == DIR.UP)
            {
                move_speed.y = -Mathf.Abs(move_speed.y);
            }
            else if (collide_dir == DIR.DOWN)
            {
                move_speed.y = Mathf.Abs(move_speed.y);
            }
	}
}
}
