/*
 * Shows one saved record row and switches its layout between a new-record message and a filled
 * row. Start fills the three menu labels from menu_str in the current language. SetRecord picks
 * the layout and fills the texts. BeSelected and HideSelected toggle the highlight image, and
 * HadBeenSelected greys the row's texts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Solvenex
{
    // 記錄斧英雄用的介面單元
    public class RecordUnitUI : MonoBehaviour
    {
        // 關卡回合數文字元件
        public Text game_round_text;

        // 等級文字元件
        public Text level_text;

        // 時間文字元件
        public Text time_text;

        // 被選中時圖像
        public Image selected_img;

        // 顯示回合的選單文字元件
        public Text game_round_menu_text;

        // 顯示等級的選單文字元件
        public Text level_menu_text;

        // 創紀錄時顯示的文字元件
        public Text new_record_text;

        // 選單文字列表
        public List<DictionaryOfGameLanguageAndString> menu_str;

        // 被選過文字顏色
        private Color hadBeenSelectedColor = new Color(0.46f, 0.46f, 0.46f);

        // Use this for initialization
        void Start()
        {
            // menu_str is read by position and needs at least three entries: 0 is the round label,
            // 1 the level label and 2 the new-record label, each looked up by
            // GameSettingMgr.singleton.language.
            game_round_menu_text.text = menu_str[0][GameSettingMgr.singleton.language];
            level_menu_text.text = menu_str[1][GameSettingMgr.singleton.language];
            new_record_text.text = menu_str[2][GameSettingMgr.singleton.language];
        }

        // 設定記錄
        public void SetRecord(string round, string level, string time, bool isFirstTime)
        {
            // 是不是初次通關
            if (isFirstTime)
            {
                // A first clear shows only the new-record label, so round, level and time go
                // unused here and the highlight image keeps its state.
                game_round_menu_text.gameObject.SetActive(false);
                level_menu_text.gameObject.SetActive(false);
                time_text.gameObject.SetActive(false);

                new_record_text.gameObject.SetActive(true);
            }
            else
            {
                game_round_menu_text.gameObject.SetActive(true);
                level_menu_text.gameObject.SetActive(true);
                time_text.gameObject.SetActive(true);

                new_record_text.gameObject.SetActive(false);

                // A filled row starts unhighlighted until BeSelected turns the image on.
                selected_img.enabled = false;

                game_round_text.text = round;
                level_text.text = level;
                time_text.text = time;
            }
        }

        // 被選中
        public void BeSelected()
        {
            selected_img.enabled = true;
        }

        // 隱藏被選中
        public void HideSelected()
        {
            selected_img.enabled = false;
        }

        // 被選過文字顏色
        public void HadBeenSelected()
        {
            // By default GetComponentsInChildren returns only active components, so texts hidden
            // by SetRecord keep their old colour.
            Text[] texts = transform.GetComponentsInChildren<Text>();
            foreach (Text t in texts)
            {
                t.color = hadBeenSelectedColor;
            }
        }
    }
}
