/*
 * Drives a passer-by NPC that may ask the player for an item or coins and may then drop a random
 * reward. Start rolls three things on the server only: whether a reward exists, which item is
 * asked for and which of the four GiveItemType cases applies. These rolls and the progress flags
 * are SyncVars, so clients read the server's values. Each call to Talking first advances a
 * TalkingState machine, but only once the current line has finished, and then runs that state's
 * handler, which shows a line, opens a yes/no panel or ends the talk. Payment and the drop are
 * both requested through the hero's interaction command; Interaction, server-only, checks the bag,
 * sets the flags and sends the RPCs that deduct the price.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Solvenex
{
    public class PasserbyNpcFunction : NpcFunction
    {
        //物品获取方式
        public enum GiveItemType
        {

            /// <summary>
            /// The numeric values matter: m_giveItemType stores them as an int, and 0 and 1 also
            /// index m_withoutItemDialog and m_choiceDiaolog.
            /// </summary>
            RequestItem = 0,//请求物品
            RequestMoney = 1,//请求金币
            NotRequest = 2,//不请求,直接给
            /// <summary>
            /// Start can roll this value; the NPC then asks for nothing and offers no choice, and
            /// after the first-meet lines Talking goes straight to EndTalk.
            /// </summary>
            Null = 3,

        }

        //状态
        enum TalkingState
        {

            /// <summary>
            /// Talking moves between these after each finished line; m_lastState holds the one the
            /// next conversation starts from.
            /// </summary>
            FirstMeetTalk = 0,
            ChoiceTalk,
            WithoutItemTalk,
            AskedItemEndTalk,
            RefuseTalk,
            GiveItemTalk,
            EndTalk,
            DefaultTalk,

        }

        public List<DictionaryOfGameLanguageAndString> m_firstMeetDialog;
        /// <summary>
        /// Index of the next first-meet line; once every line has been read it equals the list
        /// count, which is what IsEndFirstMeetDialog checks.
        /// </summary>
        private int m_firstMeetIndex;

        public List<DictionaryOfGameLanguageAndString> m_giveItemDialog;
        /// <summary>
        /// Same for the give-item lines; InterruptTalking resets it to 0 while a reward is still
        /// pending.
        /// </summary>
        private int m_giveItemIndex;

        public DictionaryOfGameLanguageAndString m_AskedItemEndDialog;

        /// <summary>
        /// Indexed by m_giveItemType, so entry 0 is the missing-item line and entry 1 the
        /// not-enough-coins line; {0} is filled by GetItemName.
        /// </summary>
        public List<DictionaryOfGameLanguageAndString> m_withoutItemDialog;

        public DictionaryOfGameLanguageAndString m_refuseDialog;

        /// <summary>
        /// Prompt lines indexed by m_giveItemType like m_withoutItemDialog, with {0} filled the
        /// same way.
        /// </summary>
        public List<DictionaryOfGameLanguageAndString> m_choiceDiaolog;

        /// <summary>
        /// Entry 0 is the confirm option and entry 1 the refuse option, matching SelectChange,
        /// which highlights select_text_0 when m_confirm is true.
        /// </summary>
        public List<DictionaryOfGameLanguageAndString> m_selectionDialog;

        public GameObject choiceObj;
        /// <summary>
        /// True while the confirm option is highlighted; EndTalking resets it to false, so each
        /// panel opens with the refuse option selected.
        /// </summary>
        private bool m_confirm;
          
        /// <summary>
        /// Rolled in Start with give_item_prob; these SyncVars are written on the server and
        /// replicated to clients.
        /// </summary>
        [SyncVar]
        bool isCanDropItem;
        /// <summary>
        /// Set once the price is paid, or at once for NotRequest; Talking and Interaction both
        /// branch on it.
        /// </summary>
        [SyncVar]
        bool isHadGetItem;
        /// <summary>
        /// Set on the server before GiveItem runs, so repeated interactions drop at most one
        /// reward.
        /// </summary>
        [SyncVar]
        bool isHadDropItem;
        /// <summary>
        /// One of the GiveItemType values as an int, rolled in Start.
        /// </summary>
        [SyncVar]
        int m_giveItemType;
        /// <summary>
        /// Index into askedItemList of the requested item.
        /// </summary>
        [SyncVar]
        int m_askItemIndex;

        public List<Item> askedItemList;
       

        //掉落物品类型概率
        public int drop_potion_prob = 20;
        /// <summary>
        /// Together with drop_potion_prob these are relative weights, not percentages: GiveItem
        /// rolls against their sum, 150 with the values shown.
        /// </summary>
        public int drop_active_props_prob = 20;
        public int drop_passive_common_prob = 30;
        public int drop_passive_treature_prob = 30;
        public int drop_equip_prob = 50;
        /// <summary>
        /// Passed to the prop and equipment drops; Start picks StageLevel on Level0 and
        /// NextStageLevel on every other level.
        /// </summary>
        ConditionLevel item_condition = ConditionLevel.StageLevel;

        //是否掉落物品机率
        public int give_item_prob = 50;

        /// <summary>
        /// Once set it is never cleared here, so EndTalking then always returns to DefaultTalk, the
        /// NPC's plain talk.
        /// </summary>
        bool isShowDefaultDialog;

        /// <summary>
        /// Set when the prompt line has been shown; ChoiceTalking then opens the yes/no panel.
        /// </summary>
        bool endChoiceDialog;
        /// <summary>
        /// True while the yes/no panel is open; HandleInput only toggles the choice then, and the
        /// next Talking call resolves it.
        /// </summary>
        bool isEndChoice;
        /// <summary>
        /// Marks that the prompt line was already shown in this conversation.
        /// </summary>
        bool isHadChoiceDialog;


        //对话状态
        TalkingState m_currentState;
        /// <summary>
        /// State restored by EndTalking as the start of the next conversation.
        /// </summary>
        TalkingState m_lastState;
        /// <summary>
        /// Coins asked for in RequestMoney; also the text GetItemName puts into the dialog.
        /// </summary>
        public int askedMoneyValue = 10;

        /// <summary>
        /// Single panel instance made by ShowChoiceDialog, moved off-screen between uses and
        /// destroyed in OnDestroy.
        /// </summary>
        GameObject newChoiceObj;

        public override void Start()
        {
            base.Start();
            if (ddSystem.stageCtrl.level == StageLevel.Level0)
            {
                item_condition = ConditionLevel.StageLevel;

            }
            else
            {
                item_condition = ConditionLevel.NextStageLevel;
            }
            if (isServer)
            {

                // The integer Random.Range excludes its upper bound, so with give_item_prob 50 the
                // values 0 to 49 pass, a 50 percent chance.
                if (Random.Range(0, 100) < give_item_prob)
                {
                    isCanDropItem = true;
                }
                m_askItemIndex = Random.Range(0, askedItemList.Count);
                // Yields 0 to 3, so each of the four GiveItemType values, Null included, has a one
                // in four chance.
                m_giveItemType = Random.Range(0, 4);
                if (m_giveItemType == ((int)GiveItemType.NotRequest))
                {
                    // Nothing has to be paid, so payment counts as done and the next server
                    // interaction takes the drop branch.
                    isHadGetItem = true;
                }
            }

        }

        public string NextFirstMeetSentence()
        {

            // Post-increment returns the current line and then advances; with three lines, indices
            // 0, 1 and 2 are read and the index ends at 3.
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

        public string NextGiveItemSentence()
        {

            return m_giveItemDialog[m_giveItemIndex++][GameSettingMgr.singleton.language];
        }

        public bool IsEndGiveItemDialog()
        {
            if (m_giveItemIndex >= m_giveItemDialog.Count)
            {
                return true;
            }
            return false;
        }

        public bool IsHasGiveItemDialog()
        {
            return m_giveItemDialog.Count > 0;
        }

        public override bool Talking(bool isNeedTurn = false)
        {
            // The hero reference may not be set on this side, so it is looked up from the synced
            // net id.
            if (null == focus_hero && focus_hero_netId != NetworkInstanceId.Invalid)
            {
                focus_hero = ClientScene.objects[focus_hero_netId].GetComponent<Hero>();
            }
            npc.m_isTalking = true;
            // States change only once the current line has finished; otherwise only the current
            // handler runs below, which ends the line through EndTaking.
            if (null != npc.dialogBox && npc.dialogBox.isTalkingEnd)
            {
                // The prompt was already shown, so this call opens the yes/no panel instead of
                // repeating it.
                if (m_currentState == TalkingState.ChoiceTalk && isHadChoiceDialog)
                {
                    endChoiceDialog = true;
                }
                if (m_currentState == TalkingState.AskedItemEndTalk)
                {
                    isShowDefaultDialog = true;
                    m_currentState = TalkingState.EndTalk;
                }
                // Payment already recorded: skip the choice and go to the reward, to plain talk
                // once the reward is gone, or to the closing line when no reward was rolled.
                if (m_currentState == TalkingState.ChoiceTalk && isHadGetItem)
                {
                    if (isCanDropItem)
                    {
                        if (!isHadDropItem)
                        {
                            m_currentState = TalkingState.GiveItemTalk;
                        }
                        else
                        {
                            isShowDefaultDialog = true;
                            m_currentState = TalkingState.DefaultTalk;
                        }
                    }
                    else
                    {
                        m_currentState = TalkingState.AskedItemEndTalk;
                    }
                }
                // Reward already dropped: fall back to plain talk.
                if (m_currentState == TalkingState.GiveItemTalk && isHadDropItem)
                {
                    isShowDefaultDialog = true;
                    m_currentState = TalkingState.DefaultTalk;
                }
                // Refusal and missing-payment lines end the talk, and the next conversation
                // returns to the choice so the player can try again.
                if (m_currentState == TalkingState.RefuseTalk)
                {
                    m_lastState = TalkingState.ChoiceTalk;
                    m_currentState = TalkingState.EndTalk;
                }
                if (m_currentState == TalkingState.WithoutItemTalk)
                {
                    m_lastState = TalkingState.ChoiceTalk;
                    m_currentState = TalkingState.EndTalk;
                }
                // This runs after the transitions above, so a state just set to GiveItemTalk with
                // no give lines left ends in the same call. Requesting the interaction here
                // triggers the drop, since Interaction takes the drop branch once isHadGetItem is
                // set.
                if (IsEndGiveItemDialog() && m_currentState == TalkingState.GiveItemTalk)
                {
                    m_currentState = TalkingState.EndTalk;
                    focus_hero.CmdInteractionWithNpc();
                }

                // The panel was open, so this call acts on the highlighted option.
                if (m_currentState == TalkingState.ChoiceTalk && isEndChoice)
                {
                    HideChoiceDialog();
                    if (m_confirm)
                    {
                        // This check uses this side's bag; Interaction checks again on the server.
                        BagSystem bag = ddSystem.bagMgr.GetBagSystem(focus_hero.name);
                        if (m_giveItemType == ((int)GiveItemType.RequestMoney))
                        {
                            if (bag.GetMoney() < askedMoneyValue)
                            {

                                m_currentState = TalkingState.WithoutItemTalk;
                                m_lastState = TalkingState.ChoiceTalk;

                            }
                            else
                            {
                                // Coins are not taken here; the server deducts them through
                                // RpcGetMoney.
                                focus_hero.CmdInteractionWithNpc();
                                if (isCanDropItem)
                                {
                                    m_currentState = TalkingState.GiveItemTalk;
                                    m_lastState = TalkingState.GiveItemTalk;
                                }
                                else
                                {
                                    m_currentState = TalkingState.EndTalk;
                                    m_lastState = TalkingState.DefaultTalk;
                                }
                            }
                        }
                        else if (m_giveItemType == ((int)GiveItemType.RequestItem))
                        {
                            if (!bag.isHasItemInBagByName(askedItemList[m_askItemIndex].itemName))
                            {

                                m_currentState = TalkingState.WithoutItemTalk;
                                m_lastState = TalkingState.ChoiceTalk;
                            }
                            else
                            {
                                // The item is removed here before the command; RpcGetItem removes
                                // it on the other clients.
                                bag.DeleteItem(askedItemList[m_askItemIndex].itemName);
                                focus_hero.CmdInteractionWithNpc();
                                if (isCanDropItem)
                                {
                                    m_currentState = TalkingState.GiveItemTalk;
                                    m_lastState = TalkingState.GiveItemTalk;
                                }
                                else
                                {
                                    m_currentState = TalkingState.EndTalk;
                                    m_lastState = TalkingState.DefaultTalk;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Refuse was selected, which is also the result when the selection was
                        // never moved, since m_confirm starts false.
                        m_currentState = TalkingState.RefuseTalk;
                    }
                  
                }
                // After the last first-meet line, the rolled GiveItemType picks the next state.
                if (IsEndFirstMeetDialog()&&m_currentState == TalkingState.FirstMeetTalk)
                {
                    //下一个状态,选择与赠与物品状态
                    switch (m_giveItemType)
                    {

                        case ((int)GiveItemType.Null):
                            m_currentState = TalkingState.EndTalk;
                            m_lastState = TalkingState.DefaultTalk;
                            break;
                        case ((int)GiveItemType.NotRequest):
                            if (isCanDropItem)
                            {
                                m_currentState = TalkingState.GiveItemTalk;
                                m_lastState = TalkingState.GiveItemTalk;
                            }
                            else
                            {
                                m_currentState = TalkingState.EndTalk;
                                m_lastState = TalkingState.DefaultTalk; 
                            }
                            break;
                        case ((int)GiveItemType.RequestItem):
                        case ((int)GiveItemType.RequestMoney):
                            m_currentState = TalkingState.ChoiceTalk;
                            m_lastState = TalkingState.ChoiceTalk;
                            break;
                    }
                }
            }
            

            //判断是否是要结束要状态还是继续下一个对话
            switch (m_currentState)
            {

                // Every call runs the handler of the current state, whether or not the block above
                // changed it.
                case TalkingState.FirstMeetTalk:
                    FirstMeetTalking(isNeedTurn);
                    break;
                case TalkingState.ChoiceTalk:
                    ChoiceTalking(isNeedTurn);
                    break;
                
                case TalkingState.RefuseTalk:
                    RefuseTalking(isNeedTurn);
                    break;
                case TalkingState.GiveItemTalk:
                    GiveItemTalking(isNeedTurn);
                    break;

                case TalkingState.WithoutItemTalk:
                    WithoutItemTalking(isNeedTurn);
                    break;
                case TalkingState.EndTalk:
                    EndTalking();
                    break;
                case TalkingState.DefaultTalk:
                    // DefaultTalk hands over to the NPC's own talk.
                    npc.Talking();
                    break;
                // Plays the closing line after payment when no reward will be dropped.
                case TalkingState.AskedItemEndTalk:
                    AskedItemEndTalking(isNeedTurn);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Two-step: with the box free it shows the closing line, otherwise it ends the line
        /// through EndTaking and moves to EndTalk.
        /// </summary>
        void AskedItemEndTalking(bool isNeedTurn = false)
        {

            if (npc.dialogBox.isTalkingEnd)
            {

                npc.Talking(m_AskedItemEndDialog[GameSettingMgr.singleton.language], false, focus_hero.isUseJoystick, isNeedTurn);
            }
            else
            {

                npc.dialogBox.EndTaking();
                m_currentState = TalkingState.EndTalk;
            }
        }

        /// <summary>
        /// Steps through the first-meet lines: with no box yet or a finished line it shows the next
        /// one, otherwise it ends the current one through EndTaking. With all lines shown and the
        /// last one finished it does nothing, and Talking switches state.
        /// </summary>
        void FirstMeetTalking(bool isNeedTurn = false)
        {

            //根据手柄决定对话框播放方式
            if (!IsEndFirstMeetDialog() || !npc.dialogBox.isTalkingEnd)
            {
                if (null == npc.dialogBox)
                {
                    npc.Talking(NextFirstMeetSentence(), false, focus_hero.isUseJoystick, isNeedTurn);
                }
                else if (npc.dialogBox.isTalkingEnd)
                {
                    npc.Talking(NextFirstMeetSentence(), false, focus_hero.isUseJoystick, isNeedTurn);
                }
                else
                {
                    npc.dialogBox.EndTaking();
                }
            }
        }

        /// <summary>
        /// Same two-step pattern as AskedItemEndTalking for the refusal line.
        /// </summary>
        void RefuseTalking(bool isNeedTurn = false)
        {

            //等待说话结束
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

        void WithoutItemTalking(bool isNeedTurn = false)
        {

            //等待说话结束
            if (npc.dialogBox.isTalkingEnd)
            {

                // Example: for RequestMoney with askedMoneyValue 10, entry 1 is used and {0}
                // becomes 10.
                npc.Talking(string.Format(m_withoutItemDialog[m_giveItemType][GameSettingMgr.singleton.language], GetItemName()), false, focus_hero.isUseJoystick, isNeedTurn);

            }
            else
            {

                npc.dialogBox.EndTaking();
                m_currentState = TalkingState.EndTalk;
            }
        }

        /// <summary>
        /// Same stepping as FirstMeetTalking over the give-item lines; Talking ends the state and
        /// requests the drop once they run out.
        /// </summary>
        void GiveItemTalking(bool isNeedTurn = false)
        {


            //根据手柄决定对话框播放方式
            if (!IsEndGiveItemDialog() || !npc.dialogBox.isTalkingEnd)
            {
                if (null == npc.dialogBox)
                {
                    npc.Talking(NextGiveItemSentence(), false, focus_hero.isUseJoystick, isNeedTurn);
                }
                else if (npc.dialogBox.isTalkingEnd)
                {
                    npc.Talking(NextGiveItemSentence(), false, focus_hero.isUseJoystick, isNeedTurn);
                }
                else
                {
                    npc.dialogBox.EndTaking();
                }
            }
        }

        /// <summary>
        /// First shows the prompt with the asked item or price filled in, and a call while it shows
        /// ends it and sets endChoiceDialog. After that it opens the panel and sets isEndChoice, so
        /// the next Talking call reads the answer.
        /// </summary>
        void ChoiceTalking(bool isNeedTurn = false)
        {
            if (!endChoiceDialog)
            {
                isHadChoiceDialog = true;
                //等待说话结束
                if (npc.dialogBox.isTalkingEnd)
                {
                 
                    npc.Talking(string.Format(m_choiceDiaolog[m_giveItemType][GameSettingMgr.singleton.language], GetItemName()), false, focus_hero.isUseJoystick, isNeedTurn);

                }
                else
                {
                    
                    npc.dialogBox.EndTaking();
                    endChoiceDialog = true;
                }
            }
            else {

                endChoiceDialog = true;
                ShowChoiceDialog();
                isEndChoice = true;
            }
        }

        /// <summary>
        /// Builds the panel on first use and reuses it afterwards.
        /// </summary>
        void ShowChoiceDialog()
        {
            if (null == newChoiceObj)
            {

                newChoiceObj = Instantiate(choiceObj);
                newChoiceObj.transform.SetParent(uiMgr.transform);
                newChoiceObj.transform.localScale = Vector3.one;
                newChoiceObj.transform.localPosition = Vector3.zero;
                // First sibling under the UI root, so it is drawn before, and beneath, the other
                // UI children.
                newChoiceObj.transform.SetSiblingIndex(0);

            }
            Text select_text_0 = (newChoiceObj.transform.FindChild("select_text_0").GetComponent<Text>());
            Text select_text_1 = (newChoiceObj.transform.FindChild("select_text_1").GetComponent<Text>());
            select_text_0.text = m_selectionDialog[0][GameSettingMgr.singleton.language];
            select_text_1.text = m_selectionDialog[1][GameSettingMgr.singleton.language];
            // Only English and Simplified Chinese set a style; other languages keep the prefab's
            // style.
            switch (GameSettingMgr.singleton.language)
            {
                case GameLanguage.English:
                    select_text_0.fontStyle = FontStyle.Normal;
                    select_text_1.fontStyle = FontStyle.Normal;
                    
                    break;
                case GameLanguage.SimplifiedChinese:
                    select_text_0.fontStyle = FontStyle.Bold;
                    select_text_1.fontStyle = FontStyle.Bold;
                    break;
            }

            // Refresh the highlight so it matches m_confirm.
            SelectChange();

            // Maps the NPC's tip point from the main camera's screen space into the UI camera's
            // world space, so the panel appears over the NPC.
            Vector3 newVec = Camera.main.WorldToScreenPoint(npc.tip.position);
            Vector3 s = uiMgr.uiCamera.ScreenToWorldPoint(newVec);
            s.z = 0;
            newChoiceObj.transform.position = s;

            // Closes the speech box while the panel is up.
            npc.EndTalking();
        }

        /// <summary>
        /// Shows box and arrow on the first option when m_confirm is true and on the second
        /// otherwise.
        /// </summary>
        void SelectChange()
        {
            if (null != newChoiceObj)
            {
                Transform text_0 = newChoiceObj.transform.FindChild("select_text_0");
                Transform text_1 = newChoiceObj.transform.FindChild("select_text_1");
                if (m_confirm)
                {
                    text_0.FindChild("selectBox").gameObject.SetActive(true);
                    text_0.FindChild("selectArrow").gameObject.SetActive(true);
                    text_1.FindChild("selectBox").gameObject.SetActive(false);
                    text_1.FindChild("selectArrow").gameObject.SetActive(false);
                }
                else
                {
                    text_0.FindChild("selectBox").gameObject.SetActive(false);
                    text_0.FindChild("selectArrow").gameObject.SetActive(false);
                    text_1.FindChild("selectBox").gameObject.SetActive(true);
                    text_1.FindChild("selectArrow").gameObject.SetActive(true);
                }
            }
        }

        void HideChoiceDialog()
        {
            if (null != newChoiceObj)
            {
                // Moved off-screen instead of destroyed, so ShowChoiceDialog can reuse it.
                newChoiceObj.transform.localPosition = new Vector3(5000, 5000, 0);
            }
        }

        public override void HandleInput(InputController.KeyType key)
        {

            switch (key)
            {

                // With two options, Up and Down both just flip the selection.
                case InputController.KeyType.Up:
                case InputController.KeyType.Down:
                    //更换选择 改变当前查看项目
                    if (isEndChoice)
                    {
                        m_confirm = !m_confirm;
                        SelectChange();
                    }
                    break;
            }
        }

        /// <summary>
        /// Resets the choice flags so the next conversation starts with the prompt again, and
        /// resumes from m_lastState, or from DefaultTalk once isShowDefaultDialog is set.
        /// </summary>
        public override void EndTalking()
        {
            npc.m_isTalking = false;
            base.EndTalking();
            isHadChoiceDialog = false;
            endChoiceDialog = false;
            isEndChoice = false;
            m_currentState = m_lastState;
            m_confirm = false;
            if (isShowDefaultDialog)
            {
                m_currentState = TalkingState.DefaultTalk;
            }

        }
        
        /// <summary>
        /// Runs only on the server. The first call that passes the checks takes the payment and
        /// sets isHadGetItem; a later call drops the reward once.
        /// </summary>
        [Server]
        public override void Interaction(NetworkInstanceId hero_id)
        {
            base.Interaction(hero_id);
            // Bags are looked up by the player's GameObject name.
            string player_name = ClientScene.objects[hero_id].gameObject.name; ;
            if (!isHadGetItem)
            {
                Hero hero = ClientScene.objects[hero_id].GetComponent<Hero>();
                BagSystem bag = ddSystem.bagMgr.GetBagSystem(player_name);
                switch (m_giveItemType)
                {
                    case (int)GiveItemType.RequestItem:
                        //本地玩家在发送命令前已自行扣除物品
                        if (!hero.isLocalPlayer && !bag.isHasItemInBagByName(askedItemList[m_askItemIndex].itemName))
                        {
                            return;
                        }
                        break;
                    case (int)GiveItemType.RequestMoney:
                        // Coins are checked for every hero, since Talking only checks them and
                        // never deducts them.
                        if (bag.GetMoney() < askedMoneyValue)
                        {
                            return;
                        }
                        break;
                }
                // Set before the RPCs, so a later call goes to the drop branch instead of charging
                // again.
                isHadGetItem = true;
                switch (m_giveItemType)
                {
                    case (int)GiveItemType.RequestItem:
                        RpcGetItem(hero_id);
                        break;
                    case (int)GiveItemType.RequestMoney:
                        RpcGetMoney(hero_id);
                        break;
                }
            }
            else if (isCanDropItem & !isHadDropItem)
            {
                // Set before dropping so repeated calls drop at most once.
                isHadDropItem = true;
                GiveItem(player_name);
            }
        }

        /// <summary>
        /// Runs on each client; the hero's owner already removed the item in Talking, so only the
        /// other clients update their bag.
        /// </summary>
        [ClientRpc]
        void RpcGetItem(NetworkInstanceId hero_id)
        {
            Hero h = ClientScene.objects[hero_id].GetComponent<Hero>();
            if (!h.isLocalPlayer)
            {
                ddSystem.bagMgr.GetBagSystem(h.name).DeleteItem(askedItemList[m_askItemIndex].itemName);
            }
        }
        /// <summary>
        /// Every client, the owner included, passes the negative amount, since Talking never took
        /// the coins.
        /// </summary>
        [ClientRpc]
        void RpcGetMoney(NetworkInstanceId hero_id)
        {
            Hero h = ClientScene.objects[hero_id].GetComponent<Hero>();
            ddSystem.bagMgr.GetBagSystem(h.name).SetMoney(-askedMoneyValue);
        }

        /// <summary>
        /// Weighted roll over the five drop weights. With the defaults the sum is 150 and temp lies
        /// in 0 to 149: below 20 gives a potion, below 40 an active prop, below 70 a common prop,
        /// below 100 a treasure prop, otherwise equipment, one chance in three.
        /// </summary>
        [Server]
        void GiveItem(string playerName)
        {
            int total = drop_potion_prob + drop_active_props_prob + drop_passive_common_prob + drop_passive_treature_prob + drop_equip_prob;
            int temp = Random.Range(0, total);
            if (temp < drop_potion_prob)
            {
                ddSystem.itemDropSys.potion_dropSys.GetPotion(transform.localPosition);
            }
            else if (temp < drop_potion_prob + drop_active_props_prob)
            {
                ddSystem.itemDropSys.props_dropSys.GetActProps(transform.localPosition);
            }
            else if (temp < drop_potion_prob + drop_active_props_prob + drop_passive_common_prob)
            {
                ddSystem.itemDropSys.props_dropSys.GetCommonProps(transform.localPosition, item_condition);
            }
            else if (temp < drop_potion_prob + drop_active_props_prob + drop_passive_common_prob + drop_passive_treature_prob)
            {
                ddSystem.itemDropSys.props_dropSys.GetTreasureProps(transform.localPosition, item_condition);
            }
            else
            {
                ddSystem.itemDropSys.equip_dropSys.GetAllEquipment(transform.localPosition, item_condition);
            }
        }
        /// <summary>
        /// Text for {0} in the prompt and missing-payment lines: the item's name, the coin amount,
        /// or an empty string for the other types.
        /// </summary>
        string GetItemName() {

            string result = string.Empty;
            switch (m_giveItemType)
            {
                case (int)GiveItemType.RequestItem:
                    result = askedItemList[m_askItemIndex].GetItemName();
                    break;
                case (int)GiveItemType.RequestMoney:
                    result = askedMoneyValue.ToString();
                    break;
            }
            return result;
        }

        /// <summary>
        /// Restarts an unfinished first-meet sequence, or a pending give-item sequence, from its
        /// first line on the next talk. An interruption at EndTalk records ChoiceTalk as the state
        /// to resume, and the panel is hidden either way.
        /// </summary>
        public override void InterruptTalking()
        {
            base.InterruptTalking();
            
            if (!IsEndFirstMeetDialog())
            {
                m_firstMeetIndex = 0;
            }
            else
            {
                if (isCanDropItem && !isHadDropItem && isHadGetItem)
                {
                    m_giveItemIndex = 0;
                }
            }
            if (m_currentState == TalkingState.EndTalk)
            {
                m_lastState = TalkingState.ChoiceTalk;
            }
            
            HideChoiceDialog();

        }

        /// <summary>
        /// The panel sits under the UI root, not under this NPC, so it is destroyed here
        /// explicitly.
        /// </summary>
        void OnDestroy()
        {
            Destroy(newChoiceObj);
        }

    }
}
