/*
 * A settings menu panel that moves a highlight through a list of menu entries and, once an entry
 * is confirmed, passes input to one of three sub-panels: game settings, keyboard controls or
 * joystick controls. Show moves the panel into view, refreshes the localized labels and hides the
 * sub-panels. Exit moves the panel off-screen, deactivates it and restores the input layer stored
 * in lastInputLayer, so a caller should set that field before Show. The panel registers for
 * language-change notifications in Start, unregisters in OnDestroy and relabels itself on each
 * notice. isOtherCtrl decides whether input drives the menu or the open sub-panel; this class only
 * ever sets it to true.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Solvenex
{
	public class SettingUI : MonoBehaviour,Observer {

		/// <summary>
		/// Looked up by the GameObject name "system" in Init; it provides the audio manager for
		/// sound effects and the input controller whose layer Exit restores.
		/// </summary>
		private DDSystem ddSystem;

		/// <summary>
		/// tarPos is the on-screen local position applied by Show; farPos parks the panel out of
		/// view in Exit.
		/// </summary>
		private Vector3 tarPos = new Vector3 (0, 70, 0);
		private Vector3 farPos = new Vector3 (5000, 5000, 0);

        /// <summary>
        /// Not serialized, so it must be assigned at runtime; Exit writes it back into
        /// ddSystem.inputCtrl.inputLayer.
        /// </summary>
        [System.NonSerialized]
		public InputController.InputLayer lastInputLayer;

        /// <summary>
        /// Selected entry, as used by ComfirmItem: 0 game settings, 1 keyboard, 2 joystick, 3 exit.
        /// </summary>
        private int current_index;
		[System.NonSerialized]
		public bool isOtherCtrl=false;
		private KeyboardInputCtrl keyboardInputCtrl;
		private GameSettingUI gameSettingUI;
		private JoystickInputCtrl joystickInputCtrl;
		private GameObject menu_obj;
		public List<GameObject> menu_list;

		/// <summary>
		/// Cached from menu_list.Count in Start and Show. ChangeLanguage also indexes
		/// menu_name_list up to this count, so that list needs at least as many entries as
		/// menu_list.
		/// </summary>
		private int menu_count;
		public List<DictionaryOfGameLanguageAndString> menu_name_list;

		/// <summary>
		/// setting_image_list is indexed by the language enum cast to int, so its order must follow
		/// the enum.
		/// </summary>
		public Image setting_image;
		public List<Sprite> setting_image_list;


        // Use this for initialization
		void Start () {
			menu_count = menu_list.Count;
			GameLanguageChangeSub.GetInstance ().addObserver (this);
			Init ();
			ResetMenu ();

		}
		/// <summary>
		/// Each reference is resolved only while it is still null, so repeated calls from Start and
		/// Show reuse the earlier lookups. The child names must match the hierarchy.
		/// </summary>
		private void Init()
		{

			if (ddSystem == null) {
				ddSystem = GameObject.Find ("system").GetComponent<DDSystem> ();
			}
			if (keyboardInputCtrl == null) {
				keyboardInputCtrl = transform.FindChild ("keyboard_control").GetComponent<KeyboardInputCtrl> ();
			}
			if (joystickInputCtrl == null) {
				joystickInputCtrl = transform.FindChild ("joystick_control").GetComponent<JoystickInputCtrl> ();
			}
			if (gameSettingUI == null) {
				gameSettingUI = transform.FindChild ("gameSetting").GetComponent<GameSettingUI> ();
			}
			if (menu_obj == null) {
				menu_obj = transform.FindChild ("menu").gameObject;
			}
		}
		/// <summary>
		/// Held-input values are forwarded only when the game-settings panel (index 0) is open. In
		/// every other case they are ignored.
		/// </summary>
		public void HanleInputIsPressed(InputController.KeyType input,float value)
		{
			if (isOtherCtrl) {
				switch (current_index) {
				case 0:
					gameSettingUI.HandleInputIsPressed (input,value);
					break;
				}
			} else {

			}

		}
		/// <summary>
		/// While a sub-panel is open, key presses go to that panel. Otherwise Up and Down move the
		/// highlight, PickUp confirms the entry and EXIT closes the menu.
		/// </summary>
		public void HandleInput(InputController.KeyType input)
		{
			if (isOtherCtrl) {
				switch (current_index) {
				case 0:
					gameSettingUI.HandleInput(input);
					break;
				case 1:
					keyboardInputCtrl.HandleInput(input);
					break;
				case 2:
					joystickInputCtrl.HandleInput(input);
					break;
				}
			} else {
				switch (input) {
				case InputController.KeyType.Up:

					// Up wraps around: with 4 entries, index 0 goes to 3. For indices 1 to count-1
					// the modulo leaves the result unchanged, e.g. 2 becomes 1.
					if (current_index == 0) {
						current_index = menu_count - 1;
					}else{
						current_index = (current_index -1) % menu_count;
					}
					ddSystem.audioMgr.playSoundEffect (AudioCategory.change_button.ToString (), false, false, true);

					ShowSelectItem ();
					break;
				case InputController.KeyType.Down:
					// Down wraps around: with 4 entries, (3 + 1) % 4 = 0.
					current_index = (current_index + 1) % menu_count;
					ddSystem.audioMgr.playSoundEffect (AudioCategory.change_button.ToString (), false, false, true);

					ShowSelectItem ();
					break;
				case InputController.KeyType.PickUp:
					ddSystem.audioMgr.playSoundEffect (AudioCategory.click_button.ToString (), false, false, true);

					ComfirmItem ();
					break;
				case InputController.KeyType.EXIT:
					ddSystem.audioMgr.playSoundEffect (AudioCategory.click_button.ToString (), false, false, true);

					Exit ();
					break;
				}

			}

		}
		/// <summary>
		/// Only the object for current_index stays active, so each menu_list object acts as that
		/// entry's highlight.
		/// </summary>
		private void ShowSelectItem()
		{
			for (int i = 0; i < menu_count; i++) {
				if (i == current_index) {
					menu_list [i].SetActive (true);
				} else {
					menu_list [i].SetActive (false);
				}
			}

		}
		/// <summary>
		/// Entries 0 to 2 open their sub-panel and pass further input to it; entry 3 behaves like
		/// EXIT.
		/// </summary>
		public void ComfirmItem()
		{
			switch (current_index) {

			case 0:
				gameSettingUI.Show ();
				isOtherCtrl=true;
			break;
			case 1:
				keyboardInputCtrl.Show ();
				isOtherCtrl=true;
			break;
			case 2:
				joystickInputCtrl.Show ();
				isOtherCtrl=true;
			break;
			case 3:
				Exit ();
			break;
			}
		}
		/// <summary>
		/// Pointer path: sets the index directly, then confirms with the same sound PickUp uses.
		/// </summary>
		public void OnClickItem(int index)
		{
			current_index = index;


			ddSystem.audioMgr.playSoundEffect (AudioCategory.click_button.ToString(), false, false, true);

			ComfirmItem ();
		}
		/// <summary>
		/// Hover moves the highlight without confirming.
		/// </summary>
		public void OnOverItem(int index)
		{
			

			current_index = index;
			ddSystem.audioMgr.playSoundEffect (AudioCategory.change_button.ToString(), false, false, true);
			ShowSelectItem ();
		}
		/// <summary>
		/// Deactivating the object also stops its Start from running if it was never shown.
		/// </summary>
		public void Exit()
		{
			transform.localPosition = farPos;
			gameObject.SetActive (false);

			ddSystem.inputCtrl.inputLayer = lastInputLayer;

		}
		/// <summary>
		/// Show activates the object itself and so can run before Start. For that reason it
		/// recounts menu_count and calls Init before ChangeLanguage and the Hide calls use them.
		/// </summary>
		public void Show()
		{

			menu_count = menu_list.Count;
			Init ();
			ChangeLanguage ();

			gameObject.SetActive (true);
			menu_obj.SetActive (true);
			// Hiding all three sub-panels returns the view to the top-level menu.
			gameSettingUI.Hide ();
			keyboardInputCtrl.Hide ();
			joystickInputCtrl.Hide ();

			transform.localPosition = tarPos;
			ResetMenu ();
		}
		/// <summary>
		/// Every Show and Start begins with the first entry selected.
		/// </summary>
		private void ResetMenu()
		{
			current_index = 0;
			ShowSelectItem ();
		}

		void OnDestroy()
		{
			ClearSelfFromSub ();
		}

		/// <summary>
		/// Public so the observer can be removed before destruction as well as in OnDestroy.
		/// </summary>
		public void ClearSelfFromSub(){
			GameLanguageChangeSub.GetInstance ().removeObserver (this);
		}

		/// <summary>
		/// Only GameLanguageChange notices are acted on; other event types are ignored.
		/// </summary>
		public void onNotify(ObEvent obEvent)
		{
			ObEventType eventType =  obEvent.type;

			switch(eventType)
			{
			case ObEventType.GameLanguageChange:

				ChangeLanguage();
				break;
			}
		}

		// 遊戲語言隨時更換的實現機制
		private void ChangeLanguage(){
			// The sprite is chosen by casting the current language to int, and SetNativeSize
			// resizes the image to fit that sprite.
			setting_image.sprite = setting_image_list [( int) GameSettingMgr.singleton.language];
			setting_image.SetNativeSize ();	

			for (int i = 0; i < menu_count; i++) {

				// Each label is the Text component on the parent of the entry's highlight object.
				menu_list[i].transform.parent.GetComponent<Text>().text = menu_name_list[i][GameSettingMgr.singleton.language];
			}
		}
	}
}
