/*
 * Shows a price label that, while shown, follows its owner every frame. It maps the owner's world
 * position to screen space through the main camera and back to world space through the UI camera.
 * Hiding parks it far off-screen.
 */
using UnityEngine;

namespace Solvenex
{
    public class DiscountCardEffect : MonoBehaviour
    {


        bool isShow = false;
        Vector3 farPos = new Vector3(10000, 10000, 10000);

        /// <summary>
        /// Must be set before Show, since Update dereferences it every frame while shown.
        /// </summary>
        [System.NonSerialized]
        public Transform owner;
        UIMgr uiMgr;

        public UnityEngine.UI.Text price_text;


        void Start()
        {
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
        }

        void Update()
        {
            if (!isShow)
            {
                return;
            }
            Vector3 pos = Camera.main.WorldToScreenPoint(owner.position);
            Vector3 right_pos = uiMgr.uiCamera.ScreenToWorldPoint(pos);
            this.transform.position = right_pos;
        }

        public void Hide()
        {
            isShow = false;
            // Sets localPosition rather than position, so the parking spot is relative to the
            // parent.
            this.transform.localPosition = farPos;
        }

        public void Show(int price)
        {
            isShow = true;
            // Show does not move the label; the next Update does. Example: price 25 displays
            // "$25".
            this.price_text.text = "$" + price.ToString();
        }
    }
}
