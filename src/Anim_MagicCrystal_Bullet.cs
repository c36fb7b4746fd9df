/*
 * A falling projectile aimed past its target. With born_height 2.1 and aim_height 0.5, the flight
 * line passes 0.5 above attack_pos and lands farther on. Start attaches a debuff chosen by
 * debuffType to the bullet's damage object, then lifts noumenon and sets speed_vec. Update moves
 * the bullet through aimFlying while the animator is in born or flying. Reaching the ground, an
 * attack collision or a wall switches to hit, and an attack collision also widens the damage area.
 */
namespace Solvenex {
    using UnityEngine;

    public class Anim_MagicCrystal_Bullet : FlyingObj
    {
	
	    public Debuff.DebuffType debuffType;
	    public ParticleSystem    fly_particleSystem;
	    public ParticleSystem    explode_partivleSystem;
	    public Light             lightCast;
	
	    private float            lightCast_height;
	    [System.NonSerialized]
	    public float born_height  = 2.1f;
	    private float lightCast_intensity = 3f;
	    private float aim_height  = 0.5f;
        /// <summary>
        /// Added to damage_width again on every attackCollided call that finds an animator.
        /// </summary>
        private float expload_damage_width_add = 0.3f;
	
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
		    DamageInfo damage_obj = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();

		    Debuff.DebuffInfo debuff       = null;
		    switch(debuffType){
		    case Debuff.DebuffType.Burned:
			    // Strength is damage/5+1, so damage 10 gives 3. The other two arguments differ per
			    // debuff type.
			    debuff           = Debuff.DebuffInfo.getBurnedInstance(damage_obj.damage/5+1, 4f, 1f);
			    break;
		    case Debuff.DebuffType.Electrical:
			    debuff           = Debuff.DebuffInfo.getElectricalInstance(damage_obj.damage/5+1, 2f, 0.2f);
			    break;
		    case Debuff.DebuffType.Freezing:
			    debuff           = Debuff.DebuffInfo.getFreezingInstance(damage_obj.damage/5+1, 5f, 2f);
			    break;
		    case Debuff.DebuffType.Poisoned:
			    debuff           = Debuff.DebuffInfo.getPoisonedInstance(damage_obj.damage/5+1, 4f, 1f);
			    break;
		    }
		    // Debuff types other than these four leave debuff null, so any debuff_obj already on
		    // the damage object is kept.
		    if(debuff != null){
			    damage_obj.debuff_obj     = debuff;
		    }
		
		    if(lightCast != null){
			    lightCast_height = lightCast.transform.localPosition.y + noumenon.localPosition.y;	
		    }
		
		    Vector3 local_pos = noumenon.localPosition;
		    local_pos.y = born_height;
		    noumenon.localPosition = local_pos;
		
		    float distance        = MyMath.Distance(transform.position, attack_pos);
		    float aim_atan        = Mathf.Atan2(born_height - aim_height, distance);
		    // Worked example: distance 8 gives add_distance 8 * 2.1 / 1.6 = 10.5, so aim_pos lies
		    // at 10.5/8 of the vector to attack_pos.
		    float add_distance    = born_height/Mathf.Tan(aim_atan);
		
		    Vector3 aim_pos       = new Vector3(
			    transform.position.x + (attack_pos.x - transform.position.x) * (add_distance/distance),
			    transform.position.y + (attack_pos.y - transform.position.y) * (add_distance/distance), 0);
		    Vector3 shoot_pos     = new Vector3(transform.position.x, transform.position.y, born_height);
		
		    // Normalized from the launch point (x, y, 2.1) to the ground aim point, so z carries
		    // the descent rate that aimFlying uses.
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
		    local_pos.y       -= Mathf.Abs(offset.z);
		    noumenon.localPosition = local_pos;

            if (lightCast != null)
            {
			    lightCast.intensity = lightCast_intensity * (born_height - local_pos.y)/born_height;	
			    Vector3 localPosition   = lightCast.transform.localPosition;
			    localPosition.y = lightCast_height - local_pos.y;
                lightCast.transform.localPosition = localPosition;
            }
		
		    // Reaching height 0.1 only plays hit; no separate explosion effect is spawned here.
		    if(local_pos.y <= 0.1f){
			    animator.Play("hit");
		    }
		
	    }
	
	    protected override void attackCollided ()
	    {
		    base.attackCollided();
		
		    if(null != animator){
			    animator.CrossFade("hit", 0.1f);

                DamageInfo damage_obj = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
                // Each collision adds 0.3 again, so a width of 1 that collides twice ends at 1.6.
                damage_obj.damage_width += this.expload_damage_width_add;
		    }
	    }
	
	    protected override void collideWall (DIR collide_dir)
	    {
		    base.collideWall (collide_dir);
		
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
