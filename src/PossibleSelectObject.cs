/*
 * Works like PossibleObject, but keeps or removes the assigned possible_obj rather than its own
 * object. The server seeds a SyncVar after a frame and 0.1 seconds. Each peer then draws 0 to 99
 * under that seed once and keeps the target when the draw is below possible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Solvenex{
	public class PossibleSelectObject : NetworkBehaviour {

		public GameObject possible_obj;

		[SyncVar]
		private int random_seed;

		private bool isComplete;

		public int possible = 50;

		// Use this for initialization
		void Start () {
			StartCoroutine (InitDelay ());
		}

		IEnumerator InitDelay() {
			yield return new WaitForEndOfFrame ();
			yield return new WaitForSeconds (0.1f);
			possible_init ();
		}


		// Update is called once per frame
		void Update () {
			if (isComplete == false && random_seed != 0) {
				isComplete = true;
				possible_set ();
			}
		}

		private void possible_init() {
			if (!isServer) {
				return;
			}

			// Without a target the server never sets the seed, so Update never calls possible_set
			// on any peer.
			if (null == possible_obj) {
				return;
			}
				
			random_seed = Time.renderedFrameCount + Random.Range (0, 1000);
		}

		private void possible_set() {
			if (null == possible_obj) {
				return;
			}

			int seed = Random.seed;
			Random.seed = random_seed;
			int rndInt = Random.Range (0, 100);

			if (rndInt < possible) {
				possible_obj.SetActive (true);
			} else {
				possible_obj.SetActive (false);
				possible_obj.transform.parent = null;
				Entity e = possible_obj.GetComponent<Entity> ();
				if (e != null) {
					e.DestorySelf ();
				}
			}
			Random.seed = seed;
		}
	}
}
