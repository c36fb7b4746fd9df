/*
 * Spawns this object's drop list over the network when a monster death event arrives. It
 * subscribes to EnemyKilledSub in Start and unsubscribes in OnDestroy. Each MonsterSwitchDead
 * event reaches every registered instance, and only active ones on the server drop anything.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

namespace Solvenex
{
	/// <summary>
	/// Chapter2怪物掉落事件檔：怪物死亡時檢查是否掉落道具，並掉落。
	/// </summary>
	public class Chapter2MonsterItemDrop : NetworkBehaviour, Observer
	{
		public List<Item> dropItem;

		void Start ()
		{
			EnemyKilledSub.getSingleton().addObserver(this);
		}
			
		public void onNotify(ObEvent obEvent)
		{
			ObEventType type = obEvent.type;
			switch (type) {
			case ObEventType.MonsterSwitchDead:
				DropThings ();
				break;
			default:
				break;
			}
		}

		[Server]
		void DropThings ()
		{
			if (!this.gameObject.activeSelf)
				return;
			
			if (!isServer)
				return;

			for (int i = 0; i < dropItem.Count; i++) {
				Item newItem = Item.Instantiate (dropItem [i]);
				newItem.gameObject.SetActive(true);
				newItem.transform.localPosition = this.transform.localPosition;
				DropEntity newItemScript = newItem.GetComponent<DropEntity> ();
				// Each copy gets its own random speed in [-3, 3] on each axis, so the drops
				// scatter.
				float index_SpeedX = Random.Range(-3f, 3f);
				float index_SpeedY = Random.Range(-3f, 3f);
				newItemScript.SetSpeed(index_SpeedX, index_SpeedY);
				// Spawn comes before RpcDrop because a ClientRpc needs the object to already exist
				// on clients.
				NetworkServer.Spawn (newItem.gameObject);
				newItemScript.RpcDrop ();
			}
		}
			
		void OnDestroy()
		{
			ClearSelfFromSub();
		}
		//拿掉自己在觀察者模式裡需要觀察的event
		public void ClearSelfFromSub()
		{
			EnemyKilledSub.getSingleton().removeObserver(this);
		}
	}
}
