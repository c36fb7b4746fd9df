/*
 * Manages the item shown on a pedestal. While the item is on display it uses the pedestal's
 * sorting object; once picked it uses its own. When the item is missing or picked, it takes the
 * next Item under the parent, places it, shows the shadow and turns off the item's own shadow
 * collider. The triggers set and clear the hero's focus on that item.
 */
using UnityEngine;

namespace Solvenex{
	public class ItemPedestalCollidePickup : MonoBehaviour {

		public GameObject item_sorting_obj;
		private Item item;
		Transform item_shadow;

		// Use this for initialization
		void Start () {
			item = transform.parent.GetComponentInChildren<Item>();
			item_shadow = transform.parent.FindChild ("noumenon/itemShadow");
		}
		
		// Update is called once per frame
		void Update () {
			if (item != null) {
				if (!item.isPickup) {
					item.GetComponent<SortingObj> ().sortingObject = item_sorting_obj;
				} else {
					item.GetComponent<SortingObj> ().sortingObject = item.gameObject;
				}
			}

			// Runs every frame while there is no item; the shadow stays hidden until one is found.
			if (item == null || item.isPickup) {
				item = transform.parent.GetComponentInChildren<Item>();
				item_shadow.gameObject.SetActive(false);
				if (item != null) {
					Vector3 pos = Vector3.zero;
					pos.y = 0.05f;
					pos.z = -0.1f;
					item.transform.localPosition = pos;
					item_shadow.gameObject.SetActive(true);
					item.transform.FindChild("shadow").GetComponent<BoxCollider2D>().enabled = false;
				}
			}
		}

		void OnTriggerEnter2D(Collider2D other) {
		}

		void OnTriggerStay2D(Collider2D other)
		{
			if (null == item) {
				return;
			}
			if (item.isPickup) {
				return;
			}
			if (other.tag.Equals ("hero_shadow")) {

				Hero hero = other.attachedRigidbody.GetComponent<Hero>();
				if (hero == null) {
					return;
				}
				if(!hero.isLocalPlayer)
				{
					return;
				}
				// Sets the focus only when the hero has none, so an item already focused keeps
				// priority.
				if (hero.FocusItemOnGround == null) {
					hero.FocusItemOnGround = item;
				}
			}
		}
		
		void OnTriggerExit2D(Collider2D other)
		{
			if (null == item) {
				return;
			}
			if (item.isPickup) {
				return;
			}
			if (other.tag.Equals ("hero_shadow")) {
				
				Hero hero = other.attachedRigidbody.GetComponent<Hero>();
				if (hero == null) {
					return;
				}
				// Clears the focus only if it still points at this item.
				if (hero.FocusItemOnGround == item) {
					hero.FocusItemOnGround = null;
				}
			}
		}
	}
}
