/*
 * A falling projectile. Start lifts the visible noumenon child to born_height and aims speed_vec
 * from that height down to a ground point derived from attack_pos. While the animator is in the
 * born or flying state, Update calls aimFlying. aimFlying moves the root in x and y, lowers
 * noumenon by the z part of each step and brightens the light. Near the ground it switches to hit
 * and spawns the named explosion effect, which takes over this bullet's damage and tag. Hitting a
 * wall also switches to hit.
 */
namespace Solvenex {
using UnityEngine;

public class Anim_DemonOrb_Bullet : FlyingObj {

	public Debuff.DebuffType debuffType;
	public ParticleSystem    fly_particleSystem;
	public ParticleSystem    explode_partivleSystem;
	public Light             lightCast;
	public string            explosion_name;
	
	private float            lightCast_height;
	[System.NonSerialized]
	public float born_height  = 1.8f;
	private float lightCast_intensity = 3f;
	/// <summary>
	/// Never assigned here, so it stays 0. The aim point then falls exactly on attack_pos, because
	/// add_distance equals distance.
	/// </summary>
	private float aim_height;
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		
		if (null != fly_particleSystem)
		{
			fly_particleSystem.gameObject.SetActive(true);
			fly_particleSystem.Clear();
			fly_particleSystem.Play();
		}
		if (null != explode_partivleSystem)
		{
			explode_partivleSystem.gameObject.SetActive(true);
			explode_partivleSystem.Clear();
		}
		
		if(lightCast != null){
			// Captured before noumenon is moved to born_height, so it holds the light's offset
			// plus noumenon's original height.
			lightCast_height = lightCast.transform.localPosition.y + noumenon.localPosition.y;	
		}
		
		Vector3 local_pos = noumenon.localPosition;
		local_pos.y = born_height;
		noumenon.localPosition = local_pos;
		
		//调整信仰之力的喷射方向
		attack_pos.x -= (attack_pos.x - transform.position.x) * 0.1f;
		
		float distance        = MyMath.Distance(transform.position, attack_pos);
		float aim_atan        = Mathf.Atan2(born_height - aim_height, distance);
		// born_height / tan(atan2(born_height - aim_height, distance)) reduces to distance *
		// born_height / (born_height - aim_height). That is where the line from born_height above
		// this point, passing aim_height above the target, reaches height zero.
		float add_distance    = born_height/Mathf.Tan(aim_atan);
		
		Vector3 aim_pos       = new Vector3(
			transform.position.x + (attack_pos.x - transform.position.x) * (add_distance/distance),
			transform.position.y + (attack_pos.y - transform.position.y) * (add_distance/distance), 0);
		Vector3 shoot_pos     = new Vector3(transform.position.x, transform.position.y, born_height);
		
		// The direction runs from (x, y, born_height) to (aimX, aimY, 0), so its z part is
		// negative and sets how fast aimFlying drops noumenon for each unit of horizontal travel.
		speed_vec = (aim_pos - shoot_pos).normalized * speed;
	}
	
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
		
		AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		if((stateInfo.fullPathHash == Animator.StringToHash("Base Layer.flying")
		   ||stateInfo.fullPathHash == Animator.StringToHash("Base Layer.born"))){
			aimFlying();
		}
	}
	
	
	
	void aimFlying(){
		
		Vector3 offset = speed_vec * Time.deltaTime;
		
		Vector3 pos = transform.position;
		pos.x += offset.x;
		pos.y += offset.y;
		transform.position = pos;
		
		Vector3 local_pos = noumenon.localPosition;
		// Height drops by the size of the step's z part; the root itself never moves in z.
		local_pos.y       -= Mathf.Abs(offset.z);
		noumenon.localPosition = local_pos;
		
		if(lightCast != null){
			// Intensity ramps linearly from 0 at born_height to 3 at height 0; for example, height
			// 0.9 gives 1.5.
			lightCast.intensity = lightCast_intensity * (born_height - local_pos.y)/born_height;	
			Vector3 localPosition   = lightCast.transform.localPosition;
			// The light's local y rises by as much as noumenon has fallen, measured against
			// lightCast_height.
			localPosition.y = lightCast_height - local_pos.y;
            lightCast.transform.localPosition = localPosition;
		}
		
		// Update stops calling this method once the animator leaves born and flying, which ends
		// the descent.
		if(local_pos.y <= 0.1f){
			animator.Play("hit");
			castEvilExplosion();
		}
		
	}
	
	void castEvilExplosion(){
		GameObject effectObj = ddSystem.effectsMgr.getEffectByName(explosion_name);
		effectObj.transform.position = transform.position;
		
		// The effect's damage object receives this bullet's damage and tag, so the explosion is
		// tagged the same way as the bullet.
		DamageInfo damageInfo    = effectObj.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
		DamageInfo damage_obj    = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
		damageInfo.damage   = damage_obj.damage;
		damageInfo.tag      = damage_obj.tag;
		effectObj.GetComponent<Entity>().changeDir(m_ent.getDir());
	}
	
	protected override void collideWall (DIR collide_dir)
	{
		base.collideWall (collide_dir);
		
		// Skips the cross-fade when already in hit or fall, so a later wall contact does not
		// restart hit or interrupt fall.
		if(null != animator){
			AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
			if(stateInfo.fullPathHash != Animator.StringToHash("Base Layer.hit")
				&& stateInfo.fullPathHash != Animator.StringToHash("Base Layer.fall")){
				animator.CrossFade("hit", 0.1f);
			}
		}
	}
}
}
