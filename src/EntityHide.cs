/*
 * Hides an object and all its descendants by disabling every SpriteRenderer in LateUpdate while
 * hidden, so renderers switched on by other code during the frame go off again. ReShow re-enables
 * only those that were enabled when Start collected them, shows a Hero's weapon and removes this
 * component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex {
	
	public class EntityHide:MonoBehaviour {
		private bool isHide = false;
		private List<SpriteRenderer> sr_list;
		private List<SpriteRenderer> sr_all_list;

		void Start () {
			if(sr_list == null) {
				sr_list = new List<SpriteRenderer>();
			}
			if(sr_all_list == null) {
				sr_all_list = new List<SpriteRenderer>();
			}
			setup_sr_list(transform);
			if(this.GetComponent<Hero>() != null) {
				this.GetComponent<HumanAppearance>().HideWeapon();
			}
			isHide = true;
		}

		public void ReShow() {
			isHide = false;
			for(int i=0; i<sr_list.Count; i++) {
				SpriteRenderer s = sr_list[i];
				if(s != null) {
					s.enabled = true;
				}
			}
			if(this.GetComponent<Hero>() != null) {
				this.GetComponent<HumanAppearance>().ShowWeapon();
			}
			Destroy(this);
		}

		void LateUpdate() {
			if(isHide) {
				for(int i=0; i<sr_all_list.Count; i++) {
					SpriteRenderer s = sr_all_list[i];
					if(s != null) {
						s.enabled = false;
					}
				}
			}
		}

		/// <summary>
		/// Walks the hierarchy depth-first, recording every renderer and, separately, the ones
		/// enabled at that moment.
		/// </summary>
		private void setup_sr_list(Transform t) {
			SpriteRenderer s = t.GetComponent<SpriteRenderer>();
			if(s != null) {
				sr_all_list.Add(s);
				if(s.enabled) {
					sr_list.Add(s);
				}
			}
			for(int i=0; i<t.childCount; i++) {
				Transform child = t.GetChild(i);
				setup_sr_list(child);
			}
		}
	}
}
