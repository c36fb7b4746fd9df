/*
 * Boomerang use: writes damage onto the owner's own damage object, then passes the boomerang
 * prefab and flight distance to the owner's Extra_DamageObject to launch it, and destroys this
 * item.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
public class Boomerang : PropActive {

	public GameObject boomerang_prefab;

	public int damage = 20;
	public float fly_dist = 6.0f;

	public override void Use ()
	{
		base.Use ();

		DamageInfo m_damageInfo = props.owner.transform.FindChild ("noumenon/damageObject").GetComponent<DamageInfo> ();
		m_damageInfo.damage =(int)( ( damage + props.owner.Attribute.Attack)*props.owner.actPropsDamageFactor );


		Extra_DamageObject extra = props.owner.GetComponent<Extra_DamageObject> ();
		// Prefab and distance are set before bornExtraDamageObj reads them.
		extra.extra_damageObject = boomerang_prefab;
		extra.fly_Dist = fly_dist;

		extra.BroadcastMessage ("RpcSetupAttackTarget", props.owner.netId);
		extra.bornExtraDamageObj (Creature.CreatureType.Player);

		Destroy (gameObject);

	}

}
}
