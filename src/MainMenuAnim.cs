/*
 * Plays the opening menu animation with a 0.1 second cross-fade at Start. ShowMainMenu and
 * HideMainMenu forward to the main menu's slide methods.
 */
using UnityEngine;
namespace Solvenex
{
    public class MainMenuAnim : MonoBehaviour
    {
        private Animator animator;
        private UIMgr uiMgr;

        void Start()
        {
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            animator = GetComponent<Animator>();
            OpenAnim();
        }

        void ShowMainMenu()
        {
            uiMgr.mainMenu.ShowMenuByAnim();
        }

        void HideMainMenu()
        {
            uiMgr.mainMenu.HideMenuByAnim();
        }

        public void OpenAnim()
        {
            animator.CrossFade("mainMenuStartAnim", 0.1f);
        }
    }
}
