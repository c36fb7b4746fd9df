using UnityEngine;
using UnityEngine.Networking;
namespace Solvenex
{
	/// <summary>
	/// 使用者 身上 轉一圈 後方 cloud 追到 攻擊 目标
	/// </summary>
public class MagicOrb : PropActive {

	public GameObject magicCrystal_prefab;

	public int damage;
	public override void Use ()
	{
		base.Use ();



		Extra_DamageObject extra = props.owner.GetComponent<Extra_DamageObject> ();
		extra.Extra_damageObject_inNet = magicCrystal_prefab;
		extra.fly_Dist = 0.0f;
		extra.bornExtraDamageObj_inNet (Creature.CreatureType.Player);
		Destroy (gameObject);
	}

}
}
