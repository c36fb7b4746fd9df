/*
 * Drives a local co-op setup screen where each player row picks an input device and two menu
 * entries start the game or go back. The navigable rows live in total_list, which holds the active
 * controller rows followed by the menu rows, and current_index points into it. Update watches the
 * device count and rebuilds the rows when it changes, while keyboard, mouse hover and clicks all
 * move current_index and refresh the highlight. Each device change calls UpdateSelectedIndex,
 * which re-checks whether the chosen devices allow a start. StartLocalGame copies those choices
 * into GameSettingMgr and begins the scene change.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Solvenex
{
    public class LocalCoopUI : MonoBehaviour
    {
        /// <summary>
        /// Active controller rows first, then every menu_list entry; rebuilt by ShowControllerList.
        /// </summary>
        List<GameObject> total_list;
        public List<GameObject> menu_list;
        public List<GameObject> controller_list;
        int current_index;

        /// <summary>
        /// Connected device count plus one, so choice 0 stays free for the keyboard.
        /// </summary>
        int max_controller_count = 1;
        public Text controller_name_text;
        UIMgr uiMgr;
        bool isCanInput = true;
        bool isCanStart;
        /// <summary>
        /// One entry per active player row, holding that row's ControllerUnitUI.current_index.
        /// </summary>
        List<int> selected_index;

        /// <summary>
        /// Number of player rows shown: max_controller_count capped at 2.
        /// </summary>
        int max_player_num = 0;

        public List<DictionaryOfGameLanguageAndString> menu_string_list;
        DDSystem ddSystem;
        // Use this for initialization
        void Start()
        {
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            if (selected_index == null)
            {
                selected_index = new List<int>();
            }
            ShowControllerList();
        }

        void Update()
        {
            if (InControl.InputManager.Devices.Count > 0)
            {
                // Rebuilds only when the count differs from the stored one, e.g. a second pad
                // plugging in makes Count 2 against the stored 2 - 1 = 1. The old highlight is
                // cleared first while current_index still points at a valid row.
                if (InControl.InputManager.Devices.Count != max_controller_count - 1)
                {
                    ShowSelected(false);
                    max_controller_count = InControl.InputManager.Devices.Count + 1;
                    ShowControllerList();
                    current_index = 0;
                    ShowSelected(true);
                }
            }
            else
            {
                // With no devices the count falls back to 1, the keyboard only.
                if (max_controller_count != 1)
                {
                    ShowSelected(false);
                    max_controller_count = 1;
                    ShowControllerList();
                    current_index = 0;
                    ShowSelected(true);
                }
            }
        }

        public void HandleInput(InputController.KeyType input)
        {
            if (!isCanInput)
                return;

            switch (input)
            {
                case InputController.KeyType.Up:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(),false,false,true);
                    ShowSelected(false);
                    // Moves up, wrapping from the first row to the last.
                    if (current_index == 0)
                    {
                        current_index = (total_list.Count - 1);
                    }
                    else
                    {
                        current_index--;
                    }
                    ShowSelected(true);
                    controller_name_text.text = string.Empty;
                    break;

                case InputController.KeyType.Down:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
                    ShowSelected(false);
                    // Moves down, wrapping from the last row back to row 0.
                    if (current_index == total_list.Count-1)
                    {
                        current_index = 0;
                    }
                    else
                    {
                        current_index = ((current_index + 1) % total_list.Count);
                    }
                    ShowSelected(true);
                    controller_name_text.text = string.Empty;
                    break;

                case InputController.KeyType.Left:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
                    // On a player row, Left cycles that row's device choice; on a menu row it
                    // moves between menu entries instead.
                    if (current_index < max_player_num)
                    {
                        int index = controller_list[current_index].GetComponent<ControllerUnitUI>().HandleInput(input);
                        UpdateSelectedIndex();
                    }
                    else
                    {
                        // From the second-to-last entry Left wraps to the last, otherwise it steps
                        // back one row.
                        if (current_index == total_list.Count - 2)
                        {
                            current_index = (total_list.Count - 1);
                        }else
                        {
                            current_index--;
                        }
                    }
                    break;

                case InputController.KeyType.Right:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
                    if (current_index < max_player_num)
                    {
                        int index = controller_list[current_index].GetComponent<ControllerUnitUI>().HandleInput(input);
                        // The start flag is set from the returned choice alone: it is greyed out
                        // if the choice already appears in selected_index or is not below
                        // max_controller_count. With one pad (max_controller_count 2), choice 2
                        // disables start.
                        if (selected_index.Contains(index))
                        {
                            SetIsCanStart(false);
                        }
                        else
                        {
                            SetIsCanStart(true);
                        }
                        if (index >= max_controller_count)
                        {
                            SetIsCanStart(false);
                        }
                        selected_index[current_index] = index;
                    }
                    else
                    {
                        // From the last entry Right moves to the second-to-last, otherwise it
                        // steps forward one row.
                        if (current_index == (total_list.Count - 1))
                        {
                            current_index = total_list.Count - 2;
                        }
                       else
                        {
                            current_index++;
                        }
                    }
                    break;

                case InputController.KeyType.PickUp:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.click_button.ToString(), false, false, true);
                    ConfirmMenu();
                    break;

                default:
                    break;
            }
        }

        void StartLocalGame()
        {
            if (isCanStart)
            {
                isCanInput = false;
                Debug.Log("start");
                // Input is locked before the system object is destroyed, so later HandleInput
                // calls return early.
                Destroy(GameObject.Find("system"));
                GameSettingMgr.singleton.player_num = max_player_num;
                GameSettingMgr.singleton.type_list = new List<ControllerType>();
                // One player gives SingelPlayer, and any other count gives LocalMutilPlayer.
                if (GameSettingMgr.singleton.player_num == 1)
                {
                    GameSettingMgr.singleton.gameType = GameType.SingelPlayer;
                }
                else
                {
                    GameSettingMgr.singleton.gameType = GameType.LocalMutilPlayer;
                }
                for (int i = 0; i < max_player_num; i++)
                {
                    int controllerIndex = selected_index[i];
                    // Choice 0 maps to ControllerType.KeyBoard, and choice k maps to enum value k
                    // - 1. For example, selections [0, 2] become [KeyBoard, (ControllerType)1].
                    if (controllerIndex == 0)
                    {
                        controllerIndex = (int)ControllerType.KeyBoard;
                    }
                    else
                    {
                        controllerIndex--;
                    }
                    GameSettingMgr.singleton.type_list.Add((ControllerType)controllerIndex);
                }
                // Places the scene-change overlay at the origin and covers the screen to load the
                // LoadData scene.
                uiMgr.sceneChange.transform.localPosition = new Vector3(0, 0, 0);
                uiMgr.sceneChange.loadScene = SceneChange.LoadScene.LoadData;
                uiMgr.sceneChange.Cover();
            }
        }

        /// <summary>
        /// Toggles the "selected" child of the row at current_index, so callers must clear it
        /// before changing current_index.
        /// </summary>
        private void ShowSelected(bool isShow)
        {
            if (isShow)
            {
                total_list[current_index].transform.FindChild("selected").gameObject.SetActive(true);
            }
            else
            {
                total_list[current_index].transform.FindChild("selected").gameObject.SetActive(false);
            }
        }

        bool CheckedIsCanStart()
        {
            // No list yet counts as startable.
            if (selected_index == null)
                return true;

            // A single entry is never startable here, so one-player setups leave start greyed
            // after UpdateSelectedIndex.
            if (selected_index.Count == 1)
            {
                return false;
            }

            // Every choice must be below max_controller_count and differ from every later one. The
            // last entry only needs the bound check, since the pairs before it have already been
            // compared.
            for (int i = 0; i < selected_index.Count; i++)
            {
                if (selected_index[i] >= max_controller_count)
                {
                    return false;
                }
                if (i == (selected_index.Count - 1))
                {
                    return true;
                }
                for (int j = (i + 1); j < selected_index.Count; j++)
                {
                    if (selected_index[i] == selected_index[j])
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public void OnOverMenu(int index)
        {
            if (!isCanInput)
                return;

            ShowSelected(false);
            // The incoming index counts four controller rows before the menu rows. With two
            // players, index 4 maps to 4 - (4 - 2) = 2, the first menu row in total_list.
            if (index >= max_player_num)
            {
                current_index = (index - (4 - max_player_num));
            }
            else
            {
                current_index = index;
            }
            ShowSelected(true);
        }

        void ConfirmMenu()
        {
            // The second-to-last row starts the game and the last row returns to the main menu.
            // Any other row does nothing on confirm.
            if (current_index == total_list.Count - 2)
            {
                StartLocalGame();
            }
            else if (current_index == total_list.Count - 1)
            {
                // Input is locked so nothing reaches this screen while it hides and the main menu
                // animates in.
                isCanInput = false;
                Hide();
                uiMgr.mainMenu.ShowMenuByAnim();
            }
        }

        /// <summary>
        /// Selects the clicked player row, cycles its device backward, then recomputes every row's
        /// choice and the start flag.
        /// </summary>
        public void OnClickLeft(int con_index)
        {
            if (!isCanInput)
                return;

            ShowSelected(false);
            current_index = con_index;
            ShowSelected(true);
            int _index = controller_list[current_index].GetComponent<ControllerUnitUI>().HandleInput(InputController.KeyType.Left);
            UpdateSelectedIndex();
        }

        /// <summary>
        /// Selects the clicked player row, cycles its device forward, then recomputes every row's
        /// choice and the start flag.
        /// </summary>
        public void OnClickRight(int con_index)
        {
            if (!isCanInput)
                return;

            ShowSelected(false);
            current_index = con_index;
            ShowSelected(true);
            int _index = controller_list[current_index].GetComponent<ControllerUnitUI>().HandleInput(InputController.KeyType.Right);
            UpdateSelectedIndex();
        }

        /// <summary>
        /// Maps the index the same way as OnOverMenu, then confirms the selected row.
        /// </summary>
        public void OnClickMenu(int index)
        {
            if (!isCanInput)
                return;

            ShowSelected(false);
            if (index >= max_player_num)
            {
                current_index = (index - (4 - max_player_num));
            }
            else
            {
                current_index = index;
            }
            ShowSelected(true);
            ConfirmMenu();
        }

        void SetIsCanStart(bool isCan)
        {
            isCanStart = isCan;
            if (isCanStart)
            {
                // The start entry, menu_list[0], is white when usable and grey otherwise.
                menu_list[0].GetComponent<Text>().color = Color.white;
            }
            else
            {
                menu_list[0].GetComponent<Text>().color = new Color(0.37f, 0.37f, 0.37f, 1);
            }
        }

        private void ShowControllerList()
        {
            if (total_list == null)
            {
                total_list = new List<GameObject>();
            }
            total_list.Clear();
            int i = 0;
            // Caps player rows at 2; for example, three pads give max_controller_count 4 and
            // max_player_num 2.
            max_player_num = (max_controller_count > 2) ? 2 : max_controller_count;
            for (; i < max_player_num; i++)
            {
                total_list.Add(controller_list[i]);
                controller_list[i].SetActive(true);
                // Tells the row how many device choices exist so it can bound its cycling.
                controller_list[i].GetComponent<ControllerUnitUI>().SelectedController(max_controller_count);
                controller_list[i].GetComponent<Text>().text = menu_string_list[i][GameSettingMgr.singleton.language];
            }

            // Rows beyond the player count are hidden but still relabelled.
            for (; i < controller_list.Count; i++)
            {
                controller_list[i].SetActive(false);
                controller_list[i].GetComponent<Text>().text = menu_string_list[i][GameSettingMgr.singleton.language];
            }

            i = 0;
            for (; i < menu_list.Count; i++)
            {
                total_list.Add(menu_list[i]);
                // Menu labels come after all controller labels in menu_string_list; with four
                // controller rows, menu entry 0 uses string 4.
                menu_list[i].GetComponent<Text>().text = menu_string_list[controller_list.Count + i][GameSettingMgr.singleton.language];
            }
            UpdateSelectedIndex();
        }

        void UpdateSelectedIndex()
        {
            if (selected_index == null)
            {
                selected_index = new List<int>();
            }
            // Rebuilt from scratch so its length always matches max_player_num after a device
            // change.
            selected_index.Clear();
            for (int i = 0; i < max_player_num; i++)
            {
                selected_index.Add(controller_list[i].GetComponent<ControllerUnitUI>().current_index);
            }
            SetIsCanStart(CheckedIsCanStart());
        }

        public void Show()
        {
            isCanInput = true;
            gameObject.SetActive(true);
            // On the first Show nothing has been built yet; afterwards the old highlight is
            // cleared before current_index resets to 0.
            if (total_list != null)
            {
                ShowSelected(false);
            }
            // Re-reads the device count so a screen reopened after devices changed starts with
            // correct rows.
            max_controller_count = InControl.InputManager.Devices.Count+1;
            ShowControllerList();
            current_index = 0;
            ShowSelected(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
