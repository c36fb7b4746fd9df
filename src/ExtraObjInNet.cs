/*
 * Base for temporary networked objects owned by a creature. Start parents the object to the temp
 * layer, tags an untagged damage collider by owner type, resolves the owner identity and plays the
 * cast sound. A positive destroy_timer counts down in Update and triggers DestroyObj, which only
 * the server turns into actual destruction. Disabling or destroying the object also calls
 * DestroyObj if it has not run.
 */
namespace Solvenex {
using UnityEngine;
using UnityEngine.Networking;

public class ExtraObjInNet : Entity {

	public string cast_audio_name;
	
	[SyncVar]
	protected NetworkInstanceId ownerNetId;
	[SyncVar]
	protected Creature.CreatureType ownerType;
	
	protected NetworkIdentity owner_net;
	
	protected DamageInfo damageInfo;
	
	protected Animator animator;
	
	/// <summary>
	/// Negative means no timer; only values above 0 count down.
	/// </summary>
	protected float destroy_timer = -1f;
	
	private bool isDestroyed;
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		
		animator          = GetComponent<Animator>();
		
		transform.parent  = ddSystem.stageCtrl.cur_stage.temp_objs_layer;

		damageInfo      = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
		// Owner types other than Player and Enemy leave the collider untagged, and a collider that
		// already has a tag is never retagged.
		if(damageInfo.gameObject.tag.Equals("Untagged")){
			if(ownerType == Creature.CreatureType.Player){
				damageInfo.gameObject.tag = "mDamage_collider";
			}else if(ownerType == Creature.CreatureType.Enemy){
				damageInfo.gameObject.tag = "eDamage_collider";
			}
		}
		
		
		if(ownerNetId != NetworkInstanceId.Invalid){
			owner_net = ClientScene.objects[ownerNetId];
		}
		
		if(cast_audio_name != string.Empty){
			ddSystem.audioMgr.playSoundEffect(cast_audio_name, false, false, true);
		}
		
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
		
		if(destroy_timer > 0f){
			destroy_timer -= Time.deltaTime;
			if(destroy_timer <= 0f && isDestroyed == false){
				DestroyObj();
			}
		}
	}
	
	protected virtual void DestroyObj(){
		isDestroyed = true;
		if(isServer){
			Destroy(this.gameObject);
		}
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		
		if(isDestroyed == false){
			DestroyObj();
		}
	}
	
	void OnDisable(){
		if(isDestroyed == false){
			DestroyObj();
		}
	}
	
	#region Mirror functions
    /// <summary>
    /// These set the synced owner fields. Start reads them, so they must be set before Start for
    /// the tagging and owner lookup to use them.
    /// </summary>
    void MsgSetupOwner(NetworkInstanceId netId){
        ownerNetId = netId;
    }
    void MsgSetupOwnerType(Creature.CreatureType type){
        ownerType = type;
    }
	#endregion
}
}
