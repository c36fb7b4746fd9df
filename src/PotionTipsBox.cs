/*
 * Shows a tip text at full white for showIntroTime seconds, then fades its alpha along a cosine
 * curve over hideIntroTime and parks the box off-screen. ShowTip fills the text and starts the
 * countdown, Update runs the hold and fade, and the caller sets the box's position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex
{
    public class PotionTipsBox : MonoBehaviour
    {
        private Text tip_text;

        private Vector3 farPos = new Vector3(-5000, 0, 0);

        private bool isShowIntro = false;

        private float showIntroTimer;
        private float showIntroTime = 3f;
        private float hideIntroTimer;
        private float hideIntroTime = 0.5f;
        // Use this for initialization
        void Start()
        {
            tip_text = transform.FindChild("tips_text").GetComponent<Text>();
        }

        // Update is called once per frame
        void Update()
        {
            if (isShowIntro)
            {
                //开始动
                showIntroTimer -= Time.deltaTime;
                // Once the hold countdown reaches zero, the fade timer runs.
                if (showIntroTimer <= 0)
                {
                    hideIntroTimer += Time.deltaTime;
                    if (hideIntroTimer >= hideIntroTime)
                    {
                        // Clamping makes the last frame use exactly t/T = 1, so alpha is cos(π/2),
                        // about 0.
                        hideIntroTimer = hideIntroTime;
                        isShowIntro = false;
                        this.transform.localPosition = farPos;
                    }
                    // The quarter cosine fades slowly at first: t=0 gives alpha 1, t=0.25 gives
                    // about 0.707, and t=0.5 gives about 0.
                    float alpha = Mathf.Cos(hideIntroTimer / hideIntroTime * Mathf.PI / 2f);
                    tip_text.color = new Color(1f, 1f, 1f, alpha);
                }

                
            }
        }

        public void ShowTip(string tip)
        {
            // Makes the text fully opaque again and restarts the hold countdown; it does not move
            // the box.
            tip_text.text = tip;
            tip_text.color = Color.white;
            isShowIntro = true;
            showIntroTimer = showIntroTime;
        }
    }
}
