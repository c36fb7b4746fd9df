using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    /// <summary>
    /// The screen shown when the final room is cleared: the game HUD goes away and the ending
    /// banner and this menu come up; after back_to_menu_time the game goes back to the main menu,
    /// the way the pause menu leaves a game (the host stops; a client disconnects).
    /// </summary>
    public class ClearOverMenu : MonoBehaviour
    {
        public float back_to_menu_time = 8f;

        public void ShowClearOverAnim()
        {
            UIMgr uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            uiMgr.gameUI.Hide();
            uiMgr.clearOverAnim.gameObject.SetActive(true);
            gameObject.SetActive(true);
            StartCoroutine(BackToMainMenu(uiMgr));
        }

        IEnumerator BackToMainMenu(UIMgr uiMgr)
        {
            yield return new WaitForSeconds(back_to_menu_time);
            if (NetworkServer.active)
            {
                uiMgr.sceneChange.loadScene = SceneChange.LoadScene.MainMenuOnServer;
            }
            else
            {
                uiMgr.sceneChange.loadScene = SceneChange.LoadScene.MainMenu;
                NetworkManager.singleton.client.Disconnect();
            }
            uiMgr.sceneChange.Cover();
        }
    }
}
