/*
 * Represents one discovered server row. LanCoopUI's Update fills it through SetContent, and a
 * click copies its ip and client count into LanCoopUI so a later join knows which server to use.
 * clicked_img marks the chosen server, while selected_img marks the highlight.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex
{
    public class ServerUnitUI : MonoBehaviour
    {
        public Text name_text;
        public Text num_text;
        public Image clicked_img;
        public Image selected_img;
        private string ip;
        private int client_num;
        private UIMgr uiMgr;

        private void Start()
        {
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>() as UIMgr;
        }

        public void SetContent(string ip, string name, string num)
        {
            this.ip = ip;
            name_text.text = name;
            // A count of 0 is stored and shown as 1; int.Parse throws on text that is not a
            // number.
            if (num.Equals("0"))
            {
                num = "1";
            }
            client_num = int.Parse(num);
            num_text.text = num + " / 2";
        }

        public void OnClickItem()
        {
            uiMgr.lanCoopUI.server_ip = ip;
            uiMgr.lanCoopUI.server_client_num = client_num;
            uiMgr.lanCoopUI.HideOther();
            clicked_img.enabled = true;
        }

        public void BeSelected()
        {
            selected_img.enabled = true;
        }

        public void HideSelected()
        {
            selected_img.enabled = false;
        }

        public void Hide()
        {
            clicked_img.enabled = false;
        }
    }
}
