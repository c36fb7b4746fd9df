/*
 * At Start, looks up the UI root and switches its offline screen object on.
 */
using UnityEngine;

namespace Solvenex
{
    public class OffLineCtrl : MonoBehaviour
    {
        UIMgr uiMgr;
        void Start()
        {
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            uiMgr.offLineUI.gameObject.SetActive(true);

        }

    }
}
