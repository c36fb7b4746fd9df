/*
 * Turns each player's InControl action set into game or menu commands every frame, sending them to
 * whatever the current input layer points at. SetInputDevice or SetMenuButtomSetting builds one
 * PlayerActions per controller from a 30-entry binding table. Each call appends the set to
 * playerInput_list and records the controller type in input_map at the matching position, so the
 * two lists must stay in step. Update walks those lists, picks the hero or UI panel, and reads
 * only the 15-action block that belongs to that controller. In multi-controller sessions it also
 * pauses the game when the connected device count changes. IgnoreInput parks the layer and
 * restores it later, and ClearBind empties everything before a rebind.
 */
using UnityEngine;
using InControl;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Solvenex
{
    /// <summary>
    /// 不同的输入设备代表着不同的用户，在此加载输入控制
    /// </summary>
    public class InputController : MonoBehaviour
    {
        /// <summary>
        /// 输入响应的层级 
        /// </summary>
        public enum InputLayer
        {
            GAME,           //游戏主界面
            PauseMenu,      //战斗中的暂停页面
            MainMenu,       //主菜单
            OverMenu,       //游戏结束页面
            Setting,        //设置页面
            /// <summary>
            /// Presses and releases go to the InputListeningSub singleton instead of a menu panel.
            /// </summary>
            Listener,
            RecordUI,        //scoreBoard
            /// <summary>
            /// Keys go to uiMgr.geniusUI together with the controller type that sent them.
            /// </summary>
            GeniusUI,
            /// <summary>
            /// No case in Update matches this layer, so every press is dropped; the disconnect
            /// pause and IgnoreInput set it.
            /// </summary>
            IGNORE,         //不响应输入
        }

        /// <summary>
        /// 按键类型，跟BindkingHandle顺序挂钩
        /// </summary>
        public enum KeyType
        {
            /// <summary>
            /// Values 0 to 14 are offsets into a controller's 15-action block. Update treats values
            /// below 4 as directions and turns a loop index back into the key with that value.
            /// </summary>
            Up,
            Down,
            Left,
            Right,
            Attack,
            SP_ATK,
            Jump,
            Skill,
            UseItem,
            DiscardItem,
            NextItem,
            PreItem,
            PickUp,
            TAB,
            /// <summary>
            /// In the GAME layer this key opens the pause menu instead of reaching the hero.
            /// </summary>
            EXIT,
            /// <summary>
            /// Has the value 15, one past the last bound action, and serves only as an initial
            /// placeholder.
            /// </summary>
            NULL,
        }
        /// <summary>
        /// Starts as IGNORE, so no input is routed until some other component sets a layer.
        /// </summary>
        public InputLayer inputLayer = InputLayer.IGNORE;
        private DDSystem ddSystem;
        private UIMgr uiMgr;
        /// <summary>
        /// Number of actions in one controller block. Start sets it to 15, which matches KeyType.Up
        /// through EXIT, and it is also the offset where the keyboard block begins.
        /// </summary>
        private int action_count;
        /// <summary>
        /// Set when a direction is held past the dead zone in GAME; cleared by any button press or
        /// when a frame brings no input.
        /// </summary>
        private bool m_isLongDown;
        /// <summary>
        /// True while the game is paused because the device count no longer matches controller_num;
        /// it lets Update resume only a pause it started itself.
        /// </summary>
        private bool isPauseGame;
        /// <summary>
        /// Layer saved by IgnoreInput(true) and put back by IgnoreInput(false).
        /// </summary>
        private InputLayer old_layer;
        /// <summary>
        /// One action set per controller, in the same order as input_map.
        /// </summary>
        private List<PlayerActions> playerInput_list;
        [NonSerialized]
        public List<ControllerType> input_map;
        /// <summary>
        /// Turns true once every controller in GameSettingMgr's type_list is bound and there are at
        /// least two of them; only then does Update watch the device count.
        /// </summary>
        private bool isInit;
        /// <summary>
        /// Count of non-keyboard controllers bound before isInit was set; Update compares it with
        /// InputManager.Devices.Count.
        /// </summary>
        private int controller_num;
        /// <summary>
        /// Binds Controller_1 with the keyboard merged in. This creates input_map, which is the
        /// condition MenuInputCtrl waits for.
        /// </summary>
        void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            m_isLongDown = false;
            // Must be set before SetInputDevice runs and before the first Update, because every
            // action index uses it as the block size.
            action_count = 15;
            SetInputDevice(ControllerType.Controller_1, true);
        }

        /// <summary>
        /// Each frame: handle pause and resume on device-count changes, then route each player's
        /// input to the active layer. In GAME a handled press ends only that player's turn; in the
        /// other layers a `return` ends the whole frame, so any players after the one that
        /// triggered it are not read until the next frame.
        /// </summary>
        void Update()
        {
            if (isInit)
            {
                // A change in either direction, a device added or removed, counts as a mismatch.
                // When the count matches again, the pause started here is lifted.
                if (InputManager.Devices.Count != controller_num)
                {   //遮掉一个手柄时暂停游戏
                    if (inputLayer == InputLayer.GAME && !isPauseGame)
                    {
                        isPauseGame = true;
                        uiMgr.pauseMenu.PauseGame(); //暂停游戏
                        // The resume branch below does not touch inputLayer.
                        inputLayer = InputLayer.IGNORE;
                    }
                }
                else
                {
                    // Only undoes a pause this code started; a pause opened from the menu leaves
                    // isPauseGame false and is not touched here.
                    if (isPauseGame)
                    {
                        isPauseGame = false;
                        uiMgr.pauseMenu.ResumeGame(); //恢复游戏
                    }
                }
            }

            // Player i is read through playerInput_list[i], so both lists must hold the same
            // number of entries in the same order.
            for (int i = 0; i < input_map.Count; i++)
            {
                Hero localPlayer = null;                
                if (null != ddSystem)
                {
                    // With one controller, the hero comes from controller ID 0 whatever the
                    // controller type is. With several, heroes are matched by position, and a
                    // missing hero leaves localPlayer null.
                    if (input_map.Count == 1)
                    {   //单机模式, 一个手柄
                        localPlayer = ddSystem.GetLocalPlayerByPlayerControllerID(0);
                    }
                    else if (ddSystem.heros.Count > i)
                    {   //双人模式, 两个手柄
                        localPlayer = ddSystem.heros[i];
                    }
                }

                // Gamepads read actions 0..14 and the keyboard reads 15..29, which is the keyboard
                // half of the binding table.
                int action_start_num = 0;
                switch (input_map[i])
                {
                    case ControllerType.KeyBoard:
                        {
                            action_start_num = action_count; //想要当前按钮所对应的按键
                            if (localPlayer != null)
                            {
                                localPlayer.isUseJoystick = false;
                            }
                            break;
                        }
                    default:
                        {   //如果监测到支持手柄则用手柄, 不支持手柄则还是用键盘
                            // Checks only Unity's first joystick name, not the device bound to
                            // this player; an empty name counts as no joystick.
                            if (Input.GetJoystickNames().Length > 0 && Input.GetJoystickNames()[0] != string.Empty)
                            {
                                // This method only ever sets the global flag to true; the else
                                // branch leaves it unchanged.
                                GameSettingMgr.singleton.isUseJoystick = true;
                                if (localPlayer != null)
                                {
                                    localPlayer.isUseJoystick = true;
                                }
                            }
                            else
                            {
                                if (localPlayer != null)
                                {
                                    localPlayer.isUseJoystick = false;
                                }
                            }
                            break;
                        }
                }

                PlayerActions playerInput = playerInput_list[i];
                switch (inputLayer)
                {
                    case InputLayer.GAME:
                        {
                            if (null == localPlayer)
                            {
                                // A missing hero ends the whole Update, so players after this one
                                // get no input this frame.
                                return;
                            }

                            // other_input selects a press-only scheme: at most one key per frame,
                            // and the first pressed in KeyType order wins.
                            if (localPlayer.other_input)
                            {
                                KeyType key_type = KeyType.NULL;

                                for (int j = 0; j < action_count; j++)
                                {
                                    if (playerInput.Actions[j + action_start_num].WasPressed)
                                    {
                                        m_isLongDown = false;
                                        // Parsing the numeric string gives the KeyType whose value
                                        // is j; for example, j = 6 yields Jump.
                                        key_type = (KeyType)Enum.Parse(typeof(KeyType), j.ToString());
                                        switch (key_type)
                                        {
                                            case KeyType.EXIT:
                                                {
                                                    uiMgr.pauseMenu.PauseGame();
                                                    break;
                                                }
                                            default:
                                                {
                                                    // A direction is sent only if it has the largest
                                                    // value of the four. With Up at 0.4 and Right at
                                                    // 0.9, an Up press is dropped.
                                                    if (j < 4)
                                                    { //方向4个键
                                                        int key_index = GetWasPresseDir(playerInput, action_start_num);
                                                        if (key_index == j)
                                                        {
                                                            localPlayer.HandleInput(key_type);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        localPlayer.HandleInput(key_type);
                                                    }
                                                    break;
                                                }
                                        }
                                        // Stops at the first pressed action whether or not it was
                                        // sent, so a lower-priority press in the same frame is
                                        // lost.
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // A release of SP_ATK is reported on its own, before this frame's
                                // presses are handled.
                                if (playerInput.Actions[(int)KeyType.SP_ATK + action_start_num].WasReleased)
                                {
                                    localPlayer.HandleInputKeyUp(KeyType.SP_ATK);
                                }

                                bool isInput = false;
                                KeyType current_key = KeyType.NULL;
                                // Directions are held inputs and all four are scanned, so two
                                // directions past the threshold produce two HandleInput calls. The
                                // first button press after them ends the scan.
                                for (int j = 0; j < action_count; j++)
                                {
                                    if (j < 4)
                                    {
                                        if (playerInput.Actions[j + action_start_num].IsPressed) //移动操作
                                        {
                                            float value = playerInput.Actions[j + action_start_num].Value;
                                            // 0.35 is the movement dead zone; a stick held at 0.2
                                            // counts as pressed but does not move the hero, and
                                            // the frame falls through to idle.
                                            if (Mathf.Abs(value) >= 0.35f)
                                            {
                                                current_key = (KeyType)Enum.Parse(typeof(KeyType), j.ToString());
                                                m_isLongDown = true;
                                                localPlayer.HandleInput(current_key);
                                                isInput = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (playerInput.Actions[j + action_start_num].WasPressed)
                                        {
                                            // A button press clears m_isLongDown even if a
                                            // direction set it earlier in this same loop.
                                            m_isLongDown = false;
                                            current_key = (KeyType)Enum.Parse(typeof(KeyType), j.ToString());
                                            switch (current_key)
                                            {
                                                case KeyType.EXIT:
                                                    {
                                                        uiMgr.pauseMenu.PauseGame();
                                                        break;
                                                    }
                                                default:
                                                    {
                                                        localPlayer.HandleInput(current_key);
                                                        break;
                                                    }
                                            }
                                            isInput = true;
                                            break;
                                        }
                                    }
                                }

                                // m_isLongDown is true only when a direction passed the dead zone
                                // this frame, so releasing movement returns the hero to idle. A
                                // press handled this frame leaves the hero's state as it is.
                                if (!m_isLongDown && !isInput)
                                {
                                    m_isLongDown = false;
                                    localPlayer.ToIdleState(); //站立动画
                                }

                                // Any frame with no handled input sends the hero to idle, whatever
                                // m_isLongDown holds.
                                if (!isInput)
                                {
                                    m_isLongDown = false;
                                    localPlayer.ToIdleState(); //站立动画
                                }
                            }

                            break;
                        }
                    // Only the first pressed action counts. One with a value under 0.3 is
                    // swallowed without reaching the menu, and either way Update ends for this
                    // frame.
                    case InputLayer.PauseMenu:
                        {
                            KeyType key_type = KeyType.NULL;
                            for (int j = 0; j < action_count; j++)
                            {
                                if (playerInput.Actions[j + action_start_num].WasPressed)
                                {
                                    m_isLongDown = false;
                                    float value = playerInput.Actions[j + action_start_num].Value;
                                    if (Mathf.Abs(value) >= 0.3f)
                                    {
                                        key_type = (KeyType)Enum.Parse(typeof(KeyType), j.ToString());
                                        uiMgr.pauseMenu.HandleInput(key_type);
                                    }
                                    return;
                                }
                            }
                            break;
                        }
                    // Same rule as PauseMenu, routed to uiMgr.mainMenu.
                    case InputLayer.MainMenu:
                        {
                            KeyType key_type = KeyType.NULL;
                            for (int j = 0; j < action_count; j++)
                            {
                                if (playerInput.Actions[j + action_start_num].WasPressed)
                                {
                                    m_isLongDown = false;
                                    float value = playerInput.Actions[j + action_start_num].Value;
                                    if (Mathf.Abs(value) >= 0.3f)
                                    {
                                        key_type = (KeyType)Enum.Parse(typeof(KeyType), j.ToString());
                                        uiMgr.mainMenu.HandleInput(key_type);
                                    }
                                    return;
                                }
                            }
                            break;
                        }
                    // Same rule as PauseMenu, routed to uiMgr.gameOverMenu.
                    case InputLayer.OverMenu:
                        {
                            KeyType key_type = KeyType.NULL;
                            for (int j = 0; j < action_count; j++)
                            {
                                if (playerInput.Actions[j + action_start_num].WasPressed)
                                {
                                    m_isLongDown = false;
                                    float value = playerInput.Actions[j + action_start_num].Value;
                                    if (Mathf.Abs(value) >= 0.3f)
                                    {
                                        key_type = (KeyType)Enum.Parse(typeof(KeyType), j.ToString());
                                        uiMgr.gameOverMenu.HandleInput(key_type);
                                    }
                                    return;
                                }
                            }
                            break;
                        }
                    // Held actions are reported every frame with their analog value, and a fresh
                    // press is then also sent as a discrete key. On the press frame the panel
                    // therefore gets both calls for the same key, and the press ends Update.
                    case InputLayer.Setting:
                        {
                            KeyType key_type = KeyType.NULL;
                            for (int j = 0; j < action_count; j++)
                            {                                
                                if (playerInput.Actions[j + action_start_num].IsPressed)
                                {
                                    m_isLongDown = false;
                                    key_type = (KeyType)Enum.Parse(typeof(KeyType), j.ToString());
                                    uiMgr.settingUI.HanleInputIsPressed(key_type, playerInput.Actions[j + action_start_num].Value);
                                }

                                if (playerInput.Actions[j + action_start_num].WasPressed)
                                {
                                    m_isLongDown = false;
                                    key_type = (KeyType)Enum.Parse(typeof(KeyType), j.ToString());
                                    uiMgr.settingUI.HandleInput(key_type);
                                    return;
                                }
                            }
                            break;
                        }
                    // The first press or release found in KeyType order goes to InputListeningSub.
                    // For each action a press is checked before a release, and either one ends
                    // Update.
                    case InputLayer.Listener:
                        {
                            KeyType key_type = KeyType.NULL;
                            for (int j = 0; j < action_count; j++)
                            {
                                if (playerInput.Actions[j + action_start_num].WasPressed)
                                {
                                    m_isLongDown = false;
                                    key_type = (KeyType)Enum.Parse(typeof(KeyType), j.ToString());
                                    InputListeningSub.GetInstance().ButtomPressed(key_type);
                                    return;
                                }
                                else if (playerInput.Actions[j + action_start_num].WasReleased)
                                {
                                    m_isLongDown = false;
                                    key_type = (KeyType)Enum.Parse(typeof(KeyType), j.ToString());
                                    InputListeningSub.GetInstance().ButtomReleased(key_type);
                                    return;
                                }
                            }
                            break;
                        }
                    // Follows the menu-layer rule but passes the controller type, so the record
                    // panel can tell which player sent the key.
                    case InputLayer.RecordUI:
                        {
                            KeyType key_type = KeyType.NULL;
                            for (int j = 0; j < action_count; j++)
                            {
                                if (playerInput.Actions[j + action_start_num].WasPressed)
                                {
                                    float value = playerInput.Actions[j + action_start_num].Value;
                                    if (Mathf.Abs(value) >= 0.3f)
                                    {
                                        m_isLongDown = false;
                                        key_type = (KeyType)Enum.Parse(typeof(KeyType), j.ToString());
                                        uiMgr.recordUI.HandleInput(input_map[i], key_type);
                                    }
                                    return;
                                }
                            }
                            break;
                        }
                    // Directions follow the dominant-direction rule and end Update when sent.
                    // Button presses are forwarded without returning, so several buttons pressed
                    // in one frame are all sent and later players are still read.
                    case InputLayer.GeniusUI:
                        {
                            KeyType key_type = KeyType.NULL;
                            for (int j = 0; j < action_count; j++)
                            {
                                if (playerInput.Actions[j + action_start_num].WasPressed)
                                {                                    
                                    if (j < 4)
                                    { //方向4个键
                                        int key_index = GetWasPresseDir(playerInput, action_start_num);
                                        if (key_index == j)
                                        {
                                            m_isLongDown = false;
                                            key_type = (KeyType)Enum.Parse(typeof(KeyType), j.ToString());
                                            uiMgr.geniusUI.HandleInput(input_map[i], key_type);
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        m_isLongDown = false;
                                        key_type = (KeyType)Enum.Parse(typeof(KeyType), j.ToString());
                                        uiMgr.geniusUI.HandleInput(input_map[i], key_type);
                                    }
                                }
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 获取有按下移动的方向
        /// </summary>
        /// <param name="playerInput"></param>
        /// <param name="action_start_num"></param>
        /// <returns></returns>
        private int GetWasPresseDir(PlayerActions playerInput, int action_start_num)
        {
            float tempValue = 0f;
            int temp = 0;
            for (int i = 0; i < 4; i++)
            {
                float value = playerInput.Actions[i + action_start_num].Value;
                if (value > tempValue)
                {
                    tempValue = value;
                    temp = i;
                }
            }
            return temp;
        }

        /// <summary>
        /// 实时等待时间
        /// </summary>
        /// <returns></returns>
        IEnumerator WaitForRealSeconds(PlayerActions playerInput, int index, ControllerType controller_type)
        {
            var timer = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - timer < 0.03f)
            {
                yield return new WaitForEndOfFrame();
            }
            int action_start_num = 0;
            if (controller_type == ControllerType.KeyBoard)
            {
                action_start_num = action_count;
            }
            if (playerInput.Actions[index + action_start_num].IsPressed)
            {
                float value = playerInput.Actions[index + action_start_num].Value;                
                if (value > 0.3f)
                {
                    KeyType currentKey = KeyType.NULL;
                    currentKey = (KeyType)Enum.Parse(typeof(KeyType), index.ToString());
                    uiMgr.geniusUI.HandleInput(controller_type, currentKey);
                }
            }
        }

        /// <summary>
        /// 暂停输入
        /// </summary>
        /// <param name="isIgnore"></param>
        public void IgnoreInput(bool isIgnore)
        {
            // Skipping a repeated ignore keeps old_layer from being overwritten with IGNORE, which
            // would leave input off after the matching resume.
            if (isIgnore && inputLayer == InputLayer.IGNORE)
            {
                return;
            }

            if (null == ddSystem)
            {
                ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            }

            if (isIgnore)
            {
                old_layer = inputLayer;
                inputLayer = InputLayer.IGNORE;
                // Local heroes are set idle so that a hero holding a direction does not keep
                // moving while input is ignored.
                foreach (var one in ddSystem.heros)
                {
                    if (!one.isLocalPlayer) continue;
                    one.ToIdleState();
                }
            }
            else
            {
                // Restores the saved layer even if inputLayer was changed while input was ignored.
                inputLayer = old_layer;
            }
        }

        /// <summary>
        /// Empties both lists and switches off the disconnect watch until a later SetInputDevice
        /// sets isInit again; MenuInputCtrl calls this right before rebinding.
        /// </summary>
        public void ClearBind()
        {
            if (playerInput_list != null)
            {
                playerInput_list.Clear();
            }
            if (input_map != null)
            {
                input_map.Clear();
            }
            controller_num = 0;
            isInit = false;
        }

        /// <summary>
        /// 为手柄绑定按键
        /// </summary>
        public void SetInputDevice(ControllerType controller_type, bool isNeedKeyBoard = true)
        {
            if (input_map == null)
            {
                input_map = new List<ControllerType>();
            }
            if (playerInput_list == null)
            {
                playerInput_list = new List<PlayerActions>();
            }
            if (ddSystem == null)
            {
                ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            }

            // A controller type already in input_map is not added again, but a new action set is
            // appended on every call.
            if (!input_map.Contains(controller_type))
            {
                input_map.Add(controller_type);
            }
            PlayerActions playerInput = new PlayerActions();
            switch (controller_type)
            {
                case ControllerType.KeyBoard:
                    break;
                default:
                    {
                        if (!isInit)
                        {
                            // Counts gamepads only until isInit is set, so rebinding after that
                            // does not raise the expected device count.
                            controller_num++;
                        }
                        // The enum value doubles as the index into InputManager.Devices; if fewer
                        // devices are connected, the set gets no device.
                        playerInput.Device = InputManager.Devices.Count > (int)controller_type ? InputManager.Devices[(int)controller_type] : null;
                        break;
                    }
            }
            // Example: with type_list {Controller_1, Controller_2}, input_map.Count reaches 2 on
            // the second call, so isInit turns on with controller_num 2. Single-controller
            // sessions never enable the disconnect pause.
            if (!isInit && input_map.Count == GameSettingMgr.singleton.type_list.Count && GameSettingMgr.singleton.type_list.Count > 1)
            {
                isInit = true;
            }
            // Uses the gameplay table; isNeedKeyBoard decides whether keyboard keys share the
            // gamepad block or keep their own.
            LoadButtomSetting(playerInput, isNeedKeyBoard, ddSystem.inputMapping.key_mapping);
            playerInput_list.Add(playerInput);
        }

        /// <summary>
        /// Rebuilds the bindings of the existing action sets in place from the current key_mapping.
        /// The keyboard is merged into the gamepad block only when a single controller is bound.
        /// </summary>
        public void ReloadButtomSetting()
        {   //重新加载按钮响应
            for (int i = 0; i < input_map.Count; i++)
            {

                if (input_map.Count > 1)
                {
                    LoadButtomSetting(playerInput_list[i], false, ddSystem.inputMapping.key_mapping);
                }
                else
                {
                    LoadButtomSetting(playerInput_list[i], true, ddSystem.inputMapping.key_mapping);
                }
            }
        }

        /// <summary>
        /// Menu variant of SetInputDevice: it binds from menu_key_mapping and leaves controller_num
        /// and isInit alone. playerInput_list is not created here, so SetInputDevice must already
        /// have run.
        /// </summary>
        public void SetMenuButtomSetting(ControllerType controller_type, bool isNeedKeyBoard)
        {
            if (input_map == null)
            {
                input_map = new List<ControllerType>();
            }
            if (ddSystem == null)
            {
                ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            }

            if (!input_map.Contains(controller_type))
            {
                input_map.Add(controller_type);
            }
            PlayerActions playerInput = new PlayerActions();
            switch (controller_type)
            {
                case ControllerType.KeyBoard:
                    break;
                default:
                    {
                        playerInput.Device = InputManager.Devices.Count > (int)controller_type ? InputManager.Devices[(int)controller_type] : null;
                        break;
                    }
            }
            LoadButtomSetting(playerInput, isNeedKeyBoard, ddSystem.inputMapping.menu_key_mapping);
            playerInput_list.Add(playerInput);
        }

        /// <summary>
        /// 为按键增加按键绑定
        /// </summary>
        /// <param name="playerInput"></param>
        /// <param name="isNeedKeyBoard">为一个手柄绑定的时候即要响应键盘又要响应手柄</param>
        private void LoadButtomSetting(PlayerActions playerInput, bool isNeedKeyBoard, List<BindingKey> key_mapping)
        {
            // key_mapping needs at least 30 entries: 0..14 hold gamepad codes and 15..29 keyboard
            // codes, both in KeyType order.
            int index = 0;
            //键盘和手柄都要一遍
            index = 0;
            int num = 15;
            for (; index < num; index++)
            {
                BindingKey binding_key = key_mapping[index];
                // The first 15 actions are cleared here; actions 15..29 are cleared below when the
                // keyboard keeps its own block there.
                playerInput.Actions[index].ClearBindings();
                // A null entry, such as the default BindingKey used in the menu table, leaves the
                // action with no bindings.
                if (binding_key.bindings == null)
                {
                    continue;
                }
                for (int j = 0; j < binding_key.bindings.Length; j++)
                {
                    playerInput.Actions[index].AddDefaultBinding((InputControlType)(binding_key.bindings[j]));
                }
            }
            // Caps how many bindings an action may hold when new bindings are captured by
            // listening.
            playerInput.ListenOptions.MaxAllowedBindings = 4;
            int default_num = 15;
            // With the keyboard needed, the offset of 15 writes keyboard keys into the same
            // actions as the gamepad; entry 19 (K by default) lands on action 4, Attack. With
            // offset 0, keyboard keys go to their own actions 15..29.
            if (!isNeedKeyBoard)
            {
                default_num = 0;
            }
            for (; index < num * 2; index++)
            {
                BindingKey binding_key = key_mapping[index];
                if (default_num == 0)
                {
                    playerInput.Actions[index].ClearBindings();
                }
                if (binding_key.bindings == null)
                {
                    continue;
                }
                for (int j = 0; j < binding_key.bindings.Length; j++)
                {
                    playerInput.Actions[index - default_num].AddDefaultBinding((Key)(binding_key.bindings[j]));
                }
            }

            // Accepts every binding found while listening.
            playerInput.ListenOptions.OnBindingFound = (PlayerAction action, BindingSource binding) =>
            {
                return true;
            };

            // Each run of this method on the same set adds one more logging handler.
            playerInput.ListenOptions.OnBindingAdded += (PlayerAction action, BindingSource binding) =>
            {
                Debug.Log("Added binding... " + binding.DeviceName + ": " + binding.Name);
            };
        }
    }
}
