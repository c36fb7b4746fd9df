/*
 * Bomb item use: spawns a bomb in the stage's temporary layer at the owner's position, turns it to
 * the owner's facing, then sets its attack point and its damage.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
public class Bomb : PropActive {

	public GameObject bomb_prefab;

	public int bomb_damage = 30;
	public override void Use ()
	{
		base.Use ();


		GameObject bomb = Instantiate (bomb_prefab) as GameObject;

		bomb.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
		bomb.transform.localPosition = props.owner.transform.localPosition;
		bomb.GetComponent<Entity> ().changeDir ( props.owner.getDir() );

		Vector3 pos = props.owner.transform.localPosition;
		// The attack point sits 4 units ahead along the owner's facing; owner x 2 with facing 1
		// gives x 6.
		pos.x += props.owner.getDir() * 4;
		bomb.BroadcastMessage ("MsgSetupAttackPos", pos ,SendMessageOptions.DontRequireReceiver);

		DamageInfo m_damageInfo = bomb.transform.FindChild ("noumenon/damageObject").GetComponent<DamageInfo> ();
		// The owner's attack is added to the base before scaling: base 30, attack 10, factor 1.5
		// gives 60, truncated by the int cast.
		m_damageInfo.damage = (int)( (bomb_damage + props.owner.Attribute.Attack) * props.owner.actPropsDamageFactor );

	}

}
}
