/*
 * Makes the "noumenon" child bob. The timer runs back and forth between 0 and interval, and y is
 * set to y_init plus 0.1 times sin(π·timer/interval).
 */
using UnityEngine;

namespace Solvenex{
	public class ItemOnGround : MonoBehaviour {

		private Transform noumenon;
		private float timer;
		private float y_init;
		private float interval = 1;
		private int dir = 1;
		private float y_diff = 0.1f;

		// Use this for initialization
		void Start () {
			noumenon = transform.FindChild("noumenon");
			timer = 0;
			y_init = noumenon.transform.localPosition.y;
		}
		
		// Update is called once per frame
		void Update () {
			// Example: at timer 0.5 the offset is 0.1, and at 0 or 1 it is 0. A frame can
			// overshoot past either end, which gives a small negative offset.
			timer += Time.deltaTime * (dir);
			if (timer > interval) {
				dir = -1;
			}
			else if (timer < 0) {
				dir = 1;
			}

			float y_current = y_init + y_diff * Mathf.Sin(timer/interval * Mathf.PI);
			Vector3 localpos = noumenon.transform.localPosition;
			localpos.y = y_current;
			noumenon.transform.localPosition = localpos;
		}
	}
}
