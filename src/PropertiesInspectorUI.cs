/*
 * Fills a scrollable stats panel for a hero: localized labels, then each stat as its current value
 * with the difference from the hero's base attribute, plus weapon, armour, skill and cooldown
 * text. The text changes only when UpdateInspector is called; Show only moves the panel into view
 * and ignores its hero. Up and Down step a row counter from 0 to 3 and map it onto the scrollbar.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Solvenex
{
    public class PropertiesInspectorUI : MonoBehaviour
    {
        /// <summary>
        /// Paired by position with attribute_text_list, so it must have at least as many entries.
        /// </summary>
        public List<DictionaryOfGameLanguageAndString> attribute_string_list;
        public List<Text> attribute_text_list;
        Text hp_text;
        Text defend_text;
        Text attack_text;
        Text critical_text;
        Text weapon_text;
        Text skill_text;
        Text cd_text;
        Text armour_text;
        Text speed_text;
        Scrollbar scrollBar;
        /// <summary>
        /// Scroll row, kept within 0 to 3.
        /// </summary>
        int current_row = 0;

        RectTransform rectTransform;
        Vector2 tar_pos = new Vector2(0, -215);
        Vector2 far_pos = new Vector2(0, 20000);

        void Start()
        {
            scrollBar = this.transform.FindChild("Scrollbar").GetComponent<Scrollbar>();
            hp_text = transform.FindChild("scroll_rect/grid/Hp/content").GetComponent<Text>();
            defend_text = transform.FindChild("scroll_rect/grid/Defend/content").GetComponent<Text>();
            attack_text = transform.FindChild("scroll_rect/grid/Attack/content").GetComponent<Text>();
            critical_text = transform.FindChild("scroll_rect/grid/Critical/content").GetComponent<Text>();
            weapon_text = transform.FindChild("scroll_rect/grid/Weapon/content").GetComponent<Text>();
            skill_text = transform.FindChild("scroll_rect/grid/Skill/content").GetComponent<Text>();
            cd_text = transform.FindChild("scroll_rect/grid/CD/content").GetComponent<Text>();
            armour_text = transform.FindChild("scroll_rect/grid/Armour/content").GetComponent<Text>();
            speed_text = transform.FindChild("scroll_rect/grid/Speed/content").GetComponent<Text>();
            rectTransform = GetComponent<RectTransform>();
        }

        public void UpdateInspector(Hero hero)
        {
            for (int i = 0; i < attribute_text_list.Count; i++)
            {
                // Only English and SimplifiedChinese change the font style; other languages keep
                // the last one set.
                switch (GameSettingMgr.singleton.language)
                {
                    case GameLanguage.English:
                        attribute_text_list[i].fontStyle = FontStyle.Normal;
                        break;
                    case GameLanguage.SimplifiedChinese:
                        attribute_text_list[i].fontStyle = FontStyle.Bold;
                        break;
                }
                attribute_text_list[i].text = attribute_string_list[i][GameSettingMgr.singleton.language];
            }

            // The difference is the inspector's value minus the base attribute. A positive
            // difference shows a plus, zero shows (0), and a negative one carries its own minus. A
            // maxHp of 120 over a base of 100 with 90 current gives "90 / 120(+20)".
            int deltaHp = hero.propertiesInspector.maxHp - hero.Attribute.HP;
            hp_text.text = hero.propertiesInspector.CurrentHp + " / " + hero.propertiesInspector.maxHp + (deltaHp > 0 ? "(+" + deltaHp : "(" + deltaHp) + ")";

            int deltaAttack = hero.propertiesInspector.attack - hero.Attribute.Attack;
            attack_text.text = hero.propertiesInspector.attack + (deltaAttack > 0 ? "(+" + deltaAttack : "(" + deltaAttack) + ")";

            int deltaDefend = hero.propertiesInspector.defence - hero.Attribute.Defence;
            defend_text.text = hero.propertiesInspector.defence + (deltaDefend > 0 ? "(+" + deltaDefend : "(" + deltaDefend) + ")";

            int deltaCritical = hero.propertiesInspector.critical - hero.Attribute.Critical;
            string deltaCriticalString = deltaCritical > 0 ? "+" + deltaCritical : deltaCritical.ToString();
            // A critical of 15 over a base of 10 gives "15%(+5)".
            critical_text.text = hero.propertiesInspector.critical + "%" + "(" + deltaCriticalString + ")";

            // Scaled by ten and floored: a move speed of 3.57 shows 35.
            speed_text.text = Mathf.FloorToInt(hero.MoveSpeed * 10).ToString();

            if (null != hero.Weapon)
            {
                weapon_text.text = hero.Weapon.GetItemName();
            }
            else
            {
                weapon_text.text = string.Empty;
            }

            if (null != hero.Armor)
            {
                armour_text.text = hero.Armor.GetItemName();
            }
            else
            {
                armour_text.text = string.Empty;
            }

            if (null != hero.Skill)
            {
                skill_text.text = hero.Skill.GetSkillName;
            }
            else
            {
                skill_text.text = string.Empty;
            }

            if (null != hero.Skill)
            {
                // Truncated toward zero: a CD_Factor of 0.75 shows (-25%).
                int deltaCD = (int)((1f - hero.Skill.CD_Factor) * 100);
                cd_text.text = hero.Skill.CDTime.ToString() + "(-" + deltaCD + "%)";
            }
            else
            {
                cd_text.text = string.Empty;
            }
        }

        public void HandleInput(InputController.KeyType input)
        {
            switch (input)
            {
                case InputController.KeyType.Up:
                    current_row--;
                    if (current_row < 0)
                    {
                        current_row = 0;
                    }
                    // Row 0 gives 1, row 1 about 0.67 and row 3 gives 0.
                    scrollBar.value = 1 - current_row / 3.0f;
                    break;
                case InputController.KeyType.Down:
                    current_row++;
                    if (current_row > 3)
                    {
                        current_row = 3;
                    }
                    scrollBar.value = 1 - current_row / 3.0f;
                    break;
            }
        }

        public void Show(Hero h)
        {
            // hero is not used; only UpdateInspector refreshes the stats.
            rectTransform.anchoredPosition = tar_pos;
        }

        public void Hide()
        {
            rectTransform.anchoredPosition = far_pos;
        }
    }
}
