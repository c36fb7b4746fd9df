using UnityEngine;

namespace Solvenex
{
    /// <summary>
    /// The screen shown when the final room is cleared: the game HUD goes away and the ending
    /// banner and this menu come up.
    /// </summary>
    public class ClearOverMenu : MonoBehaviour
    {
        public void ShowClearOverAnim()
        {
            UIMgr uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            uiMgr.gameUI.Hide();
            uiMgr.clearOverAnim.gameObject.SetActive(true);
            gameObject.SetActive(true);
        }
    }
}
