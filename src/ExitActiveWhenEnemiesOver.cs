/*
 * Enables this object's 2D box collider only while the current stage's monster layer has no
 * children, rechecked every frame, so the exit opens once all monsters are gone.
 */
using UnityEngine;

namespace Solvenex{
	public class ExitActiveWhenEnemiesOver : MonoBehaviour {

		DDSystem ddSystem;
		BoxCollider2D exit_collider;

		// Use this for initialization
		void Start () {
			this.exit_collider = GetComponent<BoxCollider2D> ();

			this.ddSystem = GameObject.Find ("system").GetComponent<DDSystem>();
		}

		// Update is called once per frame
		void Update () {
			Transform monster_layer = this.ddSystem.stageCtrl.cur_stage.monster_layer;
			if (monster_layer.childCount == 0) {
				this.exit_collider.enabled = true;
			} else {
				this.exit_collider.enabled = false;
			}
		}
	}
}
