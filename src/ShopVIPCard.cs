/*
 * Makes the owner a VIP shopper: PickUp stores this card on the owner as vip_card. Callers use
 * Discount to price items and ShowTips and HideTips for the discount notice. The notice UI is
 * created under the game UI on the first ShowTips and reused after that.
 */
using UnityEngine;
using UnityEngine.Networking;
using Solvenex;

namespace Solvenex
{
    /// <summary>
    /// 商店 - VIP卡
    /// </summary>
	public class ShopVIPCard : PropTreasure
    {
        /// <summary>
        /// The percentage of the original price that is charged, not the amount taken off: 80 means
        /// paying 80%.
        /// </summary>
        public int discount_percent = 80;
        public GameObject disCountTips_prefab;

        private DiscountCardEffect disCountTips;

        UIMgr uiMgr;

        protected override void Start()
        {
            base.Start();
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
        }

        protected override void PickUp()
        {
            base.PickUp();
            props.owner.vip_card = this;
        }

        /// <summary>
        /// 打折
        /// </summary>
        /// <param name="price"></param>
        /// <returns></returns>
        public int Discount(int price)
        {
            float new_price = (float)price * (float)discount_percent / 100.0f;
            // Mathf.RoundToInt sends .5 to the even neighbour: price 13 at 50% gives 6.5, which
            // becomes 6, and price 15 at 50% gives 7.5, which becomes 8.
            int n = Mathf.RoundToInt(new_price);
            return n;
        }

        /// <summary>
        /// 显示打折提示
        /// </summary>
        public void ShowTips(int price) {
            if (null != disCountTips)
            {
                disCountTips.Show(price);
            }
            else
            {
                GameObject d_card = Instantiate(disCountTips_prefab);
                d_card.transform.SetParent(uiMgr.gameUI.transform);
                d_card.transform.localScale = Vector3.one;
                // As the first child of the game UI, the notice is drawn before its siblings.
                d_card.transform.SetSiblingIndex(0);
                disCountTips = d_card.GetComponent<DiscountCardEffect>();
                // Its owner is set to the player's tip object before the first Show.
                disCountTips.owner = props.owner.tip;
                disCountTips.Show(price);
            }
        }

        /// <summary>
        /// 隐藏打折提示
        /// </summary>
        public void HideTips()
        {
            if (null != disCountTips)
            {
                disCountTips.Hide();
            }
        }


        #region UNET
        // ----- SyncVar -----

        void UNetVersion()
        {
        }

        // ----- SyncList -----

        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool dirty = false;

            return dirty | base.OnSerialize(writer, forceAll);
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }

        #endregion
    }
}
