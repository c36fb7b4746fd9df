/*
 * Sits on a child of an Item. Once its 0.6 second delay has passed, it makes the item the local
 * hero's FocusItemOnGround while that hero's shadow stays in the trigger and the hero is alive,
 * not talking and has no other focus. It clears that focus when the shadow leaves.
 */
using UnityEngine;

namespace Solvenex{
	public class ItemCollideConfirmPickup : MonoBehaviour {

		private Item item;
		/// <summary>
		/// Countdown that starts at 0.6; both trigger handlers do nothing until it drops to zero or
		/// below.
		/// </summary>
		private float i_timer = 0.6f;

		// Use this for initialization
		void Start () {
			item = transform.parent.GetComponent<Item>();
		}
		
		// Update is called once per frame
		void Update () {
			i_timer -= Time.deltaTime;
		}

		void OnTriggerEnter2D(Collider2D other) {

		}

		void OnTriggerStay2D(Collider2D other) {
			if (i_timer > 0) {
				return;
			}
			if (item.isPickup) {
				return;
			}
			if (other.tag.Equals ("hero_shadow") && other.attachedRigidbody != null) {
				Hero hero = other.attachedRigidbody.GetComponent<Hero> ();
				if (hero == null) {
					return;
				}
				if(!hero.isAlive)
				{
					return;
				}
				if (!hero.isLocalPlayer) {
					return;
				}
				if (hero.FocusSceneItem != null) {
					return;
				}
				if (hero.FocusItemOnGround != null) {
					return;
				}
				if (hero.m_isTalking) {
					return;
				}
				hero.FocusItemOnGround = item;
			}
		}

		void OnTriggerExit2D(Collider2D other)
		{
			if (i_timer > 0) {
				return;
			}
			if (other.tag.Equals ("hero_shadow") && other.attachedRigidbody != null) {
				Hero hero = other.attachedRigidbody.GetComponent<Hero> ();
				if (hero == null) {
					return;
				}
				if(!hero.isLocalPlayer){
					return;
				}
				// Clears the focus only if it is empty or this item, leaving any other item's
				// focus alone.
				if (hero.FocusItemOnGround == null || hero.FocusItemOnGround == item) {
					hero.FocusItemOnGround = null;
				}
			}
		}
	}
}
