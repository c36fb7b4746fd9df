/*
 * Runs the first tutorial step once all heroes are ready: Update polls each hero's isInit and
 * calls Init a single time. Init fades the camera in, locks input and sets the camera bounds.
 * ShowTutor then unlocks input after 1.5 s and adds the pick-up hint row a second later.
 */
using UnityEngine;
using System.Collections;

namespace Solvenex{
	public class Chapter2_TutorPart1 : MonoBehaviour {
		UIMgr uiMgr;
		public GameObject tutor_prefab;
		public DictionaryOfGameLanguageAndString press_string;
		public DictionaryOfGameLanguageAndString action_string;
		DDSystem ddSystem;
		public float camera_minX;
		public float camera_maxX;
		public float camera_minY;

		// Use this for initialization
		void Start () {
			uiMgr = GameObject.Find ("UI_Root").GetComponent<UIMgr> ();
			ddSystem = GameObject.Find("system").GetComponent<DDSystem> ();
			uiMgr.gameUI.Hide ();
		}

		bool isInit = false;
		void Init(){
			isInit = true;
			uiMgr.sceneChange.Empty ();

			//effect
			CameraEffectCtrl cameraEffect = Camera.main.GetComponent<CameraEffectCtrl> ();
			cameraEffect.FadeInCamera (3f);
			ddSystem.inputCtrl.IgnoreInput (true);
			CameraCtrl camera = Camera.main.GetComponent<CameraCtrl> ();
			camera.cam_min_x = camera_minX;
			camera.cam_max_x = camera_maxX;
			camera.cam_min_y = camera_minY;
			StartCoroutine (ShowTutor ());
		}


		// Update is called once per frame
		void Update () {
			if (isInit)
				return;
			// With no heroes the loop finds nothing unfinished, so Init runs on the first frame.
			bool isInitFinish = true;
			foreach (Hero hero in ddSystem.heros) {
				if (hero.isInit == false) {
					isInitFinish = false;
					break;
				}
			}
			if (isInitFinish) {
				Init ();
			}
		}
		
		IEnumerator ShowTutor(){
			yield return new WaitForSeconds (1.5f);
			ddSystem.inputCtrl.IgnoreInput (false);
			ddSystem.inputCtrl.inputLayer = InputController.InputLayer.GAME;
			yield return new WaitForSeconds (1f);
            GameObject tutor_ui = (GameObject.Instantiate (tutor_prefab));
            // SetParent keeps the world transform by default, so scale and position are set again
            // in the UI root's local space.
            tutor_ui.transform.SetParent(uiMgr.transform);
            tutor_ui.transform.localScale = Vector3.one;
            tutor_ui.transform.localPosition= new Vector3(-56, 354f, 0f);
            // The hint text is chosen by the current game language from both string dictionaries,
            // alongside the mapped key and joystick info.
            tutor_ui.GetComponent<TutorUI>().SetTutor(press_string[GameSettingMgr.singleton.language], ddSystem.inputMapping.GetKeyInfo(InputController.KeyType.PickUp),
				ddSystem.inputMapping.GetJoystickInfo(InputController.KeyType.PickUp), action_string[GameSettingMgr.singleton.language]);
		}

	}
}
