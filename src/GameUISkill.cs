/*
 * Shows one skill slot. SetSkillIcon shows or hides the icon and clears the cooldown cover, and
 * SetSkillCD sets how much of the cover is filled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUISkill : MonoBehaviour {
    Image icon;
    Image cover;
	// Use this for initialization
	void Start () {
        icon = transform.FindChild("skill_icon").GetComponent<Image>();
        cover = transform.FindChild("skill_cover").GetComponent<Image>();
	}

    public void SetSkillIcon(Sprite s)
    {
        if (null != s)
        {
            icon.gameObject.SetActive(true);
            icon.sprite = s;
            cover.fillAmount = 0;
        }
        else
        {
            icon.gameObject.SetActive(false);
            cover.fillAmount = 0;
        }
        
    }

    public void SetSkillCD(float deg)
    {
        // fillAmount is a fraction from 0 to 1; Unity clamps values outside it.
        cover.fillAmount = deg;
    }

    
}
