/*
 * Keeps one group out of a list of groups, with the same choice on the server and on clients. One
 * frame plus 0.1 seconds after start, the server writes a seed into a SyncVar. Each peer runs
 * possible_set once it sees a nonzero seed. It seeds Unity's global Random with that value, picks
 * a group index, and restores the previous seed afterwards. In the kept group, all of obj_list and
 * one random possible_obj_list entry stay active. Every other object is deactivated, unparented,
 * and destroyed through Entity when it has one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking;

namespace Solvenex{
	public class PossibleChoiceObject : NetworkBehaviour {

		[System.Serializable]
		public class PossibleList {
			public List<GameObject> obj_list;
			public List<GameObject> possible_obj_list;

			public PossibleList() {
				this.obj_list = new List<GameObject> ();
				this.possible_obj_list = new List<GameObject> ();
			}

			public void setActive(bool isActive, bool isServer) {
				// This draw happens while the shared seed is set, so every peer picks the same
				// entry. With an empty list, Range(0, 0) returns 0 and the loop does nothing.
				int possibleIndex = Random.Range(0, this.possible_obj_list.Count);
				for (int i = 0; i < this.possible_obj_list.Count; i++) {
					if (possible_obj_list [i] != null) {
						if (isActive == false || i != possibleIndex) {
							possible_obj_list [i].SetActive (false);
							possible_obj_list [i].transform.parent = null;
							Entity e = possible_obj_list [i].GetComponent<Entity> ();
							if (e != null) {
								e.DestorySelf ();
							}
						} else {
							possible_obj_list [i].SetActive(true);
						}
					}
				}

				for (int i = 0; i < obj_list.Count; i++) {
					if (obj_list [i] != null) {
						obj_list [i].SetActive (isActive);
						if (isActive == false) {
							obj_list [i].transform.parent = null;
							Entity e = obj_list [i].GetComponent<Entity> ();
							if (e != null) {
								e.DestorySelf ();
							}
						}
					}
				}
			}
		}


		public List<PossibleList> possibleObjs_list;

		[SyncVar]
		private int random_seed;

		private bool isComplete;

		void Awake() {
		}

		// Use this for initialization
		void Start () {
			StartCoroutine (InitDelay ());
		}

		IEnumerator InitDelay() {
			yield return new WaitForEndOfFrame ();
			yield return new WaitForSeconds (0.1f);
			possible_init ();
		}

		private void possible_init() {
			if (!isServer) {
				return;
			}

			random_seed = Time.renderedFrameCount + Random.Range (0, 1000);
		}

		// Update is called once per frame
		void Update () {
			// random_seed stays zero until the server sets it and it syncs, so selection waits
			// until then. isComplete limits it to a single run.
			if (isComplete == false && random_seed != 0) {
				isComplete = true;
				possible_set ();
			}
		}

		private void possible_set() {
			int seed = Random.seed;
			Random.seed = random_seed;

			// With three groups, Range(0, 3) yields 0, 1 or 2, and only that index gets
			// setActive(true).
			int possibleIndex = Random.Range(0, this.possibleObjs_list.Count);
			for (int i = 0; i < this.possibleObjs_list.Count; i++) {
				if (i != possibleIndex) {
					possibleObjs_list [i].setActive (false, isServer);
				} else {
					possibleObjs_list [i].setActive (true, isServer);
				}
			}

			// Restoring the saved seed keeps the fixed seed from affecting other random draws in
			// the game.
			Random.seed = seed;
		}
	}
}
