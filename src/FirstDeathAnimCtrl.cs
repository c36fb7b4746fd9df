using UnityEngine;
using System.Collections;

namespace Solvenex
{
    /// <summary>
    /// The scene object "firstDeathAnim" of the talent scene. After a player's first death,
    /// GeniusSceneCtrl plays it instead of opening the talent screen: its pictures, hidden until then,
    /// show for showTime seconds, then it hides and the talent screen opens.
    /// </summary>
    public class FirstDeathAnimCtrl : MonoBehaviour
    {
        public float showTime = 3f;

        public void PlayAnim()
        {
            foreach (Transform child in transform)
                child.gameObject.SetActive(true);
            StartCoroutine(ShowGeniusAfterAnim());
        }

        IEnumerator ShowGeniusAfterAnim()
        {
            UIMgr uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            DDSystem ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            uiMgr.sceneChange.UnCover();
            yield return new WaitForSeconds(showTime);
            ddSystem.inputCtrl.inputLayer = InputController.InputLayer.GeniusUI;
            uiMgr.geniusUI.Show();
            gameObject.SetActive(false);
        }
    }
}
