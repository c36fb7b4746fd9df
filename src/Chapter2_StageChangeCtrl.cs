/*
 * Moves every hero and the camera from the current area to the exit gate. TranslateToNextStage
 * locks input, starts a camera move and clears the tutorial rows. Half a second later
 * SetupToNextStage repositions everything and then shows the next tutorial object if one is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Solvenex{
	public class Chapter2_StageChangeCtrl : MonoBehaviour {
		public Transform gate;
		public Transform gate_exit;
		DDSystem ddSystem;
        public GameObject tutor_obj;
        UIMgr uiMgr;
		// Use this for initialization
		void Start () {
			ddSystem = GameObject.Find ("system").GetComponent<DDSystem> ();
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
		}
		
		public void TranslateToNextStage(){
			ddSystem.inputCtrl.IgnoreInput (true);
			Camera.main.GetComponent<CameraCtrl> ().beginCamAct (DIR.RIGHT, 100f, 0.5f);
			TutorUI[] tutor_list = uiMgr.GetComponentsInChildren<TutorUI> ();
			for (int i = 0; i < tutor_list.Length; i++) {
				Destroy (tutor_list[i].gameObject);
			}
			StartCoroutine (SetupToNextStage());
		}
		IEnumerator SetupToNextStage(){
			yield return new WaitForSeconds (0.5f);
			//角色換場景設定
			foreach (Hero hero in ddSystem.heros) {
				hero.toNextStage ();
				hero.setToNextStageParam (1f, new Vector3 (2f, 0f, 0f), true);
				Vector3 pos_hero = gate_exit.transform.position;
				// One random value shifts both axes. With r = -0.3 a hero lands 0.3 below and 0.3
				// right of the exit, because x adds the absolute value, so a hero never lands left
				// of it.
				float random = Random.Range (-0.5f, 0.2f);
				pos_hero.y += random;
				pos_hero.x += Mathf.Abs (random);
				hero.transform.position = pos_hero;
				hero.changeDir (1);
			}

			//camera設定
			Vector3 pos = Camera.main.transform.position;
			// The camera is placed 15 units left of the exit at its height, then pans right.
			pos.x = gate_exit.transform.position.x-15f;
			pos.y = gate_exit.transform.position.y;
			Camera.main.transform.position = pos;
			Camera.main.GetComponent<CameraCtrl> ().beginCamAct (DIR.RIGHT, 100f, 0.135f);
            //tutor
            if (tutor_obj != null)
            {
                tutor_obj.SetActive(true);
            }
        }


	}
}
