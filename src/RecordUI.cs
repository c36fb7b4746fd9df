/*
 * Runs the save-record choice screen, locally or over the network. Locally, one JSON "record"
 * array is shared: each player in turn picks one of four slots, only that player's controller is
 * heard, and slots already taken are blocked. Over the network each connection has its own JSON.
 * Only the client whose connection id matches the current player sends its keys as message 50, and
 * RpcHandleInputOnNet applies them on every client so all screens move together. Picking a slot
 * opens selectedUI, which takes all input until SelectedEnd. Item 4 returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine.Networking;

namespace Solvenex
{
    public class RecordUI : NetworkBehaviour
    {
        /// <summary>
        /// Id of the UIInputMessage that carries the current network player's key presses.
        /// </summary>
        private const short UIInputMsgType = 50;

        /// <summary>
        /// Entries 0 to 3 are record slots with a RecordUnitUI; entries from 4 on are highlight
        /// objects toggled with SetActive, and index 4 means back to main menu.
        /// </summary>
        public List<GameObject> item_list;

        public List<Sprite> player_sprite;
        public Image player_name;

        bool isLocal = false;

        int item_index;
        int item_count;

        DDSystem ddSystem;

        /// <summary>
        /// -1 means no slot has been chosen; SelectedEndOnLocal and SelectedEndOnNet then do
        /// nothing.
        /// </summary>
        int setlected_index = -1;

        /// <summary>
        /// Parallel to item_list: one label per item, keyed by language.
        /// </summary>
        public List<DictionaryOfGameLanguageAndString> itemName_str_list;


        //local
        #region
        List<ControllerType> controllType_list = new List<ControllerType>();
        /// <summary>
        /// The parsed "record" array; ReloadRecordList reads slots 0 to 3 without a bounds check,
        /// so it needs at least four entries.
        /// </summary>
        List<object> local_record_list;
        /// <summary>
        /// Indexes controllType_list and player_sprite for the local player whose turn it is.
        /// </summary>
        int player_index;
        /// <summary>
        /// Slots already taken by earlier local players; those cannot be picked again.
        /// </summary>
        List<int> selected_index_list;
        #endregion

        //net
        #region
        List<int> connID_list = new List<int>();
        /// <summary>
        /// One JSON string per connection, in the same order as connID_list.
        /// </summary>
        List<string> network_data_list = new List<string>();
        List<object> record_list;

        /// <summary>
        /// Starts at 0 and only rises in SelectedEndOnNet, one step per player who confirms.
        /// </summary>
        int net_player_index;

        #endregion

        //selected
        public SelectedRecordUI selectedUI;
        /// <summary>
        /// While true, every key goes to selectedUI instead of the record list.
        /// </summary>
        bool selectedInput = false;
        // Use this for initialization
        void Start()
        {
            item_count = item_list.Count;
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        }

        public void HandleInput(ControllerType contrl_type, InputController.KeyType input)
        {
            if (isLocal)
            {
                HandleInputOnLocal(contrl_type, input);
            }
            else
            {
                // Only the current chooser's client sends; for example, with connID_list [0, 3]
                // and net_player_index 1, only the client with connection id 3 sends.
                if (NetworkManager.singleton.client.connection.connectionId == connID_list[net_player_index])
                {
                    UIInputMessage send_data = new UIInputMessage();
                    send_data.connection_id = connID_list[net_player_index];
                    send_data.input_key = input;
                    send_data.net_id = this.netId;
                    NetworkManager.singleton.client.Send(UIInputMsgType, send_data);
                }
            }
        }

        public void InitRecord(List<ControllerType> type_list, string data)
        {
            this.isLocal = true;
            ddSystem.inputCtrl.inputLayer = InputController.InputLayer.RecordUI;

            controllType_list = type_list;
            Dictionary<string, object> all_record = Json.Deserialize(data) as Dictionary<string, object>;
            selected_index_list = new List<int>();

            // The cast throws if "record" is missing or is not a list.
            local_record_list = (List<object>)all_record["record"];
            player_index = 0;
            ReloadRecordList();

            Show();
        }

        public void HandleInputOnLocal(ControllerType contrl_type, InputController.KeyType input)
        {
            // Keys from any controller except the current player's are ignored; with two players
            // on turn 1, only controllType_list[1] is heard.
            if (controllType_list[player_index] != contrl_type)
                return;

            if (selectedInput)
            {
                selectedUI.HandleInput(input);
                return;
            }

            switch (input)
            {
                case InputController.KeyType.Up:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString());

                    // The old item is unhighlighted before the index changes and the new one
                    // highlighted after; ShowSelected always acts on item_index.
                    this.ShowSelected(false);
                    if (item_index == 0)
                    {
                        item_index = item_count - 1;
                    }
                    else
                    {
                        item_index = item_index - 1;
                    }
                    this.ShowSelected(true);
                    break;
                case InputController.KeyType.Down:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString());
                    this.ShowSelected(false);
                    item_index = (item_index + 1) % item_count;
                    this.ShowSelected(true);
                    break;
                case InputController.KeyType.PickUp:
                    // Slots 0 to 3 open the choice box only if no earlier player took them, and
                    // item 4 goes back. Any higher index does nothing, but the click still sounds.
                    if (item_index < 4)
                    {
                        if (selected_index_list.Contains(item_index) == false)
                        {
                            setlected_index = item_index;

                            // Toggling the highlight off and on again refreshes it on the chosen
                            // slot.
                            this.ShowSelected(false);
                            this.ShowSelected(true);

                            selectedInput = true;
                            selectedUI.Show();
                        }

                    }
                    else if (item_index == 4)
                    {
                        BackToMainMenu();
                    }
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.click_button.ToString());
                    break;
                case InputController.KeyType.EXIT:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.back_button.ToString());
                    this.ShowSelected(false);
                    // EXIT moves the highlight to the last item instead of leaving the screen.
                    item_index = item_count - 1;
                    this.ShowSelected(true);
                    break;
            }
        }

        private void ReloadRecordList()
        {
            // The player name image is shown only with more than one player; its sprite follows
            // player_index.
            if (GameSettingMgr.singleton.player_num > 1)
            {
                player_name.enabled = true;
                player_name.sprite = player_sprite[player_index];
            }

            for (int i = 0; i < 4; i++)
            {
                // Each slot needs genius.level, gameRound, time and isFirstTime; a missing key
                // throws.
                Dictionary<string, object> record = local_record_list[i] as Dictionary<string, object>;

                //游戏模式
                Dictionary<string, object> mode = record["genius"] as Dictionary<string, object>;
                //level
                string level = mode["level"].ToString();
                //关卡
                string round = record["gameRound"].ToString();
                //时间
                string time = record["time"].ToString();

                //是否是第一次
                bool isFirstTime = System.Convert.ToBoolean(record["isFirstTime"]);
                RecordUnitUI ru_ui = item_list[i].GetComponent<RecordUnitUI>();
                ru_ui.SetRecord(round, level, time, isFirstTime);
                // Slots taken by earlier players are marked on the screen.
                if (selected_index_list.Contains(i))
                {
                    ru_ui.HadBeenSelected();
                }
            }

            // The old highlight is cleared before the index goes back to 0, so only slot 0 stays
            // highlighted.
            this.ShowSelected(false);
            item_index = 0;
            setlected_index = -1;
            this.ShowSelected(true);
        }

        void StartGameOnLocal()
        {
            ddSystem.audioMgr.playSoundEffect(AudioCategory.start_game_button.ToString());
            // Setting IGNORE stops all further input on this screen.
            ddSystem.inputCtrl.inputLayer = InputController.InputLayer.IGNORE;
        }

        private void SelectedEndOnLocal()
        {
            if (setlected_index == -1) return;

            // The last player saves and starts the game; anyone else saves, reserves the slot and
            // hands over. For example, with two controllers, player 0 picks slot 2, which moves
            // player_index to 1 and blocks slot 2; player 1's confirm then starts the game.
            if (player_index >= controllType_list.Count - 1)
            {
                ddSystem.gameDataMgr.AddRecord(local_record_list[setlected_index],setlected_index);

                StartGameOnLocal();
            }
            else
            {
                player_index++;

                selected_index_list.Add(setlected_index);

                ddSystem.gameDataMgr.AddRecord(local_record_list[setlected_index], setlected_index);

                ReloadRecordList();
            }
        }

        //On Net work
        public void InitRecord(List<int> connId_list, List<string> data_list)
        {
            // Unlike the local path, the data stays raw, and each player's JSON is parsed only
            // when that player's turn comes.
            network_data_list = data_list;
            ddSystem.inputCtrl.inputLayer = InputController.InputLayer.RecordUI;
            connID_list = connId_list;
            isLocal = false;
            selected_index_list = new List<int>();

            item_index = 0;

            ReloadRecordListNet();

            Show();
        }

        private void ReloadRecordListNet()
        {
            if (GameSettingMgr.singleton.player_num > 1)
            {
                player_name.enabled = true;
                player_name.sprite = player_sprite[net_player_index];
            }

            Dictionary<string, object> all_record = Json.Deserialize(network_data_list[net_player_index]) as Dictionary<string, object>;
            record_list = all_record["record"] as List<object>;


            // The net screen does not mark slots taken by earlier players, because each connection
            // has its own records.
            for (int i = 0; i < 4; i++)
            {
                Dictionary<string, object> record = record_list[i] as Dictionary<string, object>;

                //游戏模式
                Dictionary<string, object> mode = record["genius"] as Dictionary<string, object>;
                //level
                string level = mode["level"].ToString();
                //关卡
                string round = record["gameRound"].ToString();
                //时间
                string time = record["time"].ToString();
                //是否是第一次
                bool isFirstTime = System.Convert.ToBoolean(record["isFirstTime"]);
                RecordUnitUI ru_ui = item_list[i].GetComponent<RecordUnitUI>();
                ru_ui.SetRecord(round, level, time, isFirstTime);
            }

            this.ShowSelected(false);
            item_index = 0;
            setlected_index = -1;
            this.ShowSelected(true);
        }
        /// <summary>
        /// Runs on every client; the key arrives as an int and is cast back to KeyType.
        /// </summary>
        [ClientRpc]
        public void RpcHandleInputOnNet(int key)
        {
            InputController.KeyType input = (InputController.KeyType)key;

            if (selectedInput)
            {
                selectedUI.HandleInput(input);
                return;
            }

            switch (input)
            {
                case InputController.KeyType.Up:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString());

                    this.ShowSelected(false);
                    if (item_index == 0)
                    {
                        item_index = item_count - 1;
                    }
                    else
                    {
                        item_index = item_index - 1;
                    }
                    this.ShowSelected(true);
                    break;
                case InputController.KeyType.Down:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString());
                    this.ShowSelected(false);
                    item_index = (item_index + 1) % item_count;
                    this.ShowSelected(true);
                    break;
                case InputController.KeyType.PickUp:
                    // Unlike the local path, there is no check against selected_index_list, and
                    // the click sounds only when a slot is picked.
                    if (item_index < 4)
                    {
                        setlected_index = item_index;

                        this.ShowSelected(false);
                        this.ShowSelected(true);

                        selectedInput = true;
                        selectedUI.Show();
                        ddSystem.audioMgr.playSoundEffect(AudioCategory.click_button.ToString());

                    }
                    else if (item_index == 4)
                    {
                        BackToMainMenu();
                    }
                    break;
                case InputController.KeyType.EXIT:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.back_button.ToString());
                    this.ShowSelected(false);
                    item_index = item_count - 1;
                    this.ShowSelected(true);
                    break;
            }
        }

        private void SelectedEndOnNet()
        {
            if (setlected_index == -1) return;

            // The last connection saves its record under its own connection id and starts the
            // game.
            if (net_player_index >= connID_list.Count - 1)
            {
                print("end");
                ddSystem.gameDataMgr.AddRecord(record_list[setlected_index], connID_list[net_player_index], setlected_index);

                StartGameOnLocal();
            }
            else
            {
                // The record is saved before net_player_index rises, so it goes under the current
                // player's connection id.
                ddSystem.gameDataMgr.AddRecord(record_list[setlected_index], connID_list[net_player_index], setlected_index);

                net_player_index++;
                ReloadRecordListNet();
            }
        }

        /// <summary>
        /// Calls the ClientRpc, so the key reaches every client only when this runs on the server.
        /// </summary>
        public void HandleInputOnNet(InputController.KeyType input)
        {
            RpcHandleInputOnNet((int)input);
        }

        /// <summary>
        /// Input goes back to the list first. Only a confirm saves the choice or passes the turn,
        /// and the choice box is hidden either way.
        /// </summary>
        private void SelectedEnd(bool isConfirm)
        {
            selectedInput = false;

            if (isConfirm)
            {
                if (isLocal)
                {
                    SelectedEndOnLocal();
                }
                else
                {
                    SelectedEndOnNet();
                }
            }

            selectedUI.Hide();
        }

        private void Delete()
        {
            if (isLocal == false)
            {
                object t_record = record_list[setlected_index];
                // DeleteRecord writes the replacement record into t_record, which then takes the
                // slot's place. Both branches pass the local client's connection id.
                ddSystem.gameDataMgr.DeleteRecord(out t_record, NetworkManager.singleton.client.connection.connectionId, setlected_index);
                record_list[setlected_index] = t_record;

                // The slot is shown as an empty placeholder.
                item_list[setlected_index].GetComponent<RecordUnitUI>().SetRecord(string.Empty, string.Empty, "0000/00/00 00:00", true);
            }
            else
            {
                object t_record = local_record_list[setlected_index];
                ddSystem.gameDataMgr.DeleteRecord(out t_record, NetworkManager.singleton.client.connection.connectionId, setlected_index);
                local_record_list[setlected_index] = t_record;

                item_list[setlected_index].GetComponent<RecordUnitUI>().SetRecord(string.Empty, string.Empty, "0000/00/00 00:00", true);
            }
        }

        private void Show()
        {
            this.gameObject.transform.localPosition = Vector3.zero;

            // Slot labels sit on a child named "name"; the other items' labels are found under
            // their parent.
            for (int i = 0; i < 4; i++)
            {
                item_list[i].transform.FindChild("name").GetComponent<Text>().text = itemName_str_list[i][GameSettingMgr.singleton.language];
            }
            for (int i = 4; i < item_count; i++)
            {
                item_list[i].transform.parent.GetComponentInChildren<Text>().text = itemName_str_list[i][GameSettingMgr.singleton.language];
            }
        }

        public void Hide()
        {
            // The screen is moved far off and also deactivated.
            this.gameObject.transform.localPosition = new Vector3(10000f, 10000f, 0f);
            this.gameObject.SetActive(false);
        }

        void BackToMainMenu()
        {
            UIMgr uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            // Hands over to the pause menu, which handles the client and host cases.
            uiMgr.pauseMenu.BackToMainMenu();
        }

        /// <summary>
        /// Slots highlight through TextColorTransition and RecordUnitUI; other items are simply
        /// shown or hidden.
        /// </summary>
        void ShowSelected(bool isShow)
        {
            if (isShow)
            {
                if (item_index < 4)
                {
                    item_list[item_index].GetComponentInChildren<TextColorTransition>().BeSelected();
                    item_list[item_index].GetComponent<RecordUnitUI>().BeSelected();
                }
                else
                {
                    item_list[item_index].SetActive(true);
                }
            }
            else
            {
                if (item_index < 4)
                {
                    item_list[item_index].GetComponentInChildren<TextColorTransition>().HideSelected();
                    item_list[item_index].GetComponent<RecordUnitUI>().HideSelected();
                }
                else
                {
                    item_list[item_index].SetActive(false);
                }
            }
        }

        public void MouseOver(int index)
        {
            // The mouse cannot move the highlight while the choice box is open.
            if (selectedInput) return;

            ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString());
            this.ShowSelected(false);
            item_index = index;
            this.ShowSelected(true);
        }

        public void MouseClick()
        {
            // Acts like the local PickUp on the item MouseOver last highlighted; it checks no
            // player or controller.
            if (selectedInput) return;

            if (item_index < 4)
            {
                if (selected_index_list.Contains(item_index) == false)
                {
                    setlected_index = item_index;

                    this.ShowSelected(false);
                    this.ShowSelected(true);

                    selectedInput = true;
                    selectedUI.Show();
                }

            }
            else if (item_index == 4)
            {
                BackToMainMenu();
            }
            ddSystem.audioMgr.playSoundEffect(AudioCategory.click_button.ToString());
        }
    }
}
