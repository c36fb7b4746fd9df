/*
 * Shows a prompt with localized text and a key icon taken from the keyboard or joystick sprite
 * map, depending on the input setting, and moves the panel into view. While the prompt is shown,
 * Update loops a fade of one second on the text and icon alpha, then holds for 0.8 seconds.
 * HideTips parks the panel far off screen and stops the effect. Start must run before ShowTips
 * because it looks up the two child elements.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex
{
	public class TipsUI : MonoBehaviour
	{
		public DictionaryOfKeyTypeAndSprite m_keyBoardImage;
		public DictionaryOfKeyTypeAndSprite m_joystickImage;

		Text last_text;
		Image buttom_image;
		float transparentTimer = 0.0f, waitTimer = 0.0f;
		bool isWait = false, isShowEffect = false;
		Vector3 tarPos = new Vector3(-238, 37, 0), farPos = new Vector3(-1000, -1000, 0);
		public DictionaryOfGameLanguageAndString text_content;
		float transparentTime = 1.0f, waitTime = 0.8f;
		// Use this for initialization
		void Start()
		{
			last_text = transform.FindChild("Last_Text").GetComponent<Text>();
			buttom_image = transform.FindChild("Buttom_Image").GetComponent<Image>();
		}

		// Update is called once per frame
		void Update()
		{
			if (isShowEffect)
			{
				if (!isWait)
				{
					transparentTimer += Time.deltaTime;
					if (transparentTimer >= transparentTime)
					{
						// The timer resets before alpha is computed, so the last fade frame sets
						// alpha to cos(0) = 1 and both elements stay opaque through the wait.
						transparentTimer = 0.0f;
						isWait = true;
					}
					// Alpha follows a cosine over the second: at 0.5 s it is cos(π/2) = 0, and by
					// 1.0 s it has fallen toward -1.
					float alpha = Mathf.Cos(transparentTimer / transparentTime * Mathf.PI);
					Color temp = last_text.color;
					temp.a = alpha;
					last_text.color = temp;
					temp = buttom_image.color;
					temp.a = alpha;
					buttom_image.color = temp;
				}
				else
				{
					waitTimer += Time.deltaTime;
					if (waitTimer >= waitTime)
					{
						isWait = false;
						waitTimer = 0.0f;
					}
				}
			}
		}

		public void ShowTips(InputController.KeyType key)
		{
			isShowEffect = true;
			// Only the fade timer restarts here; a wait already in progress keeps running.
			transparentTimer = 0.0f;
			GetComponent<RectTransform>().anchoredPosition = tarPos;
			last_text.text = text_content[GameSettingMgr.singleton.language];
			if (GameSettingMgr.singleton.isUseJoystick)
			{
				buttom_image.sprite = m_joystickImage[key];
			}
			else
			{
				buttom_image.sprite = m_keyBoardImage[key];
			}
		}

		public void HideTips()
		{
			GetComponent<RectTransform>().anchoredPosition = farPos;
			transparentTimer = 0.0f;
			isShowEffect = false;
		}
	}
}
