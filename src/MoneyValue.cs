/*
 * A floating money label that tracks a world target on the UI. Init attaches a drop effect to the
 * target, places the label's parent at the target's projected position, and picks a left or right
 * drop animation and a signed text. Update keeps the parent over the target each frame: it
 * projects through the main camera to the screen, then through the UI camera back to world space.
 * This continues until DestroySelf clears the target and hides the parent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace Solvenex
{
    public class MoneyValue : MonoBehaviour
    {
        UIMgr uiMgr;
        DDSystem ddSystem;
        public Transform target;
        void Awake()
        {
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        }

        void Update()
        {
            if (null != target)
            {
                Vector3 screenHigh = Camera.main.WorldToScreenPoint(target.position);
                Vector3 uiHigh = uiMgr.uiCamera.ScreenToWorldPoint(screenHigh);
                transform.parent.position = uiHigh;
            }
        }

        public void Init(int damage, int dir, Transform target)
        {
            this.target = target;
            Vector3 HighMonster = target.position;
            GameObject dropMoney_effect = ddSystem.effectsMgr.getEffectByName("dropMoney_effect");
            dropMoney_effect.transform.parent = target.FindChild("noumenon");

            dropMoney_effect.transform.position = target.position;

            Vector3 screenHigh = Camera.main.WorldToScreenPoint(HighMonster);
            Vector3 uiHigh = uiMgr.uiCamera.ScreenToWorldPoint(screenHigh);
            uiHigh.z = 0;
            transform.parent.position = uiHigh;
            Animator anim = GetComponent<Animator>();
            if (dir > 0)
            {
                anim.Play("drop_money_right", 0, 0);
            }
            else
            {
                anim.Play("drop_money_left", 0, 0);
            }
            // Positive amounts show a plus sign. Zero and negative amounts show a minus with the
            // absolute value, so -15 becomes "-$15" and 0 becomes "-$0".
            if (damage > 0)
            {
                gameObject.transform.GetComponent<Text>().text = "+$" + damage;
            }
            else
            {
                gameObject.transform.GetComponent<Text>().text = "-$" + (-damage);
            }
        }
        public void DestroySelf()
        {
            target = null;
            transform.parent.gameObject.SetActive(false);
        }
    }
}
