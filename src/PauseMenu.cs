/*
 * Runs a networked pause menu in which the highlighted entry is the one object in menuList left
 * active, moved by HandleInput or by pointer through MenuClick and MenuOver. Pause and resume
 * requests go through the server: the host calls the ClientRpc directly, while a client sends a
 * text command that GetPrepareData, on the server, maps to the same Rpc or to stopping the host.
 * The Rpcs freeze or restore Time.timeScale and switch the input layer, and the menu is shown or
 * hidden by moving its transform on or off screen. Labels follow language change events from the
 * observer subscription made in Start and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace Solvenex
{
    public class PauseMenu : NetworkBehaviour,Observer
    {
        /// <summary>
        /// Message id that SendDisconnectMsg passes to client.Send for every pause, resume and
        /// disconnect request.
        /// </summary>
        private const short SetPrepareMsgType = 53;

        public List<GameObject> menuList;

        //定位游戏音效系统
        private DDSystem ddSystem;

        /// <summary>
        /// Highlighted entry, kept in 0..menu_count-1; ComfirmItem maps 0 to 3 onto resume, main
        /// menu, settings and quit.
        /// </summary>
        private int m_index;
        private int menu_count;
        /// <summary>
        /// HideMenu parks the menu at farPos, and ShowMenu brings it back to tarPos.
        /// </summary>
        private Vector3 farPos = new Vector3(-5000f, -5000f, 0f);
        private Vector3 tarPos = new Vector3(0f, 58f, 0f);
        private UIMgr uiMgr;

        /// <summary>
        /// Saved by RpcPauseGame and restored by RpcResumeGame; it starts at 1, so a resume before
        /// any pause restores normal speed.
        /// </summary>
        private float old_time_scale = 1f;
        //game name list
        public List<DictionaryOfGameLanguageAndString> menu_name_list;

        public Image pause_image;
        public List<Sprite> pause_image_list;

        /// <summary>
        /// Set only inside the Rpcs, so on a client it changes only after the server's call arrives
        /// back.
        /// </summary>
        private bool isShow;

        void Start()
        {
            // Cached once, so entries added to menuList later are ignored by the wrap-around and
            // by ShowSelectItem.
            menu_count = menuList.Count;
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();

            ResetMenu();

            GameLanguageChangeSub.GetInstance().addObserver(this);
        }

        public void HandleInput(InputController.KeyType input)
        {
            switch (input)
            {
                case InputController.KeyType.Down:
                    // Wraps forward; with 4 entries, index 3 becomes (3+1)%4 = 0.
                    m_index = (m_index + 1) % menu_count;

                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString());

                    ShowSelectItem();
                    break;
                case InputController.KeyType.Up:
                    // Wraps backward from 0 to the last entry; for any other index the modulo
                    // leaves index-1 unchanged.
                    if (m_index == 0)
                    {
                        m_index = menu_count - 1;
                    }
                    else
                    {
                        m_index = (m_index - 1) % menu_count;
                    }
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString());
                    ShowSelectItem();
                    break;
                case InputController.KeyType.PickUp:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.click_button.ToString());
                    ComfirmItem();
                    break;
                case InputController.KeyType.EXIT:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.back_button.ToString());
                    ResumeGame();
                    break;
            }
        }

        public void PauseGame()
        {
            if (isShow) return;

            if (this.isServer)
            {
                RpcPauseGame();
            }
            else
            {
                // A client cannot invoke a ClientRpc, so it asks the server with the string
                // "PauseGame".
                SendDisconnectMsg("PauseGame");
            }
        }

        [ClientRpc]
        private void RpcPauseGame()
        {
            ddSystem.audioMgr.playSoundEffect(AudioCategory.back_button.ToString());

            isShow = true;
            ShowMenu();
            // The current scale is saved before freezing, so a resume restores whatever speed was
            // running, not always 1.
            old_time_scale = Time.timeScale;
            Time.timeScale = 0;
            ddSystem.inputCtrl.inputLayer = InputController.InputLayer.PauseMenu;
            ddSystem.joystickCtrl.StopShakeJoystick();
        }

        public void ResumeGame()
        {
            if (isShow == false) return;
            if (this.isServer)
            {
                RpcResumeGame();
            }
            else
            {
                SendDisconnectMsg("ResumeGame");
            }
        }

        [ClientRpc]
        private void RpcResumeGame()
        {
            isShow = false;
            HideMenu();
            Time.timeScale = old_time_scale;
            ddSystem.inputCtrl.inputLayer = InputController.InputLayer.GAME;
        }

        public void MenuClick(int index)
        {
            // Pointer events count only when the UI has focus and the pause layer is active, so
            // hovering over a hidden menu or during Settings changes nothing.
            if (uiMgr.isFocuse == false)
                return;

            if (ddSystem.inputCtrl.inputLayer != InputController.InputLayer.PauseMenu)
                return;

            m_index = index;
            ShowSelectItem();
            ComfirmItem();
        }

        public void MenuOver(int index)
        {
            if (uiMgr.isFocuse == false)
                return;

            if (ddSystem.inputCtrl.inputLayer != InputController.InputLayer.PauseMenu)
                return;

            m_index = index;
            ShowSelectItem();
        }

        public void BackToMainMenu()
        {
            // timeScale is global and survives scene loads, so the 0 set by the pause is cleared
            // before the scene change.
            Time.timeScale = 1;
            HideMenu();

            //client
            if (this.isServer == false)
            {
                uiMgr.sceneChange.loadScene = SceneChange.LoadScene.MainMenu;
                uiMgr.sceneChange.Cover();
                // The "DisConnect" command makes the server call StopHost, and it is sent before
                // this client drops its own connection.
                SendDisconnectMsg("DisConnect");

                NetworkManager.singleton.client.Disconnect();
            }
            //server
            else
            {
                uiMgr.sceneChange.loadScene = SceneChange.LoadScene.MainMenuOnServer;
                uiMgr.sceneChange.Cover();
            }
        }
        [Server]
        public void GetPrepareData(SetPrepareMessage data)
        {
            String data_1 = data.data;
            // Only the three known strings act; any other string is ignored.
            if (data_1.Equals("DisConnect"))
            {
                NetworkManager.singleton.StopHost();
            }
            else if (data_1.Equals("ResumeGame"))
            {
                RpcResumeGame();
            }
            else if (data_1.Equals("PauseGame"))
            {
                RpcPauseGame();
            }
        }

        private void SendDisconnectMsg(String data_str)
        {
            // The netId identifies this menu object in the message.
            SetPrepareMessage send_data = new SetPrepareMessage(this.netId, data_str);
            NetworkManager.singleton.client.Send(SetPrepareMsgType, send_data);
        }

        void Setting()
        {
            // The settings screen is told to return input to the pause layer when it closes.
            uiMgr.settingUI.lastInputLayer = InputController.InputLayer.PauseMenu;
            uiMgr.settingUI.Show();
            ddSystem.inputCtrl.inputLayer = InputController.InputLayer.Setting;
        }
        void ReStart()
        {
            Time.timeScale = 1;
            HideMenu();

            uiMgr.sceneChange.loadScene = SceneChange.LoadScene.StartStage;
            uiMgr.sceneChange.Cover();
        }

        void ShowMenu()
        {
            if (ddSystem == null)
            {
                ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            }
            if (uiMgr == null)
            {
                uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            }
            this.transform.localPosition = tarPos;

            ChangeLanguage();
        }
        void HideMenu()
        {
            ResetMenu();
            this.transform.localPosition = farPos;
        }

        void ShowSelectItem()
        {
            // Leaves exactly one entry active, the one at m_index.
            for (int i = 0; i < menu_count; i++)
            {
                if (i == m_index)
                {
                    menuList[i].SetActive(true);
                }
                else
                {
                    menuList[i].SetActive(false);
                }
            }
        }
        void ComfirmItem()
        {
            // Input is blocked during the action. ResumeGame reaches the GAME layer only through
            // RpcResumeGame, so on a client the layer stays IGNORE until the server's call
            // arrives, and Setting replaces it at once.
            ddSystem.inputCtrl.inputLayer = InputController.InputLayer.IGNORE;
            switch (m_index)
            {
                case 0:
                    ResumeGame();
                    break;
                case 1:
                    BackToMainMenu();
                    break;
                case 2:
                    Setting();
                    break;
                case 3:
                    ExitGame();
                    break;
            }
        }

        /// <summary>
        /// Resets the highlight to the first entry, resume, whenever the menu is hidden or first
        /// set up.
        /// </summary>
        void ResetMenu()
        {
            m_index = 0;
            ShowSelectItem();
        }

        void ExitGame()
        {
            // Restoring timeScale is required because WaitForSeconds in DelayQuit counts scaled
            // time and would never finish at scale 0.
            Time.timeScale = 1;
            if (isServer)
            {
                Application.Quit();
            }
            else
            {
                SendDisconnectMsg("DisConnect");
                // The quit waits one second after the disconnect command is sent.
                StartCoroutine(DelayQuit());
            }
        }

        IEnumerator DelayQuit()
        {
            yield return new WaitForSeconds(1f);
            Application.Quit();
        }
        public void onNotify(ObEvent obEvent)
        {

            // Only language change events are handled, and any other event type is ignored.
            switch (obEvent.type)
            {
                case ObEventType.GameLanguageChange:
                    ChangeLanguage();
                    break;
            }
        }

        void OnDestroy()
        {
            ClearSelfFromSub();
        }
        public void ClearSelfFromSub()
        {
            GameLanguageChangeSub.GetInstance().removeObserver(this);
        }

        private void ChangeLanguage()
        {
            // The language enum is cast to an index, so pause_image_list must follow the enum's
            // order.
            pause_image.sprite = pause_image_list[(int)GameSettingMgr.singleton.language];
            pause_image.SetNativeSize();

            for (int i = 0; i < menu_count; i++)
            {
                // Each label is the Text on the parent of a highlight object, and
                // menu_name_list[i] must belong to the same entry as menuList[i].
                menuList[i].transform.parent.GetComponent<Text>().text = menu_name_list[i][GameSettingMgr.singleton.language];
            }
        }

        private void OnApplicationFocus(bool focusStatus)
        {
            // Acts only in the GAME layer: losing focus pauses and regaining it resumes. A pause
            // opened from the menu leaves the layer at PauseMenu, so focus returning does not
            // resume it.
            if (ddSystem.inputCtrl.inputLayer != InputController.InputLayer.GAME) return;

            if (!focusStatus)
            {
                PauseGame();
            }
            else
            {
                ResumeGame();
            }

            // Also passes the focus change on to InControl's InputManager.
            InControl.InputManager.OnApplicationFocus(focusStatus);
        }
    }
}
