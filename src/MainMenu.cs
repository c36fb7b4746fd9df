/*
 * Drives the title menu: key input or mouse hover and click move one highlighted entry, and
 * confirming it starts single play, opens the local or LAN co-op screen, opens settings or quits.
 * The selection is an index into menuList. ShowSelectItem activates only that entry's object, and
 * ChangeLanguage rewrites the labels, including on language-change notifications. While a co-op
 * screen is open, isOtherInput sends key input to that screen until the slide-in in HideAnim
 * brings the menu back. Confirming puts the shared input controller on the IGNORE layer, so input
 * stays off until the chosen path sets another layer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
namespace Solvenex
{
    public class MainMenu : MonoBehaviour,Observer
    {
        /// <summary>
        /// Highlight objects in menu order. The index matches the cases in ComfirmItem (0 single
        /// play, 1 local co-op, 2 LAN co-op, 3 settings, 4 quit), and each entry's parent holds its
        /// label Text.
        /// </summary>
        public List<GameObject> menuList;
        private int m_index;
        private int menu_count;
        /// <summary>
        /// These are the shown and hidden local positions. HideAnim slides move_transform between
        /// their y values at moveSpeed units per second, so 800 units of travel take about 2.1
        /// seconds at 380. HideMenu and ShowMenu set them directly on this object's own transform.
        /// </summary>
        private Vector3 tarPos = new Vector3(0, 0, 0);
        private Vector3 farPos = new Vector3(0, -800, 0);
        private float moveSpeed = 380;

        private UIMgr uiMgr;
        private DDSystem ddSystem;

        /// <summary>
        /// Holds a localized label for each entry and is read by index in parallel with menuList,
        /// so it needs at least menu_count entries.
        /// </summary>
        public List<DictionaryOfGameLanguageAndString> menu_name_list;

        public Transform move_transform;
        public GameObject first_tips;
        /// <summary>
        /// True while a co-op screen owns input: HandleInput forwards keys to it, and mouse hover
        /// and click are dropped. It is set after the co-op screen is shown and cleared only when a
        /// slide-in animation completes.
        /// </summary>
        private bool isOtherInput;


        void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            menu_count = menuList.Count;
            m_index = 0;
            ShowSelectItem();
            // OnDestroy removes this subscription, so the subject keeps no destroyed observer.
            GameLanguageChangeSub.GetInstance().addObserver(this);

            SetLanguageFirstTime();
        }

        /// <summary>
        /// 将语言设置为电脑初始语言
        /// </summary>
        void SetLanguageFirstTime()
        {
            // The first-game flag is only cleared here. The Steam language check below runs on
            // every start, not just the first.
            bool isFirst = GameDataPersistance.GetIsFirstGame();
            if (isFirst)
            {
                GameDataPersistance.SaveIsFirstGame(false);
            }
            // Without an initialized Steam client, the saved language is left as it is.
            if (!SteamManager.Initialized)
            {
                return;
            }
            string language = Steamworks.SteamApps.GetCurrentGameLanguage();
            GameLanguage gameLanguage = GameLanguage.English;
            // Maps the Steam language code to a game language and falls back to English. For
            // example, "schinese" gives SimplifiedChinese, while "tChinese" and any unknown code
            // leave English.
            switch (language)
            {
                case "english":
                    gameLanguage = GameLanguage.English;
                    break;
                case "schinese":
                    gameLanguage = GameLanguage.SimplifiedChinese;
                    break;
                case "tChinese":
                    break;
                default:
                    gameLanguage = GameLanguage.English;
                    break;
            }
            GameLanguage steamLanguage = GameDataPersistance.GetSteamSettingLanguage();
            // Saves and applies the language only when it differs. A saved SimplifiedChinese with
            // a Steam code of "english" is replaced by English.
            if (gameLanguage != steamLanguage)
            {
                GameDataPersistance.SaveSteamSettingLanguage(gameLanguage);
                GameSettingMgr.singleton.language = gameLanguage;
            }
        }



        public void HandleInput(InputController.KeyType input)
        {
            // While a co-op screen is open, input goes to the screen matching the selected index
            // (1 local, 2 LAN) and the menu itself does not react.
            if (isOtherInput)
            {
                switch (m_index)
                {
                    case 1:
                        uiMgr.localCoopUI.HandleInput(input);
                        break;
                    case 2:
                        uiMgr.lanCoopUI.HandleInput(input);
                        break;
                    default:
                        break;
                }
                return;
            }
            switch (input)
            {
                case InputController.KeyType.Up:
                    // Moving up wraps from the first entry to the last and skips index 2. With
                    // five entries, going up from 3 gives 2, which becomes 1, and going up from 0
                    // gives 4. Since m_index is at least 1 in the else branch, the modulo never
                    // changes the result.
                    if (m_index == 0)
                    {
                        m_index = menu_count - 1;
                    }
                    else
                    {
                        m_index = (m_index - 1) % menu_count;
                        if (m_index == 2)
                        {
                            m_index = 1;
                        }
                    }
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(),false);
                    ShowSelectItem();
                    break;
                case InputController.KeyType.Down:
                    // Moving down wraps from the last entry to 0 and skips index 2. From 1, the
                    // result 2 becomes 3, and from 4 with five entries the result is 0.
                    m_index = (m_index + 1) % menu_count;
                    if(m_index == 2)
                    {
                        m_index = 3;
                    }
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false);
                    ShowSelectItem();
                    break;
                case InputController.KeyType.PickUp:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.click_button.ToString(), false);
                    // Confirming index 2 by key only plays the click sound. A mouse click on it
                    // goes through MenuClick instead.
                    if(m_index == 2)
                    {
                        return;
                    }
                    ComfirmItem();
                    break;
                case InputController.KeyType.EXIT:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.back_button.ToString(), false);
                    // The exit key only moves the highlight to the last entry; nothing happens
                    // until it is confirmed.
                    m_index = menu_count - 1;
                    ShowSelectItem();
                    break;
                default:
                    break;
            }
        }


        void StartGame()
        {
            HideMenu();
            // Puts the scene-change overlay over the screen and covers with LoadData. SceneChange
            // handles LoadData by starting a network host on the LoadData scene.
            uiMgr.sceneChange.transform.localPosition = new Vector3(0, 0, 0);
            uiMgr.sceneChange.loadScene = SceneChange.LoadScene.LoadData;
            uiMgr.sceneChange.Cover();
            // Single play is configured as one player on the first controller.
            GameSettingMgr.singleton.player_num = 1;
            GameSettingMgr.singleton.type_list = new List<ControllerType>();
            GameSettingMgr.singleton.type_list.Add(ControllerType.Controller_1);
            GameSettingMgr.singleton.gameType = GameType.SingelPlayer;
            // The system object is destroyed 0.5 seconds later by a coroutine rather than here.
            StartCoroutine(DelayDestroySystem());
        }
        IEnumerator DelayDestroySystem()
        {
            yield return new WaitForSeconds(0.5f);
            Destroy(ddSystem.gameObject);
        }
        void StartLanCoop()
        {
            HideMenuByAnim();
            StartCoroutine(ShowLanCoopUI());
        }
        IEnumerator ShowLanCoopUI()
        {
            // Waits 1.5 seconds after the slide-out starts, then restores the MainMenu input layer
            // for the co-op screen. It also sets isOtherInput so that HandleInput forwards keys to
            // that screen.
            yield return new WaitForSeconds(1.5f);
            ddSystem.inputCtrl.inputLayer = InputController.InputLayer.MainMenu;
            uiMgr.lanCoopUI.Show();
            isOtherInput = true;
        }

        void StartLocalCoop()
        {
            HideMenuByAnim();
            StartCoroutine(ShowLocalCoopUI());
        }
        IEnumerator ShowLocalCoopUI()
        {
            yield return new WaitForSeconds(1.5f);
            ddSystem.inputCtrl.inputLayer = InputController.InputLayer.MainMenu;
            uiMgr.localCoopUI.Show();
            isOtherInput = true;
        }


        /// <summary>
        /// Records MainMenu as the layer to return to, then switches input to the Setting layer,
        /// replacing the IGNORE layer set by ComfirmItem.
        /// </summary>
        void Setting()
        {
            uiMgr.settingUI.lastInputLayer = InputController.InputLayer.MainMenu;
            uiMgr.settingUI.Show();
            ddSystem.inputCtrl.inputLayer = InputController.InputLayer.Setting;
        }

        void ExitGame()
        {
            Application.Quit();
        }

        void HideMenu()
        {
            transform.localPosition = farPos;
            ResetMenu();
        }
        public void ShowMenu()
        {
            ChangeLanguage();
            transform.localPosition = tarPos;
        }



        void ResetMenu()
        {
            m_index = 0;
            ShowSelectItem();
        }
        /// <summary>
        /// Activates only the object at m_index. An index outside 0..menu_count-1 leaves every
        /// entry inactive.
        /// </summary>
        void ShowSelectItem()
        {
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
            // Input is ignored from here until the chosen path sets another layer. An index
            // outside 0..4 sets IGNORE and does nothing else.
            ddSystem.inputCtrl.inputLayer = InputController.InputLayer.IGNORE;
            switch (m_index)
            {
                case 0:
                    StartGame();
                    break;
                case 1:
                    StartLocalCoop();
                    break;
                case 2:
                    StartLanCoop();
                    break;
                case 3:
                    Setting();
                    break;
                case 4:
                    ExitGame();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 鼠标点击菜单
        /// </summary>
        /// <param name="index"></param>
        public void MenuClick(int index)
        {
            if (isOtherInput)
            {
                return;
            }
            // Clicks act only while the input layer is MainMenu, so they are dropped during the
            // slide, in settings, or after a confirm.
            if(ddSystem.inputCtrl.inputLayer != InputController.InputLayer.MainMenu)
            {
                return;
            }
            if (ddSystem.inputCtrl.inputLayer!= InputController.InputLayer.IGNORE)
            {
                m_index = index;
                ShowSelectItem();
                ddSystem.audioMgr.playSoundEffect(AudioCategory.click_button.ToString(), false);
                ComfirmItem();
            }
           
        }
        /// <summary>
        ///  鼠标悬浮菜单
        /// </summary>
        /// <param name="index"></param>
        public void MenuOver(int index)
        {
            if (isOtherInput)
            {
                return;
            }
            if (ddSystem.inputCtrl.inputLayer != InputController.InputLayer.MainMenu)
            {
                return;
            }
            if (ddSystem.inputCtrl.inputLayer != InputController.InputLayer.IGNORE)
            {
                ddSystem.audioMgr.playSoundEffect(AudioCategory.change_button.ToString(), false);
                m_index = index;
                ShowSelectItem();
            }
               
        }
        public void ShowMenuByAnim()
        {
            ChangeLanguage();
            StartCoroutine(HideAnim(tarPos, true));
        }
        public void HideMenuByAnim()
        {
            // Blocks input for the slide-out. Input comes back through ShowLanCoopUI or
            // ShowLocalCoopUI, or when a slide-in completes.
            ddSystem.inputCtrl.inputLayer = InputController.InputLayer.IGNORE;
            StartCoroutine(HideAnim(farPos, false));
        }

        IEnumerator HideAnim(Vector3 endPos,bool isShow)
        {
            // Each frame, moves move_transform along y by moveSpeed times the frame time: upward
            // when showing, downward when hiding. It stops once y reaches or passes endPos.y, so
            // the last step can overshoot. Only a completed show restores the MainMenu layer and
            // clears isOtherInput.
            float speed = moveSpeed;
            if (!isShow)
            {
                speed = -moveSpeed;
            }
            while (true)
            {
                Vector3 currentPos = move_transform.localPosition;
                currentPos.y += speed*Time.deltaTime;
                move_transform.localPosition = currentPos;
                if (isShow)
                {
                    if (currentPos.y >= endPos.y)
                    {
                        ddSystem.inputCtrl.inputLayer = InputController.InputLayer.MainMenu;
                        isOtherInput = false;
                        break;
                    }
                }
                else
                {
                    if (currentPos.y <= endPos.y)
                    {
                        break;
                    }
                }
                yield return new WaitForEndOfFrame();
            }
        }

        public void onNotify(ObEvent obEvent)
        {
            switch (obEvent.type)
            {
                case ObEventType.GameLanguageChange:
                    ChangeLanguage();
                    break;
                default:
                    break;
            }
        }

        void ChangeLanguage()
        {
            // Writes each label's text from menu_name_list, using the current language from
            // GameSettingMgr.
            for (int i = 0; i < menu_count; i++)
            {
                menuList[i].transform.parent.GetComponent<Text>().text = menu_name_list[i][GameSettingMgr.singleton.language];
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
    }
}
