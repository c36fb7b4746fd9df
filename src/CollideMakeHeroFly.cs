/*
 * Pushes a touching hero sideways. When a hero_shadow collider enters, it calls
 * HardValueHandle(100, …) with direction -1 if the hero is left of this object, otherwise +1.
 */
using UnityEngine;

namespace Solvenex
{
	public class CollideMakeHeroFly : MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{
			
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			if(null == other.attachedRigidbody)return;

			///the touched entity must be hero
			if(!other.tag.Equals("hero_shadow"))return;

			Hero owner = other.attachedRigidbody.GetComponent<Hero>();

			int dir = 1;
			if(owner.transform.position.x < transform.position.x)
			{dir = -1;}
			Vector3 direction = new Vector3((float)dir, 0.0f, 0.0f);

			owner.HardValueHandle(100, (float)dir, direction, 0.5f, 0);
		}
	}
}
