/*
 * Runs a menu in which each player in turn levels up geniuses and then leaves through a sacrifice
 * entry. Show starts at the first player, and LoadGenius binds that player's GeniusMgr and mirrors
 * its trees onto GeniusUnitUI cells held in menu_list. Key input from HandleInput reaches
 * RpcHandleInputOnNet. In a local game it goes there directly; in a LAN game it goes to the server
 * as a UIInputMessage. That method moves item_index or levels up the selected cell. Choosing slot
 * 31 starts RecoverSoulAnim, which counts the souls down and then loads the next player, or
 * restarts the game after the last one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace Solvenex
{
    /// <summary>
    /// Derives from NetworkBehaviour so it has the netId sent in UIInputMessage and can declare a
    /// ClientRpc.
    /// </summary>
    public class GeniusUI : NetworkBehaviour
    {
        private DDSystem ddSystem;
        private Transform genius_root;
        /// <summary>
        /// Whose turn it is. It indexes recordMgr_list, player_sprite_list, connID_list and
        /// controllType_list, and it runs from 0 up to player_num, where player_num means every
        /// player has finished.
        /// </summary>
        private int player_index; 
        /// <summary>
        /// Selected slot, from 0 to 31, used as an index into menu_list. Slots 0–30 are genius
        /// cells, and 27–30 are reached by keys only when isUnlockTree4 is set. Slot 31 is the
        /// sacrifice entry: a plain GameObject that is switched on and off rather than a
        /// GeniusUnitUI.
        /// </summary>
        private int item_index;
        /// <summary>
        /// Connection id for each player, taken from gameDataMgr. In a LAN game, only the client
        /// whose connection matches the current player forwards input.
        /// </summary>
        List<int> connID_list;
        /// <summary>
        /// Controller assigned to each player. In a local game, input from any other controller is
        /// dropped.
        /// </summary>
        List<ControllerType> controllType_list;

        public Text soul_text;
        public Text level_text;
        public Image player_image;
        public Text genius_name_text;
        public Text genius_intro_text;
        public Text genius_price_text;
        public Text genius_soul_text;
        public DictionaryOfGameLanguageAndString price_string;

        public List<Sprite> player_sprite_list;
        public List<GameObject> menu_list;
        public List<Sprite> sacrifice_sprite_list;

        /// <summary>
        /// Hide parks the panel far off screen as well as deactivating it, and Show moves it back
        /// to tar_pos, the parent's origin.
        /// </summary>
        private Vector3 far_pos = new Vector3(-10000, -10000, 0);
        private Vector3 tar_pos = Vector3.zero;
        private bool isLocalGame = true;
        /// <summary>
        /// Cleared while RecoverSoulAnim runs, so neither keys nor mouse can change the selection
        /// or the player during the count-down.
        /// </summary>
        private bool isCanInput = true;

        private int player_num;
        /// <summary>
        /// GeniusMgr of the player on screen. It is reassigned only in LoadGenius, so during
        /// RecoverSoulAnim it still belongs to the outgoing player, even though player_index has
        /// already advanced.
        /// </summary>
        private GeniusMgr geniusMgr; 

        /// <summary>
        /// Set by LoadGeniusTraversal, and true only when every data tree under the GeniusMgr is
        /// active. It decides whether the column wraps and the row of slots 27–31 pass through
        /// 27–30.
        /// </summary>
        private bool isUnlockTree4;
        private UIMgr uiMgr;
        private EvilTalk evilTalk;
        // Use this for initialization
        void Start()
        {
            // These lookups depend on objects named system and UI_Root and on children named
            // genius_list and Evil. Init repeats them if Show runs before Start has set them.
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            genius_root = transform.FindChild("genius_list");
            evilTalk = transform.FindChild("Evil").GetComponent<EvilTalk>();
            // isLocalGame stays true for every other game type, so only LAN multiplayer sends
            // input over the network.
            if (GameSettingMgr.singleton.gameType ==  GameType.LanMutilPlayer)
            {
                isLocalGame = false;
            }
        }

        /// <summary>
        /// Called from Show each time the panel opens, so the controller list, connection ids and
        /// player count are read fresh each time.
        /// </summary>
        void Init()
        {
            if (null == ddSystem)
            {
                ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            }
            if (null == genius_root)
            {
                genius_root = transform.FindChild("genius_list");
            }
            if (null == evilTalk)
            {
                evilTalk = transform.FindChild("Evil").GetComponent<EvilTalk>();
            }

            controllType_list = GameSettingMgr.singleton.type_list;
            connID_list = ddSystem.gameDataMgr.connId_list;
          
            player_num = GameSettingMgr.singleton.player_num;
            // With one player the portrait is hidden.
            if (player_num == 1)
            {
                player_image.enabled = false;
            }
        }


        /// <summary>
        /// Entry point for key input. In a local game the key is filtered by controller and then
        /// applied. In a LAN game it is only sent on, and only by the client whose connection id
        /// belongs to the current player, so keys from anyone else do nothing during that turn.
        /// </summary>
        public void HandleInput(ControllerType contrl_type, InputController.KeyType input)
        {
            if (isLocalGame)
            {
                HandleInputOnLocal(contrl_type, input);
            }
            else
            {
                if (NetworkManager.singleton.client.connection.connectionId == connID_list[player_index])
                {
                    UIInputMessage msg = new UIInputMessage();
                    msg.connection_id = connID_list[player_index];
                    msg.input_key = input;
                    msg.net_id = netId;
                    NetworkManager.singleton.client.Send(MyNetworkMessage.UIInput, msg);
                }
            }
        }

        public void HandleInputOnLocal(ControllerType contrl_type, InputController.KeyType input)
        {
            // Drops input once player_index has run past the controller list, for example after
            // the last player has sacrificed.
            if (player_index >= controllType_list.Count)
            {
                return;
            }
            if (controllType_list[player_index] != contrl_type)
            {
                return;
            }
            // Local input goes through the same RPC method as network input, so both paths share
            // one handler.
            RpcHandleInputOnNet((int)input);
        }
        /// <summary>
        /// Passes a key received over the network into the ClientRpc as an int, which is the same
        /// route local input takes.
        /// </summary>
        public void HandleInputOnNet(InputController.KeyType input)
        {
            RpcHandleInputOnNet((int)input);
        }
        /// <summary>
        /// Applies one key to the menu. The cells form columns: 0–2, 3–5, 6–11, 12–17, 18–23 and
        /// 24–26. Up lowers the index and Down raises it, wrapping at the ends of the column. When
        /// isUnlockTree4 is set, 27–30 join the columns 3–5, 6–11, 12–17 and 18–23, and 27–31 form
        /// a row. Every move clears the old highlight first and shows the new one afterwards; in
        /// the other order two cells would stay lit.
        /// </summary>
        [ClientRpc]
        public void RpcHandleInputOnNet(int key)
        {
            // While RecoverSoulAnim is counting down, the key is dropped, not queued.
            if (!isCanInput)
            {
                return;
            }
            InputController.KeyType input = (InputController.KeyType)key;
            switch (input)
            {
                case InputController.KeyType.Up:
                    this.ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
                    ShowSelected(false);
                    if (item_index < 6)
                    {
                        // Top of column 0–2 or 3–5. With isUnlockTree4 clear, 3 + 2 wraps to 5.
                        // With it set, 3 goes to 27, which sits below 5 in that column; 0 goes to
                        // 2 either way.
                        if (item_index == 0 || item_index == 3)
                        {
                            if (isUnlockTree4)
                            {
                                if (item_index == 0)
                                {
                                    item_index = 2;
                                }
                                else
                                {
                                    item_index = 27;
                                }
                            }
                            else
                            {
                                item_index += 2;
                            }
                        }
                        else
                        {
                            item_index -= 1;
                        }
                    }
                    else if (item_index < 24)
                    {
                        // item_index % 6 == 0 marks the top of a six-cell column (6, 12 or 18).
                        // With the flag clear, 12 + 5 wraps to 17. With it set, the wrap passes
                        // through the column's extra cell: 12 goes to 29, and Up from 29 leads to
                        // 17. The ifs are not chained with else, but no new value matches a later
                        // test, so the index moves once.
                        if (item_index % 6 == 0)
                        {
                            if (isUnlockTree4)
                            {
                                if (item_index == 6)
                                {
                                    item_index = 28;
                                }
                                if (item_index == 12)
                                {
                                    item_index = 29;
                                }
                                if (item_index == 18)
                                {
                                    item_index = 30;
                                }
                            }
                            else
                            {
                                item_index += 5;
                            }
                        }
                        else
                        {
                            item_index -= 1;
                        }
                    }
                    else if (item_index < 27)
                    {
                        // Column 24–26 wraps on its own: Up at 24 goes to 26.
                        if (item_index == 24)
                        {
                            item_index = 26;
                        }
                        else
                        {
                            item_index -= 1;
                        }
                    }
                    else
                    {
                        // Only 27–31 reach this branch. Slots 27–30 go to the bottom of their
                        // column: 27→5, 28→11, 29→17, 30→23. Slot 31 matches no test, so Up and
                        // Down leave the sacrifice entry selected.
                        if (item_index == 27)
                        {
                            item_index = 5;
                        }
                        if (item_index == 28)
                        {
                            item_index = 11;
                        }
                        if (item_index == 29)
                        {
                            item_index = 17;
                        }
                        if (item_index == 30)
                        {
                            item_index = 23;
                        }
                    }
                    ShowSelected(true);
                    break;
                case InputController.KeyType.Down:
                    this.ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
                    ShowSelected(false);
                    if (item_index < 6)
                    {

                        // Bottom of column 0–2 or 3–5. 2 always wraps to 0. 5 goes to 27 when
                        // isUnlockTree4 is set and back to 3 when it is not.
                        if (item_index == 2 || item_index == 5)
                        {
                            if (isUnlockTree4)
                            {
                                if (item_index == 2)
                                {
                                    item_index = 0;
                                }
                                else
                                {
                                    item_index = 27;
                                }
                            }
                            else
                            {
                                item_index -= 2;
                            }
                        }
                        else
                        {
                            item_index += 1;
                        }
                    }
                    else if (item_index < 24)
                    {
                        // (item_index - 5) % 6 == 0 marks a column bottom: 11, 17 or 23. With the
                        // flag clear, 17 − 5 wraps to 12. With it set, 17 first goes to 29.
                        if ((item_index - 5) % 6 == 0)
                        {
                            if (isUnlockTree4)
                            {
                                if (item_index == 11)
                                {
                                    item_index = 28;
                                }
                                if (item_index == 17)
                                {
                                    item_index = 29;
                                }
                                if (item_index == 23)
                                {
                                    item_index = 30;
                                }
                            }
                            else
                            {
                                item_index -= 5;
                            }
                        }
                        else
                        {
                            item_index += 1;
                        }
                    }
                    else if (item_index < 27)
                    {
                        if (item_index == 26)
                        {
                            item_index = 24;
                        }
                        else
                        {
                            item_index += 1;
                        }
                    }
                    else
                    {
                        // Slots 27–30 return to the top of their column: 27→3, 28→6, 29→12, 30→18.
                        // Slot 31 stays where it is.
                        if (item_index == 27)
                        {
                            item_index = 3;
                        }
                        if (item_index == 28)
                        {
                            item_index = 6;
                        }
                        if (item_index == 29)
                        {
                            item_index = 12;
                        }
                        if (item_index == 30)
                        {
                            item_index = 18;
                        }
                    }
                    ShowSelected(true);
                    break;
                case InputController.KeyType.Left:
                    this.ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
                    ShowSelected(false);
                    // From 0–2 the selection wraps to the same row of the far column, 24–26. From
                    // 3–5 it steps back three, into 0–2.
                    if (item_index < 6)
                    {
                        if (item_index == 0)
                        {
                            item_index = 24;
                        }
                        else if (item_index == 1)
                        {
                            item_index = 25;
                        }
                        else if (item_index == 2)
                        {
                            item_index = 26;
                        }
                        else
                        {
                            item_index -= 3;
                        }
                    }
                    else if (item_index < 12)
                    {
                        // Integer halving maps two rows of column 6–11 onto one row of 3–5: 6 and
                        // 7 go to 3, 8 and 9 to 4, and 10 and 11 to 5.
                        item_index = item_index / 2;
                    }
                    else if (item_index < 24)
                    {
                        // Columns 12–17 and 18–23 step back one column of six; for example, 14
                        // goes to 8.
                        item_index -= 6;
                    }
                    else if (item_index < 27)
                    {
                        // 24, 25 and 26 go to 18, 20 and 22, the upper row of the pair that the
                        // Right move sends to each of them.
                        if (item_index == 24)
                        {
                            item_index = 18;
                        }
                        if (item_index == 25)
                        {
                            item_index = 20;
                        }
                        if (item_index == 26)
                        {
                            item_index = 22;
                        }
                    }
                    else if (item_index == 27)
                    {
                        item_index = 31;
                    }
                    else
                    {
                        // This branch covers 28–31. With the flag set, the selection steps left
                        // along the row, so 31 goes to 30. With it clear, it jumps to 26.
                        if (isUnlockTree4)
                        {
                            item_index -= 1;
                        }
                        else
                        {
                            item_index = 26;
                        }
                    }
                    ShowSelected(true);
                    break;

                case InputController.KeyType.Right:
                    this.ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false, false, true);
                    ShowSelected(false);
                    // 0–2 step right onto the same row of 3–5.
                    if (item_index < 3)
                    {
                        item_index += 3;
                    }
                    else if (item_index < 6)
                    {
                        // Doubling maps 3, 4 and 5 onto 6, 8 and 10, the upper row of each pair
                        // that Left halves back.
                        item_index *= 2;
                    }
                    else if (item_index < 18)
                    {
                        item_index += 6;
                    }
                    else if (item_index < 24)
                    {
                        // Two rows of column 18–23 share one cell of 24–26: 18 and 19 go to 24, 20
                        // and 21 to 25, and 22 and 23 to 26.
                        if (item_index < 20)
                        {
                            item_index = 24;
                        }
                        else if (item_index < 22)
                        {
                            item_index = 25;
                        }
                        else if (item_index < 24)
                        {
                            item_index = 26;
                        }
                    }
                    else if (item_index < 27)
                    {
                        // From column 24–26, every row goes to the sacrifice entry.
                        item_index = 31;
                    }
                    else if (item_index == 31)
                    {
                        // 31 wraps round, to 27 when the flag is set and otherwise to 2.
                        if (isUnlockTree4)
                        {
                            item_index = 27;
                        }
                        else
                        {
                            item_index = 2;
                        }
                    }
                    else
                    {
                        // 27–30 step right, and 30 + 1 lands on 31.
                        item_index += 1;
                    }
                    ShowSelected(true);
                    break;
                // Below 31, the selected cell tries to level up. On success, ReLoadGenius
                // refreshes level and souls and re-runs the traversal so that newly showable
                // children appear. ShowSelected(true) then refreshes the cost shown for the next
                // level. At 31 the current player is done: player_index moves on before the
                // coroutine starts.
                case InputController.KeyType.PickUp:
                    if (item_index < 31)
                    {
                        bool isLevelUp = menu_list[item_index].GetComponent<GeniusUnitUI>().LevelUp();
                        if (isLevelUp)
                        {
                            ReLoadGenius();
                            ShowSelected(true);
                            this.ddSystem.audioMgr.playSoundEffect(AudioCategory.upgrade_button.ToString(), false, false, true);
                        }
                    }
                    else
                    {
                        this.ddSystem.audioMgr.playSoundEffect(AudioCategory.demon_attack.ToString(), false, false, true);
                        player_index += 1;
                        StartCoroutine(RecoverSoulAnim());
                    }
                    break;
                // Exit does not close the panel; it only moves the selection to the sacrifice
                // entry, slot 31.
                case InputController.KeyType.EXIT:
                    this.ddSystem.audioMgr.playSoundEffect(AudioCategory.back_button.ToString(), false, false, true);
                    ShowSelected(false);
                    item_index = 31;
                    ShowSelected(true);
                    break;
            }
        }

        /// <summary>
        /// Counts the soul text down from the current total to the value RecoverSoul returns, then
        /// loads the next player or restarts. The rate is 50 souls per second. When the drop
        /// exceeds 300, the rate becomes (drop − 300) × 0.2 + 100. For example, going from 1000 to
        /// 200 is a drop of 800, which gives 200 per second. The data is saved before the animation
        /// starts. If the target is not below the current total, the first frame jumps straight to
        /// it.
        /// </summary>
        private IEnumerator RecoverSoulAnim()
        {
            isCanInput = false;
            int current_soul = geniusMgr.SoulNum;
            int target_soul = geniusMgr.RecoverSoul(); 
            int per_sub = 50;
            int delta_soul = current_soul - target_soul;
            if (delta_soul > 300)
            {
                per_sub = (int)((delta_soul - 300) * 0.2f + 100);
            }
            ddSystem.gameDataMgr.SaveData();
            while (true)
            {
                // CeilToInt keeps each step at 1 or more on any frame with a nonzero deltaTime.
                // For example, 200 × 0.016 = 3.2 rounds up to 4.
                int temp_sub = Mathf.CeilToInt(per_sub * Time.deltaTime);
                // The last step lands exactly on the target instead of passing it.
                if (current_soul - target_soul > temp_sub)
                {
                    current_soul -= temp_sub;
                    soul_text.text = current_soul.ToString();
                }
                else
                {
                    current_soul = target_soul;
                    soul_text.text = current_soul.ToString();
                    break;
                }
                yield return new WaitForEndOfFrame(); 
            }
            yield return new WaitForSeconds(0.5f);
            // player_index was advanced before this coroutine started, so reaching player_num
            // means every player has sacrificed.
            if (player_index < player_num)
            {
                LoadGenius();
            }
            else
            {
                RestartGame();
            }
            // Input comes back only after the next player is loaded or the restart has been set
            // up.
            isCanInput = true;
        }

        /// <summary>
        /// Blocks further input through the input layer, restarts the game state and covers the
        /// screen with the scene-change overlay. Only the server sets the overlay to load
        /// StartStage; clients set NUll.
        /// </summary>
        void RestartGame()
        {
            ddSystem.inputCtrl.inputLayer = InputController.InputLayer.IGNORE;
            ddSystem.RestartGame();

            if (isServer)
            {
                this.uiMgr.sceneChange.transform.localPosition = new Vector3(0,0,0);
                this.uiMgr.sceneChange.loadScene = SceneChange.LoadScene.StartStage;
            }
            else
            {
                this.uiMgr.sceneChange.transform.localPosition = new Vector3(0, 0, 0);
                this.uiMgr.sceneChange.loadScene = SceneChange.LoadScene.NUll;
            }
            this.uiMgr.sceneChange.Cover();
        }

        /// <summary>
        /// Highlights or clears the cell at item_index. A genius cell is scaled and fills the name,
        /// intro, price and soul texts. The sacrifice entry has no GeniusUnitUI, so it is shown by
        /// activating its GameObject, and the four texts are blanked. Callers clear the old index
        /// before changing item_index and show the new one afterwards.
        /// </summary>
        void ShowSelected(bool isShow)
        {
            if (isShow)
            {
                if (item_index < 31)
                {
                    GeniusUnitUI unit_ui = menu_list[item_index].GetComponent<GeniusUnitUI>();
                    unit_ui.BeSelected(true);
                    genius_name_text.text = unit_ui.GetName();
                    genius_intro_text.text = unit_ui.GetIntro();
                    // price_string is a per-language label. The actual cost goes into
                    // genius_soul_text.
                    genius_price_text.text = price_string[GameSettingMgr.singleton.language];
                    genius_soul_text.text = unit_ui.GetSoul();
                }
                else
                {
                    genius_name_text.text = string.Empty;
                    genius_intro_text.text = string.Empty;
                    genius_price_text.text = string.Empty;
                    genius_soul_text.text = string.Empty;
                    menu_list[item_index].SetActive(true);
                }
            }
            else
            {
                if (item_index < 31)
                {
                    menu_list[item_index].GetComponent<GeniusUnitUI>().BeSelected(false);
                }
                else
                {
                    menu_list[item_index].SetActive(false);
                }
            }
        }
     
        /// <summary>
        /// Opens the panel for the first player. The parent image of the sacrifice entry takes the
        /// sprite for the current language, indexed by the enum's int value, so
        /// sacrifice_sprite_list must follow that enum's order. Init runs before LoadGenius, which
        /// needs the player count and the references it sets.
        /// </summary>
        public void Show()
        {
            Image image = menu_list[31].transform.parent.GetComponent<Image>();
            image.sprite = sacrifice_sprite_list[(int)GameSettingMgr.singleton.language];
            image.SetNativeSize();
            genius_price_text.text = price_string[GameSettingMgr.singleton.language];
            gameObject.transform.localPosition = tar_pos;
            gameObject.SetActive(true);
            Init();
            player_index = 0;
            LoadGenius();
            evilTalk.Talking();
        }
        /// <summary>
        /// Leaves selection and player_index as they are; Show resets both.
        /// </summary>
        public void Hide()
        {
            gameObject.transform.localPosition = far_pos;
            gameObject.SetActive(false);
        }
       
        /// <summary>
        /// Switches the panel to the record at player_index. It binds that record's GeniusMgr,
        /// portrait, level and souls, rebuilds every cell and selects slot 3. ShowSelected(false)
        /// runs before the index changes because the reset does not clear the old cell's highlight.
        /// </summary>
        void LoadGenius() 
        {
            geniusMgr = ddSystem.gameDataMgr.recordMgr_list[player_index].geniusMgr;
            player_image.sprite = player_sprite_list[player_index];
            level_text.text = geniusMgr.level.ToString();
            soul_text.text = geniusMgr.SoulNum.ToString();
            ResetGeniusList(genius_root);
            LoadGeniusTraversal(geniusMgr.transform, genius_root);
            ShowSelected(false);
            item_index = 3; //第2线路第一个;
            ShowSelected(true);
        }

        /// <summary>
        /// The same refresh as LoadGenius for the current GeniusMgr, but the selection is kept. It
        /// is used after a level up.
        /// </summary>
        void ReLoadGenius()
        {
            level_text.text = geniusMgr.level.ToString();
            soul_text.text = geniusMgr.SoulNum.ToString();
            ResetGeniusList(genius_root);
            LoadGeniusTraversal(geniusMgr.transform, genius_root);
        }

        /// <summary>
        /// Returns every cell to its question-mark state before a traversal, so cells the data no
        /// longer reaches do not keep old content. Child 0 of each UI tree is skipped because cells
        /// start at child 1, matching the j + 1 offset in LoadGeniusTraversal.
        /// </summary>
        void ResetGeniusList(Transform genius_list_root)
        {
            int num = genius_list_root.childCount;
            for (int i = 0; i < num; i++)
            {
                Transform tree_root = genius_list_root.GetChild(i);
                int unit_num = tree_root.childCount;
                for (int j = 1; j < unit_num; j++)
                {
                    tree_root.GetChild(j).GetComponent<GeniusUnitUI>().SetUnActived();
                }
            }
        }

        /// <summary>
        /// Walks the data trees under the GeniusMgr and the UI trees under genius_root in parallel
        /// by child index, so both must share one order. An inactive data tree hides its UI tree
        /// and clears isUnlockTree4. A genius is bound to UI child j + 1 unless it is inactive and
        /// has parents. Its children that pass IsCanShow are then bound at their own index + 1, so
        /// an inactive genius can still appear through a parent.
        /// </summary>
        void LoadGeniusTraversal(Transform genius_list_root, Transform genius_ui_root)
        {
            int num_genius_root = genius_list_root.childCount;
            isUnlockTree4 = true;
            for (int i = 0; i < num_genius_root; i++)
            {              
                Transform tree_root = genius_list_root.GetChild(i);
                Transform ui_tree_root = genius_ui_root.GetChild(i);

                if (!tree_root.gameObject.activeSelf)
                {
                    isUnlockTree4 = false;
                    ui_tree_root.gameObject.SetActive(false);
                    continue;
                }
                ui_tree_root.gameObject.SetActive(true);

                int num_sub_genius = tree_root.childCount;
                for (int j = 0; j < num_sub_genius; j++)
                {
                    Genius genius = tree_root.GetChild(j).GetComponent<Genius>();
                    Transform tree_unit_ui = ui_tree_root.GetChild(j + 1);
                    if (!genius.gameObject.activeSelf && genius.parent_list != null && genius.parent_list.Count != 0)
                    {
                        continue;                       
                    }
                    tree_unit_ui.GetComponent<GeniusUnitUI>().SetGeniusAndActived(genius);
                    if (genius.child_list == null || genius.child_list.Count == 0)
                    {
                        continue;
                    }
                    foreach (Genius child_genuis in genius.child_list)
                    {
                        if (child_genuis.IsCanShow())
                        {
                            ui_tree_root.GetChild(child_genuis.index + 1).GetComponent<GeniusUnitUI>().SetGeniusAndActived(child_genuis);
                        }                            
                    }
                   
                }
            }
        }

        /// <summary>
        /// Hover moves the selection the same way key navigation does. Its index must be within
        /// menu_list. In a LAN game it would move it on this machine alone, so there only keys,
        /// which go through the server, move it.
        /// </summary>
        public void MouseOver(int index)
        {
            if (!isCanInput || !isLocalGame)
            {
                return;
            }
            // Unlike key navigation, hovering plays no sound.
            ShowSelected(false);
            item_index = index;
            ShowSelected(true);
        }

        /// <summary>
        /// Same action as PickUp, but called locally, with no controller check and no RPC, so it
        /// acts in a local game only: in a LAN game the clients would fall out of step.
        /// </summary>
        public void MouseClick()
        {
            if (!isCanInput || !isLocalGame)
            {
                return;
            }
            // These steps match the PickUp case in RpcHandleInputOnNet, including advancing
            // player_index before RecoverSoulAnim. The two are separate copies.
            if (item_index < 31)
            {
                bool isLevelUp = menu_list[item_index].GetComponent<GeniusUnitUI>().LevelUp();
                if (isLevelUp)
                {
                    ReLoadGenius();
                    ShowSelected(true);
                    this.ddSystem.audioMgr.playSoundEffect(AudioCategory.upgrade_button.ToString(), false, false, true);
                }
            }
            else
            {
                this.ddSystem.audioMgr.playSoundEffect(AudioCategory.demon_attack.ToString(), false, false, true);
                player_index += 1;
                StartCoroutine(RecoverSoulAnim());
            }
        }

    }
}
