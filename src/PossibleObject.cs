/*
 * Keeps or removes its own object by chance, with the same outcome on every peer. The server sets
 * a SyncVar seed after a short delay. Each peer, once the seed is nonzero, draws 0 to 99 from that
 * seed and keeps the object active when the draw is below possible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Solvenex{
	public class PossibleObject : NetworkBehaviour {

		[SyncVar]
		private int random_seed;

		private bool isComplete;

		public int possible = 50;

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

			random_seed = Time.renderedFrameCount + Random.Range (0, 1000);
		}

		private void possible_set() {
			int seed = Random.seed;
			Random.seed = random_seed;
			int rndInt = Random.Range (0, 100);
			// possible works as a percentage: 50 keeps draws 0 to 49, which is half of them. A
			// value of 0 always removes the object, and 100 or more always keeps it.
			if (rndInt < possible) {
				gameObject.SetActive (true);
			} else {
				gameObject.SetActive (false);
				transform.parent = null;
				Entity e = GetComponent<Entity> ();
				if (e != null) {
					e.DestorySelf ();
				}
			}
			Random.seed = seed;
		}
	}
}
