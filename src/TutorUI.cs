/*
 * Fills one tutorial row with a prompt, a keyboard key sprite and name, a joystick sprite and
 * action text, fitting both icons within 80 units via UIMgr.SpriteScale.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Solvenex{
	public class TutorUI :MonoBehaviour {
		public Text press_text;
		public Image keyboard_image;
		public Text keyboard_text;
		public Image joystick_image;
		public Text action_text;

		private int iconMaxSize=80;
		public void SetTutor(string press_str ,KeyBoardInfo kb_btn,Sprite js_btn ,string action_str){
			press_text.text = press_str ;
			keyboard_image.sprite = kb_btn.sprite;
			keyboard_text.text = kb_btn.name;

			joystick_image.sprite = js_btn;

			UIMgr.SpriteScale (keyboard_image, kb_btn.sprite, iconMaxSize);
			UIMgr.SpriteScale (joystick_image, js_btn, iconMaxSize);

			action_text.text = action_str;
		}
	}

}
