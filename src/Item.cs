/*
 * Base class for networked items: it holds per-language texts, a price, and pickup and ownership
 * state. PickUpOnServer guards against a double pickup with isPickup and charges the price for
 * sale items. RpcPickUp then runs PickUpOnLocal on every client, which checks the hero's bag and
 * adds the item to it. At Start an item attaches to the stage's item layer, or else under the
 * "noumenon" child of the object named by parentId. The Network* properties write the three
 * SyncVars with their own dirty bits.
 */
namespace Solvenex
{
	using UnityEngine;
	using UnityEngine.Networking;
	using System.Runtime.InteropServices;

	public class Item : Entity
	{
		[System.NonSerialized]
		[SyncVar]
		public bool isForSale;

		public DropConditions m_dropConditions;

		[System.NonSerialized]
		public bool isPickup;

		public string itemName;
		public Sprite icon;

		public int price = 20;

		[System.NonSerialized]
		[SyncVar]
		public bool isStartOnItemLayer = true;

		[System.NonSerialized]
		[SyncVar]
		public NetworkInstanceId parentId;

		[System.NonSerialized]
		public Hero owner;

		public DictionaryOfGameLanguageAndString itemNameForShow;
		public DictionaryOfGameLanguageAndString intro;
		public DictionaryOfGameLanguageAndString pickupDialog;

		public enum ItemType
		{
			Coin,
			Potion,
			Equip,
			Supply,
			Prop,
		}

		public virtual string GetItemName()
		{
			return itemNameForShow [GameSettingMgr.singleton.language];
		}

		public virtual string GetIntro()
		{
			return intro [GameSettingMgr.singleton.language];
		}

		public virtual string GetPickUpDialog()
		{
			return pickupDialog [GameSettingMgr.singleton.language];
		}

		protected override void Start()
		{
			base.Start ();
			// If the flag is false or the stage has no item layer, the item goes under its parent.
			// ClientScene.objects is a dictionary, so a parentId it does not hold throws instead
			// of reaching the null check.
			if (isStartOnItemLayer && null != ddSystem.stageCtrl.cur_stage.item_layer) {
				transform.parent = ddSystem.stageCtrl.cur_stage.item_layer;
			}
			else {
				Transform parent_  = ClientScene.objects [parentId].transform;
				if (parent_ != null) {
					transform.parent = parent_.FindChild ("noumenon");
				}
			}
			// Removes the "(Clone)" suffix that Instantiate appends, so the name matches the
			// prefab name.
			transform.name = transform.name.Replace ("(Clone)", string.Empty);
		}

		public virtual void Discard()
		{
			// Clears the pickup state and owner so the item can be picked up again.
			isPickup = false;
			owner = null;
		}

		public virtual void UseItem(int seed)
		{
		}

		/// <summary>
		/// Puts the item straight into the hero's bag with no PickUpCheck, no sound and no focus
		/// change.
		/// </summary>
		public virtual void GetWithoutPick(NetworkInstanceId player_id)
		{
			Hero hero = ClientScene.objects[player_id].GetComponent<Hero> (); 
			if (null == ddSystem) {
				ddSystem = GameObject.Find ("system").GetComponent<DDSystem> ();
			}
			owner =  ClientScene.objects[player_id].GetComponent<Hero> (); 
			isPickup = true;
			ddSystem.bagMgr.PickUpItem (hero.name, this);
		}

		public virtual bool PickUpOnLocal(NetworkInstanceId player_id)
		{
			Hero hero = ClientScene.objects[player_id].GetComponent<Hero> (); 
			if (null == ddSystem) {
				ddSystem = GameObject.Find ("system").GetComponent<DDSystem> ();
			}
			// When the bag check fails, nothing changes and false is returned.
			bool canPickUp = ddSystem.bagMgr.PickUpCheck(hero.name, this);
			if (canPickUp) {
				owner =  ClientScene.objects[player_id].GetComponent<Hero> ();
				// Clears the hero's ground focus so the confirm trigger can focus another item.
				owner.FocusItemOnGround = null;
				isPickup = true;
				ddSystem.bagMgr.PickUpItem (hero.name, this);
				if (this is Equipment) {
					ddSystem.audioMgr.playSoundEffect (AudioCategory.pickup_equip.ToString ());
				} else {
					ddSystem.audioMgr.playSoundEffect (AudioCategory.pickup_item.ToString ());
				}
			}
			return canPickUp;
		}

		[Server]
		public virtual bool PickUpOnServer(NetworkInstanceId player_id)
		{
			// isPickup is set before the price check, so a second request arriving meanwhile
			// returns false.
			if (!isPickup) {
				isPickup = true;
				Hero hero = ClientScene.objects[player_id].GetComponent<Hero> (); 
				if(null == ddSystem){
					ddSystem = GameObject.Find( "system" ).GetComponent<DDSystem>();
				}
				if (isForSale) {
					// Example: a price of 20 against 35 money passes and sends -20 to the bag's
					// RpcSetMoney. Against 15 money it fails: isPickup is reset so the item can be
					// bought later, and the hero says it lacks money.
					int price_ = price;
					if (hero.vip_card != null) {
						price_ = hero.vip_card.Discount (price_);
					}
					BagSystem bagSys = ddSystem.bagMgr.GetBagSystem (hero.transform.name);
					int hero_money = bagSys.GetMoney();
				    if (price_ <= hero_money) {
						isForSale = false;
						bagSys.RpcSetMoney (-price_);
					} else {
						isPickup = false;
						hero.RpcNotEnoughMoneyTalk ();
						return false;
					}
				}
				// Reached only for free items or after the price was paid.
				RpcPickUp (player_id);
				return true;
			}
			return false;
		}

		[ClientRpc]
		private void RpcPickUp(NetworkInstanceId player_id)
		{
			PickUpOnLocal (player_id);
		}

		public Item Clone()
		{
			Item item = Object.Instantiate(this) as Item;
			item.transform.name = item.transform.name.Replace ("(Clone)", string.Empty);
			return item;
		}

		public bool NetworkisForSale
		{
			get
			{
				return isForSale;
			}
			[param: In]
			set
			{
				// Each SyncVar uses its own dirty bit (4, 8 and 16), so only changed values are
				// serialized.
				SetSyncVar<bool>(value, ref isForSale, 4u);
			}
		}

		public bool NetworkisStartOnItemLayer
		{
			get
			{
				return isStartOnItemLayer;
			}
			[param: In]
			set
			{
				SetSyncVar<bool>(value, ref isStartOnItemLayer, 8u);
			}
		}

		public NetworkInstanceId NetworkparentId
		{
			get
			{
				return parentId;
			}
			[param: In]
			set
			{
				SetSyncVar<NetworkInstanceId>(value, ref parentId, 16u);
			}
		}
	}
}
