/*
 * Runs a merchant NPC that sells one random item per purchase through a staged dialog. Each call
 * to Talking is one player press: when the dialog box has finished, the current state moves
 * forward, then the handler for that state shows a line or ends it early. The choice step shows a
 * yes/no panel, toggled with up or down. Confirming with enough money plays the buy lines, then
 * sends a command that reaches the server's Interaction. The server takes the price from the bag,
 * tells clients to move to the next price, and drops an item chosen by weight. EndTalking and
 * InterruptTalking put the state back so the NPC can be talked to again.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Solvenex
{
    /// <summary>
    /// 猫的的商人NPC
    /// </summary>
    public class CattinessMerchantNpcFunction : NpcFunction
    {

        /// <summary>
        /// Localized lines for the first meeting. m_firstMeetIndex points to the next line to show.
        /// </summary>
        public List<DictionaryOfGameLanguageAndString> m_firstMeetDialog;

        int m_firstMeetIndex = 0;

        /// <summary>
        /// Localized lines played after the player confirms a purchase. The index is reset to 0
        /// when they finish or the talk is interrupted.
        /// </summary>
        public List<DictionaryOfGameLanguageAndString> m_buyItemDialog;

        int m_buyItemIndex = 0;

        public DictionaryOfGameLanguageAndString m_notEnoughMoneyDialog;

        public DictionaryOfGameLanguageAndString m_refuseDialog;

        /// <summary>
        /// Format string for the question, with the current price put in at {0}.
        /// </summary>
        public DictionaryOfGameLanguageAndString m_choiceDiaolog;

        /// <summary>
        /// Needs at least two entries: index 0 is the confirm option and index 1 is refuse.
        /// </summary>
        public List<DictionaryOfGameLanguageAndString> m_selectionDialog;

        public GameObject choiceObj;

        /// <summary>
        /// Price by purchase count. m_priceIndex grows by one per purchase, and past the end the
        /// last price repeats.
        /// </summary>
        public List<int> m_itemPriceList;

        int m_priceIndex = 0;

        bool m_confirm = false;

        /// <summary>
        /// Set once the question line has been shown or skipped, so the next press opens the choice
        /// panel.
        /// </summary>
        bool endChoiceDialog = false;

        /// <summary>
        /// True while the choice panel is showing. HandleInput and Update check it.
        /// </summary>
        bool isEndChoice = false;

        /// <summary>
        /// Marks that the question was actually started, so a finished dialog box in ChoiceTalk
        /// means the question is done.
        /// </summary>
        bool isHadChoiceDialog = false;

        GameObject newChoiceObj;

        /// <summary>
        /// 掉落药水的概率
        /// </summary>
        public int drop_potion_prob = 20;
        /// <summary>
        /// 掉落补给品的概率
        /// </summary>
        public int drop_supply_prob = 20;
        /// <summary>
        /// 掉落普通被动的概率
        /// </summary>
        public int drop_passive_common_prob = 30;
        /// <summary>
        /// 掉落宝藏被动的概率
        /// </summary>
        public int drop_passive_treature_prob = 30;
        /// <summary>
        /// 掉落装备的概率
        /// </summary>
        public int drop_equip_prob = 50;
        /// <summary>
        /// 掉落主动的概率
        /// </summary>
        public int drop_active_props_prob = 20;
        /// <summary>
        /// 掉落物品等级的Condition
        /// </summary>
        private ConditionLevel item_condition = ConditionLevel.StageLevel;

        //对话状态
        enum TalkingState
        {
            FirstMeetTalk,
            ChoiceTalk,         //选择对话
            NotEnoughMoneyTalk, //没有足够的钱的对话
            BuyItemTalk,        //购买物品的对话
            RefuseTalk,         //拒绝购买物品的对话
            EndTalk,            //可结束对话
        }

        TalkingState m_currentState = TalkingState.FirstMeetTalk;
        /// <summary>
        /// The state restored by EndTalking. After the first meeting or a finished branch it is
        /// ChoiceTalk, so later talks start at the question.
        /// </summary>
        TalkingState m_lastState = TalkingState.FirstMeetTalk;

        public string NextFirstMeetSentence()
        {
            // Moves the index forward. Callers check IsEndFirstMeetDialog first, so the index
            // stays within bounds.
            return m_firstMeetDialog[m_firstMeetIndex++][GameSettingMgr.singleton.language];
        }

        public bool IsEndFirstMeetDialog()
        {
            if (m_firstMeetIndex >= m_firstMeetDialog.Count)
            {
                return true;
            }
            return false;
        }

        public bool IsHasFirstMeetDialog()
        {
            return m_firstMeetDialog.Count > 0;
        }

        public string NextBuyItemSentence()
        {
            return m_buyItemDialog[m_buyItemIndex++][GameSettingMgr.singleton.language];
        }

        public bool IsEndBuyItemDialog()
        {
            if (m_buyItemIndex >= m_buyItemDialog.Count)
            {
                return true;
            }
            return false;
        }

        public bool IsHasBuyItemDialog()
        {
            return m_buyItemDialog.Count > 0;
        }
        public override void Awake()
        {
            base.Awake();
        }
        public override void Start()
        {

            base.Start();
            if (ddSystem.stageCtrl.level == StageLevel.Level0) {
                item_condition = ConditionLevel.StageLevel;
            } else {
                item_condition = ConditionLevel.NextStageLevel;
            }

            // With no first-meeting lines, the merchant goes straight to the question.
            if (!IsHasFirstMeetDialog())
            {
                m_currentState = TalkingState.ChoiceTalk;
            }
        }
        public override bool Talking(bool isNeedTurn = false) {
            if (null == focus_hero && focus_hero_netId != NetworkInstanceId.Invalid) {
                focus_hero = ClientScene.objects[focus_hero_netId].GetComponent<Hero>();
            }

            npc.m_isTalking = true;
            // States only move forward once the box has shown its whole line. While a line is
            // still typing, the handler below just finishes it.
            if (null != npc.dialogBox && npc.dialogBox.isTalkingEnd) {
                //选择是否购买物品时，对话已经结束，说明询问已经结束
                if (m_currentState == TalkingState.ChoiceTalk && isHadChoiceDialog)
                {
                    endChoiceDialog = true;
                }

                if (m_currentState == TalkingState.ChoiceTalk && isHadChoiceDialog) {
                    endChoiceDialog = true;
                }
                //拒绝购买的对话
                if (m_currentState == TalkingState.RefuseTalk) {
                    m_lastState = TalkingState.ChoiceTalk;
                    m_currentState = TalkingState.EndTalk;
                }
                //金钱不足的对话
                if (m_currentState == TalkingState.NotEnoughMoneyTalk) {
                    m_lastState = TalkingState.ChoiceTalk;
                    m_currentState = TalkingState.EndTalk;
                }

                // After the last buy line, the talk ends and the purchase is requested.
                if (IsEndBuyItemDialog() && m_currentState == TalkingState.BuyItemTalk) {
                    //结束商人的对话,
                    m_buyItemIndex = 0;
                    m_currentState = TalkingState.EndTalk;
                    m_lastState = TalkingState.ChoiceTalk;
                    //购买物品
                    focus_hero.CallCmdInteractionWithNpc();
                }

                //对话节点是否结束
                if (m_currentState == TalkingState.ChoiceTalk && isEndChoice) {
                    HideChoiceDialog();
                    if (m_confirm) {
                        // This money check only picks the reply line. BuyItem checks the money
                        // again on the server.
                        if (ddSystem.bagMgr.GetBagSystem(focus_hero.gameObject.name).GetMoney() < GetPrice()) {
                            //钱不足以支付
                            m_currentState = TalkingState.NotEnoughMoneyTalk;
                        }
                        else {
                            m_currentState = TalkingState.BuyItemTalk;
                        }
                    }
                    else {
                        m_currentState = TalkingState.RefuseTalk;
                    }
                }

                //第一次遇见
                if (IsEndFirstMeetDialog() && TalkingState.FirstMeetTalk == m_currentState)
                {

                    //改为选择谈话还是购买
                    m_currentState = TalkingState.ChoiceTalk;
                    m_lastState = TalkingState.ChoiceTalk;
                }
            }

            // Runs the handler for the state that holds after the moves above.
            switch (m_currentState)
            {
                //第一次见面的对话
                case TalkingState.FirstMeetTalk:
                    FirstMeetTalking(isNeedTurn);
                    break;
                //选择对话
                case TalkingState.ChoiceTalk:
                    ChoiceTalking(isNeedTurn);
                    break;
                //拒绝购买
                case TalkingState.RefuseTalk:
                    RefuseTalking(isNeedTurn);
                    break;
                //购买物品
                case TalkingState.BuyItemTalk:
                    BuyItemTalking(isNeedTurn);
                    break;

                case TalkingState.NotEnoughMoneyTalk:
                    NotEnoughMoneyTalking(isNeedTurn);
                    break;

                case TalkingState.EndTalk:
                    EndTalking();
                    break;

            }

            return true;
        }

        /// <summary>
        /// 第一次见面对话
        /// </summary>
        /// <param name="isNeedTurn"></param>
        private void FirstMeetTalking(bool isNeedTurn = false)
        {
            // Keeps going while lines remain, or while the last line is still typing. A press on a
            // typing line finishes it instead of moving on.
            if (false == IsEndFirstMeetDialog() ||
                    (IsEndFirstMeetDialog() && false == npc.dialogBox.isTalkingEnd)) {
                if (null == npc.dialogBox) {
                    npc.Talking(NextFirstMeetSentence(), false, focus_hero.isUseJoystick, isNeedTurn);
                }
                else if (true == npc.dialogBox.isTalkingEnd) {
                    npc.Talking(NextFirstMeetSentence(), false, focus_hero.isUseJoystick, isNeedTurn);

                }
                else {
                    npc.dialogBox.EndTaking();
                }
            }
        }

        private void RefuseTalking(bool isNeedTurn = false)
        {
            // The first press shows the line. A press while it is still typing finishes it and
            // sets EndTalk.
            if (npc.dialogBox.isTalkingEnd)
            {
                npc.Talking(m_refuseDialog[GameSettingMgr.singleton.language], false, focus_hero.isUseJoystick, isNeedTurn);
            }
            else
            {
                npc.dialogBox.EndTaking(); 
                m_currentState = TalkingState.EndTalk;
            }
        }

        private void NotEnoughMoneyTalking(bool isNeedTurn = false)
        {
            if (npc.dialogBox.isTalkingEnd)
            {
                npc.Talking(m_notEnoughMoneyDialog[GameSettingMgr.singleton.language], false, focus_hero.isUseJoystick, isNeedTurn);
            }
            else
            {
                npc.dialogBox.EndTaking(); 
                m_currentState = TalkingState.EndTalk;
            }
        }

        private void BuyItemTalking(bool isNeedTurn = false)
        {
            if (false == IsEndBuyItemDialog() ||
                    (IsEndBuyItemDialog() && false == npc.dialogBox.isTalkingEnd)) {
                if (null == npc.dialogBox) {
                    npc.Talking(NextBuyItemSentence(), false, focus_hero.isUseJoystick, isNeedTurn);
                }
                else if (true == npc.dialogBox.isTalkingEnd) {
                    npc.Talking(NextBuyItemSentence(), false, focus_hero.isUseJoystick, isNeedTurn);
                }
                else {
                    npc.dialogBox.EndTaking();
                }
            }
        }

        private void ChoiceTalking(bool isNeedTurn = false)
        {
            // The first press shows the question with the price filled in. A press while it is
            // typing finishes it at once and opens the panel on the next press.
            if (!endChoiceDialog) {
                isHadChoiceDialog = true;
                if (null == npc.dialogBox || npc.dialogBox.isTalkingEnd) {
                    npc.Talking(string.Format(m_choiceDiaolog[GameSettingMgr.singleton.language], GetPrice()),
                                false, focus_hero.isUseJoystick,
                                isNeedTurn);
                }
                else {
                    npc.dialogBox.EndTaking();
                    endChoiceDialog = true;
                }
            }
            else {
                //触发选择节点
                endChoiceDialog = true;
                ShowChoiceDialog();
                isEndChoice = true;
            }
        }
    
        /// <summary>
        /// 显示选择对话框
        /// </summary>
        private void ShowChoiceDialog()
        {
            // Created once and then reused. HideChoiceDialog moves it off-screen instead of
            // destroying it.
            if (null == newChoiceObj) {
                newChoiceObj = GameObject.Instantiate(choiceObj);
                newChoiceObj.transform.SetParent(uiMgr.transform);
                newChoiceObj.transform.localScale = Vector3.one;
                newChoiceObj.transform.localPosition = Vector3.zero;
                newChoiceObj.transform.SetSiblingIndex(0);
            }

            Text buttomText_1 = newChoiceObj.transform.FindChild("select_text_0").GetComponent<Text>();
            Text buttomText_2 = newChoiceObj.transform.FindChild("select_text_1").GetComponent<Text>();

            buttomText_1.text = m_selectionDialog[0][GameSettingMgr.singleton.language];
            buttomText_2.text = m_selectionDialog[1][GameSettingMgr.singleton.language];

            // Only these two languages change the font style; others keep the prefab's style.
            switch (GameSettingMgr.singleton.language)
            {
                case GameLanguage.SimplifiedChinese:
                    buttomText_1.fontStyle = FontStyle.Bold;
                    buttomText_2.fontStyle = FontStyle.Bold;
                    break;
                case GameLanguage.English:
                    buttomText_1.fontStyle = FontStyle.Normal;
                    buttomText_2.fontStyle = FontStyle.Normal;
                    break;
            }

            // Highlights the option that matches the current m_confirm, which is false at first,
            // so refuse starts highlighted.
            SelectChange();

            // Turns the NPC's tip position from the world camera into UI camera space, so the
            // panel appears over the NPC.
            Vector3 screenPos = Camera.main.WorldToScreenPoint(npc.tip.position);
            Vector3 uiPos = uiMgr.uiCamera.ScreenToWorldPoint(screenPos);
            uiPos.z = 0;
            newChoiceObj.transform.position = uiPos;

            // Closes the dialog box so the panel is the only thing showing while the choice is
            // made.
            npc.EndTalking();
        }

        private void SelectChange()
        {
            if (null != newChoiceObj) {
                Transform colleges = newChoiceObj.transform.FindChild("select_text_0");
                Transform drop = newChoiceObj.transform.FindChild("select_text_1");


                // When m_confirm is true, the first option gets the box and arrow; otherwise the
                // second one does.
                if (m_confirm) {
                    colleges.FindChild("selectBox").gameObject.SetActive(true);
                    colleges.FindChild("selectArrow").gameObject.SetActive(true);
                    drop.FindChild("selectBox").gameObject.SetActive(false);
                    drop.FindChild("selectArrow").gameObject.SetActive(false);
                }
                else {
                    colleges.FindChild("selectBox").gameObject.SetActive(false);
                    colleges.FindChild("selectArrow").gameObject.SetActive(false);
                    drop.FindChild("selectBox").gameObject.SetActive(true);
                    drop.FindChild("selectArrow").gameObject.SetActive(true);
                }
            }
        }

        private void HideChoiceDialog()
        {
            if (null != newChoiceObj) {
                isEndChoice = false;
                // Hidden by moving it to (5000, 5000) rather than turning it off, and clearing
                // isEndChoice stops Update from moving it back.
                newChoiceObj.transform.localPosition = new Vector3(5000, 5000, 0);
            }
        }
        /// <summary>
        /// 处理输入
        /// </summary>
        /// <param name="key"></param>
        public override void HandleInput(InputController.KeyType key)
        {
            switch (key)
            {
                case InputController.KeyType.Down:
                case InputController.KeyType.Up:
                    // With two options, both up and down just flip the choice, and only while the
                    // panel is showing.
                    if (isEndChoice) {
                        m_confirm = !m_confirm;
                        SelectChange();
                    }
                    break;
                default:
                    break;
            }
        }

        public override void EndTalking()
        {
            npc.m_isTalking = false;
            base.EndTalking();
            isHadChoiceDialog = false;
            endChoiceDialog = false;
            isEndChoice = false;
            // Goes back to m_lastState and clears the choice flags, so the next talk starts again
            // at the question.
            m_currentState = m_lastState;
            m_confirm = false;
        }

        /// <summary>
        /// 交互逻辑
        /// </summary>
        /// <param name="hero_id">交互英雄的Id</param>
        [Server]
        public override void Interaction(NetworkInstanceId hero_id)
        {
            base.Interaction(hero_id);
            // Bags are looked up by the hero object's name, the same key Talking uses.
            string playerName = ClientScene.objects[hero_id].gameObject.name;
            //交互购买物品
            BuyItem(playerName);
        }

        [Server]
        private void BuyItem(string playerName) {
            BagSystem bg = ddSystem.bagMgr.GetBagSystem(playerName);
            int playerMoney = bg.GetMoney();
            // If the money check fails here, nothing is charged or dropped.
            if (GetPrice() <= playerMoney) {
                //买得起
                bg.CallRpcSetMoney(-GetPrice(), true);
                // Moves the price index forward on clients, so the next GetPrice returns the next
                // price.
                CallRpcBuyItem();
                int totalProb = drop_potion_prob + drop_supply_prob + drop_passive_common_prob + drop_passive_treature_prob + drop_equip_prob + drop_active_props_prob;

                // Example with the defaults: rand 45 falls in 40 to 69, so common props drop. 100
                // to 149 drops equipment, and 150 to 169 drops active props.
                int rand = UnityEngine.Random.Range(0, totalProb);
                if (rand < drop_potion_prob) {
                    //药水drop
                    ddSystem.itemDropSys.potion_dropSys.GetPotion(this.transform.localPosition);
                }
                else if (rand < drop_potion_prob + drop_supply_prob) {
                    //补给品品
                    ddSystem.itemDropSys.supply_dropSys.GetSupply(this.transform.localPosition);
                }
                else if (rand < drop_potion_prob + drop_supply_prob + drop_passive_common_prob) {
                    //普通被动
                    ddSystem.itemDropSys.props_dropSys.GetCommonProps(this.transform.localPosition, item_condition);
                }
                else if (rand < drop_potion_prob + drop_supply_prob + drop_passive_common_prob + drop_passive_treature_prob) {
                    //宝藏被动
                    ddSystem.itemDropSys.props_dropSys.GetTreasureProps(this.transform.localPosition, item_condition);
                }
                else if (rand < drop_potion_prob + drop_supply_prob + drop_passive_common_prob + drop_passive_treature_prob + drop_equip_prob) {
                    //装备
                    ddSystem.itemDropSys.equip_dropSys.GetAllEquipment(this.transform.localPosition, item_condition);
                }
                else {
                    //主动
                    ddSystem.itemDropSys.props_dropSys.GetActProps(this.transform.localPosition);
                }
            }
        }

        /// <summary>
        /// 设置选择面板的位置
        /// </summary>
        protected override void Update()
        {
            base.Update();
            // While the panel is showing, it follows the NPC each frame, the same way
            // ShowChoiceDialog placed it.
            if (null != newChoiceObj && isEndChoice) {
                Vector3 screenPos = Camera.main.WorldToScreenPoint(npc.tip.position);
                Vector3 uiPos = uiMgr.uiCamera.ScreenToWorldPoint(screenPos);
                uiPos.z = 0;
                newChoiceObj.transform.position = uiPos;
            }
        }

        /// <summary>
        /// 买到物品
        /// </summary>
        [ClientRpc]
        private void RpcBuyItem()
        {
            m_priceIndex++;
        }

        [ClientRpc]
        private void RpcNptEnoughMoneyTalk() {
            m_currentState = TalkingState.NotEnoughMoneyTalk;
            NotEnoughMoneyTalking();
        }

        int GetPrice()
        {
            // Needs at least one price. For prices [10, 20, 30] with index 5, it returns 30.
            if (m_priceIndex >= m_itemPriceList.Count)
            {
                return m_itemPriceList[m_itemPriceList.Count - 1];
            }
            return m_itemPriceList[m_priceIndex];
        }

        /// <summary>
        /// 打断对话,还原商人对话
        /// </summary>
        public override void InterruptTalking()
        {
            base.InterruptTalking();
            // A first meeting cut off partway restarts from its first line. A finished one stays
            // finished.
            if (!IsEndFirstMeetDialog())
            {
                m_firstMeetIndex = 0;
            }

            // After an interrupted finished branch, the next talk starts at the question.
            if (m_currentState == TalkingState.EndTalk) {
                m_lastState = TalkingState.ChoiceTalk;
            }

            m_buyItemIndex = 0;

            HideChoiceDialog();
        }

        void OnDestroy()
        {
            Destroy(newChoiceObj);
        }

        private static int kRpcRpcBuyItem;

        protected static void InvokeRpcRpcBuyItem(NetworkBehaviour obj, NetworkReader reader)
        {
            // Only runs the RPC body on an active client.
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBuyItem called on server.");
                return;
            }
            ((CattinessMerchantNpcFunction)obj).RpcBuyItem();
        }

        public void CallRpcBuyItem()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcBuyItem called on client.");
                return;
            }
            // Builds the RPC message: a reserved short, the message type, the registered hash of
            // this RPC, and this object's netId. It is then sent on channel 0.
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)CattinessMerchantNpcFunction.kRpcRpcBuyItem);
            networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
            base.SendRPCInternal(networkWriter, 0, "RpcBuyItem");
        }

        static CattinessMerchantNpcFunction()
        {
            CattinessMerchantNpcFunction.kRpcRpcBuyItem = 1453511195;
            // Links the hash to InvokeRpcRpcBuyItem so incoming RPC messages reach RpcBuyItem on
            // this class.
            NetworkBehaviour.RegisterRpcDelegate(typeof(CattinessMerchantNpcFunction), CattinessMerchantNpcFunction.kRpcRpcBuyItem, new NetworkBehaviour.CmdDelegate(CattinessMerchantNpcFunction.InvokeRpcRpcBuyItem));
            NetworkCRC.RegisterBehaviour("CattinessMerchantNpcFunction", 0);
        }
    }

}
