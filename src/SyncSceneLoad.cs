/*
 * Boot scene: plays the studio logo animation, sets quality level 3, starts loading MainMenu
 * asynchronously with activation held back, and asks ResolutionMgr for the best resolution.
 * LoadAnimEnd replaces the logo with the loading animation and starts a 2 s timer. Once that runs
 * out, Update allows the loaded scene to activate. SetResolution is a coroutine that forces a 16:9
 * full-screen size.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

namespace Solvenex
{
    public class SyncSceneLoad : MonoBehaviour
    {
        public GameObject loading;
        public GameObject loading_anim;

        AsyncOperation async;
        void Start()
        {
            loading_anim.GetComponent<Animator>().CrossFade("studioLogo", 0.1f);
            QualitySettings.SetQualityLevel(3);
            async = SceneManager.LoadSceneAsync("MainMenu");
            // The scene keeps loading in the background but does not switch until this is set back
            // to true in Update.
            async.allowSceneActivation = false;
            GameObject.Find("ResolutionMgr").GetComponent<ResolutionMgr>().ChangeToBestResolution();
        }

        IEnumerator SetResolution()
        {
            Screen.SetResolution(3840, 2160, true);

            // Four frames pass before Screen.width and Screen.height are read.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            int manualHeight;
            int manualWidth;
            // With a positive width and height the first branch applies: height becomes 9/16 of
            // width, e.g. 1920 wide gives 1080.
            if (System.Convert.ToSingle(Screen.height) / Screen.width > 0)
            {
                manualHeight = Mathf.RoundToInt(9.0f / 16.0f * Screen.width);
                manualWidth = Screen.width;
            }
            else
            {
                manualHeight = Screen.height;
                manualWidth = Mathf.RoundToInt(16.0f / 9.0f * Screen.height);
            }

            Screen.SetResolution(manualWidth, manualHeight, true);
        }

        private bool isCanLoadScene = false;
        private float loadingTimer = 0;

        // Update is called once per frame
        void Update()
        {
            if (isCanLoadScene)
            {
                // Counts the 2 s set by LoadAnimEnd; isCanLoadScene is cleared so activation is
                // requested only once.
                loadingTimer -= Time.deltaTime;
                if (loadingTimer <= 0)
                {
                    isCanLoadScene = false;
                    async.allowSceneActivation = true;
                }
            }
        }

        void LoadAnimEnd()
        {
            // The logo is moved to (1000, 1000) rather than deactivated, and the loading object is
            // activated and played.
            loading_anim.transform.localPosition = new Vector3(1000, 1000, 0);
            loading.SetActive(true);
            loading.GetComponent<Animator>().Play("loading");
            loadingTimer = 2.0f;
            isCanLoadScene = true;
        }
    }
}
