/*
 * Runs the second tutorial step: attack hints first, then item hints once a monster dies. Start
 * shows the game UI, subscribes to EnemyKilledSub, sets the camera bounds, makes heroes
 * unattackable and deactivates monsters. Two seconds later ShowAttackTutor adds three hint rows.
 * The first MonsterSwitchDead notification replaces them through ShowPickUpTutor, which clears
 * every TutorUI under the UI root before adding four item rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Solvenex{
	public class Chapter2_TutorPart2 : MonoBehaviour,Observer {
		UIMgr uiMgr;
		public GameObject tutor_prefab;
		public DictionaryOfGameLanguageAndString press_string;
		/// <summary>
		/// Entries are read by position, indices 0 to 6, so it needs at least seven in this order:
		/// attack, special attack, skill, pick up, use item, previous item, next item.
		/// </summary>
		public List<DictionaryOfGameLanguageAndString> action_string;
		public float camera_minX;
		public float camera_maxX;
		public float camera_minY;
		public List<GameObject> monster_list;
		DDSystem ddSystem;

		// Use this for initialization
		void Start () {
			uiMgr = GameObject.Find ("UI_Root").GetComponent<UIMgr> ();
			// Shows the game UI that the first tutorial step hid.
			uiMgr.gameUI.Show ();
			ddSystem = GameObject.Find("system").GetComponent<DDSystem> ();
			EnemyKilledSub.getSingleton().addObserver(this);
			CameraCtrl camera = Camera.main.GetComponent<CameraCtrl> ();
			camera.cam_min_x = camera_minX;
			camera.cam_max_x = camera_maxX;
			camera.cam_min_y = camera_minY;
			int index = 0;
			for (; index < ddSystem.heros.Count; index++) {
				ddSystem.heros [index].SetIsCanBeAttacked (false);
			}
			for (; index<monster_list.Count; index++) {
				monster_list[index].SetActive(false);
			}
			StartCoroutine (ShowAttackTutor ());
		}
		IEnumerator ShowAttackTutor(){
			yield return new WaitForSeconds (2f);
            GameObject tutor_ui = (GameObject.Instantiate (tutor_prefab));
            tutor_ui.transform.SetParent(uiMgr.transform);
            tutor_ui.transform.localScale = Vector3.one;
            // The attack rows share x = -56 and step down 84 units: 354, 270, 186.
            tutor_ui.transform.localPosition = new Vector3(-56, 354f, 0f);
            tutor_ui.GetComponent<TutorUI>().SetTutor(press_string[GameSettingMgr.singleton.language] , ddSystem.inputMapping.GetKeyInfo(InputController.KeyType.Attack),
				ddSystem.inputMapping.GetJoystickInfo(InputController.KeyType.Attack), action_string[0][GameSettingMgr.singleton.language]);
            // Each row is its own prefab instance, filled with the press text, the mapped key and
            // joystick info, and the localized action text.
            GameObject tutor_ui_1 = (GameObject.Instantiate (tutor_prefab));
            tutor_ui_1.transform.SetParent(uiMgr.transform);
            tutor_ui_1.transform.localScale = Vector3.one;
            tutor_ui_1.transform.localPosition = new Vector3(-56, 270f, 0f);
            tutor_ui_1.GetComponent<TutorUI>().SetTutor(press_string[GameSettingMgr.singleton.language], ddSystem.inputMapping.GetKeyInfo(InputController.KeyType.SP_ATK),
				ddSystem.inputMapping.GetJoystickInfo(InputController.KeyType.SP_ATK), action_string[1][GameSettingMgr.singleton.language]);
            GameObject tutor_ui_2 = (GameObject.Instantiate (tutor_prefab));
            tutor_ui_2.transform.SetParent(uiMgr.transform);
            tutor_ui_2.transform.localScale = Vector3.one;
            tutor_ui_2.transform.localPosition = new Vector3(-56, 186f, 0f);
            tutor_ui_2.GetComponent<TutorUI>().SetTutor(press_string[GameSettingMgr.singleton.language], ddSystem.inputMapping.GetKeyInfo(InputController.KeyType.Skill),
				ddSystem.inputMapping.GetJoystickInfo(InputController.KeyType.Skill), action_string[2][GameSettingMgr.singleton.language]);
		}
		/// <summary>
		/// EnemyKilledSub calls this for each event, and only MonsterSwitchDead is acted on.
		/// </summary>
		public void onNotify(ObEvent obEvent)
		{
			ObEventType type = obEvent.type;
			switch (type) {
			case ObEventType.MonsterSwitchDead:
				// Unsubscribing here means only the first monster death triggers the pick-up
				// hints.
				EnemyKilledSub.getSingleton().removeObserver(this);
				StartCoroutine (ShowPickUpTutor ());
				break;
			default:
				break;
			}
		}
		void OnDestroy()
		{
			// Unsubscribing on destroy covers the case where no monster died and the observer is
			// still registered.
			ClearSelfFromSub();
		}
		public void ClearSelfFromSub()
		{
			EnemyKilledSub.getSingleton().removeObserver(this);
		}
		IEnumerator ShowPickUpTutor(){
			// All TutorUI rows under the UI root are removed, including the attack hints, before
			// the new set appears a second later.
			TutorUI[] tutor_list = uiMgr.GetComponentsInChildren<TutorUI> ();
			for (int i = 0; i < tutor_list.Length; i++) {
				Destroy (tutor_list [i].gameObject);
			}
			yield return new WaitForSeconds (1f);
            GameObject tutor_ui = (GameObject.Instantiate (tutor_prefab));
            tutor_ui.transform.SetParent(uiMgr.transform);
            // The pick-up rows are drawn at 0.8 scale and step down 70 units: 354, 284, 214.
            tutor_ui.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            tutor_ui.transform.localPosition = new Vector3(-56, 354f, 0f);
            tutor_ui.GetComponent<TutorUI>().SetTutor(press_string[GameSettingMgr.singleton.language], ddSystem.inputMapping.GetKeyInfo(InputController.KeyType.PickUp),
				ddSystem.inputMapping.GetJoystickInfo(InputController.KeyType.PickUp), action_string[3][GameSettingMgr.singleton.language]);
            GameObject tutor_ui_1 = (GameObject.Instantiate (tutor_prefab));
            tutor_ui_1.transform.SetParent(uiMgr.transform);
            tutor_ui_1.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            tutor_ui_1.transform.localPosition = new Vector3(-56, 284f, 0f);
            tutor_ui_1.GetComponent<TutorUI>().SetTutor(press_string[GameSettingMgr.singleton.language], ddSystem.inputMapping.GetKeyInfo(InputController.KeyType.UseItem),
				ddSystem.inputMapping.GetJoystickInfo(InputController.KeyType.UseItem), action_string[4][GameSettingMgr.singleton.language]);
            GameObject tutor_ui_2 = (GameObject.Instantiate (tutor_prefab));
            tutor_ui_2.transform.SetParent(uiMgr.transform);
            tutor_ui_2.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            // Previous and next item share the 214 row at x -290 and 126. Only the left one
            // carries the press text, and the right one passes an empty string.
            tutor_ui_2.transform.localPosition = new Vector3(-290, 214f, 0f);
            tutor_ui_2.GetComponent<TutorUI>().SetTutor(press_string[GameSettingMgr.singleton.language], ddSystem.inputMapping.GetKeyInfo(InputController.KeyType.PreItem),
				ddSystem.inputMapping.GetJoystickInfo(InputController.KeyType.PreItem), action_string[5][GameSettingMgr.singleton.language]);
            GameObject tutor_ui_3 = (GameObject.Instantiate (tutor_prefab));
            tutor_ui_3.transform.SetParent(uiMgr.transform);
            tutor_ui_3.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            tutor_ui_3.transform.localPosition = new Vector3(126, 214f, 0f);
            tutor_ui_3.GetComponent<TutorUI>().SetTutor(string.Empty, ddSystem.inputMapping.GetKeyInfo(InputController.KeyType.NextItem),
				ddSystem.inputMapping.GetJoystickInfo(InputController.KeyType.NextItem), action_string[6][GameSettingMgr.singleton.language]);
		}
	}
}
