/*
 * Displays a key image with an optional name, scaled through UIMgr.SpriteScale with spriteSize.
 * The references are set from outside, because the class never looks them up. SetInfo either fills
 * in or hides both components, and SetAlpha fades them together.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex{
    /// <summary>
    /// 按键贴图UI
    /// </summary>
    public class KeySpriteUI : MonoBehaviour {
        public Image key_image;//按键贴图
        public Text key_text;//按键名字
        public int spriteSize = 100;//按键大小
        private string key_name_str;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    //设置信息
    public void SetInfo(KeyBoardInfo keyBoardInfo){
        // A null sprite disables both components without clearing the old sprite or text.
        if (keyBoardInfo.sprite == null) {
            key_image.enabled = false;
            key_text.enabled = false;
        }
        else {
            key_name_str = keyBoardInfo.name;
            key_image.enabled = true;
            key_text.enabled = true;
            key_image.sprite = keyBoardInfo.sprite;
            key_text.text = key_name_str;
            UIMgr.SpriteScale(key_image, keyBoardInfo.sprite, spriteSize);
        }
    }

    /// <summary>
    /// 设置图片，不显示key name
    /// </summary>
    public void SetInfo(Sprite sprite)
    {
        if (sprite == null)
        {
            key_image.enabled = false;
            key_text.enabled = false;
        }
        else
        {
            key_name_str = string.Empty;
            key_image.enabled = true;
            key_text.enabled = true;
            key_image.sprite = sprite;
            key_text.text = string.Empty;
            UIMgr.SpriteScale(key_image, sprite, spriteSize);
        }
    }

    /// <summary>
    /// 置换透明度
    /// </summary>
    public void SetAlpha(float alpha){
        // Replaces the whole color with white at the given alpha, so any earlier tint on either
        // component is lost.
        key_image.color = new Color(1, 1, 1, alpha);
        key_text.color = new Color(1, 1, 1, alpha);
    }
}
}
