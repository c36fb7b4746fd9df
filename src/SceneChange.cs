/*
 * Handles the black-screen transition and scene loading. Cover, Default, Empty and UnCover play
 * named animator states, and LoadStage acts on loadScene, which callers set before calling Cover.
 * Returning to the main menu tears down the system and UI objects and clears each listed event
 * subject before loading. The other targets go through the UNet NetworkManager: starting a host,
 * stopping it, or switching the server's scene. tipsStr carries a loading tip that OnCover shows
 * on the label and UnCover clears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
namespace Solvenex
{
    public class SceneChange : MonoBehaviour
    {

        public Animator animator;

        //默认加载关
        //默认加载场景
        public LoadScene loadScene;
        UIMgr uiMgr;

        public enum LoadScene
        {
            StartStage,//加载首关
            LoadData,//加载数据场景
            LoadDataOnServer,//加载数据场景，服务器生效
            MainMenu,//加载主菜单
            MainMenuOnServer,//主菜单，服务器生效
            GeniusUI,//开机动画
            Tutor,//第二关引导
            Story_1,
            NUll
        }
        //首关的名字
        public string startStageName = string.Empty;
        public string mainMenuSceneName = "MainMenu";
        public DictionaryOfGameLanguageAndString loadDataStr;
        [System.NonSerialized]
        public string tipsStr = string.Empty;
        private Text loadingTipsText; 
        void Start()
        {
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            loadingTipsText = transform.FindChild("TipsText").GetComponent<Text>();
            Empty();
        }
        //小黑屋里等待一秒
        IEnumerator Delay()
        {
            yield return new WaitForSeconds(1f);
            UnCover();
        }
        //开始遮罩
        public void Cover()
        {
            animator.Play("cover");
        }
        public void Default()
        {
            animator.Play("default");
        }
        /// <summary>
        /// 黑屏
        /// </summary>
        public void Empty()
        {
            animator.Play("empty");
        }

        void OnCover() {
            loadingTipsText.text = tipsStr;
        }

        //结束遮罩
        public void UnCover()
        {
            // Clears the stored tip as well as the label, so a later OnCover shows nothing unless
            // a new tip is set.
            tipsStr = string.Empty;
            loadingTipsText.text = tipsStr;
            animator.Play("change");
        }

        void LoadStage()
        {
            switch (loadScene)
            {
                case LoadScene.MainMenu:
                    // Tears down the persistent system and UI objects and clears all subject
                    // observers, then loads the main menu scene directly without the network
                    // manager.
                    DeleteObject();
                    cleanSubject();
                    SceneManager.LoadScene(mainMenuSceneName);
                    break;
                case LoadScene.MainMenuOnServer:
                    DeleteObject();
                    cleanSubject();
                    // Blanks the main camera, then relies on NetworkManager loading offlineScene
                    // when the host stops.
                    Camera.main.cullingMask = 0;
                    NetworkManager.singleton.offlineScene = mainMenuSceneName;
                    NetworkManager.singleton.StopHost();
                    break;
                case LoadScene.LoadData:
                    Debug.Log("LoadData");
                    // Shows the localized loading tip; starting the host then makes NetworkManager
                    // load onlineScene, which is LoadData here.
                    tipsStr = loadDataStr[GameSettingMgr.singleton.language];
                    loadingTipsText.text = tipsStr; 
                    NetworkManager.singleton.onlineScene = "LoadData";
                    NetworkManager.singleton.StartHost();
                    break;
                case LoadScene.LoadDataOnServer:
                    tipsStr = loadDataStr[GameSettingMgr.singleton.language];
                    loadingTipsText.text = tipsStr; 
                    // ServerChangeScene moves the running server and its connected clients to the
                    // new scene.
                    NetworkManager.singleton.ServerChangeScene("LoadData");
                    break;
                case LoadScene.StartStage:
                    // Uses startStageName, which defaults to empty and has to be set before this
                    // case is used.
                    NetworkManager.singleton.ServerChangeScene(startStageName);
                    break;
                case LoadScene.GeniusUI:
                    NetworkManager.singleton.ServerChangeScene("GeniusUI");
                    break;
                case LoadScene.Tutor:
                    NetworkManager.singleton.ServerChangeScene("chapter2_scene1_tutor");
                    break;
                case LoadScene.Story_1:
                    NetworkManager.singleton.ServerChangeScene("chapter0_scene1_dukeSecretRoom");
                    break;
                // NUll falls through to here and does nothing, so a client can run the cover
                // without changing scene itself.
                default:
                    break;
            }
        }

        void DeleteObject()
        {
            DDSystem ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            // EndGame runs before the destroys. Destroy takes effect at the end of the frame, so
            // the rest of LoadStage still runs.
            ddSystem.EndGame();
            Destroy(ddSystem.gameObject);
            Destroy(uiMgr.gameObject);
            // Also stops any pending coroutine on this component, such as Delay.
            StopAllCoroutines();

        }

        void DestorySelf()
        {
            Destroy(gameObject);
        }

        void cleanSubject()
        {
            // Clears the observer lists of each listed subject singleton, so observers from the
            // outgoing scene are not notified after the load.
            BeforeStageChangeSub.getInstance().clearObserver();
            BossKilledSub.GetInstance().clearObserver();
            CharacterAttackSub.GetInstance().clearObserver();
            CharacterBeAttackedAfterSub.GetInstance().clearObserver();
            CharacterBeAttackedSub.GetInstance().clearObserver();
            CharacterDeadSub.GetInstance().clearObserver();
            CharacterDoActionEndSub.GetInstance().clearObserver();
            EffectiveStageChangeSub.GetInstance().clearObserver();
            EnemyKilledSub.getSingleton().clearObserver();
            GameLanguageChangeSub.GetInstance().clearObserver();
            GameRoundUpSub.GetInstance().clearObserver();
            InputListeningSub.GetInstance().clearObserver();
            PassivePropsTriggerSub.GetInstance().clearObserver();
            PickUpMoneySub.GetInstance().clearObserver();
            StageChangedSub.getSingleton().clearObserver();
        }
    }
}
