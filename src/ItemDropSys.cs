/*
 * Turns monster kills into drops. In Awake it subscribes to EnemyKilledSub, and OnDestroy removes
 * it. Start finds six drop systems as children of the "system" object. On each MonsterKilled event
 * it passes the monster's value to each of them, calling the coin system three times. dropItem
 * launches an item from a position in a random direction.
 */
using System;
using UnityEngine;

namespace Solvenex
{
	public class ItemDropSys : MonoBehaviour, Observer
	{
		[NonSerialized]
		public EquipmentDropSys equip_dropSys;
		[NonSerialized]
		public PotionDropSys potion_dropSys;
		[NonSerialized]
		public CoinDropSys coin_dropSys;
		[NonSerialized]
		public PropsDropSys props_dropSys;
		[NonSerialized]
		public SuppliesDropSys supply_dropSys;
		[NonSerialized]
		public KeyDropSys key_DropSys;

		private DDSystem ddSystem;

		private void Awake()
		{
			EnemyKilledSub.getSingleton().addObserver(this);
		}

		private void Start()
		{
			ddSystem = GameObject.Find ("system").GetComponent<DDSystem>();
			equip_dropSys = ddSystem.transform.FindChild ("EquipmentDropSys").GetComponent<EquipmentDropSys>();
			potion_dropSys = ddSystem.transform.FindChild ("PotionDropSys").GetComponent<PotionDropSys>();
			coin_dropSys = ddSystem.transform.FindChild ("CoinDropSys").GetComponent<CoinDropSys>();
			props_dropSys = ddSystem.transform.FindChild ("PropsDropSys").GetComponent<PropsDropSys>();
			supply_dropSys = ddSystem.transform.FindChild ("SuppliesDropSys").GetComponent<SuppliesDropSys>();
			key_DropSys = ddSystem.transform.FindChild ("KeyDropSys").GetComponent<KeyDropSys>();
		}

		private void MonsterKilled(MonsterValue mv)
		{
			// Without a current stage, it logs an error and drops nothing.
			if (ddSystem.stageCtrl.cur_stage == null) {
				Debug.LogError ("GameStageCtrl current stage is null!!!!");
				return;
			}
			equip_dropSys.EnemyKilled(mv);
			potion_dropSys.EnemyKilled(mv);
			// Three separate coin rolls for each kill.
			for (int i = 0; i < 3; i++) {
				coin_dropSys.EnemyKilled(mv);
			}
			supply_dropSys.EnemyKilled(mv);
			props_dropSys.EnemyKilled(mv);
			key_DropSys.EnemyKilled(mv);
		}

		private void dropItem(Item item, Vector3 mv_position)
		{			
			item.gameObject.SetActive(true);
			DropEntity dp = item.GetComponent<DropEntity>();
			// Random.Range with int arguments returns 60 to 299. For example, 75 maps to 15°, 280
			// maps to 170°, and 180 maps to -90°, which is straight down.
			float degree = UnityEngine.Random.Range (60, 300);
			if (degree <= 90) {
				degree = 90 - degree;
			} else if (degree >= 270 && degree < 360) {
				degree = 180 - (degree - 270);
			} else {
				degree = -(degree - 90);
			}
			float length = UnityEngine.Random.Range(1f, 3f);
			float velocity_x = length * Mathf.Cos(degree * Mathf.Deg2Rad);
			float velocity_y = length * Mathf.Sin(degree * Mathf.Deg2Rad);
			// Resets isPickup so the dropped item can be picked up.
			item.isPickup = false;
			item.transform.parent = ddSystem.stageCtrl.cur_stage.item_layer;
			item.transform.localPosition = mv_position;
			dp.Drop (new Vector3 (velocity_x, velocity_y, 0));
		}

		private void OnDestroy()
		{
			ClearSelfFromSub ();
		}

		public void onNotify ( ObEvent obEvent ) {
			ObEventType type = obEvent.type;
			switch(type){
			case ObEventType.MonsterKilled:{
					MonsterValue whichMonster = (MonsterValue)obEvent.obj;
					MonsterKilled(whichMonster);
					break;
				}
			
			} 
		}

		public void ClearSelfFromSub()
		{
			EnemyKilledSub.getSingleton().removeObserver(this);
		}
	}
}
