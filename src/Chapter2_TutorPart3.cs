/*
 * Runs the third tutorial step around a chest. After 2 s it shows a hint row for the pick-up key.
 * Once the chest stops accepting interaction, it turns that row into a TAB hint and adds three
 * item rows. Start sets the camera bounds and starts the first coroutine, and Update polls the
 * chest. tutor_ui holds the first row so ShowTutor can rewrite it instead of creating another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace Solvenex{
	public class Chapter2_TutorPart3 : MonoBehaviour {
		UIMgr uiMgr;
		public GameObject tutor_prefab;
		public DictionaryOfGameLanguageAndString press_string;
		/// <summary>
		/// Entries are read by position: 0 with the pick-up key, 1 TAB, 2 previous item, 3 next
		/// item, 4 discard item. It needs at least five entries.
		/// </summary>
		public List<DictionaryOfGameLanguageAndString> action_string;
		public Chest chest;
		bool isOpenChest = false;
		GameObject tutor_ui;
		public float camera_minX;
		public float camera_maxX;
		public float camera_minY;
		DDSystem ddSystem;

		// Use this for initialization
		void Start () {
			uiMgr = GameObject.Find ("UI_Root").GetComponent<UIMgr> ();
			ddSystem = GameObject.Find("system").GetComponent<DDSystem> ();
			CameraCtrl camera = Camera.main.GetComponent<CameraCtrl> ();
			camera.cam_min_x = camera_minX;
			camera.cam_max_x = camera_maxX;
			camera.cam_min_y = camera_minY;
			StartCoroutine (ShowOpenChestTutor ());
		}
		IEnumerator ShowOpenChestTutor(){
			yield return new WaitForSeconds (2f);
			tutor_ui = (GameObject.Instantiate (tutor_prefab));
			tutor_ui.transform.SetParent (uiMgr.transform);
            tutor_ui.transform.localScale = Vector3.one;
            tutor_ui.transform.localPosition = new Vector3(-56, 354f, 0f);
            tutor_ui.GetComponent<TutorUI>().SetTutor(press_string[GameSettingMgr.singleton.language], ddSystem.inputMapping.GetKeyInfo(InputController.KeyType.PickUp),
				ddSystem.inputMapping.GetJoystickInfo(InputController.KeyType.PickUp), action_string[0][GameSettingMgr.singleton.language]);
		}
		// Update is called once per frame
		void Update () {
			// isOpenChest makes this fire once: on the first frame IsCanInteraction returns false.
			if (!isOpenChest && !chest.IsCanInteraction()) {
				isOpenChest = true;
				StartCoroutine (ShowTutor ());
			}
		}

		IEnumerator ShowTutor(){
			yield return new WaitForSeconds (2f);
            // The existing row is shrunk to 0.8 and retargeted to the TAB key, and it stays at its
            // 354 position.
            tutor_ui.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            tutor_ui.GetComponent<TutorUI>().SetTutor(press_string[GameSettingMgr.singleton.language], ddSystem.inputMapping.GetKeyInfo(InputController.KeyType.TAB),
				ddSystem.inputMapping.GetJoystickInfo(InputController.KeyType.TAB), action_string[1][GameSettingMgr.singleton.language]);
            GameObject tutor_ui_1 = (GameObject.Instantiate (tutor_prefab));
            tutor_ui_1.transform.SetParent(uiMgr.transform);
            tutor_ui_1.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            // Previous and next item share the 284 row at x -290 and 126, with only the left one
            // carrying the press text. The discard row sits below at 214.
            tutor_ui_1.transform.localPosition = new Vector3(-290, 284f, 0f);
            tutor_ui_1.GetComponent<TutorUI>().SetTutor(press_string[GameSettingMgr.singleton.language], ddSystem.inputMapping.GetKeyInfo(InputController.KeyType.PreItem),
				ddSystem.inputMapping.GetJoystickInfo(InputController.KeyType.PreItem), action_string[2][GameSettingMgr.singleton.language]);
            GameObject tutor_ui_2 = (GameObject.Instantiate (tutor_prefab));
            tutor_ui_2.transform.SetParent(uiMgr.transform);
            tutor_ui_2.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            tutor_ui_2.transform.localPosition = new Vector3(126f, 284f, 0f);
            tutor_ui_2.GetComponent<TutorUI>().SetTutor(string.Empty, ddSystem.inputMapping.GetKeyInfo(InputController.KeyType.NextItem),
				ddSystem.inputMapping.GetJoystickInfo(InputController.KeyType.NextItem), action_string[3][GameSettingMgr.singleton.language]);
            GameObject tutor_ui_3 = (GameObject.Instantiate (tutor_prefab));
            tutor_ui_3.transform.SetParent(uiMgr.transform);
            tutor_ui_3.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            tutor_ui_3.transform.localPosition = new Vector3(-56, 214f, 0f);
            tutor_ui_3.GetComponent<TutorUI>().SetTutor(press_string[GameSettingMgr.singleton.language], ddSystem.inputMapping.GetKeyInfo(InputController.KeyType.DiscardItem),
				ddSystem.inputMapping.GetJoystickInfo(InputController.KeyType.DiscardItem), action_string[4][GameSettingMgr.singleton.language]);
		}
	}
}
