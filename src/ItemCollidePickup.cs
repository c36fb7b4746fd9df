/*
 * Picks up an item on contact. Once 0.3 seconds have passed, the shadow of a living local hero
 * entering the trigger sends CmdPickUp with the item's netId.
 */
namespace Solvenex
{
	using UnityEngine;

	public class ItemCollidePickup : MonoBehaviour
	{
		private float i_timer = 0.3f;

		private void Update()
		{
			i_timer -= Time.deltaTime;
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			if (i_timer > 0)
			{
				return;
			}
			if (other.tag.Equals ("hero_shadow") && other.attachedRigidbody != null)
			{
				Hero hero = other.attachedRigidbody.GetComponent<Hero>();
				if(!hero.isAlive)
				{
					return;
				}
				if(!hero.isLocalPlayer)
				{
					return;
				}
				// The Item is found on this collider's attached rigidbody, so it must sit on the
				// rigidbody's object.
				Item item = this.GetComponent<Collider2D>().attachedRigidbody.GetComponent<Item>();
				hero.CmdPickUp(item.GetComponent<UnityEngine.Networking.NetworkIdentity>().netId);
			}
		}
	}
}
