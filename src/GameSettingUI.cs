/*
 * Drives a settings panel of seven rows that is worked by key presses and by mouse callbacks. Rows
 * 0 and 1 are volume sliders, row 2 is a toggle, rows 3 and 4 are left/right pickers for language
 * and resolution, row 5 saves and row 6 leaves. Show must run before anything else, because
 * LoadSetting copies the stored values from GameSettingMgr.singleton into the widgets and builds
 * the resolution list that bounds the picker. Slider changes go to ddSystem.audioMgr at once as a
 * preview, while the language and resolution choices live only in the two picker indexes until
 * Save writes everything back. Save shows a tip, blocks input and lets Update close the panel
 * after a delay, while Exit restores the stored volumes and closes at once; both then hand control
 * back to the parent SettingUI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Solvenex
{
    public class GameSettingUI : MonoBehaviour
    {

        /// <summary>
        /// Volume change per unit of held input in HandleInputIsPressed. With value 1, a slider
        /// moves 0.002 per call, so a slider spanning 0 to 1 takes 500 calls to cross its whole
        /// range.
        /// </summary>
        float slider_speed = 0.002f;

        /// <summary>
        /// Rows in display order, and the code depends on that order: 0 music, 1 sound, 2 shake
        /// toggle, 3 language, 4 resolution, 5 save, 6 exit. Every row needs a TextColorTransition
        /// among its children and a child named "name". Rows 3 and 4 also need children named
        /// "L_image" and "R_image".
        /// </summary>
        public List<GameObject> menu_list;

        /// <summary>
        /// Highlighted row. ShowSelected reads it, so callers un-highlight with ShowSelected(false)
        /// before changing it and highlight again with ShowSelected(true) afterwards.
        /// </summary>
        int current_index;

        /// <summary>
        /// Fixed from menu_list.Count in Start and used as the wrap-around bound for Up and Down.
        /// </summary>
        int menu_count;
        public Slider music_slider;
        public Text music_text;
        public Slider sound_slider;
        public Text sound_text;
        public Toggle shake_toggle;

        public Text language_text;
        public Text resolution_text;
        /// <summary>
        /// Arrow sprites for the picker rows. Element 0 goes on an arrow that cannot step further,
        /// and element 1 goes on an arrow that still can.
        /// </summary>
        public List<Sprite> language_sprite;

        /// <summary>
        /// Indexed first by the saved display language as an int, then keyed by the candidate
        /// language, so each language name is written in the language currently saved.
        /// </summary>
        public List<DictionaryOfGameLanguageAndString> language_name_list;
        /// <summary>
        /// One entry per row of menu_list, in the same order, keyed by display language.
        /// </summary>
        public List<DictionaryOfGameLanguageAndString> menu_name_list;
        /// <summary>
        /// One entry per position in resolution_list, keyed by display language, so it needs at
        /// least as many entries as that list.
        /// </summary>
        public List<DictionaryOfGameLanguageAndString> resolution_name_list;
        /// <summary>
        /// Built once in LoadSetting and then kept. It stays null until the first Show, so the
        /// resolution picker relies on Show having run.
        /// </summary>
        List<Resolution> resolution_list;

        /// <summary>
        /// Language picker position, held in 0..1 by the arrow handlers and cast to GameLanguage on
        /// Save.
        /// </summary>
        int current_language_index;
        /// <summary>
        /// Resolution picker position in 0..resolution_list.Count - 1. It is passed to
        /// resolutionMgr and stored on Save.
        /// </summary>
        int current_resolution_index;
        DDSystem ddSystem;

        public GameObject tips_obj;
        public DictionaryOfGameLanguageAndString tips_string;

        // Use this for initialization
        void Start()
        {
            menu_count = menu_list.Count;

            // Both lookups go by object name, so objects named "system" and "UI_Root" must exist
            // when Start runs.
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
        }

        /// <summary>
        /// Called while Left or Right is held. Only rows 0 and 1 respond: the slider moves by
        /// slider_speed * value, the label shows the floored percentage and the volume is
        /// previewed. For example, a slider at 0.5 with value 1 and Right goes to 0.502, and the
        /// label reads floor(50.2) = 50. Other rows take Left and Right through HandleInput
        /// instead.
        /// </summary>
        public void HandleInputIsPressed(InputController.KeyType input, float value)
        {
            switch (input)
            {
                case InputController.KeyType.Left:
                    if (current_index == 0)
                    {
                        music_slider.value -= slider_speed * value;
                        music_text.text = (Mathf.FloorToInt(music_slider.value * 100f)).ToString();
                        ddSystem.audioMgr.SetBgMusicVolume(music_slider.value);
                    }

                    else if (current_index == 1)
                    {
                        sound_slider.value -= slider_speed * value;
                        sound_text.text = (Mathf.FloorToInt(sound_slider.value * 100f)).ToString();
                        ddSystem.audioMgr.SetSoundEffectVolume(sound_slider.value);
                    }
                    break;
                case InputController.KeyType.Right:
                    if (current_index == 0)
                    {
                        music_slider.value += slider_speed * value;
                        music_text.text = (Mathf.FloorToInt(music_slider.value * 100f)).ToString();
                        ddSystem.audioMgr.SetBgMusicVolume(music_slider.value);
                    }

                    else if (current_index == 1)
                    {
                        sound_slider.value += slider_speed * value;
                        sound_text.text = (Mathf.FloorToInt(sound_slider.value * 100f)).ToString();
                        ddSystem.audioMgr.SetSoundEffectVolume(sound_slider.value);
                    }
                    break;
            }
        }
        /// <summary>
        /// Handles single key presses. Up and Down move through all rows with wrap-around, and Left
        /// and Right step a picker or swap between the save and exit rows. PickUp acts on the
        /// highlighted row, and EXIT leaves without saving. Up, Down, Left and Right play the
        /// change sound, PickUp plays the click sound and EXIT plays none.
        /// </summary>
        public void HandleInput(InputController.KeyType input)
        {
            switch (input)
            {
                case InputController.KeyType.Up:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
                    ShowSelected(false);
                    if (current_index == 0)
                    {
                        // Up from the first row wraps to the last one, at index menu_count - 1.
                        current_index = menu_count - 1;
                    }
                    else
                    {
                        current_index--;
                    }
                    ShowSelected(true);

                    break;
                case InputController.KeyType.Down:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
                    ShowSelected(false);
                    // Down wraps by modulo: with seven rows, index 6 becomes (6 + 1) % 7 = 0.
                    current_index = (current_index + 1) % menu_count;
                    ShowSelected(true);
                    break;
                case InputController.KeyType.Left:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
                    if (current_index == 3)
                    {
                        // The language cannot go below 0; at that bound the key only plays the
                        // sound.
                        if (current_language_index > 0)
                        {
                            current_language_index -= 1;
                            // The name is looked up in the saved display language, not the one
                            // being chosen, so the labels change language only after Save and the
                            // next Show.
                            language_text.text = language_name_list[(int)GameSettingMgr.singleton.language][(GameLanguage)current_language_index];
                            // After a step left the right arrow is always available again; the
                            // left arrow is marked blocked only on reaching 0.
                            if (current_language_index == 0)
                            {
                                menu_list[current_index].transform.FindChild("L_image").GetComponent<Image>().sprite = language_sprite[0];
                            }
                            menu_list[current_index].transform.FindChild("R_image").GetComponent<Image>().sprite = language_sprite[1];
                        }
                    }
                    else if (current_index == 4)
                    {
                        // The resolution picker follows the same pattern, with a lower bound of 0.
                        if (current_resolution_index > 0)
                        {
                            current_resolution_index -= 1;
                            resolution_text.text = resolution_name_list[current_resolution_index][GameSettingMgr.singleton.language];
                            if (current_resolution_index == 0)
                            {
                                menu_list[current_index].transform.FindChild("L_image").GetComponent<Image>().sprite = language_sprite[0];
                            }
                            menu_list[current_index].transform.FindChild("R_image").GetComponent<Image>().sprite = language_sprite[1];
                        }
                    }
                    else if (current_index == 5)
                    {
                        // Rows 5 and 6 sit side by side, so both Left and Right swap between them.
                        ShowSelected(false);
                        current_index = 6;
                        ShowSelected(true);

                    }
                    else if (current_index == 6)
                    {
                        ShowSelected(false);
                        current_index = 5;
                        ShowSelected(true);
                    }
                    break;
                case InputController.KeyType.Right:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
                    if (current_index == 3)
                    {
                        // The upper bound of 1 allows only the first two GameLanguage values to be
                        // chosen here.
                        if (current_language_index < 1)
                        {
                            current_language_index += 1;
                            language_text.text = language_name_list[(int)GameSettingMgr.singleton.language][(GameLanguage)current_language_index];
                            if (current_language_index == 1)
                            {
                                menu_list[current_index].transform.FindChild("R_image").GetComponent<Image>().sprite = language_sprite[0];
                            }
                            menu_list[current_index].transform.FindChild("L_image").GetComponent<Image>().sprite = language_sprite[1];
                        }
                    }
                    else if (current_index == 4)
                    {
                        // The upper bound is resolution_list.Count - 1, which is 5 with the six
                        // entries built in LoadSetting.
                        if (current_resolution_index < resolution_list.Count - 1)
                        {
                            current_resolution_index += 1;
                            resolution_text.text = resolution_name_list[current_resolution_index][GameSettingMgr.singleton.language];
                            if (current_resolution_index == resolution_list.Count - 1)
                            {
                                menu_list[current_index].transform.FindChild("R_image").GetComponent<Image>().sprite = language_sprite[0];
                            }
                            menu_list[current_index].transform.FindChild("L_image").GetComponent<Image>().sprite = language_sprite[1];
                        }
                    }
                    else if (current_index == 5)
                    {
                        ShowSelected(false);
                        current_index = 6;
                        ShowSelected(true);

                    }
                    else if (current_index == 6)
                    {
                        ShowSelected(false);
                        current_index = 5;
                        ShowSelected(true);
                    }
                    break;
                case InputController.KeyType.PickUp:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.click_button.ToString(), false, false, true);
                    // Row 2 flips the toggle, a picker row moves the highlight to the save row,
                    // rows 5 and 6 save or leave, and rows 0 and 1 only play the click.
                    if (current_index == 2)
                    {
                        shake_toggle.isOn = !shake_toggle.isOn;
                    }
                    ////中间
                    else if (current_index == 3 || current_index == 4)
                    {
                        ShowSelected(false);
                        current_index = 5;
                        ShowSelected(true);
                    }
                    //保存
                    else if (current_index == 5)
                    {
                        Save();
                    }
                    //退出
                    else if (current_index == 6)
                    {
                        Exit();
                    }
                    break;
                case InputController.KeyType.EXIT:
                    Exit(); break;
            }
        }
        /// <summary>
        /// Switches the highlight on or off for the current row only, not for the whole list.
        /// </summary>
        void ShowSelected(bool isShow)
        {
            if (isShow)
            {
                menu_list[current_index].GetComponentInChildren<TextColorTransition>().BeSelected();
            }
            else
            {
                menu_list[current_index].GetComponentInChildren<TextColorTransition>().HideSelected();
            }
        }
        /// <summary>
        /// isWaitToClose is set by Save and cleared by Update once the delay passes; waitTimer
        /// counts up during that delay.
        /// </summary>
        UIMgr uiMgr;
        bool isWaitToClose;
        float waitTimer;
        void Save()
        {

            // The tip text is chosen before the language is overwritten further down, so it
            // appears in the language that was active before saving.
            tips_obj.SetActive(true);
            tips_obj.GetComponentInChildren<Text>().text = tips_string[GameSettingMgr.singleton.language];
            // Input is ignored and the widgets are made non-interactive so nothing changes during
            // the delay. WaitToClose turns input back on, and the next Show makes the widgets
            // interactive again.
            ddSystem.inputCtrl.IgnoreInput(true);
            music_slider.interactable = false;
            sound_slider.interactable = false;
            shake_toggle.interactable = false;
            // The resolution is applied by its position in the list.
            uiMgr.resolutionMgr.SetResolution(current_resolution_index);
            isWaitToClose = true;
            waitTimer = 0;
            GameSettingMgr.singleton.bg_music_value = music_slider.value;
            GameSettingMgr.singleton.sound_value = sound_slider.value;
            GameSettingMgr.singleton.isShakeJoystick = shake_toggle.isOn;
            GameSettingMgr.singleton.language = (GameLanguage)current_language_index;
            ddSystem.audioMgr.SetSoundEffectVolume(sound_slider.value);
            ddSystem.audioMgr.SetBgMusicVolume(music_slider.value);

            GameSettingMgr.singleton.resolution_index = current_resolution_index;
            // Everything is written to GameSettingMgr.singleton first and then persisted in one
            // call.
            GameSettingMgr.singleton.Save();
        }
        /// <summary>
        /// Resets the volumes to the stored values, which undoes any slider preview. Picker changes
        /// are simply dropped, because LoadSetting reads the stored values again on the next Show.
        /// </summary>
        void Exit()
        {
            //恢复
            ddSystem.audioMgr.SetBgMusicVolume(GameSettingMgr.singleton.bg_music_value);
            ddSystem.audioMgr.SetSoundEffectVolume(GameSettingMgr.singleton.sound_value);
            ReturnContrlToParent();
            Hide();
        }
        /// <summary>
        /// Ends the save delay by undoing the IgnoreInput call made in Save, then closes the panel
        /// the same way Exit does.
        /// </summary>
        void WaitToClose() {
            ddSystem.inputCtrl.IgnoreInput(false);
            tips_obj.SetActive(false);
            ReturnContrlToParent();
            Hide();
        }
        // Update is called once per frame
        void Update()
        {
            // Does work only during the save delay. The flag is cleared before WaitToClose so that
            // it runs once, on the first frame where the accumulated time passes 4.
            if (isWaitToClose)
            {
                waitTimer += RealTime.deltaTime;
                if (waitTimer > 4f)
                {
                    isWaitToClose = false;
                    WaitToClose();
                }
            }
        }

        /// <summary>
        /// Makes the widgets interactive again after a Save. It un-highlights whatever row was left
        /// from last time, resets to row 0, and then loads the stored values.
        /// </summary>
        public void Show()
        {
            this.gameObject.SetActive(true);
            music_slider.interactable = true;
            sound_slider.interactable = true;
            shake_toggle.interactable = true;
            ShowSelected(false);
            current_index = 0;
            ShowSelected(true);

            LoadSetting();
        }

        void LoadSetting()
        {
            // Relabels every row in the saved display language, which needs menu_name_list to be
            // at least as long as menu_list.
            for (int i = 0; i < menu_list.Count; i++)
            {
                menu_list[i].transform.FindChild("name").GetComponent<Text>().text = menu_name_list[i][GameSettingMgr.singleton.language];
            }

            music_slider.value = GameSettingMgr.singleton.bg_music_value;
            sound_slider.value = GameSettingMgr.singleton.sound_value;
            shake_toggle.isOn = GameSettingMgr.singleton.isShakeJoystick;
            language_text.text = language_name_list[(int)GameSettingMgr.singleton.language][GameSettingMgr.singleton.language];
            current_language_index = (int)GameSettingMgr.singleton.language;

            // Index 1 blocks the right arrow and index 0 blocks the left one. Any other stored
            // value leaves both arrows shown as available.
            if (current_language_index == 1)
            {
                menu_list[3].transform.FindChild("R_image").GetComponent<Image>().sprite = language_sprite[0];
                menu_list[3].transform.FindChild("L_image").GetComponent<Image>().sprite = language_sprite[1];
            }
            else if (current_language_index == 0)
            {
                menu_list[3].transform.FindChild("R_image").GetComponent<Image>().sprite = language_sprite[1];
                menu_list[3].transform.FindChild("L_image").GetComponent<Image>().sprite = language_sprite[0];
            }
            else
            {
                menu_list[3].transform.FindChild("R_image").GetComponent<Image>().sprite = language_sprite[1];
                menu_list[3].transform.FindChild("L_image").GetComponent<Image>().sprite = language_sprite[1];
            }


            // The labels are set here explicitly from the loaded slider values.
            music_text.text = (Mathf.FloorToInt(music_slider.value * 100f)).ToString();
            sound_text.text = (Mathf.FloorToInt(sound_slider.value * 100f)).ToString();

            // Built only on the first call, as six fixed entries, so resolution indices run from 0
            // to 5 and resolution_name_list must match them by position.
            if (resolution_list == null)
            {
                resolution_list = new List<Resolution>();
                Resolution resolution;
                resolution = new Resolution();
                resolution.width = 1920;
                resolution.height = 1080;
                resolution.refreshRate = 60;
                resolution_list.Add(resolution);
                resolution = new Resolution();
                resolution.width = 1920;
                resolution.height = 1080;
                resolution.refreshRate = 60;
                resolution_list.Add(resolution);

                resolution = new Resolution();
                resolution.width = 1600;
                resolution.height = 900;
                resolution.refreshRate = 60;
                resolution_list.Add(resolution);
                resolution = new Resolution();
                resolution.width = 1280;
                resolution.height = 720;
                resolution.refreshRate = 60;
                resolution_list.Add(resolution);
                resolution = new Resolution();
                resolution.width = 960;
                resolution.height = 540;
                resolution.refreshRate = 60;
                resolution_list.Add(resolution);
                resolution = new Resolution();
                resolution.width = 640;
                resolution.height = 360;
                resolution.refreshRate = 60;
                resolution_list.Add(resolution);
            }
            // The stored index is used as it is, without a range check, for the arrows and for the
            // label lookup below.
            current_resolution_index = GameSettingMgr.singleton.resolution_index;
            if (current_resolution_index == resolution_list.Count - 1)
            {
                menu_list[4].transform.FindChild("R_image").GetComponent<Image>().sprite = language_sprite[0];
                menu_list[4].transform.FindChild("L_image").GetComponent<Image>().sprite = language_sprite[1];
            }
            else if (current_resolution_index == 0)
            {
                menu_list[4].transform.FindChild("R_image").GetComponent<Image>().sprite = language_sprite[1];
                menu_list[4].transform.FindChild("L_image").GetComponent<Image>().sprite = language_sprite[0];
            }
            else
            {
                menu_list[4].transform.FindChild("R_image").GetComponent<Image>().sprite = language_sprite[1];
                menu_list[4].transform.FindChild("L_image").GetComponent<Image>().sprite = language_sprite[1];
            }
            resolution_text.text = resolution_name_list[current_resolution_index][GameSettingMgr.singleton.language];
            // Resets the font style of the resolution label each time the panel opens.
            resolution_text.fontStyle = FontStyle.Normal;
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Gives input back to the parent by clearing isOtherCtrl on its SettingUI, so the parent
        /// object must have that component.
        /// </summary>
        void ReturnContrlToParent()
        {
            transform.parent.GetComponent<SettingUI>().isOtherCtrl = false;
        }

        /// <summary>
        /// Ignored unless the input layer is Setting. Otherwise it moves the highlight to the
        /// hovered row, whose index must be a valid menu_list position.
        /// </summary>
        public void MouseOver(int index)
        {
            if (ddSystem.inputCtrl.inputLayer != InputController.InputLayer.Setting)
            {
                return;
            }
            ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
            ShowSelected(false);
            current_index = index;
            ShowSelected(true);

        }
        /// <summary>
        /// Acts only on the save and exit rows; on any other row it just plays the click sound.
        /// </summary>
        public void MouseClick()
        {
            if (ddSystem.inputCtrl.inputLayer != InputController.InputLayer.Setting)
            {
                return;
            }
            ddSystem.audioMgr.playSoundEffect(AudioCategory.click_button.ToString(), false, false, true);
            if (current_index == 5)
            {
                Save();
            }
            else if (current_index == 6)
            {
                Exit();
            }

        }


        /// <summary>
        /// Repeats the Right-key behaviour for rows 3 and 4, so changes to one copy should be made
        /// to the other. Unlike Right, it does nothing on rows 5 and 6.
        /// </summary>
        public void NextItemClick()
        {
            if (ddSystem.inputCtrl.inputLayer != InputController.InputLayer.Setting)
            {
                return;
            }
            ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
            if (current_index == 3)
            {
                if (current_language_index < 1)
                {
                    current_language_index += 1;
                    language_text.text = language_name_list[(int)GameSettingMgr.singleton.language][(GameLanguage)current_language_index];
                    if (current_language_index == 1)
                    {
                        menu_list[current_index].transform.FindChild("R_image").GetComponent<Image>().sprite = language_sprite[0];
                    }
                    menu_list[current_index].transform.FindChild("L_image").GetComponent<Image>().sprite = language_sprite[1];
                }

            }
            else if (current_index == 4)
            {
                if (current_resolution_index < resolution_list.Count - 1)
                {
                    current_resolution_index += 1;
                    resolution_text.text = resolution_name_list[current_resolution_index][GameSettingMgr.singleton.language];
                    if (current_resolution_index == resolution_list.Count - 1)
                    {
                        menu_list[current_index].transform.FindChild("R_image").GetComponent<Image>().sprite = language_sprite[0];
                    }
                    menu_list[current_index].transform.FindChild("L_image").GetComponent<Image>().sprite = language_sprite[1];
                }
            }
        }

        /// <summary>
        /// Repeats the Left-key behaviour for rows 3 and 4 in the same way.
        /// </summary>
        public void PreItemClick()
        {
            if (ddSystem.inputCtrl.inputLayer != InputController.InputLayer.Setting)
            {
                return;
            }
            ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
            if (current_index == 3)
            {
                if (current_language_index > 0)
                {
                    current_language_index -= 1;
                    language_text.text = language_name_list[(int)GameSettingMgr.singleton.language][(GameLanguage)current_language_index];
                    if (current_language_index == 0)
                    {
                        menu_list[current_index].transform.FindChild("L_image").GetComponent<Image>().sprite = language_sprite[0];
                    }
                    menu_list[current_index].transform.FindChild("R_image").GetComponent<Image>().sprite = language_sprite[1];
                }

            }
            else if (current_index == 4)
            {
                if (current_resolution_index > 0)
                {
                    current_resolution_index -= 1;
                    resolution_text.text = resolution_name_list[current_resolution_index][GameSettingMgr.singleton.language];
                    if (current_resolution_index == 0)
                    {
                        menu_list[current_index].transform.FindChild("L_image").GetComponent<Image>().sprite = language_sprite[0];
                    }
                    menu_list[current_index].transform.FindChild("R_image").GetComponent<Image>().sprite = language_sprite[1];
                }
            }
        }
        /// <summary>
        /// Live preview for the music slider. It returns early while ddSystem is still null, which
        /// is the case before Start has cached it.
        /// </summary>
        public void OnBgmValueChange()
        {
            if (ddSystem == null)
            {
                return;
            }
            music_text.text = (Mathf.FloorToInt(music_slider.value * 100f)).ToString();
            ddSystem.audioMgr.SetBgMusicVolume(music_slider.value);
        }
        /// <summary>
        /// Works the same way for the sound-effect slider.
        /// </summary>
        public void OnSoundValueChange()
        {
            if (ddSystem == null)
            {
                return;
            }
            sound_text.text = (Mathf.FloorToInt(sound_slider.value * 100f)).ToString();
            ddSystem.audioMgr.SetSoundEffectVolume(sound_slider.value);
        }
    }
}
