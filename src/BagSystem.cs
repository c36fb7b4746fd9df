/*
 * Keeps one player's inventory as a networked component: a selectable slot list capped at
 * bag_size, per-name stack counts, passive props with per-category counts, and synced money and
 * soul. Picked-up items are reparented under this object's transform, and the name lookups scan
 * those children, while dropping moves them to the current stage's item layer. current_index
 * selects a slot, and most changes push a five-slot window from GetShowItemList to the owner's
 * status UI. Start must run first: it resolves the scene managers and binds owner through
 * playerId, and most methods dereference both.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine.Networking;

namespace Solvenex
{
	public class BagSystem : NetworkBehaviour {

		/// <summary>
		/// Capacity of item_list, checked by AddItem and IsFull.
		/// </summary>
		[System.NonSerialized]
		public int bag_size = 6;
		/// <summary>
		/// Cap on the count held per common category in common_stack.
		/// </summary>
		private const int common_prop_max_num = 10;
		/// <summary>
		/// Cap on the count per name in item_stack, for supplies and active props.
		/// </summary>
		private int item_stack_max_num = 9;
		
		/// <summary>
		/// Holds one Props object per common category, because later copies only raise common_stack
		/// and are destroyed, plus any kept treasures and elves.
		/// </summary>
		[HideInInspector]
		public List<Props> passive_props;
		[HideInInspector]
		public Dictionary<Props.CommonCategory,int> common_stack;

		/// <summary>
		/// Holds one representative object per stacked name. Older copies of that name stay only as
		/// children of this transform.
		/// </summary>
		[HideInInspector]
		public List<Item> item_list;
		/// <summary>
		/// Count per name for stackable slots, including the representative held in item_list.
		/// </summary>
		[HideInInspector]
		public Dictionary<string, int> item_stack;

		int current_index = 0;

		/// <summary>
		/// Only values below item_list.Count are stored, and each stored value redraws the bag UI.
		/// </summary>
		public int CurrentIndex {
			get {
				return current_index;
			}
			set {
				if (value < item_list.Count) {
					current_index = value;
					uiMgr.gameUI.GetCharacterStatus (owner.name).UpdateBagItem (GetShowItemList (), item_stack);
				}
			}
		}
		/// <summary>
		/// Changed through Networkmoney so that SetSyncVar marks bit 1 for OnSerialize.
		/// </summary>
		[SyncVar]
		int money = 0;

		/// <summary>
		/// value is a delta, not a new total, and the result is clamped to 0..999. For example, 995
		/// plus 10 gives 1005, which is stored as 999. A negative delta also spawns a floating
		/// money popup at the owner.
		/// </summary>
		public void SetMoney(int value, bool isUpdate = true){
			if (value < 0) {
				UIMgr uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
				GameObject moneyValueObj = uiMgr.moneyValueMgr.GetMoneyValue();
				moneyValueObj.GetComponentInChildren<MoneyValue>().Init(value,owner.getDir(),owner.transform);
			}
			Networkmoney = money + value;
					
			if (money <= 0) {
				Networkmoney = 0;
			}
			if (money > 999) {
				Networkmoney = 999;
			}
			if (isUpdate){
				UpdateMoney();		
			}
			// Only the local player's machine records achievements, and both receive the positive
			// delta rather than the new total.
			if (owner.isLocalPlayer){
				if (value > 0) {
					ddSystem.achievementMgr.SaveAchievementDataInPrefs(AchievementType.A_Private_Coffer, value);
				}
				if (value > 0) {
					ddSystem.achievementMgr.SaveAchievementDataInPrefs(AchievementType.Banker, value);
				}
			}
		}
		/// <summary>
		/// The server reaches this through CallRpcSetMoney, and each client then applies the same
		/// delta through SetMoney.
		/// </summary>
		[ClientRpc]
		public void RpcSetMoney(int value, bool isUpdate = true){
			SetMoney(value, isUpdate);
		}

		public int GetMoney(){
			return money;
		}
		[SyncVar]
		int soul = 0;

		/// <summary>
		/// Adds a delta and clamps the result to 0..9999. The owner null check lets this run before
		/// Init has bound the hero.
		/// </summary>
		public void AddSoul(int value){
			Networksoul = soul + value;

			if (soul <= 0) {
				Networksoul = 0;
			}
			if(soul>9999){
				Networksoul = 9999;
			}

			if (owner != null) {
				uiMgr.gameUI.GetCharacterStatus(owner.name).UpdateSoul(soul);
			}


		}

		public int GetSoul(){
			return soul;
		}

		[System.NonSerialized]
		public Hero owner = null;

		/// <summary>
		/// Resolved by scene object name in Start.
		/// </summary>
		DDSystem ddSystem;
		UIMgr uiMgr;
		// Use this for initialization
		void Start () {
			ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
			uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();

			// Moves the bag under the bag manager's object in the scene hierarchy.
			transform.parent = ddSystem.bagMgr.transform;

			Init();
		}
		/// <summary>
		/// Network id of the Hero this bag belongs to. Init uses it to find owner, and it syncs
		/// under bit 4.
		/// </summary>
		[HideInInspector][SyncVar]
		public NetworkInstanceId playerId;

		private static int kRpcRpcSetMoney;

		/// <summary>
		/// Needs playerId to be synced already, because it resolves the hero from
		/// ClientScene.objects. It then registers this bag with bagMgr under the hero's name.
		/// </summary>
		void Init(){
			passive_props = new List<Props>();
			common_stack = new Dictionary<Props.CommonCategory, int>();
			item_list = new List<Item>();
			item_stack = new Dictionary<string,int>();

			Hero go = ClientScene.objects[playerId].GetComponent<Hero>();
			owner = go;
			ddSystem.bagMgr.AddPlayer(go.name, this);
		}
		public void UpdateMoney(){
			uiMgr.gameUI.GetCharacterStatus (owner.name).UpdateMoney (money);
		}
		/// <summary>
		/// Dispatches on the runtime type of item. Each rejected pickup is dropped back and returns
		/// early, so the tail of the method runs only for items that are kept.
		/// </summary>
		public void pickupItem(Item item){
			if (item is Props) {
				Props props = (Props)item;
				if (props.props_type == Props.PropsType.Active) {
					// Stacking: a name already in item_stack gains one more unit, up to
					// item_stack_max_num.
					if (item_stack.ContainsKey (props.itemName)) {
						if (item_stack [props.itemName] >= item_stack_max_num) {
							DropItem (props);
							if (owner.isLocalPlayer) {
								string info = string.Format (ddSystem.bagMgr.commonPropFullDialog [GameSettingMgr.singleton.language], props.GetItemName ());
								owner.Talking (info);
							}
							return;
						} else {
							item_stack [props.itemName]++;
							// The last child with this name, which is the current representative,
							// leaves item_list, and the new object is inserted at current_index.
							// The list therefore still holds one entry per name. For example, with
							// stack 2, the third copy becomes the slot and the old one stays a
							// plain child.
							item = getItemInBagByNameReverse (props.itemName);
							item_list.Remove (item);
							AddItem (props);
							item.transform.parent = transform;
							item.transform.localPosition = Vector3.zero;
						}
					} else {
						// First copy of a name: the stack entry is created only if AddItem found
						// room.
						if (AddItem (props)) {
							item_stack.Add (props.itemName, 1);
						} else {
							DropItem (props);
							return;
						}
					}
				} else if (props.passive_type == Props.PassiveType.Common) {
					// Only the first prop of a category is kept in passive_props.
					// getValueForAttrType multiplies its value by the count.
					if (common_stack.ContainsKey (props.common_category)) {
						if (common_stack [props.common_category] < common_prop_max_num) {
							common_stack [props.common_category]++;
							Destroy (props.gameObject);
						} else {
							DropItem (props);
							string info = string.Format (ddSystem.bagMgr.commonPropFullDialog [GameSettingMgr.singleton.language], props.GetItemName ());
							owner.Talking (info);
							return;
						}
					} else {
						common_stack.Add (props.common_category, 1);
						passive_props.Add (props);

					}
					// Runs after both a new category and a raised count.
					owner.PickUpRectfyProper();
				} else if (props.passive_type == Props.PassiveType.Treasure) {
					// IsHasPassProps ignores leveled props, so a duplicate of a leveled treasure
					// is not refused here. pickupCheck handles that case.
					if (IsHasPassProps (props.itemName)) {
						DropItem (props);
						if (owner.isLocalPlayer) {
							string info = string.Format (ddSystem.bagMgr.treaturePropHadDialog [GameSettingMgr.singleton.language], props.GetItemName ());
							owner.Talking (info);
						}
						return;
					}
					passive_props.Add (props);
				}else if (props.passive_type == Props.PassiveType.Elf) {
					if (IsHasPassProps (props.itemName)) {
						DropItem (props);
						return;
					} else {
						// At most one passive whose name contains "Spirit" is kept. The old one is
						// dropped in place with isStay, without the drop motion.
						if (props.itemName.Contains ("Spirit")) {
							Props old_speirt = null;
							foreach (Props p in passive_props) {
								if (p.itemName.Contains ("Spirit")) {
									old_speirt = p;
									break;
								}
							}
							if (null != old_speirt) {
								passive_props.Remove (old_speirt);
								DropItem (old_speirt,true);
							}
						}
						passive_props.Add (props);
					}
				}
				// Elves go to the stage's props layer instead of the bag, and propsToNextStage
				// carries that layer's children forward.
				if(props.passive_type == Props.PassiveType.Elf){
					props.transform.parent = ddSystem.stageCtrl.cur_stage.props_layer;
				}else {
					props.transform.parent = transform;
					props.transform.localPosition = Vector3.zero;
				}

			} else if (item is Potion) {

				// Potions do not stack, so each one takes its own slot.
				if (!AddItem (item)) {
					DropItem (item);
					return;
				}
			} else if (item is Equipment) {
					Equipment equipment = (Equipment)item;
					// Equipping drops the hero's current weapon or armor first, if there is one.
					if (equipment.type == Equipment.EquipType.WEAPON) {
						if (owner.Weapon != null) {
							DropItem (owner.Weapon);
						}
						owner.ChangeWeapon (equipment);

					} else {
						if (owner.Armor != null) {
							DropItem (owner.Armor);
						}
						owner.ChangeArmor (equipment);
					}
				equipment.transform.parent = transform;
					equipment.transform.localPosition = Vector3.zero;
			} else if (item is Supply) {
				Supply supply = (Supply)item;

				// Same stacking rules as active props, keyed by itemName.
				if (item_stack.ContainsKey (supply.itemName)) {
					if (item_stack [supply.itemName] >= item_stack_max_num) {
						DropItem (supply);
						if (owner.isLocalPlayer) {
							string info = string.Format (ddSystem.bagMgr.commonPropFullDialog [GameSettingMgr.singleton.language], supply.GetItemName ());
							owner.Talking (info);
						}
						return;
					} else {
						item_stack [supply.itemName]++;
						item = getItemInBagByNameReverse (supply.itemName);
						item_list.Remove (item);
						AddItem (supply);
						item.transform.parent = transform;
						item.transform.localPosition = Vector3.zero;
					}
				} else {
					if (AddItem (supply)) {
						item_stack.Add (supply.itemName, 1);
					} else {
						DropItem (supply);
						return;
					}
				}
			}

			// After stacking, item points to the older representative, so that object's effect is
			// the one hidden.
			Transform itemEffect = item.transform.FindChild ("item_effect");
			if (itemEffect != null) {
				itemEffect.gameObject.SetActive (false);
			}



		}

		/// <summary>
		/// Uses the selected slot and returns the index that was used, or -1 when the bag is empty
		/// or the slot held a destroyed object.
		/// </summary>
		public int UseItem(int seed){
			if (item_list.Count <= 0) {
				return -1;
			}
			Item item = item_list [current_index];
			if (item != null) {
				int tmp = current_index;
				if (item is Supply||item is Props) {
					// A stacked slot loses one unit. At zero, the representative itself is used
					// and removed; otherwise the first child with that name is used. For example,
					// a stack of 3 drops to 2 and the slot stays.
					int num = --item_stack [item.itemName];
					if (num <= 0) {
						item.UseItem (seed);
						item_stack.Remove (item.itemName);
						item_list.Remove (item);
						// Removing the last slot wraps the selection to 0. For example, with 3
						// slots and index 2, one removal leaves Count 2 and index 0.
						if (current_index == item_list.Count) {
							current_index = 0;
						}
					} else {
						item = getItemInBagByName (item.itemName);
						item.UseItem (seed);
					}
				} else {
					item.UseItem (seed);
					item_list.Remove (item);

					if (current_index == item_list.Count) {
						current_index = 0;
					}
				}

				uiMgr.gameUI.GetCharacterStatus (owner.name).UpdateBagItem (GetShowItemList (),item_stack);
				if (item_list.Count != 0) {
					uiMgr.gameUI.GetCharacterStatus (owner.name).ShowItemIntro (item_list [current_index].GetItemName (), item_list [current_index].GetIntro ());
				}
				uiMgr.gameUI.GetCharacterStatus (owner.name).ResetItemInspector ();
				if (owner!=null&&owner.isLocalPlayer && item is Potion) {
					ddSystem.achievementMgr.SaveAchievementDataInPrefs (AchievementType.Potion_Addict, 1);
				}
				return tmp;
			} else {
				// A destroyed object compares equal to null. Its slot is removed and the UI is
				// redrawn.
				item_list.Remove (item);
				if (current_index == item_list.Count) {
					current_index = 0;
				}

				uiMgr.gameUI.GetCharacterStatus (owner.name).UpdateBagItem (GetShowItemList (),item_stack);
				if (item_list.Count != 0) {
					uiMgr.gameUI.GetCharacterStatus (owner.name).ShowItemIntro (item_list [current_index].GetItemName (), item_list [current_index].GetIntro ());
				}
				uiMgr.gameUI.GetCharacterStatus (owner.name).ResetItemInspector ();
				Debug.LogError ("use error");
				return -1;
			}
		}

		public Item GetCurrentItem(){
			if(item_list.Count<=0){
				return null;
			}
			return item_list[current_index];
		}

		/// <summary>
		/// This uses an explicit index, and -1 is ignored so that a failed UseItem() result can be
		/// passed straight in. Supply and props are counted as stacked, as in UseItem().
		/// </summary>
		public void UseItem(int use_index,int seed){
			if (use_index == -1) {
				return;
			}
			Item item = item_list [use_index];
			// On success this overload does not refresh the status UI.
			if (item != null) {
				if (item is Supply||item is Props) {
					int num = --item_stack [item.itemName];

					if (num <= 0) {
						item.UseItem (seed);
						item_stack.Remove (item.itemName);
						item_list.Remove (item);
						if (current_index == item_list.Count) {
							current_index = 0;
						}

					} else {
						item = getItemInBagByName (item.itemName);
						item.UseItem (seed);
					}
				} else {
					item.UseItem (seed);
					item_list.Remove (item);
					if (current_index == item_list.Count) {
						current_index = 0;
					}
				}
			} else {
				item_list.Remove (item);
				if (current_index == item_list.Count) {
					current_index = 0;
				}

				uiMgr.gameUI.GetCharacterStatus (owner.name).UpdateBagItem (GetShowItemList (),item_stack);
				if (item_list.Count != 0) {
					uiMgr.gameUI.GetCharacterStatus (owner.name).ShowItemIntro (item_list [current_index].GetItemName (), item_list [current_index].GetIntro ());
				}
				uiMgr.gameUI.GetCharacterStatus (owner.name).ResetItemInspector ();
			}
		}

		/// <summary>
		/// Like UseItem, but the chosen unit is dropped into the stage instead of being used. Only
		/// supplies and active props count down a stack.
		/// </summary>
		public int DiscardItem(){
			if(item_list.Count<=0){
				return -1;
			}
			Item item = item_list [current_index];
			if (item != null) {
				int tmp = current_index;
				if (item is Supply|| ((item is Props)&&((Props)item).props_type == Props.PropsType.Active)) {
					int num = --item_stack [item.itemName];
					if (num <= 0) {
						item_stack.Remove (item.itemName);
						item_list.Remove (item);
						if (current_index == item_list.Count) {
							current_index = 0;
						}

					} else {
						// With units left, the first child of that name is the one dropped, and
						// the slot stays.
						item = getItemInBagByName (item.itemName);
					}
				} else {
					item_list.Remove (item);
					if (current_index == item_list.Count) {
						current_index = 0;
					}
				}

				item.Discard();

				DropItem (item);

				uiMgr.gameUI.GetCharacterStatus (owner.name).UpdateBagItem (GetShowItemList (),item_stack);
				// Checked against Count because the removal may have emptied the list.
				if (current_index < item_list.Count) {
					uiMgr.gameUI.GetCharacterStatus (owner.name).ShowItemIntro (item_list [current_index].GetItemName (), item_list [current_index].GetIntro ());
				}
				return tmp;
			} else {
				item_list.Remove (item);
				if (current_index == item_list.Count) {
					current_index = 0;
				}

				uiMgr.gameUI.GetCharacterStatus (owner.name).UpdateBagItem (GetShowItemList (),item_stack);
				if (item_list.Count != 0) {
					uiMgr.gameUI.GetCharacterStatus (owner.name).ShowItemIntro (item_list [current_index].GetItemName (), item_list [current_index].GetIntro ());
				}
				uiMgr.gameUI.GetCharacterStatus (owner.name).ResetItemInspector ();
				return -1;
			}
		}

		/// <summary>
		/// An index of -1 is ignored. Supply and active props are treated as stacked, as in
		/// DiscardItem().
		/// </summary>
		public void DiscardItem(int use_index){
			if (use_index == -1) {
				return;
			}
			Item item = item_list [use_index];
			if (item != null) {
				// Unlike DiscardItem(), the success path here does not adjust current_index or
				// redraw the UI.
				if (item is Supply|| ((item is Props)&&((Props)item).props_type == Props.PropsType.Active)) {
					int num = --item_stack [item.itemName];

					if (num <= 0) {
						item_stack.Remove (item.itemName);
						item_list.Remove (item);

					} else {
						item = getItemInBagByName (item.itemName);
					}
				} else {
					item_list.Remove (item);
				}

				item.Discard();
				DropItem (item);
			} else {
				item_list.Remove (item);
				if (current_index == item_list.Count) {
					current_index = 0;
				}

				uiMgr.gameUI.GetCharacterStatus (owner.name).UpdateBagItem (GetShowItemList (),item_stack);
				if (item_list.Count != 0) {
					uiMgr.gameUI.GetCharacterStatus (owner.name).ShowItemIntro (item_list [current_index].GetItemName (), item_list [current_index].GetIntro ());
				}
				uiMgr.gameUI.GetCharacterStatus (owner.name).ResetItemInspector ();
			}
		}

		/// <summary>
		/// True once the slot count reaches bag_size.
		/// </summary>
		public bool IsFull(){
			return item_list.Count>=bag_size?true:false;
		}


		/// <summary>
		/// True when a child with this name exists and either its stack is at the cap or it has no
		/// stack entry, as for an equipped item or a held potion. False when the name is not held.
		/// </summary>
		public bool IsItemFull(Item item){
			if (isHasItemInBagByName (item.itemName)) {
				if (item_stack.ContainsKey (item.itemName)) {
					if (item_stack [item.itemName] >= item_stack_max_num) {
						return true;
					}
					return false;
				} else {
					return true;
				}
			} else {
				return false;
			}
		}
		/// <summary>
		/// Same as IsItemFull, but it tests the count after adding delta_num. For example, a stack
		/// of 7 plus 2 reaches 9, which is the cap.
		/// </summary>
		public bool IsItemFull(Item item, int delta_num){
			if (isHasItemInBagByName (item.itemName)) {
				if (item_stack.ContainsKey (item.itemName)) {
					if (item_stack [item.itemName] + delta_num>= item_stack_max_num) {
						return true;
					}
					return false;
				} else {
					return true;
				}
			} else {
				return false;
			}
		}

		/// <summary>
		/// First purges slots whose objects were destroyed and pulls current_index back into range.
		/// It then inserts at current_index, so the new item becomes the selected one and the slot
		/// that was there shifts right.
		/// </summary>
		private bool AddItem(Item item){
			for(int i=0;i<item_list.Count;i++){
				if(item_list[i]==null){
					item_list.RemoveAt(i);
					i--;
				}
			}

			if (current_index >= item_list.Count) {
				current_index = 0;
			}

			// Returns false without touching the item, and the caller drops it.
			if (item_list.Count >= bag_size) {
				if (owner.isLocalPlayer) {
					owner.Talking (ddSystem.bagMgr.bagFullDialog [GameSettingMgr.singleton.language]);
				}
				return false;
			}
			item_list.Insert (current_index, item);
			item.transform.parent = transform;
			item.transform.localPosition = Vector3.zero;

			if (owner.isLocalPlayer) {
				uiMgr.gameUI.GetCharacterStatus (owner.name).UpdateBagItem (GetShowItemList (),item_stack);
				if (item_list.Count != 0) {
					uiMgr.gameUI.GetCharacterStatus (owner.name).ShowItemIntro (item_list [current_index].GetItemName (), item_list [current_index].GetIntro ());
				}
			}
			return true;
		}

		/// <summary>
		/// With more than two slots, the UI's NextBagItem decides the move, and the index advances
		/// only when it returns true. With one or two slots, the index wraps directly; for example,
		/// 2 slots at index 1 become index 0.
		/// </summary>
		public void NextItem(){
			if(item_list.Count==0){
				return;
			}
			bool mark = false;

			if (item_list.Count > 2) {
				mark = uiMgr.gameUI.GetCharacterStatus (owner.name).NextBagItem (GetShowItemList (),item_stack);
				if(mark){
					current_index = (current_index+1)%item_list.Count;					
				}
			}else {
				current_index = (current_index+1)%item_list.Count;	
				uiMgr.gameUI.GetCharacterStatus (owner.name).UpdateBagItem (GetShowItemList (),item_stack);
				mark = true;
			}

			if (mark) {
				uiMgr.gameUI.GetCharacterStatus (owner.name).ShowItemIntro (item_list [current_index].GetItemName (), item_list [current_index].GetIntro ());

			}
		}

		/// <summary>
		/// Mirror of NextItem that steps back through PreIndex.
		/// </summary>
		public void PreItem(){
			if(item_list.Count==0){
				return;
			}
			bool mark = false;
			if (item_list.Count > 2) {
				mark = uiMgr.gameUI.GetCharacterStatus (owner.name).PreBagItem (GetShowItemList (),item_stack);
				if(mark){
					current_index = PreIndex;
				}
			}else {
				current_index = PreIndex;	
				uiMgr.gameUI.GetCharacterStatus (owner.name).UpdateBagItem (GetShowItemList (),item_stack);
				mark = true;
			}

			if (mark) {
				uiMgr.gameUI.GetCharacterStatus (owner.name).ShowItemIntro (item_list [current_index].GetItemName (), item_list [current_index].GetIntro ());

			}
		}

		/// <summary>
		/// Index 0 wraps to Count-1. Any other index just decrements, so the modulo never changes
		/// it.
		/// </summary>
		private int PreIndex{
			get{
				int pre_index=current_index;
				if(current_index==0){
					pre_index = item_list.Count-1;
				}else {
					pre_index = (current_index-1)%item_list.Count;
				}
				return pre_index;
			}
		}


		/// <summary>
		/// Always returns five entries: two before the selection, the selection, and two after,
		/// wrapping around. For example, with Count 5 and index 0, the slots are 3,4,0,1,2. With
		/// Count 3 and index 1, they are 2,0,1,2,0.
		/// </summary>
		private List<Item> GetShowItemList(){
			List<Item> show_item_list = new List<Item>();
			if(item_list.Count>=3){
				int pre_1_index = 0;
				int pre_2_index = 0;
				if(current_index ==0 ){
					pre_2_index = item_list.Count - 1;
					pre_1_index =  item_list.Count - 2;
				}else if(current_index == 1){
					pre_2_index = 0;
					pre_1_index = item_list.Count  - 1;
				}else {
					pre_2_index = current_index - 1;
					pre_1_index = current_index - 2;
				}

				int next_1_index = (current_index + 1)%item_list.Count;
				int next_2_index = (current_index + 2)%item_list.Count;

				show_item_list.Add(item_list[pre_1_index]);
				show_item_list.Add(item_list[pre_2_index]);
				show_item_list.Add(item_list[current_index]);
				show_item_list.Add(item_list[next_1_index]);
				show_item_list.Add(item_list[next_2_index]);
			}else {
				show_item_list.Add(null);
				show_item_list.Add(null);
				if(item_list.Count == 2){
					int next_1_index = (current_index + 1)%item_list.Count;
					show_item_list.Add(item_list[current_index]);
					show_item_list.Add(item_list[next_1_index]);
				}else if(item_list.Count == 1){
					show_item_list.Add(item_list[current_index]);
					show_item_list.Add(null);
				}else {
					show_item_list.Add(null);
					show_item_list.Add(null);		
				}
				show_item_list.Add(null);
			}
			return show_item_list;
		}

		/// <summary>
		/// Removes one unit of the named item. It reads the selected slot first, so the list must
		/// not be empty. The index wraps only when the selected slot was the one removed.
		/// </summary>
		public void DeleteItem(string item_name){
			Item item = getItemInBagByName (item_name);
			string item_name_2 = item_list[current_index].itemName;
			if(item is Supply|| ((item is Props)&&((Props)item).props_type == Props.PropsType.Active)){
				int num = --item_stack [item.itemName];
				if (num <= 0) {
					item_stack.Remove (item.itemName);
					item_list.Remove (item);
					if(item_name_2==item_name&&current_index == item_list.Count){
						current_index = 0;
					}
				}
			} else {
				item_list.Remove (item);
				if(item_name_2==item_name&&current_index == item_list.Count){
					current_index = 0;
				}
			}
			if(owner.isLocalPlayer){
				uiMgr.gameUI.GetCharacterStatus (owner.name).UpdateBagItem (GetShowItemList (),item_stack);
				if(current_index<item_list.Count){
					uiMgr.gameUI.GetCharacterStatus (owner.name).ShowItemIntro(item_list [current_index].GetItemName(), item_list [current_index].GetIntro());
				}
			}


		}

		/// <summary>
		/// Puts the item back in the world under the stage's item layer. Unless isStay is set, it
		/// is placed at the owner's position and DropEntity plays the drop. Its glow and shadow
		/// collider are re-enabled so it can be picked up again.
		/// </summary>
		private void DropItem(Item item,bool isStay = false){
			item.Discard();
			item.transform.parent = ddSystem.stageCtrl.cur_stage.item_layer;
			if (isStay) {
				
			} else {
				item.transform.localPosition = owner.transform.localPosition;
			
				DropEntity dropEntity = item.GetComponent<DropEntity> ();
				dropEntity.Drop ();
			}
			// The item must have "item_effect" and "shadow" children.
			item.transform.FindChild ("item_effect").gameObject.SetActive(true);
			item.transform.FindChild ("shadow").GetComponent<BoxCollider2D> ().enabled = true;


		}

		/// <summary>
		/// Children are copied to a list first, because reparenting them while iterating
		/// oldStage.props_layer changes that child collection.
		/// </summary>
		public void propsToNextStage(GameStage oldStage){
			List<Transform> props = new List<Transform>();
			foreach(Transform tf in oldStage.props_layer){
				props.Add(tf);
			}

			foreach(Transform prop in props){
				prop.transform.parent =  ddSystem.stageCtrl.cur_stage.props_layer;
				prop.transform.localPosition = owner.transform.localPosition;
			}
		}

		/// <summary>
		/// Sums, over the common passives whose attribute matches, the attribute value times its
		/// category count. For example, a value of 2 with 3 stacked gives 6.
		/// </summary>
		public int getValueForAttrType(Equipment.EquipAttributeType attrType){
			int result = 0;
			foreach(Props props in passive_props){
				if(props.passive_type == Props.PassiveType.Common){
					PropsCommon propCom = props.GetComponent<PropsCommon>();
					if(attrType == propCom.attr.type){
						result+= propCom.attr.value*common_stack[props.common_category];
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns false and destroys the incoming prop when a leveled treasure of the same name is
		/// already a child of the bag. In that case the existing one receives LevelUp. Any other
		/// item returns true and goes on to pickupItem.
		/// </summary>
		public bool pickupCheck(Item item){
			if(item is Props){
				Props props = (Props)item;
				if(props.props_type == Props.PropsType.Passive && props.passive_type == Props.PassiveType.Treasure){
				bool result = false;
					for(int i=0;i<transform.childCount;i++){
						Item item_in_bag = transform.GetChild(i).GetComponent<Item>();
						if(item_in_bag.itemName.Equals(props.itemName)){
							if(props.isHasLevel){
								result = true;
								item_in_bag.BroadcastMessage("LevelUp",SendMessageOptions.DontRequireReceiver);
							}
							break;
						}
					}
					if(result){
						Destroy(props.gameObject);
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Leveled props are skipped, so a leveled name never counts as already held.
		/// </summary>
		public bool IsHasPassProps(string item_name){
			bool result = false;
			foreach(Props p in passive_props){
				if(p.isHasLevel){
					continue;
				}
				if(p.itemName.Equals(item_name)){
					result = true;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Scans all children of the bag, including equipment and stacked copies.
		/// </summary>
		public bool isHasItemInBagByName(string item_name){
			bool result = false;
			for(int i=0;i<transform.childCount;i++){
				Item item_in_bag = transform.GetChild(i).GetComponent<Item>();
				if(item_in_bag.itemName.Equals(item_name)){
					result = true;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Forward search, so it returns the first child with the name in sibling order.
		/// </summary>
		private Item getItemInBagByName(string name){
			Item result = null;
			for(int i=0;i<transform.childCount;i++){
				Item item_in_bag = transform.GetChild(i).GetComponent<Item>();
				if(item_in_bag.itemName.Equals(name)){
					result = item_in_bag;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Searches from the last child backwards, which finds the stack's current representative
		/// in pickupItem.
		/// </summary>
		private Item getItemInBagByNameReverse(string name){
			Item result = null;
			int count = transform.childCount;
			for(int i=count-1;i>=0;i--){
				Item item_in_bag = transform.GetChild(i).GetComponent<Item>();
				if(item_in_bag.itemName.Equals(name)){
					result = item_in_bag;
					break;
				}
			}
			return result;
		}

		public void RemoveProps(Props props){
			passive_props.Remove(props);
			Destroy(props.gameObject);
			if(owner.isLocalPlayer){

			}
		}

		private Props GetPassPropsByName(string name){
			foreach(Props props in passive_props){
				if(props.itemName.Equals(name)){
					return props;
				}	
			}
			return null;
		}

		/// <summary>
		/// Destroys potion children of this name that are no longer in item_list.
		/// </summary>
		public void CleanUsingPotionByName(string name){
			Potion[] potions = transform.GetComponentsInChildren<Potion>();
			foreach(Potion po in potions){
				if(po.itemName.Equals(name)){
					if(!item_list.Contains(po)){
						Destroy(po.gameObject);
					}
				}
			}
			
		}

		/// <summary>
		/// Destroys every child except those named like the current weapon or armor, so
		/// owner.Weapon and owner.Armor must both be set. Money is always reset to 0, and soul is
		/// reset only when isClearSoul is true.
		/// </summary>
		public void CleanBag(bool isClearSoul = true){
			for(int i=0;i<transform.childCount;i++){
				Item item = transform.GetChild(i).gameObject.GetComponent<Item>();
				if(!item.itemName.Equals(owner.Weapon.itemName)&&
				   !item.itemName.Equals(owner.Armor.itemName))
					Destroy(item.gameObject);
			}

			Networkmoney = 0;
			UpdateMoney ();

			if(isClearSoul){
				Networksoul = 0;
			}

			uiMgr.gameUI.GetCharacterStatus (owner.name).UpdateSoul (soul);

			passive_props.Clear ();
			common_stack.Clear ();
			item_list.Clear ();
			item_stack.Clear ();

			current_index = 0;
			if (owner.isLocalPlayer) {
				uiMgr.gameUI.GetCharacterStatus (owner.name).UpdateBagItem (GetShowItemList (),item_stack);
			}
		}

		/// <summary>
		/// Returns the first non-null passive prop of the category, or null.
		/// </summary>
		public Item GetTreasureByType(Props.TreasureCategory type){
			for (int i = 0; i < passive_props.Count; i++) {
				if (passive_props [i] != null && passive_props [i].treasure_category == type) {
					return passive_props [i];
				}
			}
			return null;
		}

		public Item GetElfByType(Props.ElfCategory type){
			for (int i = 0; i < passive_props.Count; i++) {
				if (passive_props [i] != null && passive_props [i].elf_category == type) {
					return passive_props [i];
				}
			}
			return null;
		}

		private void UNetVersion()
		{
		}

		/// <summary>
		/// Each of these setters passes its own dirty bit to SetSyncVar: 1 for money, 2 for soul
		/// and 4 for playerId. OnSerialize tests the same bits.
		/// </summary>
		public int Networkmoney
		{
			get
			{
				return money;
			}
			[param: In]
			set
			{
				SetSyncVar<int>(value, ref money, 1u);
			}
		}

		public int Networksoul
		{
			get
			{
				return soul;
			}
			[param: In]
			set
			{
				SetSyncVar<int>(value, ref soul, 2u);
			}
		}

		public NetworkInstanceId NetworkplayerId
		{
			get
			{
				return playerId;
			}
			[param: In]
			set
			{
				SetSyncVar<NetworkInstanceId>(value, ref playerId, 4u);
			}
		}

		/// <summary>
		/// Reads the arguments in the order CallRpcSetMoney wrote them.
		/// </summary>
		protected static void InvokeRpcRpcSetMoney(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError("RPC RpcSetMoney called on server.");
			}
			else
			{
				((BagSystem)obj).RpcSetMoney((int)reader.ReadPackedUInt32(), reader.ReadBoolean());
			}
		}

		/// <summary>
		/// Writes the two short header values, the RPC id, this object's netId and then both
		/// arguments, and sends them on channel 0.
		/// </summary>
		public void CallRpcSetMoney(int value, bool isUpdate)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError("RPC Function RpcSetMoney called on client.");
				return;
			}
			NetworkWriter writer = new NetworkWriter();
			writer.Write((short)0);
			writer.Write((short)2);
			writer.WritePackedUInt32((uint)BagSystem.kRpcRpcSetMoney);
			writer.Write(GetComponent<NetworkIdentity>().netId);
			writer.WritePackedUInt32((uint)value);
			writer.Write(isUpdate);
			base.SendRPCInternal(writer, 0, "RpcSetMoney");
		}

		/// <summary>
		/// Registers the RPC handler under kRpcRpcSetMoney, so incoming RpcSetMoney messages can be
		/// routed to InvokeRpcRpcSetMoney.
		/// </summary>
		static BagSystem()
		{
			kRpcRpcSetMoney = 265025259;
			NetworkBehaviour.RegisterRpcDelegate(typeof(BagSystem), BagSystem.kRpcRpcSetMoney, new NetworkBehaviour.CmdDelegate(BagSystem.InvokeRpcRpcSetMoney));
			NetworkCRC.RegisterBehaviour("BagSystem", 0);
		}

		/// <summary>
		/// With forceAll set, it writes all three fields. Otherwise it writes the dirty mask once,
		/// then each dirty field in bit order, and returns whether any field was written.
		/// </summary>
		public override bool OnSerialize(NetworkWriter writer, bool forceAll)
		{
			if (forceAll)
			{
				writer.WritePackedUInt32((uint)money);
				writer.WritePackedUInt32((uint)soul);
				writer.Write(playerId);
				return true;
			}
			bool flag = false;
			if ((base.syncVarDirtyBits & 1u) != 0u)
			{
				if (!flag)
				{
					writer.WritePackedUInt32(base.syncVarDirtyBits);
					flag = true;
				}
				writer.WritePackedUInt32((uint)money);
			}
			if ((base.syncVarDirtyBits & 2u) != 0u)
			{
				if (!flag)
				{
					writer.WritePackedUInt32(base.syncVarDirtyBits);
					flag = true;
				}
				writer.WritePackedUInt32((uint)soul);
			}
			if ((base.syncVarDirtyBits & 4u) != 0u)
			{
				if (!flag)
				{
					writer.WritePackedUInt32(base.syncVarDirtyBits);
					flag = true;
				}
				writer.Write(playerId);
			}
			if (!flag)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
			}
			return flag;
		}

		/// <summary>
		/// Must read fields in exactly the order OnSerialize writes them. The initial state carries
		/// all three fields without a mask.
		/// </summary>
		public override void OnDeserialize(NetworkReader reader, bool initialState)
		{
			if (initialState)
			{
				money = (int)reader.ReadPackedUInt32();
				soul = (int)reader.ReadPackedUInt32();
				playerId = reader.ReadNetworkId();
				return;
			}
			int dirtyBits = (int)reader.ReadPackedUInt32();
			if ((dirtyBits & 1) != 0)
			{
				money = (int)reader.ReadPackedUInt32();
			}
			if ((dirtyBits & 2) != 0)
			{
				soul = (int)reader.ReadPackedUInt32();
			}
			if ((dirtyBits & 4) != 0)
			{
				playerId = reader.ReadNetworkId();
			}
		}
	}
}
