/*
 * Fills a pedestal once. For the Weapon or Armor type it takes random equipment for the stage
 * level, places it at zero under pickup_transform and spawns it on the network. Any other type
 * leaves the item null, so nothing is spawned.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex{
	public class PedestalItemBorn : MonoBehaviour {

		public Transform pickup_transform;

		public enum PedestalItemType
		{
			Weapon,
			Armor,
			Potion,
			ActiveProps,
			PassiveProps,
		}
		public PedestalItemType itemType;

		private Item item;
		private bool isStart;
		private DDSystem ddSystem;

		private void Start()
		{
			ddSystem = GameObject.Find ("system").GetComponent<DDSystem>();
		}

		private void Update()
		{
			// init runs only once, in the first Update after Start has found ddSystem.
			if (!isStart) {
				isStart = true;
				init ();
			}
		}

		private void init()
		{
			if(itemType == PedestalItemType.Weapon)
			{
				item = ddSystem.equipMgr.GetEquipmentByConditionRandom(Equipment.EquipType.WEAPON, ConditionLevel.StageLevel);
				item.gameObject.SetActive(true);
				item.transform.parent = pickup_transform;
				item.transform.localPosition = Vector3.zero;
			}
			else if(itemType == PedestalItemType.Armor)
			{
				item = ddSystem.equipMgr.GetEquipmentByConditionRandom(Equipment.EquipType.ARMOR, ConditionLevel.StageLevel);
				item.gameObject.SetActive(true);
				item.transform.parent = pickup_transform;
				item.transform.localPosition = Vector3.zero;
			}
			if (null != item)
				NetworkServer.Spawn(item.gameObject);
		}
	}
}
