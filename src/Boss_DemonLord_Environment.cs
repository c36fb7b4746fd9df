/*
 * Gives three fire hitboxes the same damage at Start. After an initial 2 s it flips each
 * collider's enabled flag every 0.3 s, so every hitbox pulses on and off.
 */
using UnityEngine;
namespace Solvenex
{
	public class Boss_DemonLord_Environment:MonoBehaviour
	{
		public int fire_damage;//火焰道具的伤害值
		public BoxCollider2D fire_top_db;
		public BoxCollider2D fire_down_db;
		public BoxCollider2D fire_right_db;
		private float fire_db_timer = 2f;
		void Start () {
			fire_top_db.GetComponent<DamageInfo>().damage = this.fire_damage;
			fire_down_db.GetComponent<DamageInfo>().damage = this.fire_damage;
			fire_right_db.GetComponent<DamageInfo>().damage = this.fire_damage;
		}
	
		void Update () {
			fire_db_timer -= Time.deltaTime;
			// Each toggle inverts the current state, so the three colliders keep whatever phase
			// they started in relative to each other.
			if (fire_db_timer < 0f) {
				fire_db_timer = 0.3f;
				fire_top_db.enabled = !fire_top_db.enabled;
				fire_down_db.enabled = !fire_down_db.enabled;
				fire_right_db.enabled = !fire_right_db.enabled;
			}
		}
	}
	
}
