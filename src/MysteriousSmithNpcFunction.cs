/*
 * Runs a shop NPC's conversation as a state machine: optional first-meet lines, a price offer
 * answered on a two-option panel, then a purchase, refusal or not-enough-money line, and an end
 * state. Each call to Talking first advances m_currentState when the dialog box has finished its
 * line, then dispatches to a per-state routine that either shows the next line or completes the
 * one still typing. HandleInput flips m_confirm while the panel is open, and EndTalking returns
 * the state to m_lastState, so later conversations start at the offer. On the server, Interaction
 * charges the current price, tells clients to advance m_priceIndex and drops a weapon.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace  Solvenex
{
	public class MysteriousSmithNpcFunction : NpcFunction 
	{
		/// <summary>
		/// Conversation phases; m_currentState selects which routine Talking runs.
		/// </summary>
		private enum TalkingState
		{
			FirstMeetTalk	= 0,
			ChoiceTalk		= 1,
			NotEnoughMoneyTalk  = 2,
			BuyItemTalk		= 3,
			RefuseTalk		= 4,
			EndTalk			= 5,
		}
        /// <summary>
        /// Localized lines shown in order before the first offer; m_firstMeetIndex is the next one
        /// to show.
        /// </summary>
        public List<DictionaryOfGameLanguageAndString> m_firstMeetDialog = null;
		private int m_firstMeetIndex = 0;
	
		public List<DictionaryOfGameLanguageAndString> m_buyItemDialog = null;
		private int m_buyItemIndex = 0;

		public DictionaryOfGameLanguageAndString m_notEnoughMoneyDialog = null;
		public DictionaryOfGameLanguageAndString m_refuseDialog = null;
		/// <summary>
		/// Format string whose {0} is replaced by GetPrice() when the offer is spoken.
		/// </summary>
		public DictionaryOfGameLanguageAndString m_choiceDiaolog = null;
		/// <summary>
		/// Needs at least two entries: index 0 labels the accept option (select_text_0), index 1
		/// the refuse option (select_text_1).
		/// </summary>
		public List<DictionaryOfGameLanguageAndString> m_selectionDialog = null;
        /// <summary>
        /// Panel prefab; its children select_text_0 and select_text_1 each need a Text component
        /// and selectBox and selectArrow children.
        /// </summary>
        public GameObject choiceObj = null;
		private GameObject newChoiceObj = null;
		private TalkingState m_currentState = TalkingState.FirstMeetTalk;
		/// <summary>
		/// State that EndTalking restores; it stays ChoiceTalk, so after any finished conversation
		/// the next one reopens the offer.
		/// </summary>
		private TalkingState m_lastState  =  TalkingState.ChoiceTalk;

		/// <summary>
		/// Price for each successive purchase, indexed by m_priceIndex; must be non-empty because
		/// GetPrice reads its last entry.
		/// </summary>
		public List<int> m_itemPriceList = null;
		private int m_priceIndex = 0;

		/// <summary>
		/// True when the accept option is highlighted; EndTalking resets it, so the panel opens on
		/// the refuse option.
		/// </summary>
		private bool m_confirm = false;
		/// <summary>
		/// Set once the offer line has been shown or skipped; the next ChoiceTalking then opens the
		/// panel.
		/// </summary>
		private bool endChoiceDialog = false;
		/// <summary>
		/// True while the panel is open and waiting for an answer; Update, HandleInput and Talking
		/// all test it.
		/// </summary>
		private bool isEndChoice = false;
		/// <summary>
		/// Set when the offer line has been started in this conversation, so the next finished line
		/// counts as its end.
		/// </summary>
		private bool isHadChoiceDialog = false;

		/// <summary>
		/// Message ids for the two client RPCs, set and registered in the static constructor.
		/// </summary>
		private static int kRpcRpcBuyItem;
		private static int kRpcRpcNptEnoughMoneyTalk;

		/// <summary>
		/// Post-increments the index, so callers must check IsEndFirstMeetDialog first; past the
		/// end the list indexer throws.
		/// </summary>
		public string NextFirstMeetSentence()
		{
			return m_firstMeetDialog[m_firstMeetIndex++][GameSettingMgr.singleton.language];
		}

		public bool IsEndFirstMeetDialog()
		{
			if(m_firstMeetIndex >= m_firstMeetDialog.Count){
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
			if (m_buyItemIndex >= m_buyItemDialog.Count) {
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

		/// <summary>
		/// With no first-meet lines the very first conversation goes straight to the offer.
		/// </summary>
		public override void Start()
		{
			base.Start ();
			if(!IsHasFirstMeetDialog()){
				m_currentState = TalkingState.ChoiceTalk;
			}
		}
		/// <summary>
		/// While the panel is open it follows the NPC: the tip's world point is projected to the
		/// screen by the main camera, then back into the UI camera's world with z zeroed.
		/// </summary>
		protected override void Update ()
		{
			base.Update ();
			if (null != newChoiceObj) {
				if (isEndChoice) {
					Vector3 temPos = Camera.main.WorldToScreenPoint (npc.tip.position);
					Vector3 temVec = uiMgr.uiCamera.ScreenToWorldPoint (temPos);
					temVec.z = 0;
					newChoiceObj.transform.position = temVec;
				}
			}
		}

		public override bool Talking(bool isNeedTurn = false)
		{
			// On clients only the hero's net id may be known, so the Hero is looked up through
			// ClientScene.objects.
			if (focus_hero == null && focus_hero_netId != NetworkInstanceId.Invalid)
				focus_hero = ClientScene.objects [focus_hero_netId].GetComponent<Hero> ();

			npc.m_isTalking = true;
			// Transitions happen only after the current line has finished typing; otherwise the
			// state is kept and the handler below completes the typing.
			if (npc.dialogBox != null && npc.dialogBox.isTalkingEnd) {
				// A talk input after the offer line finished marks the offer done, so
				// ChoiceTalking opens the panel.
				if (m_currentState == TalkingState.ChoiceTalk && isHadChoiceDialog) {
					if( m_currentState == TalkingState.ChoiceTalk && isHadChoiceDialog ){
						endChoiceDialog = true;
					}
				}
				// Refusal and not-enough-money lines are single lines: once they finish, the
				// conversation ends and the offer is queued for next time.
				if (m_currentState == TalkingState.RefuseTalk) {
					m_lastState = TalkingState.ChoiceTalk;
					m_currentState = TalkingState.EndTalk;
				}
				if (m_currentState == TalkingState.NotEnoughMoneyTalk) {
					m_lastState = TalkingState.ChoiceTalk;
					m_currentState = TalkingState.EndTalk;
				}
				// The purchase request to the server is sent only after the last buy line has
				// finished, and the buy lines are rewound for the next purchase.
				if(IsEndBuyItemDialog() && m_currentState == TalkingState.BuyItemTalk){
					m_buyItemIndex = 0;
					m_currentState = TalkingState.EndTalk;
					m_lastState = TalkingState.ChoiceTalk;
					focus_hero.CallCmdInteractionWithNpc();
				}
				// Reads the answer while the panel is open. Example: price 100 with 80 in the bag
				// and accept selected gives NotEnoughMoneyTalk; 120 gives BuyItemTalk; refuse
				// selected gives RefuseTalk. These checks run after the end checks above, so the
				// new state's line is spoken in this call rather than ended.
				if(m_currentState ==  TalkingState.ChoiceTalk){
					if(isEndChoice){
						HideChoiceDialog();
						if(m_confirm){
							if(ddSystem.bagMgr.GetBagSystem(focus_hero.name).GetMoney() < GetPrice()){
								m_currentState = TalkingState.NotEnoughMoneyTalk;
							}else{
								m_currentState = TalkingState.BuyItemTalk;
							}

						}else{
							m_currentState = TalkingState.RefuseTalk;
						}
					}
					
				}
				// Placed last so the switch below speaks the offer in the same call that finishes
				// the first-meet lines.
				if(IsEndFirstMeetDialog() && m_currentState ==  TalkingState.FirstMeetTalk){
					m_currentState = TalkingState.ChoiceTalk;
					m_lastState = TalkingState.ChoiceTalk;
                }
			}
			switch (m_currentState)
			{
			case TalkingState.FirstMeetTalk:
				FirstMeetTalking(isNeedTurn);
				break;
			case TalkingState.ChoiceTalk:
				ChoiceTalking(isNeedTurn);
				break;
			case TalkingState.RefuseTalk:
				RefuseTalking(isNeedTurn);
				break;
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
		/// Runs while lines remain or the box is still typing; shows the next line when there is no
		/// box or it has finished, otherwise completes the typing.
		/// </summary>
		private void FirstMeetTalking(bool isNeedTurn = false)
		{
			if(!IsEndFirstMeetDialog() || !npc.dialogBox.isTalkingEnd){
                if (null == npc.dialogBox) {
                   	npc.Talking(NextFirstMeetSentence(),false,focus_hero.isUseJoystick,isNeedTurn);
				} else if(npc.dialogBox.isTalkingEnd) {
					npc.Talking(NextFirstMeetSentence(), false,focus_hero.isUseJoystick,isNeedTurn);
				} else {
					npc.dialogBox.EndTaking();
				}
			}
		}

		/// <summary>
		/// The first call speaks the line; a call while it types completes it and moves straight to
		/// EndTalk.
		/// </summary>
		private void RefuseTalking(bool isNeedTurn = false)
		{
			if (npc.dialogBox.isTalkingEnd) {
				npc.Talking(m_refuseDialog[GameSettingMgr.singleton.language],false,focus_hero.isUseJoystick,isNeedTurn);
			} else {
				npc.dialogBox.EndTaking();
				m_currentState = TalkingState.EndTalk;
			}
		}

		private void NotEnoughMoneyTalking(bool isNeedTurn = false)
		{
			if (npc.dialogBox.isTalkingEnd) {
				npc.Talking(m_notEnoughMoneyDialog[GameSettingMgr.singleton.language],false,focus_hero.isUseJoystick,isNeedTurn);
			} else {
				npc.dialogBox.EndTaking();
				m_currentState = TalkingState.EndTalk;
			}
		}

		/// <summary>
		/// Same pattern as FirstMeetTalking over the buy lines; Talking rewinds m_buyItemIndex when
		/// they run out.
		/// </summary>
		private void BuyItemTalking(bool isNeedTurn = false)
		{
			if(!IsEndBuyItemDialog() || !npc.dialogBox.isTalkingEnd){
                if (null == npc.dialogBox) {
                    npc.Talking(NextBuyItemSentence(), false,focus_hero.isUseJoystick, isNeedTurn);
				} else if(npc.dialogBox.isTalkingEnd) {
					npc.Talking(NextBuyItemSentence(), false,focus_hero.isUseJoystick,isNeedTurn);
				} else {
					npc.dialogBox.EndTaking();
				}
			}
		}

		/// <summary>
		/// Until the offer counts as done it speaks the price line, or completes its typing and
		/// marks it done. After that it opens the panel and sets isEndChoice, so the next Talking
		/// reads the answer.
		/// </summary>
		private void ChoiceTalking(bool isNeedTurn = false)
		{
			if(!endChoiceDialog) {
				isHadChoiceDialog = true;
				if(null == npc.dialogBox || npc.dialogBox.isTalkingEnd){
					npc.Talking(string.Format(m_choiceDiaolog[GameSettingMgr.singleton.language],GetPrice()),false,focus_hero.isUseJoystick,isNeedTurn);
				}else{
					npc.dialogBox.EndTaking();
					endChoiceDialog = true;
				}
			}else{
				endChoiceDialog = true;
				ShowChoiceDialog();
				isEndChoice = true;
			}
		}

		/// <summary>
		/// The panel is created once under the UI manager and reused; sibling index 0 places it
		/// first among the manager's children. Option fonts are bold for Simplified Chinese and
		/// normal for English, and other languages keep the prefab style.
		/// </summary>
		private void ShowChoiceDialog()
		{
			if (null == newChoiceObj) {
				newChoiceObj = Instantiate(choiceObj) as GameObject;
				newChoiceObj.transform.SetParent(uiMgr.transform);
				newChoiceObj.transform.localScale = Vector3.one;
				newChoiceObj.transform.localPosition = Vector3.zero;
				newChoiceObj.transform.SetSiblingIndex(0);
			}
			Text text = newChoiceObj.transform.FindChild("select_text_0").GetComponent<Text>();
			Text text1 = newChoiceObj.transform.FindChild("select_text_1").GetComponent<Text>();
			text.text = m_selectionDialog[0][GameSettingMgr.singleton.language];
			text1.text = m_selectionDialog[1][GameSettingMgr.singleton.language];
			switch (GameSettingMgr.singleton.language) {
			case GameLanguage.SimplifiedChinese:
				text.fontStyle = FontStyle.Bold;
				text1.fontStyle = FontStyle.Bold;
				break;
			case GameLanguage.English:
				text.fontStyle = FontStyle.Normal;
				text1.fontStyle = FontStyle.Normal;
				break;
			default:
				break;
			}
			SelectChange();
			Vector3 temPos = Camera.main.WorldToScreenPoint (npc.tip.position);
			Vector3 temVec = uiMgr.uiCamera.ScreenToWorldPoint (temPos);
			temVec.z = 0;
			newChoiceObj.transform.position = temVec;
			npc.EndTalking();
		}
		/// <summary>
		/// Shows selectBox and selectArrow on the accept option when m_confirm is true, and on the
		/// refuse option otherwise.
		/// </summary>
		private void SelectChange()
		{
			if (null != newChoiceObj) {
				Transform trans = newChoiceObj.transform.FindChild("select_text_0");
				Transform trans1 = newChoiceObj.transform.FindChild("select_text_1");
				if (m_confirm) {
					trans.FindChild("selectBox").gameObject.SetActive (true);
					trans.FindChild ("selectArrow").gameObject.SetActive (true);
					trans1.FindChild("selectBox").gameObject.SetActive (false);
					trans1.FindChild ("selectArrow").gameObject.SetActive (false);
				}else{
					trans.FindChild("selectBox").gameObject.SetActive (false);
					trans.FindChild ("selectArrow").gameObject.SetActive (false);
					trans1.FindChild("selectBox").gameObject.SetActive (true);
					trans1.FindChild ("selectArrow").gameObject.SetActive (true);
				}
			}
		}
		/// <summary>
		/// Keeps the panel for reuse and moves it to a far local position. Clearing isEndChoice
		/// stops Update from moving it back.
		/// </summary>
		private void HideChoiceDialog()
		{
			if (null != newChoiceObj) {
				isEndChoice = false;
				newChoiceObj.transform.localPosition = new Vector3(5000.0f,5000.0f,0.0f);
			}
		}

		/// <summary>
		/// Up and Down both toggle, since there are only two options, and only while the panel is
		/// open.
		/// </summary>
		public override void HandleInput(InputController.KeyType key)
		{
			switch(key)
			{
			case InputController.KeyType.Up:
			case InputController.KeyType.Down:
				if(isEndChoice){
					m_confirm = !m_confirm;
					SelectChange();
				}
				break;
            default: break;
			}
		}

		/// <summary>
		/// Clears the per-conversation flags and returns to m_lastState, which leaves the
		/// first-meet lines behind.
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
		}

		/// <summary>
		/// Server-only purchase. The hero's money is checked again against GetPrice(); example:
		/// price 100 and 150 in the bag sends -100 to the bag and RpcBuyItem to clients, then drops
		/// a weapon at this NPC's local position matching the stage level of the hero's current
		/// weapon. When money is short nothing happens. The price is read before the RPC is sent.
		/// </summary>
		[ServerAttribute]
		public override void Interaction(NetworkInstanceId hero_id)
		{
            if (!NetworkServer.active)
            {
                Debug.LogWarning("[Server] function 'System.Void Solvenex.MysteriousSmithNpcFunction::Interaction(UnityEngine.Networking.NetworkInstanceId)' called on client");
                return;
            }
            base.Interaction(hero_id);
            Hero hero = ClientScene.objects[hero_id].GetComponent<Hero>();
            BagSystem hBag = ddSystem.bagMgr.GetBagSystem(hero.name);
            int money = hBag.GetMoney();
            if(GetPrice() <= money)
            {
                hBag.CallRpcSetMoney(-GetPrice(), true);
                this.CallRpcBuyItem();
                StageLevel tempStageLevel = hero.Weapon.m_dropConditions.stageLevel;
                ddSystem.itemDropSys.equip_dropSys.GetEquipmentEqualStagelevel(Equipment.EquipType.WEAPON, transform.localPosition, tempStageLevel);
            }
		}

        /// <summary>
        /// Advances to the next price; GetPrice keeps returning the last price once the list is
        /// used up.
        /// </summary>
        [ClientRpcAttribute]
        private void RpcBuyItem()
        {
            m_priceIndex++;
        }

        /// <summary>
        /// Forces the not-enough-money line on the receiving client.
        /// </summary>
        [ClientRpcAttribute]
        private void RpcNptEnoughMoneyTalk()
        {
            m_currentState = TalkingState.NotEnoughMoneyTalk;
            this.NotEnoughMoneyTalking(false);
        }

        /// <summary>
        /// Example with prices [100, 200]: index 0 gives 100, index 1 gives 200, and index 2 or
        /// higher still gives 200.
        /// </summary>
        private int GetPrice()
		{
			if(m_priceIndex >= m_itemPriceList.Count){
				return m_itemPriceList[m_itemPriceList.Count - 1];
			}else{
				return m_itemPriceList[m_priceIndex];
			}
		}

		/// <summary>
		/// An unfinished first meeting restarts from its first line, a conversation cut off at
		/// EndTalk returns to the offer, the buy lines are rewound and the panel is hidden.
		/// </summary>
		public override void InterruptTalking ()
		{
			base.InterruptTalking ();
			if(!IsEndFirstMeetDialog()){
				m_firstMeetIndex = 0;
			}
			if(m_currentState == TalkingState.EndTalk){
				m_lastState = TalkingState.ChoiceTalk;
			}
			m_buyItemIndex  = 0;
			HideChoiceDialog();
		}

		/// <summary>
		/// The panel is parented to the UI manager rather than to this object, so it has to be
		/// destroyed here.
		/// </summary>
		void OnDestroy()
		{
			Destroy(newChoiceObj);
		}

        #region Unity M_New Network Engine Generate

        private void UNetVersion()
        {
        }

        /// <summary>
        /// Client-side entry points that the registered ids map to; on a process without an active
        /// client they log and do nothing.
        /// </summary>
        protected static void InvokeRpcRpcBuyItem(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBuyItem called on server.");
                return;
            }
            ((MysteriousSmithNpcFunction)obj).RpcBuyItem();
        }

        protected static void InvokeRpcRpcNptEnoughMoneyTalk(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcNptEnoughMoneyTalk called on server.");
                return;
            }
            ((MysteriousSmithNpcFunction)obj).RpcNptEnoughMoneyTalk();
        }

        /// <summary>
        /// Server only: writes two short header values, the RPC id and this object's netId, then
        /// sends on channel 0. The id has to match the one registered in the static constructor.
        /// </summary>
        public void CallRpcBuyItem()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcBuyItem called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)MysteriousSmithNpcFunction.kRpcRpcBuyItem);
            networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
            this.SendRPCInternal(networkWriter, 0, "RpcBuyItem");
        }

        public void CallRpcNptEnoughMoneyTalk()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcNptEnoughMoneyTalk called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)MysteriousSmithNpcFunction.kRpcRpcNptEnoughMoneyTalk);
            networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
            this.SendRPCInternal(networkWriter, 0, "RpcNptEnoughMoneyTalk");
        }
        
        /// <summary>
        /// Maps each RPC id to its Invoke handler so incoming messages reach RpcBuyItem and
        /// RpcNptEnoughMoneyTalk.
        /// </summary>
        static MysteriousSmithNpcFunction()
        {
            MysteriousSmithNpcFunction.kRpcRpcBuyItem = 19559535;
            NetworkBehaviour.RegisterRpcDelegate(typeof(MysteriousSmithNpcFunction), MysteriousSmithNpcFunction.kRpcRpcBuyItem, new NetworkBehaviour.CmdDelegate(MysteriousSmithNpcFunction.InvokeRpcRpcBuyItem));
            MysteriousSmithNpcFunction.kRpcRpcNptEnoughMoneyTalk = -1536417484;
            NetworkBehaviour.RegisterRpcDelegate(typeof(MysteriousSmithNpcFunction), MysteriousSmithNpcFunction.kRpcRpcNptEnoughMoneyTalk, new NetworkBehaviour.CmdDelegate(MysteriousSmithNpcFunction.InvokeRpcRpcNptEnoughMoneyTalk));
            NetworkCRC.RegisterBehaviour("MysteriousSmithNpcFunction", 0);
        }

        /// <summary>
        /// Adds no synced state of its own; the result is whatever the base serializer reports.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool flag = default(bool);
            bool flag2 = base.OnSerialize(writer, forceAll);
            return flag || flag2;
        }
        #endregion
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }
	}
}
