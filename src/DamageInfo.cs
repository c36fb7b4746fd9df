using UnityEngine;

namespace Solvenex
{
	/// <summary>
	/// Damage data carried by an attack object; non-serialized fields are set at runtime, not in
	/// the inspector.
	/// </summary>
	public class DamageInfo : MonoBehaviour
	{
		///base
		[System.NonSerialized]
		public int damage = 1;
		public int hard_value = 0;
		[System.NonSerialized]
		public int critical = 0;

		///distance
		public float damage_width = 0.0f;
		public float fell_dowm_dis = 0.8f;
		public float back_dis = 0.2f;

		///mark
		[System.NonSerialized]
		public string action_name;			//only once attack an action can hurt
		[System.NonSerialized]
		public string creature_name;		//only once attack an creature can hurt

		///other
		public string attack_effect = "beSlashed";		//speical effect when attack
		[System.NonSerialized]
		public Debuff.DebuffInfo debuff_obj = null;		//speical effect when attack
		[System.NonSerialized]
		public bool isEffectMoreThanOnce = false;		//is effect attack more than once just like flame

		// Use this for initialization
		void Start ()
		{
			// Random.seed is obsolete in newer Unity versions, so this line depends on the engine
			// version in use.
			creature_name = Time.realtimeSinceStartup.ToString() + string.Empty + Random.seed;
			action_name = transform.name + "_action_name";
		}

		/// <summary>
		/// Copies every field except fell_dowm_dis and isEffectMoreThanOnce.
		/// </summary>
		public void setupFromDamageInfo(DamageInfo info)
		{
			damage = info.damage;
			hard_value = info.hard_value;
			critical = info.critical;

			damage_width = info.damage_width;
			back_dis = info.back_dis;

			// Copying the marks makes the copy count as the same attack for the once-per-action
			// and once-per-creature checks.
			action_name = info.action_name;
			creature_name = info.creature_name;

			attack_effect = info.attack_effect;
			debuff_obj = info.debuff_obj;
		}

		/// <summary>
		/// Copies only damage values and marks; distances, hard_value, effect and debuff stay as
		/// set on this object.
		/// </summary>
		public void setupExtraDamageObjectInfo(DamageInfo info)
		{
			damage = info.damage;
			critical = info.critical;

			action_name = info.action_name;
			creature_name = info.creature_name;

			isEffectMoreThanOnce = info.isEffectMoreThanOnce;
		}
	}
}
