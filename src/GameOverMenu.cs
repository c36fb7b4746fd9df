/*
 * Detects when every hero is finished, then runs the game-over sequence: saves data, localizes the
 * menu images and key prompt, stops music, and over a coroutine blurs the camera, hides the
 * in-game UI and plays the game-over animation. The panel stays off-screen at farPos until
 * ShowMenuByAnim slides it up to tarPos. Only the end of that slide switches the input layer to
 * OverMenu, which MouseClick relies on. Confirming sets the input layer to IGNORE before asking
 * the local player to restart, so one press leads to at most one restart call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Solvenex
{
    public class GameOverMenu : MonoBehaviour
    {
        /// <summary>
        /// tarPos is where the slide-in stops and farPos keeps the panel out of view; only y
        /// differs between them.
        /// </summary>
        Vector3 tarPos = new Vector3(0, -100, 0);
        Vector3 farPos = new Vector3(0, -744, 0);
        public List<GameObject> menuList;
        public List<Sprite> menu_sprite_list;

        private int m_index;
        private int menu_count;
        private DDSystem ddSystem;
        private UIMgr uiMgr;

        /// <summary>
        /// Acts as an armed flag: while true, Update re-checks the heroes each frame. Firing
        /// GameOver clears it, so the check stops until something sets it true again.
        /// </summary>
        [System.NonSerialized]
        public bool isGameOver = true;
        /// <summary>
        /// Slide speed in local units per second; the 644 units from farPos to tarPos take about
        /// 1.7 seconds.
        /// </summary>
        float moveSpeed = 380;

        // Use this for initialization
        void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            menu_count = menuList.Count;
            ResetMenu();
            isGameOver = true;
        }

        // Update is called once per frame
        void Update()
        {
            // With no heroes the loop below would leave the flag true and fire GameOver at once,
            // so an empty list is skipped.
            if (ddSystem.heros.Count <= 0) return;
            if (!isGameOver) return;
            foreach (Hero h in ddSystem.heros)
            {
                // One hero that is unborn, still alive or not yet flagged as game over is enough
                // to cancel this frame's trigger.
                if (!h.isBorn || h.isAlive || !h.isGameOver)
                {
                    isGameOver = false;
                }
            }

            if (isGameOver)
            {
                isGameOver = false;
                GameOver();
            }
            else
            {
                // Re-arm so the next frame checks again.
                isGameOver = true;
            }
        }

        public void GameOver()
        {
            transform.localPosition = farPos;
            ddSystem.gameDataMgr.SaveData();
            for (int i = 0; i < menu_count; i++)
            {
                // The language enum is cast to an index, so menu_sprite_list must be ordered to
                // match GameLanguage values; every menu entry gets the same sprite.
                menuList[i].GetComponent<Image>().sprite = menu_sprite_list[(int)GameSettingMgr.singleton.language];
                menuList[i].GetComponent<Image>().SetNativeSize();
                if (GameSettingMgr.singleton.isUseJoystick)
                {
                    // The prompt shows the binding for PickUp, the key HandleInput confirms with.
                    menuList[i].GetComponentInChildren<KeySpriteUI>().SetInfo(ddSystem.inputMapping.GetJoystickInfo(InputController.KeyType.PickUp));
                }
                else
                {
                    menuList[i].GetComponentInChildren<KeySpriteUI>().SetInfo(ddSystem.inputMapping.GetKeyInfo(InputController.KeyType.PickUp));
                }
            }
            ddSystem.audioMgr.StopBkgMusic();
            StartCoroutine(DelayOver());
        }

        IEnumerator DelayOver()
        {
            // Input is blocked from the start because the steps below span three seconds and the
            // menu is not usable yet.
            ddSystem.inputCtrl.inputLayer = InputController.InputLayer.IGNORE;
            yield return new WaitForSeconds(1);
            // BroadcastMessage calls blurCamera on the main camera object and its children.
            Camera.main.BroadcastMessage("blurCamera", true);
            uiMgr.bossUICtrl.gameObject.SetActive(false);
            uiMgr.gameUI.Hide();
            uiMgr.bloodEdg.Hide();
            uiMgr.tipBoxMgr.HideAll();
            yield return new WaitForSeconds(2);
            uiMgr.gameOverAnim.gameObject.SetActive(true);
            uiMgr.gameOverAnim.Show();
            foreach (Hero h in ddSystem.heros)
            {
                h.transform.parent = ddSystem.transform;
            }
        }

        public void HandleInput(InputController.KeyType input)
        {
            switch (input)
            {
                case InputController.KeyType.PickUp:
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.click_button.ToString());
                    ComfirmItem();
                    break;
            }
        }

        private void ReStartGame()
        {
            ddSystem.GetLocalPlayer().CallCmdRestart();
        }


        void ResetMenu()
        {
            m_index = 0;
            ShowSelectItem();
        }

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
            // prevent other input
            ddSystem.inputCtrl.inputLayer = InputController.InputLayer.IGNORE;
            // Only index 0 has an action; any other index still leaves input blocked.
            switch (m_index)
            {
                case 0:
                    ReStartGame();
                    break;
            }
        }

        public void ShowMenuByAnim()
        {
            StartCoroutine(ShowAnim(tarPos, true));
        }

        public void MouseClick(int index)
        {
            // OverMenu is set only when ShowAnim finishes the slide-in, so clicks during the slide
            // or after a confirm are ignored.
            if (ddSystem.inputCtrl.inputLayer != InputController.InputLayer.OverMenu)
            {
                return;
            }
            m_index = index;
            ComfirmItem();
        }

        public void Hide()
        {
            transform.localPosition = farPos;
        }

        IEnumerator ShowAnim(Vector3 endPos, bool isShow)
        {
            Vector3 currentPos = transform.localPosition;
            float speed = moveSpeed;
            // Direction comes from the start position: from farPos (y -744) to tarPos (y -100) the
            // speed stays +380, moving up.
            if (currentPos.y > endPos.y)
            {
                speed = -moveSpeed;
            }
            while (true)
            {
                currentPos = transform.localPosition;
                // The position is not clamped to endPos, so the last step can pass it by up to one
                // frame's movement.
                currentPos.y += speed * Time.deltaTime;
                transform.localPosition = currentPos;
                if (isShow)
                {
                    if (currentPos.y >= endPos.y)
                    {
                        // Opening input only here keeps the menu closed to input until the panel
                        // has fully arrived.
                        ddSystem.inputCtrl.inputLayer = InputController.InputLayer.OverMenu;
                        break;
                    }
                }
                else if (currentPos.y <= endPos.y)
                {
                    break;
                }
                // Yields once per frame, so Time.deltaTime drives each step.
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
