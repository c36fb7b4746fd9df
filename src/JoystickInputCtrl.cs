/*
 * Runs the gamepad button-remapping screen. The screen is a menu of 14 action rows laid out as two
 * columns of seven (indices 0–6 and 7–13), followed by reset (14), save (15) and close (16)
 * entries. Show builds a working list from the current key mapping and paints the rows, and
 * HandleInput and the mouse handlers then move the selection or run the chosen entry. Picking a
 * row arms isListenToChangeKey, after which Update polls the first gamepad for a pressed control.
 * CheckIsHadUse then either applies that control through EndChangeKey or opens the same-key
 * prompt, whose answer ChoiceEnd applies or discards. Nothing leaves the working list until Save
 * hands it to the input mapping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex
{
    public class JoystickInputCtrl : MonoBehaviour
    {
        /// <summary>
        /// Entries 0–13 are action rows carrying a KeyInfoUI, and later entries are buttons
        /// highlighted through a child named Image; its Count becomes menu_count.
        /// </summary>
        public List<GameObject> menu_list;
        /// <summary>
        /// Selected menu entry; for action rows it also indexes key_mapping directly, because
        /// gamepad bindings occupy entries 0–13.
        /// </summary>
        int current_index;
        int menu_count;

        /// <summary>
        /// Found through the object named system in Init; it gives access to inputMapping, audioMgr
        /// and inputCtrl.
        /// </summary>
        DDSystem ddSystem;

        /// <summary>
        /// True from one frame after a row is picked until a binding is applied or the prompt ends;
        /// while set, HandleInput drops menu navigation and the mouse handlers do nothing.
        /// </summary>
        bool isListenToChangeKey;
        GameObject tip_obj;

        /// <summary>
        /// Working list edited on this screen; it is rebuilt on each Show and by reset, and is
        /// handed on only by Save.
        /// </summary>
        List<BindingKey> key_mapping;
        int action_count;

        public List<DictionaryOfGameLanguageAndString> menu_name_list;
        public DictionaryOfGameLanguageAndString tips_name;

        /// <summary>
        /// Last control read by Update, kept so ChoiceEnd can still apply it after the prompt.
        /// </summary>
        InControl.InputControlType inputKey;
        /// <summary>
        /// key_mapping index of the action that already uses inputKey.
        /// </summary>
        int replace_index;
        SameKeyTips sameKeyTips;
        /// <summary>
        /// Set one frame after the same-key prompt opens; while true, Update stops polling and
        /// HandleInput forwards input to sameKeyTips.
        /// </summary>
        bool isSameKeyInput;

        void Start()
        {
            Init();
        }

        /// <summary>
        /// References are looked up only while still null, so calling this again from Show mainly
        /// refreshes menu_count.
        /// </summary>
        void Init()
        {
            menu_count = menu_list.Count;
            // The duplicate check treats key_mapping entries 0 to 13 as gamepad bindings.
            action_count = 14;

            if (ddSystem == null)
                ddSystem = GameObject.Find("system").GetComponent<DDSystem>();

            if (tip_obj == null)
                tip_obj = transform.FindChild("tips").gameObject;

            if (sameKeyTips == null)
                sameKeyTips = transform.FindChild("sameKey_tips").GetComponent<SameKeyTips>();
        }

        void Update()
        {
            // 偵測手把是否按下按鈕
            if (isListenToChangeKey && !isSameKeyInput)
            {
                // With no gamepad connected there is no Devices[0] to read, so rebinding is
                // cancelled and the tip hidden.
                if (InControl.InputManager.Devices.Count == 0)
                {
                    isListenToChangeKey = false;
                    tip_obj.SetActive(false);
                    return;
                }

                // Only controls that have a sprite in joystickSprite_mapping can be bound; each is
                // read from the first device by casting its control type to an index, and the loop
                // stops at the first one pressed this frame.
                foreach (var key in ddSystem.inputMapping.joystickSprite_mapping.Keys)
                {
                    var controlInfo = InControl.InputManager.Devices[0].Controls[(int)key];
                    if (controlInfo == null) continue;

                    if (controlInfo.WasPressed)
                    {
                        inputKey = key;

                        // Start is read but never bound: the loop still breaks, listening stays
                        // on, and the next press is awaited.
                        if (inputKey != InControl.InputControlType.Start)
                            CheckIsHadUse();

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Scans the 14 gamepad entries for any binding equal to inputKey, skipping the row being
        /// edited. Example: editing row 2 while entry 9 holds that button sets replace_index to 9
        /// and opens the prompt; pressing row 2's own button finds no conflict and applies
        /// directly.
        /// </summary>
        void CheckIsHadUse()
        {
            for (int i = 0; i < action_count; i++)
            {
                for (int j = 0; j < key_mapping[i].bindings.Length; j++)
                {
                    if (key_mapping[i].bindings[j] == (int)inputKey &&
                        i != current_index)
                    {
                        replace_index = i;
                        // The flag flips at end of frame, so HandleInput starts forwarding to the
                        // prompt only from the next frame.
                        StartCoroutine( DelaySameKeyInput() );
                        sameKeyTips.Show();
                        return;
                    }
                }
            }

            EndChangeKey(ddSystem.inputMapping.joystickSprite_mapping[inputKey]);
            return;
        }

        IEnumerator DelaySameKeyInput()
        {
            yield return new WaitForEndOfFrame();
            isSameKeyInput = true;
        }

        /// <summary>
        /// Ends listening and the prompt whatever the answer. On confirmation the edited row gets
        /// inputKey as its only binding, and the conflicting row is left with a single zero binding
        /// and no sprite. On refusal key_mapping is unchanged.
        /// </summary>
        void ChoiceEnd(bool isConform)
        {
            isListenToChangeKey = false;
            isSameKeyInput = false;
            tip_obj.SetActive(false);

            if (isConform)
            {
                key_mapping[current_index] = new BindingKey(new int[] { (int)inputKey });
                key_mapping[replace_index] = new BindingKey(new int[1]);

                menu_list[current_index].GetComponent<KeyInfoUI>().SetInfo(ddSystem.inputMapping.joystickSprite_mapping[inputKey]);
                menu_list[replace_index].GetComponent<KeyInfoUI>().SetInfo((Sprite)null);
            }
        }

        /// <summary>
        /// While listening with no prompt open, all menu input is dropped because Update is reading
        /// the gamepad directly.
        /// </summary>
        public void HandleInput(InputController.KeyType input)
        {
            if(isListenToChangeKey == false)
            {
                switch (input)
                {
                    case InputController.KeyType.Up:
                        ShowSelected(false);

                        // Up wraps within a column, sending 0 to 6 and 7 to 13. From reset (14) it
                        // goes to the bottom of the left column, and from the last entry to the
                        // bottom of the right column; anywhere else it steps back one.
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

                        // Down sends the bottom of the left column to reset and the bottom of the
                        // right column to the last entry; otherwise it advances, and the modulo
                        // wraps the last entry to 0.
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

                        // Left and Right both swap columns on action rows by adding or subtracting
                        // 7, e.g. 3 to 10 and 10 to 3. Among the buttons, Left steps back and
                        // wraps 14 to the last entry.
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

                        // Same column swap as Left; among the buttons Right steps forward and
                        // wraps the last entry back to 14.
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
                    // PickUp on a row starts listening for a new button, while 14, 15 and 16
                    // reset, save, or close without saving; the click sound plays in every case.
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
        /// Rebuilds the working list from default_key_mapping and repaints the 14 rows from it;
        /// nothing is saved until Save.
        /// </summary>
        void ResetToDeafult()
        {
            key_mapping.Clear();
            for (int i = 0; i < ddSystem.inputMapping.default_key_mapping.Count; i++)
            {
                var bindingKey = new BindingKey( ddSystem.inputMapping.default_key_mapping[i]);
                key_mapping.Add(bindingKey);
            }

            for (int i = 0; i < 14; i++)
            {
                var sprite = ddSystem.inputMapping.GetJoystickInfo(key_mapping[i]); 
                menu_list[i].GetComponent<KeyInfoUI>().SetInfo(sprite);
            }
        }

        /// <summary>
        /// Clears isOtherCtrl on the parent object's SettingUI; every close path calls it before
        /// Hide.
        /// </summary>
        void ReturnContrlToParent()
        {
            transform.parent.GetComponent<SettingUI>().isOtherCtrl = false;
        }

        /// <summary>
        /// Passes the working list to SaveKeyMapping, asks inputCtrl to reload its button setting,
        /// then closes the screen.
        /// </summary>
        void Save()
        {
            ddSystem.inputMapping.SaveKeyMapping(key_mapping);
            ddSystem.inputCtrl.ReloadButtomSetting();
            ReturnContrlToParent();
            Hide();
        }

        /// <summary>
        /// Shows the press-a-button tip. Listening starts only at end of frame, so the press that
        /// picked the row, still reported by WasPressed this frame, cannot be taken as the new
        /// binding.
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
        /// Makes inputKey the only binding of the edited row and repaints that row.
        /// </summary>
        void EndChangeKey(Sprite sprite)
        {
            key_mapping[current_index] = new BindingKey(new int[] { (int)inputKey });
            tip_obj.SetActive(false);

            menu_list[current_index].GetComponent<KeyInfoUI>().SetInfo(sprite);
            // Listening ends at end of frame, so HandleInput keeps dropping input for the rest of
            // this frame and the press just bound is not also acted on as menu input.
            StartCoroutine(DelayEndChangeKey());
        }

        IEnumerator DelayEndChangeKey()
        {
            yield return new WaitForEndOfFrame();
            isListenToChangeKey = false;
        }

        /// <summary>
        /// Action rows highlight through KeyInfoUI, and button entries toggle their child Image.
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
        /// Init runs here as well as in Start, because Show can be called while the object is still
        /// inactive and Start has not run.
        /// </summary>
        public void Show()
        {
            Init();

            if (key_mapping == null)
                key_mapping = new List<BindingKey>();
            else
                key_mapping.Clear();

            // Builds the working list with one new BindingKey per live entry; edits replace
            // entries of this list, and Save hands it back.
            for (int i = 0; i < ddSystem.inputMapping.key_mapping.Count; i++)
            {
                var bindingKey = new BindingKey(ddSystem.inputMapping.key_mapping[i]);
                key_mapping.Add(bindingKey);
            }

            for (int i = 0; i < 14; i++)
            {
                // Rows are painted from the live mapping by action, using the row index as
                // InputController.KeyType.
                var sprite = ddSystem.inputMapping.GetJoystickInfo((InputController.KeyType)i);
                menu_list[i].GetComponent<KeyInfoUI>().SetInfo(sprite);
            }

            ChangeLanguage();
            // Unhighlights the entry left selected by an earlier visit, then starts on the last
            // entry.
            ShowSelected(false);
            current_index = menu_count-1;
            ShowSelected(true);
            gameObject.SetActive(true);
        }
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Sets each entry's action_name label from menu_name_list in the current language, so that
        /// list needs at least menu_count entries, and clears every highlight; the second loop
        /// continues from 14 over the buttons.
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
            // Ignored while listening, which also covers the prompt, so hovering cannot move the
            // row being rebound.
            if (isListenToChangeKey) return;

            ShowSelected(false);
            current_index = index;
            ShowSelected(true);
            ddSystem.audioMgr.playSoundEffect(Solvenex.AudioCategory.change_button.ToString(), false, false, true);
        }

        /// <summary>
        /// Mouse counterpart of PickUp, with the same dispatch by index and the same click sound.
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
