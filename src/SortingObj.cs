/*
 * Registers its object with the system's sorting controller at start, unregisters it on destroy,
 * and reports whether the object should be depth-sorted this frame. sortingObject defaults to this
 * object. IsInCamera returns true for objects that had more than five children at start or have
 * four or more now. Otherwise it checks whether sortingObject lies inside a box around the main
 * camera.
 */
using UnityEngine;

namespace Solvenex{
	public class SortingObj : MonoBehaviour {

		public bool isSortingComplex;
		public GameObject sortingObject;

		private bool isMustSorting;

		// Use this for initialization
		void Start () {
			if(null == sortingObject) {
				sortingObject = this.gameObject;
			}
			DDSystem ddSystem = GameObject.Find ("system").GetComponent<DDSystem>();
			ddSystem.sortingCtrl.addSortingObj (this);
			if (this.transform.childCount > 5) {
				isMustSorting = true;
			} else {
				isMustSorting = false;
			}
		}

		// Update is called once per frame
		void Update () {
		}

		void OnDestroy() {
			GameObject systemObject= GameObject.Find ("system");
			// The system object may already be gone when this object is destroyed, so each lookup
			// is null-checked.
			if (systemObject != null) {
				DDSystem ddSystem = systemObject.GetComponent<DDSystem> ();
				if (ddSystem != null) {
					ddSystem.sortingCtrl.removeSortingObj (this);
				}
			}
		}

		public bool IsInCamera() {
			if (isMustSorting) {
				return true;
			}
			if (this.transform.childCount >= 4) {
				return true;
			}
			Vector3 pos = this.sortingObject.transform.position;
			Vector3 camPos = Camera.main.transform.position;
			float camOrth = Camera.main.orthographicSize;
			// With orthographicSize 5, the box spans ±11.5 in x and ±7 in y around the camera.
			float camXDis = camOrth * 2.3f;
			float camYDis = camOrth + 2.0f;
			if (pos.x < (camPos.x - camXDis) || pos.x > (camPos.x + camXDis)
				|| pos.y < (camPos.y - camYDis) || pos.y > (camPos.y + camYDis)) {
				return false;
			}
			return true;
		}
	}
}
