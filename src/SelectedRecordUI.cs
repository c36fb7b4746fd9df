/*
 * Runs a menu of three choices that is moved with Left and Right or with the mouse. ConfirmItem
 * acts on the choice: 0 opens the sameKeyTips prompt and routes all input to it, while 1 and 2
 * report SelectedEnd to the parent with false or true. ChoiceEnd closes the prompt; on a confirmed
 * answer it also hides this menu and broadcasts SelectedEnd and then Delete.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Solvenex
{
    public class SelectedRecordUI : MonoBehaviour
    {
        public SameKeyTips sameKeyTips;
        /// <summary>
        /// While this is true, HandleInput forwards every key to sameKeyTips. Choice 0 sets it, and
        /// ChoiceEnd and Show clear it.
        /// </summary>
        bool deleteRecordInput;


        /// <summary>
        /// One highlight object per choice, each a child of the Text that shows its label.
        /// ShowSelected keeps only the current one active.
        /// </summary>
        public List<GameObject> menu_list;
        public List<DictionaryOfGameLanguageAndString> menu_name_list;
        public Text tips_text;
        public DictionaryOfGameLanguageAndString tips_string;

        int menu_count;
        int current_index;

        DDSystem ddSystem;
        void Start()
        {
            menu_count = menu_list.Count;

            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        }
        public void HandleInput(InputController.KeyType input)
        {
            if (deleteRecordInput)
            {
                sameKeyTips.HandleInput(input);
                return;
            }
            switch (input)
            {
                case InputController.KeyType.Left:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
                    if (current_index == 0)
                    {
                        // Left wraps from the first choice to the last one; Right wraps by modulo,
                        // so 2 becomes 0.
                        current_index = menu_count - 1;
                    }
                    else
                    {
                        current_index--;
                    }
                    ShowSelected();
                    break;
                case InputController.KeyType.Right:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
                    current_index = (current_index + 1) % menu_count;
                    ShowSelected();
                    break;
                case InputController.KeyType.PickUp:
                    ConfirmItem();
                    break;
                case InputController.KeyType.EXIT:
                    // BroadcastMessage calls SelectedEnd on components of the parent object and
                    // all of its children.
                    transform.parent.BroadcastMessage("SelectedEnd", false);
                    break;
            }
        }

        void ShowSelected()
        {
            for (int i = 0; i < menu_count; i++)
            {
                menu_list[i].SetActive(false);
            }
            menu_list[current_index].SetActive(true);
        }
        /// <summary>
        /// Choice 0 opens the prompt and plays the error sound; choices 1 and 2 play the click
        /// sound and report false and true respectively.
        /// </summary>
        void ConfirmItem()
        {
            switch (current_index)
            {
                case 0:
                    sameKeyTips.Show();
                    deleteRecordInput = true;
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.error_button.ToString(), false, false, true);
                    break;
                case 1:
                    transform.parent.BroadcastMessage("SelectedEnd", false);
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.click_button.ToString(), false, false, true);
                    break;
                case 2:
                    transform.parent.BroadcastMessage("SelectedEnd", true);
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.click_button.ToString(), false, false, true);
                    break;
            }
        }

        /// <summary>
        /// Opens on choice 2 with prompt mode off. It labels menu_name_list.Count choices, so
        /// menu_list needs at least that many entries.
        /// </summary>
        public void Show()
        {
            deleteRecordInput = false;
            current_index = 2;
            ShowSelected();
            this.gameObject.SetActive(true);

            tips_text.text = tips_string[GameSettingMgr.singleton.language];
            for (int i = 0; i < menu_name_list.Count; i++)
            {
                menu_list[i].transform.parent.GetComponent<Text>().text = menu_name_list[i][GameSettingMgr.singleton.language];
            }
        }
        /// <summary>
        /// Always closes the prompt and returns input to this menu. Only a confirmed answer hides
        /// this menu, and SelectedEnd is sent before Delete.
        /// </summary>
        void ChoiceEnd(bool isConform)
        {
            sameKeyTips.gameObject.SetActive(false);
            deleteRecordInput = false;
            if (isConform)
            {
                this.gameObject.SetActive(false);
                transform.parent.BroadcastMessage("SelectedEnd", false);
                transform.parent.BroadcastMessage("Delete");
            }
        }
        public void Hide()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Moves the highlight to the hovered choice, which must be in 0..menu_count - 1.
        /// </summary>
        public void MouseOver(int index)
        {
            current_index = index;
            ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
            ShowSelected();
        }


        /// <summary>
        /// Confirms whichever choice is highlighted at that moment.
        /// </summary>
        public void MouseClick()
        {
            ConfirmItem();

        }
    }
}
