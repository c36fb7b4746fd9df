/*
 * Sends a potion tip to one of two child tip boxes and moves that box to the left or right bottom
 * corner. When GameSettingMgr's type_list holds one entry, the first box on the left always takes
 * the tip.
 */
using UnityEngine;

namespace Solvenex
{
    public class PotionTipsMgr : MonoBehaviour
    {
        private PotionTipsBox tipBox_1;
        private PotionTipsBox tipBox_2;

        Vector3 left_pos = new Vector3(-770f, -368f, 0f);
        Vector3 right_pos = new Vector3(660f, -368f, 0f);
        // Use this for initialization
        void Start()
        {
            tipBox_1 = transform.GetChild(0).GetComponent<PotionTipsBox>();
            tipBox_2 = transform.GetChild(1).GetComponent<PotionTipsBox>();
        }

        public void ShowTips(Hero h,string tips)
        {
            // With several entries, player 0 gets the left box and player 1 the right; any other
            // PlayerIndex gets no tip.
            if (GameSettingMgr.singleton.type_list.Count > 1)
            {
                if (h.PlayerIndex == 0)
                {
                    tipBox_1.ShowTip(tips);
                    tipBox_1.transform.localPosition = left_pos;
                }
                else if (h.PlayerIndex == 1)
                {
                    tipBox_2.ShowTip(tips);
                    tipBox_2.transform.localPosition = right_pos;
                }
            }
            else
            {
                tipBox_1.ShowTip(tips);
                tipBox_1.transform.localPosition = left_pos;
            }
        }
    }
}
