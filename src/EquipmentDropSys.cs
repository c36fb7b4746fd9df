/*
 * Server-side helpers that pick a piece of equipment through the equipment manager, place it in
 * the world and spawn it on the network. The random-drop paths share DropItem, which positions and
 * activates the item, gives it a random launch velocity, spawns it and tells clients to play the
 * drop; the by-name paths spawn without that launch. ddSystem is found in Start, so these calls
 * need Start to have run.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;
using Solvenex;

namespace Solvenex {
	public class EquipmentDropSys : NetworkBehaviour {
		private DDSystem ddSystem;


		void Start()
		{
			ddSystem = GameObject.Find ("system").GetComponent<DDSystem>();
		}
		
		// 小怪掉落装备
		// 1、装备掉落概率
		[Server]
		public Equipment EnemyKilled(MonsterValue mv)
		{
			// A failed drop roll returns null without spawning anything.
			if(!isDropEquip(mv))
			{
				return null;	
			}
			Equipment equipment = loadFromEquipmentMgr(mv);
			// The equipment is passed on only when one was found, as in GetAllEquipment.
			if( null != equipment )
			{
				DropItem(equipment,mv.position);
			}
			return equipment;
		}
		
		[Server]
		private Equipment loadFromEquipmentMgr(MonsterValue mv)
		{
			// mv is not consulted; the pick always uses ConditionLevel.StageLevel.
			Equipment equipment = ddSystem.equipMgr.GetEquipmentByConditionRandom(ConditionLevel.StageLevel);
			return equipment;
		}
		
		[Server]
		private bool isDropEquip(MonsterValue mv)
		{
			// equipDrop is a percent chance: 0 to 99 is drawn, so 25 drops on 25 of 100 values, 0
			// never and 100 always.
			int dice = Random.Range(0,100);
			int drop = mv.equipDrop;
			if(dice < drop)
			{
				return true;	
			}else{
				return false;	
			}
		}
		
		/// <summary>
		/// 随机装备
		/// </summary>
		/// <returns>The all equipment.</returns>
		/// <param name="pos">Position.</param>
		/// <param name="condition">Condition.</param>
		[Server]
		public Equipment GetAllEquipment(Vector3 pos, ConditionLevel condition)
		{
			// Besides the [Server] attribute, this check returns null on clients.
			if(!isServer){
				return null;	
			}
			
			Equipment equipment = ddSystem.equipMgr.GetEquipmentByConditionRandom( condition );
			if( null != equipment )
			{
				DropItem(equipment, pos);
			}
			return equipment;
		}

		[Server]
		public Equipment GetEquipment(Equipment.EquipType equipType, Vector3 pos, ConditionLevel condition)
		{
			if( !isServer )
			{
				return null;	
			}
			
			// Same as GetAllEquipment but limited to one EquipType.
			Equipment equipment = ddSystem.equipMgr.GetEquipmentByConditionRandom( equipType, condition );
			if( null != equipment )
			{
				DropItem(equipment, pos);
			}
			return equipment;
		}

		
		[Server]
		public Equipment GetEquipmentEqualStagelevel(Equipment.EquipType type, Vector3 pos, StageLevel level)
		{
			if(!isServer)
			{
				return null;
			}
			
			List<Equipment> equipList = ddSystem.equipMgr.GetEquipmentListEqualStageLevel(type,level); 
			if( equipList.Count >0)
			{
				int index = Random.Range(0,equipList.Count);
				Equipment equipment = null;
				// The prefab is cloned here, so the name suffix Unity adds is stripped and init
				// seeds the attribute roll before the drop.
				equipment = (Equipment)Instantiate( equipList[index] );
				equipment.transform.name = equipment.transform.name.Replace( "(Clone)", string.Empty );
				equipment.init();
				DropItem (equipment,pos);
				return equipment;
			}
			return null;
		}

		[Server]
		private void DropItem(Item item, Vector3 pos)
		{
			if( !NetworkServer.active )
			{
				return;	
			}
			
			item.transform.localPosition = pos;
			item.gameObject.SetActive(true);
			// The item must carry a DropEntity, which receives the launch speed.
			DropEntity dropEntity = item.GetComponent<DropEntity>();
			// With int bounds degree is a whole number from 60 to 299; the branches fold it to
			// launch angles: 60..90 becomes 30..0, 270..299 becomes 180..151, 91..269 becomes
			// -1..-179, e.g. 75 gives 15.
			float degree = Random.Range(60, 300);
			if (degree <= 90)
			{
				degree = 90 - degree;
			}
			else if (degree >= 270)
			{
				degree = 180 - (degree - 270);
			}
			else
			{
				degree = -(degree - 90);
			}
			//random speed
			var force = Random.Range(1f, 3f);
			// With force 2 at 15 degrees x ≈ 1.93 and y ≈ 0.52; at -90 (degree 180) x is 0 and y
			// is -2.
			var x = force * Mathf.Cos(degree * Mathf.Deg2Rad);
			var y = force * Mathf.Sin(degree * Mathf.Deg2Rad);
			dropEntity.SetSpeed(x, y);
			
			// Spawn comes before RpcDrop so clients already hold the object when the RPC reaches
			// them.
			NetworkServer.Spawn(item.gameObject);
			dropEntity.RpcDrop();
		}

		[Server]
		public Equipment GetEquipByName(string name, Transform parent, Vector3 pos)
		{
			if(!isServer)
			{
				return null;
			}

			Equipment equipment = ddSystem.equipMgr.getEquipmentCloneAndInit( name );
			// The item is attached under parent at a local position and records the parent's
			// netId, so parent needs a NetworkIdentity; no drop motion is applied.
			equipment.isStartOnItemLayer = false;
			equipment.transform.parent = parent;
			equipment.transform.localPosition = pos;
			equipment.gameObject.SetActive(true);
			equipment.parentId = parent.GetComponent< NetworkIdentity >( ).netId;
			NetworkServer.Spawn(equipment.gameObject);
			return equipment;
		}

		[Server]
		public Equipment GetAllEquipByRandom(Vector3 pos)
		{
			if(!isServer){
				return null;	
			}
			
			Equipment equipment = ddSystem.equipMgr.getAllEquipmentCloneByRandom();
			if( null != equipment )
			{
				DropItem(equipment, pos);
			}
			return equipment;
		}

		[Server]
		public Equipment GetEquip(string name)
		{
			if(!isServer){
				return null;	
			}

			// Spawned where the clone already is, with no parent or drop motion.
			Equipment equipment = ddSystem.equipMgr.getEquipmentCloneAndInit( name );
			equipment.gameObject.SetActive(true);
			NetworkServer.Spawn(equipment.gameObject);
			return equipment;
		}
	}
}
