/*
 * A disconnection notice screen. At Start it takes the Listener input layer, fills the tip and
 * continue labels in the current language, shows the joystick or keyboard binding for PickUp, and
 * subscribes to key events. Pressing PickUp covers the screen with the scene change set to return
 * to the main menu; other keys are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Solvenex
{
    public class OffLineUI : MonoBehaviour,Observer
    {
        public Text tipsText;
        public Text continuesText;
        public KeySpriteUI keyInfo;
        public DictionaryOfGameLanguageAndString tipsTextStr;
        public DictionaryOfGameLanguageAndString continuesStr;
        DDSystem ddSystem;
        UIMgr uiMgr;
        [System.NonSerialized]
        public OffLineReason reason;
        void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            ddSystem.inputCtrl.inputLayer = InputController.InputLayer.Listener;
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            tipsText.text = tipsTextStr[GameSettingMgr.singleton.language];
            continuesText.text = continuesStr[GameSettingMgr.singleton.language];
            // The displayed binding follows the joystick setting as read once at Start.
            if (GameSettingMgr.singleton.isUseJoystick)
            {
                keyInfo.SetInfo(ddSystem.inputMapping.GetJoystickInfo(InputController.KeyType.PickUp));
            }
            else
            {
                keyInfo.SetInfo(ddSystem.inputMapping.GetKeyInfo(InputController.KeyType.PickUp));
            }
            InputListeningSub.GetInstance().addObserver(this);
        }

        public void onNotify(ObEvent obEvent)
        {
            switch (obEvent.type)
            {
                case ObEventType.ButtomPressed:
                    // The event payload must be a boxed int; unboxing any other type, including a
                    // boxed KeyType, throws InvalidCastException.
                    InputController.KeyType key = (InputController.KeyType)(int)obEvent.obj;
                    ButtomPressed(key);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Protected and virtual, so a derived screen can override which keys it reacts to.
        /// </summary>
        protected virtual void ButtomPressed(InputController.KeyType key)
        {
            switch (key)
            {
                case InputController.KeyType.PickUp:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.click_button.ToString(), false);
                    uiMgr.sceneChange.transform.localPosition = new Vector3(0, 0, 0);
                    uiMgr.sceneChange.loadScene = SceneChange.LoadScene.MainMenu;
                    uiMgr.sceneChange.Cover();
                    break;
                default:
                    break;
            }
        }

        void OnDestroy()
        {
            ClearSelfFromSub();
        }
        /// <summary>
        /// Called from OnDestroy, so the input subject stops notifying a destroyed screen.
        /// </summary>
        public void ClearSelfFromSub()
        {
            InputListeningSub.GetInstance().removeObserver(this);
        }
    }
}
