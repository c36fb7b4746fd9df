/*
 * At start, registers this object's GameStage as the current stage and confirms the next one. One
 * second later it moves each hero into the stage's hero layer at the matching spawn point and
 * makes it attackable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Solvenex{
	public class GameStartStage : MonoBehaviour {

		DDSystem ddSystem;
		public List<GameObject> player_pos_list;

		// Use this for initialization
		void Start() {
			this.ddSystem = GameObject.Find ("system").GetComponent<DDSystem>();
			this.ddSystem.stageCtrl.cur_stage = this.GetComponent<GameStage> ();
			this.ddSystem.stageCtrl.ConfirmNextStage ();
			StartCoroutine(Init());
		}

		System.Collections.IEnumerator Init() {
			yield return new WaitForSeconds (1);
			for (int i = 0; i < ddSystem.heros.Count; i++) {
				Hero h = ddSystem.heros[i];
				h.transform.parent = ddSystem.stageCtrl.cur_stage.hero_layer;
				// Heroes and spawn points are paired by index, so player_pos_list needs at least
				// as many entries as there are heroes.
				h.transform.position = player_pos_list [i].transform.position;
				h.SetIsCanBeAttacked (true);
			}
		}
	}
}
