/*
 * Pendant use: creates a ray object in the temporary layer, copies the owner's scale and facing,
 * places it 0.3 units ahead of the owner, and sets its damage object's tag, damage and hard value.
 */
using UnityEngine;

using UnityEngine.Networking;
namespace Solvenex
{
	/// <summary>
	/// 使用者 前方 生成 特殊 光束 持續  0.5 秒
	/// </summary>
public class MagicPendantTypeA : PropActive {

	public GameObject magicPendantTypeA_ray_prefab;
	// Use this for initialization
	public override void Start () 
	{
		base.Start ();

	}
	public override void Use ()
	{
		base.Use ();
		GameObject magicPendantTypeA_ray_obj = Instantiate (magicPendantTypeA_ray_prefab) as GameObject;
		magicPendantTypeA_ray_obj.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;

		magicPendantTypeA_ray_obj.transform.localScale = props.owner.transform.localScale;

		Entity target_script = magicPendantTypeA_ray_obj.GetComponent<Entity> ();
		target_script.changeDir ( props.owner.getDir() );
		
		Vector3 pos = props.owner.transform.localPosition;
		pos.x = pos.x + props.owner.getDir() * 0.3f;
		magicPendantTypeA_ray_obj.transform.localPosition = pos;

		Transform hitTrans = magicPendantTypeA_ray_obj.transform.FindChild ("noumenon/damageObject");
		hitTrans.tag = "mDamage_collider";
		DamageInfo m_damageInfo = hitTrans.GetComponent<DamageInfo> ();
		// No base value is added: damage is 1.5 times the inspector attack, times the factor;
		// attack 20 with factor 1 gives 30.
		m_damageInfo.damage = (int)( props.owner.propertiesInspector.attack *1.5f * props.owner.actPropsDamageFactor);
		m_damageInfo.hard_value =    2;
	}

}
}
