using UnityEngine;
using System.Collections;

namespace Solvenex
{
    /// <summary>
    /// The "game over" banner under Menu_Canvas. GameOverMenu activates it and calls Show; once it
    /// has been on screen for showTime seconds, it gives way to the game-over menu, which slides in.
    /// </summary>
    public class GameOverAnim : MonoBehaviour
    {
        public float showTime = 2f;

        public void Show()
        {
            StartCoroutine(ShowMenuAfterAnim());
        }

        IEnumerator ShowMenuAfterAnim()
        {
            yield return new WaitForSeconds(showTime);
            GameObject.Find("UI_Root").GetComponent<UIMgr>().gameOverMenu.ShowMenuByAnim();
            gameObject.SetActive(false);
        }
    }
}
