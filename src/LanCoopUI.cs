/*
 * Runs the LAN co-op lobby menu: it moves a selection over a two-column layout, hosts or joins
 * games through masterServer, and keeps an on-screen list of discovered servers. Server
 * announcements arrive as strings in ReceiveData, which edits server_list and sets isRefresh.
 * Update then adds or destroys row objects to match and rebinds each row's content. Rows are
 * appended to menu_list after its six fixed entries, so navigation reaches them by index. A row
 * click, handled in ServerUnitUI, writes server_ip and server_client_num back here for StartClient
 * to use.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Solvenex;

namespace Solvenex
{
    public class LanCoopUI : MonoBehaviour
    {
        /// <summary>
        /// Number of entries in menu_list: the six fixed entries 0 to 5 plus one per server row,
        /// kept in step by Update.
        /// </summary>
        private int menuCount = 6;
        public List<GameObject> menu_list;
        /// <summary>
        /// Maps a server's ip to its announced content, which Update splits on '_' into a name and
        /// a client count.
        /// </summary>
        private Dictionary<string, string> server_list;
        private int current_index;
        private UIMgr uiMgr;
        public GameObject server_unit_prefab;
        public InputField player_name_text;
        public InputField server_name_text;
        public Transform server_list_transform;
        public Transform error_tips_obj;
        public Text error_text;
        public DictionaryOfGameLanguageAndString client_error_str;
        public DictionaryOfGameLanguageAndString server_error_stri;
        public DictionaryOfGameLanguageAndString client_no_selected_str;
        public DictionaryOfGameLanguageAndString server_full_str;
        public DictionaryOfGameLanguageAndString connecting2Server_str;
        public DictionaryOfGameLanguageAndString connectTimeOut_str;
        /// <summary>
        /// Ip of the row last clicked; empty means no server is chosen, which StartClient reports
        /// as an error.
        /// </summary>
        [System.NonSerialized]
        public string server_ip = string.Empty;
        /// <summary>
        /// Set whenever server_list changes; Update consumes it once and rebuilds the rows.
        /// </summary>
        private bool isRefresh;
        private bool isCanInput = true;
        /// <summary>
        /// True while an error tip is up; the next PickUp only closes the tip instead of confirming
        /// a menu item.
        /// </summary>
        private bool isOtherInput;
        /// <summary>
        /// Client count of the clicked row; StartClient refuses to join when it is 2 or more.
        /// </summary>
        [System.NonSerialized]
        public int server_client_num;

        public MyMasterServer masterServer;
        public Text room_list_text;
        public List<DictionaryOfGameLanguageAndString> menu_name_str_list;

        private DDSystem ddSystem;
        
        private void Start()
        {
            // Both lookups go by object name, so the scene needs objects called UI_Root and system
            // that carry these components.
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>() as UIMgr;
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>() as DDSystem;
            server_list = new Dictionary<string, string>();
            masterServer.gameObject.SetActive(true);
        }

        /// <summary>
        /// The left column holds entries 0 to 4, and the right column holds entry 5 followed by
        /// server rows at 6 and up. Each move first clears the old highlight with
        /// ShowSelected(false), then changes current_index, then lights the new entry; without the
        /// first call two entries would stay lit.
        /// </summary>
        public void HandleInput(InputController.KeyType input)
        {
            switch (input)
            {
                case InputController.KeyType.Up:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
                    ShowSelected(false);
                    // Up wraps inside each column: from 5 to the last row (menuCount - 1, or 5
                    // itself while no rows exist) and from 0 to 4. Otherwise it steps back, so row
                    // 6 leads up to 5. With two rows, menuCount is 8 and Up from 5 lands on 7.
                    if (current_index == 5)
                    {
                        current_index = menuCount - 1;
                    }
                    else if(current_index == 0)
                    {
                        current_index = 4;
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
                    // Down mirrors Up: the last right-column entry wraps to 5 and entry 4 wraps to
                    // 0. With no rows, menuCount - 1 is 5, so Down on 5 stays put.
                    if (current_index == menuCount - 1)
                    {
                        current_index = 5;
                    }
                    else if (current_index == 4)
                    {
                        current_index = 0;
                    }
                    else
                    {
                        current_index++;
                    }
                    ShowSelected(true);
                    break;
                case InputController.KeyType.Left:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
                    // Left only acts from the left column: entry 0 jumps to the field at 5, and
                    // buttons 1 to 4 jump to the first server row at 6 when one exists, else to 5.
                    if (current_index < 5)
                    {
                        ShowSelected(false);
                        if (current_index == 0)
                        {
                            current_index = 5;
                        }
                        else if (menuCount > 6)
                        {
                            current_index = 6;
                        }
                        else
                        {
                            current_index = 5;
                        }
                        ShowSelected(true);
                    }
                    break;
                case InputController.KeyType.Right:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
                    // Right only acts from the right column: the field at 5 goes to 0, and any
                    // server row goes to button 1.
                    if (current_index >= 5)
                    {
                        ShowSelected(false);
                        if (current_index == 5)
                        {
                            current_index = 0;
                        }
                        else
                        {
                            current_index = 1;
                        }
                        ShowSelected(true);
                    }
                    break;
                case InputController.KeyType.PickUp:
                    if (isOtherInput)
                    {
                        isOtherInput = false;
                        error_tips_obj.gameObject.SetActive(false);
                    }
                    else
                    {
                        ConfirmItem();
                    }
                    break;
            }
        }

        /// <summary>
        /// Always opens with button 1 highlighted. The first ShowSelected(false) clears whatever
        /// entry was lit when the menu was last closed. Saved names come back from PlayerPrefs,
        /// with defaults when none are stored.
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);
            ShowSelected(false);
            current_index = 1;
            ShowSelected(true);
            server_name_text.text = PlayerPrefs.GetString("ServerName", "Server");
            player_name_text.text = PlayerPrefs.GetString("PlayerName", "Player");
            // Buttons 1 to 4 carry their label on the parent object, because menu_list holds their
            // highlight child; entries 0 and 5 carry it on themselves. menu_name_str_list needs
            // seven entries, the last for the room-list heading.
            for (int i = 1; i < 5; ++i)
            {
                menu_list[i].transform.parent.GetComponent<Text>().text = menu_name_str_list[i][GameSettingMgr.singleton.language];
            }
            menu_list[0].GetComponent<Text>().text = menu_name_str_list[0][GameSettingMgr.singleton.language];
            menu_list[5].GetComponent<Text>().text = menu_name_str_list[5][GameSettingMgr.singleton.language];
            room_list_text.text = menu_name_str_list[6][GameSettingMgr.singleton.language];
        }

        private void ConfirmItem()
        {
            // Returning while either name field has focus stops a PickUp press from firing a menu
            // action during typing.
            if (player_name_text.isFocused || server_name_text.isFocused)
            {
                return;
            }
            ddSystem.audioMgr.playSoundEffect(AudioCategory.click_button.ToString(), false, false, true);
            // Entries 0 and 5 are name fields and do nothing here; 1 hosts, 2 joins, 3 refreshes,
            // 4 goes back, and anything above 5 is a server row.
            if(current_index > 0 && current_index < 5)
            {
                switch(current_index)
                {
                    case 1:
                        // isCanInput blocks repeated host, join or back presses until something
                        // sets it true again: BackMainMenu, OnFailedToConnect, or a refusal.
                        if(isCanInput)
                        {
                            isCanInput = false;
                            StartServer();
                        }
                        break;
                    case 2:
                        if (isCanInput)
                        {
                            isCanInput = false;
                            StartClient();
                        }
                        break;
                    case 3:
                        // Clearing server_list with isRefresh set makes the next Update destroy
                        // every row; rows come back as AddServer receives announcements again.
                        isRefresh = true;
                        server_list.Clear();
                        break;
                    case 4:
                        if (isCanInput)
                        {
                            isCanInput = false;
                            BackMainMenu();
                        }
                        break;
                }
            }
            else if(current_index > 5)
            {
                // Confirming a row with the keys behaves like clicking it, so it chooses that
                // server.
                menu_list[current_index].GetComponent<ServerUnitUI>().OnClickItem();
            }
        }

        /// <summary>
        /// Lights or clears the entry at current_index in the way its kind needs: name fields get a
        /// colour transition and input focus, buttons 1 to 4 toggle their highlight object, and
        /// server rows toggle their selection image. Callers change current_index only between a
        /// false call and a true call.
        /// </summary>
        private void ShowSelected(bool isShow)
        {
            if(isShow)
            {
                if (current_index == 0 || current_index == 5)
                {
                    menu_list[current_index].GetComponent<TextColorTransition>().BeSelected();
                    menu_list[current_index].GetComponentInChildren<InputField>().ActivateInputField();
                    menu_list[current_index].GetComponentInChildren<InputField>().MoveTextEnd(true);
                }
                else if (current_index < 5)
                {
                    menu_list[current_index].SetActive(true);
                }
                else
                {
                    menu_list[current_index].GetComponent<ServerUnitUI>().BeSelected();
                }
            }
            else
            {
                if (current_index == 0 || current_index == 5)
                {
                    menu_list[current_index].GetComponent<TextColorTransition>().HideSelected();
                    menu_list[current_index].GetComponentInChildren<InputField>().DeactivateInputField();
                }
                else if (current_index < 5)
                {
                    menu_list[current_index].SetActive(false);
                }
                else
                {
                    menu_list[current_index].GetComponent<ServerUnitUI>().HideSelected();
                }
            }          
        }

        /// <summary>
        /// Acts on the entry current_index points at, which is the one last chosen through MenuOver
        /// or the keys.
        /// </summary>
        public void MenuClick()
        {
            ConfirmItem();
        }

        /// <summary>
        /// Moves the highlight to the given index, with the same clear-then-set order as keyboard
        /// moves.
        /// </summary>
        public void MenuOver(int index)
        {
            ShowSelected(false);
            current_index = index;
            ShowSelected(true);
        }

        /// <summary>
        /// start a server
        /// </summary>
        private void StartServer()
        {
            // Hosting needs both names. On success they are saved, any client connection is
            // stopped first, and isCanInput stays false. On failure isCanInput is reset so the
            // player can retry once the tip is closed.
            if(!server_name_text.text.Equals(string.Empty) && !player_name_text.text.Equals((string.Empty)))
            {
                PlayerPrefs.SetString("ServerName", server_name_text.text);
                PlayerPrefs.SetString("PlayerName", player_name_text.text);
                PlayerPrefs.Save();
                ddSystem.audioMgr.playSoundEffect(AudioCategory.click_button.ToString(), false, false, true);
                masterServer.StopClient();
                masterServer.StartServer(server_name_text.text, player_name_text.text);
            }
            else
            {
                isOtherInput = true;
                isCanInput = true;
                error_tips_obj.gameObject.SetActive(true);
                error_text.text = server_error_stri[GameSettingMgr.singleton.language];
                ddSystem.audioMgr.playSoundEffect(AudioCategory.error_button.ToString(), false, false, true);
            }
        }

        /// <summary>
        /// start a client
        /// </summary>
        private void StartClient()
        {
            // Joining checks a player name, then a chosen server, then a free slot; each failure
            // shows its own tip and resets isCanInput and isOtherInput.
            if (!player_name_text.text.Equals((string.Empty)))
            {
                masterServer.player_name = player_name_text.text;
                if (server_ip != string.Empty)
                {
                    // A count below 2 means there is room, matching the n / 2 shown on rows. The
                    // connecting tip is shown without setting isOtherInput, so PickUp does not
                    // close it; OnFailedToConnect later replaces its text.
                    if(server_client_num < 2)
                    {
                        error_tips_obj.gameObject.SetActive(true);
                        error_text.text = connecting2Server_str[GameSettingMgr.singleton.language];
                        PlayerPrefs.SetString("ServerName", server_name_text.text);
                        PlayerPrefs.SetString("PlayerName", player_name_text.text);
                        PlayerPrefs.Save();
                        ddSystem.audioMgr.playSoundEffect(AudioCategory.click_button.ToString(), false, false, true);
                        masterServer.ConnectToServer(server_ip);
                    }
                    else
                    {
                        isOtherInput = true;
                        isCanInput = true;
                        error_tips_obj.gameObject.SetActive(true);
                        error_text.text = server_full_str[GameSettingMgr.singleton.language];
                        ddSystem.audioMgr.playSoundEffect(AudioCategory.error_button.ToString(), false, false, true);
                    }
                }
                else
                {
                    isOtherInput = true;
                    isCanInput = true;
                    error_tips_obj.gameObject.SetActive(true);
                    error_text.text = client_no_selected_str[GameSettingMgr.singleton.language];
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.error_button.ToString(), false, false, true);
                }
            }
            else
            {
                isOtherInput = true;
                isCanInput = true;
                error_tips_obj.gameObject.SetActive(true);
                error_text.text = client_error_str[GameSettingMgr.singleton.language];
            }
        }

        /// <summary>
        /// Expects Command:content:ip, so AddServer:Room_1:X becomes AddServer(X, Room_1).
        /// Enum.Parse throws if the first field is not a ServerCommand name, and fewer than three
        /// fields throw on split_array[2]. Commands other than these two are ignored.
        /// </summary>
        public void ReceiveData(string data)
        {
            string[] split_array = data.Split(':');
            MyMasterServer.ServerCommand command = (MyMasterServer.ServerCommand)System.Enum.Parse(typeof(MyMasterServer.ServerCommand), split_array[0]);
            string ip = split_array[2];
            string content = split_array[1];
            switch (command)
            {
                case MyMasterServer.ServerCommand.AddServer:
                    AddServer(ip, content);
                    break;
                case MyMasterServer.ServerCommand.DeleteServer:
                    DeleteServer(ip);
                    break;
            }
        }

        /// <summary>
        /// A repeat announcement for a known ip is ignored, so a changed name or count only shows
        /// after that entry is deleted or the list is cleared.
        /// </summary>
        public void AddServer(string server_ip, string game_name)
        {
            if(!server_list.ContainsKey(server_ip))
            {
                server_list.Add(server_ip, game_name);
                isRefresh = true;
            }
        }

        public void DeleteServer(string server_ip)
        {
            if (server_list.ContainsKey(server_ip))
            {
                // Dropping the chosen server clears server_ip, so a later join reports that no
                // server is selected.
                if(this.server_ip == server_ip)
                {
                    this.server_ip = string.Empty;
                }
                server_list.Remove(server_ip);
                isRefresh = true;
            }
        }

        private void Update()
        {
            if(isRefresh)
            {
                isRefresh = false;
                // count is rows on screen minus servers known. Zero or less means rows must be
                // added: with 1 child and 3 servers, count is -2, and two prefabs are instantiated
                // and appended to menu_list.
                int count = server_list_transform.childCount - server_list.Count;
                if(count <= 0)
                {
                    count = -count;
                    for(int i = 0; i < count; ++i)
                    {
                        GameObject unit = Instantiate(server_unit_prefab) as GameObject;
                        unit.transform.SetParent(server_list_transform);
                        unit.transform.localScale = Vector3.one;
                        menu_list.Add(unit);
                        menuCount = menu_list.Count;
                    }
                }
                else
                {
                    // Otherwise the extra trailing children go: with 3 children and 1 server,
                    // count is 2 and children 1 and 2 are removed. Destroy takes effect later in
                    // the frame, so the binding loop below reads only indices below
                    // server_list.Count.
                    for (int i = 0; i < count; ++i)
                    {
                        GameObject go = server_list_transform.GetChild(server_list.Count + i).gameObject;
                        menu_list.Remove(go);
                        Destroy(go);
                        menuCount = menu_list.Count;
                    }
                    // A selection on a row that is gone moves to the last entry left.
                    if (current_index >= menuCount)
                    {
                        current_index = menuCount - 1;
                    }
                }

                // Rows are rebound by position, so child i shows the i-th key in the dictionary's
                // enumeration. The row matching server_ip gets its selection image and all others
                // lose it, including one lit by keyboard focus. Content must hold a '_' so
                // split_array[1] exists: Room_1 gives name Room and count 1.
                int index = 0;
                foreach(string ip in server_list.Keys)
                {
                    string game_name = server_list[ip];
                    string[] split_array = game_name.Split('_');
                    if (server_ip != string.Empty && server_ip == ip)
                    {
                        server_list_transform.GetChild(index).GetComponent<ServerUnitUI>().BeSelected();
                    }
                    else
                    {
                        server_list_transform.GetChild(index).GetComponent<ServerUnitUI>().HideSelected();
                    }
                    server_list_transform.GetChild(index).GetComponent<ServerUnitUI>().SetContent(ip, split_array[0], split_array[1]);
                    index++;
                }
            }
        }

        /// <summary>
        /// isCanInput is reset here because Show, which reopens this menu later, does not reset it.
        /// </summary>
        private void BackMainMenu()
        {
            isCanInput = true;
            ddSystem.inputCtrl.inputLayer = InputController.InputLayer.IGNORE;
            masterServer.StopClient();
            gameObject.SetActive(false);
            uiMgr.mainMenu.ShowMenuByAnim();
        }

        /// <summary>
        /// Clears the clicked mark on every row; ServerUnitUI.OnClickItem calls this before marking
        /// itself, so at most one row shows as chosen.
        /// </summary>
        public void HideOther()
        {
            for(int i = 0; i < server_list_transform.childCount; ++i)
            {
                server_list_transform.GetChild(i).GetComponent<ServerUnitUI>().Hide();
            }
        }

        /// <summary>
        /// Re-enables the menu after a failed join: the connecting tip becomes a timeout message,
        /// and with isOtherInput set the next PickUp closes it.
        /// </summary>
        private void OnFailedToConnect(NetworkConnectionError error)
        {
            Debug.Log("OnFailedToConnect");
            isOtherInput = true;
            isCanInput = true;
            error_tips_obj.gameObject.SetActive(true);
            error_text.text = connectTimeOut_str[GameSettingMgr.singleton.language];
        }
    }
}
