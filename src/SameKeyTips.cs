/*
 * Shows a localized two-choice prompt, option 0 (no) and option 1 (yes), and reports the choice to
 * the objects under its parent. Show opens it, resets the selection to 0 and fills the texts for
 * the current language. Key input through HandleInput and mouse events through MouseOver and
 * MouseClick share current_index, and confirming hides the prompt and broadcasts ChoiceEnd, with
 * true only for index 1.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Solvenex
{
	public class SameKeyTips : MonoBehaviour
	{
		public Text tips_text;
		public Text no_text;
		public Text yes_text;
		public DictionaryOfGameLanguageAndString tips_string;
		public DictionaryOfGameLanguageAndString no_string;
		public DictionaryOfGameLanguageAndString yes_string;
		/// <summary>
		/// Selected option: 0 highlights no_text, 1 highlights yes_text; the key paths only ever
		/// set it to these two values.
		/// </summary>
		private int current_index;
		
		private DDSystem ddSystem;
		
		
		void Start ()
		{
			var gameobjSystem = GameObject.Find ("system");
			// Every handler plays sounds through this component, so input must not arrive before
			// Start has found the object named system.
			this.ddSystem = gameobjSystem.GetComponent <
				DDSystem > ();
		
		}
		public void HandleInput (InputController.KeyType input)
		{
			switch (input) {
			// Left and Right both flip between the two options; for example, index 1 becomes 0 on
			// either key.
			case InputController.KeyType.Left:
				this.ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
				if (this.current_index == 0) {
					this.current_index = 1;
				} else {
					this.current_index = 0;
				}
				this.ShowSelected ();
				break;
			case InputController.KeyType.Right:
				this.ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
				if (this.current_index == 0) {
					this.current_index = 1;
				} else {
					this.current_index = 0;
				}
				this.ShowSelected ();
				break;
			case InputController.KeyType.PickUp:
			this.ddSystem.audioMgr.playSoundEffect(AudioCategory.click_button.ToString(), false, false, true);
				this.Confirm ();
				break;
			}
		
		}
		
		void ShowSelected ()
		{
			if (this.current_index == 0) {
				no_text.color = Color.yellow;
				yes_text.color = Color.white;
			} else {
				no_text.color = Color.white;
				yes_text.color = Color.yellow;
			}
		
		}
		
		void Confirm ()
		{
			bool isConfirm = false;
			if (this.current_index == 0) {
				isConfirm = false;
			} else {
				isConfirm = true;
			}
			this.Hide ();
			// Passes true for yes and false for no to any ChoiceEnd method under the parent.
			this.transform.parent.BroadcastMessage (
				"ChoiceEnd", isConfirm);
		}
		
		public void Show ()
		{
			this.gameObject.SetActive (true);
			// Each opening starts on no, so confirming at once yields false.
			this.current_index = 0;     
			this.ShowSelected ();       
			this.tips_text.text = this.tips_string [GameSettingMgr.singleton.language];
			this.no_text.text = this.no_string [GameSettingMgr.singleton.language];
			this.yes_text.text = this.yes_string [GameSettingMgr.singleton.language];
		}
		
		void Hide ()
		{
			this.gameObject.SetActive (false);
		}

		public void MouseOver( int index)
		{
			this.ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
			// The index is taken as given; any value other than 0 is shown and confirmed as yes.
			this.current_index=index;
			if (this.current_index == 0) {
				no_text.color = Color.yellow;
				yes_text.color = Color.white;
			} else {
				no_text.color = Color.white;
				yes_text.color = Color.yellow;
			}
		}
		
		public void MouseClick()
		{
			this.ddSystem.audioMgr.playSoundEffect(AudioCategory.click_button.ToString(), false, false, true);
			Confirm ();
		}
	
	}
}
