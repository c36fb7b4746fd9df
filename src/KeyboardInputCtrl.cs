/*
 * Runs the keyboard key-remapping screen with the same menu layout, navigation and confirm flow as
 * JoystickInputCtrl: 14 action rows in two columns of seven, then reset (14), save (15) and close
 * (16). Keyboard bindings sit in the shared mapping from index 15 on, so row i reads and writes
 * entry i + 15. Show builds the working list and paints the rows through GetKeyInfo. A picked row
 * arms isListenToChangeKey, Update polls keys, and CheckIsHadUse either applies the key through
 * EndChangeKey or opens the same-key prompt that ChoiceEnd settles. Save passes on the whole
 * working list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex
{
    public class KeyboardInputCtrl : MonoBehaviour
    {
        /// <summary>
        /// Entries 0–13 are key rows with a KeyInfoUI, and the rest are buttons highlighted through
        /// a child Image.
        /// </summary>
        public List<GameObject> menu_list;
        /// <summary>
        /// Selected entry; for key rows the binding sits at key_mapping[current_index +
        /// startIndex].
        /// </summary>
        int current_index;
        int menu_count;

        DDSystem ddSystem;

        /// <summary>
        /// True from one frame after a row is picked until a key is applied or the prompt closes;
        /// it blocks menu navigation and mouse handling.
        /// </summary>
        bool isListenToChangeKey;
        GameObject tip_obj;
        
        /// <summary>
        /// Working list covering the whole key mapping; it is rebuilt on Show and by reset, and
        /// Save writes all of it.
        /// </summary>
        List<BindingKey> key_mapping;
        /// <summary>
        /// Offset of the keyboard bindings in key_mapping, set to 15 in Init. Example: editing row
        /// 4 touches entry 19.
        /// </summary>
        int startIndex;

        public List<DictionaryOfGameLanguageAndString> menu_name_list;
        public DictionaryOfGameLanguageAndString tips_name;

        /// <summary>
        /// Key read by Update, kept so ChoiceEnd can apply it after the prompt.
        /// </summary>
        InControl.Key inputKey;
        /// <summary>
        /// key_mapping index, not menu row, of the entry already using inputKey; its row is
        /// replace_index - startIndex.
        /// </summary>
        int replace_index;
        SameKeyTips sameKeyTips;
        /// <summary>
        /// Set one frame after the prompt opens; it stops key polling and routes HandleInput to
        /// sameKeyTips.
        /// </summary>
        bool isSameKeyInput;

        void Start()
        {
            Init();
        }

        /// <summary>
        /// Lookups run only while the references are null; menu_count and startIndex are set on
        /// every call.
        /// </summary>
        void Init()
        {
            menu_count = menu_list.Count;
            startIndex = 15;

            if (ddSystem == null)
                ddSystem = GameObject.Find("system").GetComponent<DDSystem>();

            if (tip_obj == null)
                tip_obj = transform.FindChild("tips").gameObject;

            if (sameKeyTips == null)
                sameKeyTips = transform.FindChild("sameKey_tips").GetComponent<SameKeyTips>();
        }

        void Update()
        {
            // There is no device check here, so keys are polled for as long as listening is on.
            if (isListenToChangeKey && !isSameKeyInput)
            {
                // Only keys with a sprite in keyBoardSprite_mapping can be bound; each is read
                // from KeyInfo.KeyList at its enum value, and the first one pressed this frame
                // wins.
                foreach (var key in ddSystem.inputMapping.keyBoardSprite_mapping.Keys)
                {
                    var controlInfo = InControl.KeyInfo.KeyList[(int)key];
                    if (controlInfo.IsPressedDown)
                    {
                        inputKey = controlInfo.Key;

                        // Return and Escape are read but never bound: listening continues and the
                        // next key is awaited.
                        if (inputKey != InControl.Key.Return &&
                            inputKey != InControl.Key.Escape)
                            CheckIsHadUse();

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Compares only bindings[0] of each entry from startIndex to the end, skipping the edited
        /// one. Example: editing row 2 (entry 17) with the key already at entry 20 sets
        /// replace_index to 20 and opens the prompt.
        /// </summary>
        void CheckIsHadUse()
        {

            for (int i = startIndex; i < key_mapping.Count; i++)
            {
                if (key_mapping[i].bindings[0] == (int)inputKey && 
                    i != (current_index + startIndex))
                {
                    replace_index = i;
                    sameKeyTips.Show();
                    // The prompt state flips at end of frame, so HandleInput forwards to
                    // sameKeyTips only from the next frame.
                    StartCoroutine( DelaySameKeyInput());
                    return;
                }
            }
            EndChangeKey(ddSystem.inputMapping.keyBoardSprite_mapping[inputKey]);
            return;
        }
        IEnumerator DelaySameKeyInput()
        {
            yield return new WaitForEndOfFrame();
            isSameKeyInput = true;
        }

        /// <summary>
        /// Ends listening and the prompt whatever the answer. On confirmation the edited entry
        /// takes inputKey, the conflicting entry's bindings[0] becomes 0, and its row
        /// (replace_index - startIndex, e.g. 20 - 15 = 5) shows an empty KeyBoardInfo. On refusal
        /// nothing changes.
        /// </summary>
        void ChoiceEnd(bool isConform)
        {
            isListenToChangeKey = false;
            isSameKeyInput = false;
            tip_obj.SetActive(false);

            if (isConform)
            {
                // Writes into the existing bindings array rather than replacing the BindingKey, so
                // any further bindings of that entry are kept.
                key_mapping[startIndex + current_index].bindings[0] = (int)inputKey;
                key_mapping[replace_index].bindings[0] = 0;

                menu_list[current_index].GetComponent<KeyInfoUI>().SetInfo(ddSystem.inputMapping.keyBoardSprite_mapping[inputKey]);
                menu_list[replace_index - startIndex].GetComponent<KeyInfoUI>().SetInfo(new KeyBoardInfo());
            }
        }

        public void HandleInput(InputController.KeyType input)
        {
            // With listening on and no prompt open, menu input is dropped while Update reads the
            // keyboard.
            if (isListenToChangeKey == false)
            {
                switch (input)
                {
                    case InputController.KeyType.Up:
                        ShowSelected(false);

                        // Up wraps within a column (0 to 6, 7 to 13), goes from reset to row 6 and
                        // from the last entry to row 13, and otherwise steps back one.
                        if (current_index == 0 || current_index == 7)
                        {
                            current_index += 6;
                        }
                        else if (current_index == 14)
                        {
                            current_index = 6;
                        }
                        else if (current_index == menu_count - 1)
                        {
                            current_index = 13;
                        }
                        else
                        {
                            current_index--;
                        }

                        ShowSelected(true);
                        ddSystem.audioMgr.playSoundEffect(Solvenex.AudioCategory.change_button.ToString(), false, false, true);
                        break;
                    case InputController.KeyType.Down:
                        ShowSelected(false);

                        // Down sends row 6 to reset and row 13 to the last entry; otherwise it
                        // advances, wrapping from the last entry to 0.
                        if (current_index == 6)
                        {
                            current_index = 14;
                        }
                        else if (current_index == 13)
                        {
                            current_index = menu_count - 1;
                        }
                        else
                        {
                            current_index = (current_index + 1) % menu_count;
                        }

                        ShowSelected(true);
                        ddSystem.audioMgr.playSoundEffect(Solvenex.AudioCategory.change_button.ToString(), false, false, true);
                        break;
                    case InputController.KeyType.Left:
                        ShowSelected(false);

                        // Left and Right swap columns on key rows, e.g. 5 to 12. Among the
                        // buttons, Left steps back and wraps 14 to the last entry, while Right
                        // steps forward and wraps the last entry to 14.
                        if (current_index < 14)
                        {
                            if (current_index < 7)
                                current_index += 7;
                            else
                                current_index -= 7;
                        }
                        else if (current_index == 14)
                        {
                            current_index = menu_count - 1;
                        }
                        else
                        {
                            current_index--;
                        }

                        ShowSelected(true);
                        ddSystem.audioMgr.playSoundEffect(Solvenex.AudioCategory.change_button.ToString(), false, false, true);
                        break;
                    case InputController.KeyType.Right:
                        ShowSelected(false);

                        if (current_index < 14)
                        {
                            if (current_index < 7)
                                current_index += 7;
                            else
                                current_index -= 7;
                        }
                        else if (current_index == menu_count - 1)
                        {
                            current_index = 14;
                        }
                        else
                        {
                            current_index++;
                        }

                        ShowSelected(true);
                        ddSystem.audioMgr.playSoundEffect(Solvenex.AudioCategory.change_button.ToString(), false, false, true);
                        break;
                    // A key row starts listening, 14 resets, 15 saves and 16 closes without
                    // saving; the click sound plays regardless.
                    case InputController.KeyType.PickUp:
                        if (current_index < 14)
                        {
                            ChangeKey();
                        }
                        else if (current_index == 14)
                        {
                            ResetToDeafult();
                        }
                        else if (current_index == 15)
                        {
                            Save();
                        }
                        else if (current_index == 16)
                        {
                            ReturnContrlToParent();
                            Hide();
                        }
                        ddSystem.audioMgr.playSoundEffect(Solvenex.AudioCategory.click_button.ToString(), false, false, true);
                        break;
                    // Closes without saving; the next Show rebuilds the working list.
                    case InputController.KeyType.EXIT:
                        ReturnContrlToParent();
                        Hide();
                        ddSystem.audioMgr.playSoundEffect(Solvenex.AudioCategory.click_button.ToString(), false, false, true);
                        break;
                    case InputController.KeyType.TAB:
                        break;
                }
            }
            else if(isSameKeyInput == true)
            {
                sameKeyTips.HandleInput(input);
            }
        }

        /// <summary>
        /// Reloads the whole working list from default_key_mapping and repaints the rows from its
        /// keyboard part at startIndex; nothing is saved until Save.
        /// </summary>
        void ResetToDeafult()
        {
            key_mapping.Clear();
            for (int i = 0; i < ddSystem.inputMapping.default_key_mapping.Count; i++)
            {
                var bindingKey = new BindingKey(ddSystem.inputMapping.default_key_mapping[i]);
                key_mapping.Add(bindingKey);
            }

            for (int i = 0; i < 14; i++)
            {
                var keyInfoStruct = ddSystem.inputMapping.GetKeyInfo(key_mapping[i + startIndex]);
                menu_list[i].GetComponent<KeyInfoUI>().SetInfo(keyInfoStruct);
            }
        }

        /// <summary>
        /// Clears isOtherCtrl on the parent's SettingUI; each close path calls it before Hide.
        /// </summary>
        void ReturnContrlToParent()
        {
            transform.parent.GetComponent<SettingUI>().isOtherCtrl = false;
        }

        /// <summary>
        /// Hands the working list to SaveKeyMapping, asks inputCtrl to reload, then closes.
        /// </summary>
        void Save()
        {
            ddSystem.inputMapping.SaveKeyMapping(key_mapping);
            ddSystem.inputCtrl.ReloadButtomSetting();
            ReturnContrlToParent();
            Hide();
        }

        /// <summary>
        /// Listening starts at end of frame, so a key pressed in the frame that picked the row
        /// cannot be taken as the new binding.
        /// </summary>
        void ChangeKey()
        {
            StartCoroutine(DelayChange());
            tip_obj.SetActive(true);
        }

        IEnumerator DelayChange()
        {
            yield return new WaitForEndOfFrame();
            isListenToChangeKey = true;
        }
        
        /// <summary>
        /// Sets bindings[0] of the edited entry in place and repaints its row.
        /// </summary>
        void EndChangeKey(KeyBoardInfo keyInfo)
        {
            key_mapping[startIndex + current_index].bindings[0] = (int)inputKey;
            tip_obj.SetActive(false);

            menu_list[current_index].GetComponent<KeyInfoUI>().SetInfo(keyInfo);
            // Listening stays on until end of frame, so HandleInput ignores the just-pressed key
            // for the rest of this frame instead of treating it as menu input.
            StartCoroutine(DelayEndChangeKey());
        }
        
        IEnumerator DelayEndChangeKey()
        {
            yield return new WaitForEndOfFrame();
            isListenToChangeKey = false;
        }

        /// <summary>
        /// Key rows highlight through KeyInfoUI, and buttons toggle their Image child.
        /// </summary>
        void ShowSelected(bool isShow)
        {
            if (isShow == true)
            {
                if (current_index < 14)
                {
                    menu_list[current_index].GetComponent<KeyInfoUI>().BeSelected();
                }
                else
                {
                    menu_list[current_index].transform.FindChild("Image").gameObject.SetActive(true);
                }
            }
            else
            {
                if (current_index < 14)
                {
                    menu_list[current_index].GetComponent<KeyInfoUI>().HideSelected();
                }
                else
                {
                    menu_list[current_index].transform.FindChild("Image").gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Init is repeated here because Show can run before Start while the object is inactive.
        /// </summary>
        public void Show()
        {
            Init();

            if (key_mapping == null)
                key_mapping = new List<BindingKey>();
            else
                key_mapping.Clear();

            // The working list gets one BindingKey built from each live entry, and only Save hands
            // it on.
            for (int i = 0; i < ddSystem.inputMapping.key_mapping.Count; i++)
            {
                var bindingKey = new BindingKey(ddSystem.inputMapping.key_mapping[i]);
                key_mapping.Add(bindingKey);
            }

            for (int i = 0; i < 14; i++)
            {
                // Rows are painted from the keyboard entries of the working list, with entry i +
                // startIndex shown on row i.
                var keyInfoStruct = ddSystem.inputMapping.GetKeyInfo(key_mapping[i + startIndex]);
                menu_list[i].GetComponent<KeyInfoUI>().SetInfo(keyInfoStruct);
            }

            ChangeLanguage();
            // Unhighlights the entry selected on the last visit, then selects the last entry.
            ShowSelected(false);
            current_index = menu_count - 1;
            ShowSelected(true);
            gameObject.SetActive(true);
        }
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Sets every entry's action_name label from menu_name_list in the current language, so it
        /// needs menu_count entries, and clears every highlight; the second loop picks up at 14 for
        /// the buttons.
        /// </summary>
        void ChangeLanguage()
        {
            int i = 0;
            for (i = 0; i < 14; i++)
            {
                menu_list[i].transform.FindChild("action_name").GetComponent<Text>().text = menu_name_list[i][GameSettingMgr.singleton.language];
                menu_list[i].GetComponent<KeyInfoUI>().HideSelected();
            }

            for (; i < menu_count; i++)
            {
                menu_list[i].transform.FindChild("action_name").GetComponent<Text>().text = menu_name_list[i][GameSettingMgr.singleton.language];
                menu_list[i].transform.FindChild("Image").gameObject.SetActive(false);
            }

            tip_obj.transform.FindChild("tips_str").GetComponent<Text>().text = tips_name[GameSettingMgr.singleton.language];
        }

        public void MouseOver(int index)
        {
            // Ignored while listening or prompting, so hovering cannot move the row being rebound.
            if (isListenToChangeKey) return;

            ShowSelected(false);
            current_index = index;
            ShowSelected(true);
            ddSystem.audioMgr.playSoundEffect(Solvenex.AudioCategory.change_button.ToString(), false, false, true);
        }

        /// <summary>
        /// Mouse version of PickUp, with the same dispatch by index.
        /// </summary>
        public void MouseClick()
        {
            if (isListenToChangeKey) return;

            if (current_index < 14)
            {
                ChangeKey();
            }
            else if (current_index == 14)
            {
                ResetToDeafult();
            }
            else if (current_index == 15)
            {
                Save();
            }
            else if (current_index == 16)
            {
                ReturnContrlToParent();
                Hide();
            }
            ddSystem.audioMgr.playSoundEffect(Solvenex.AudioCategory.click_button.ToString(), false, false, true);
        }
    }
}
