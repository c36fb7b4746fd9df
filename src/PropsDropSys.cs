/*
 * Provides server-only helpers that take props from propsMgr and throw them into the world. Each
 * getter asks propsMgr for a prop of a given kind and passes any non-null result to DropItem.
 * DropItem gives it a random launch velocity, spawns it on the network and tells clients to play
 * the drop.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

namespace Solvenex
{
	public class PropsDropSys : NetworkBehaviour
	{
		/// <summary>
		/// Looked up in Start, so none of the drop methods work before Start has run.
		/// </summary>
		DDSystem ddSystem;

		/// <summary>
		/// Random.Range(0, 100) yields an int from 0 to 99, and a drop happens when it is at most
		/// 10. That is 11 of 100 values, about an 11% chance.
		/// </summary>
		public int common_props_drop_prob = 10;

		void Start()
		{
			ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
		}

		/// <summary>
		/// With the Server attribute, a call on a client logs a warning and returns without
		/// running.
		/// </summary>
		[Server]
		public Props EnemyKilled(MonsterValue mv)
		{
			int prob = Random.Range(0, 100);
			if (prob > common_props_drop_prob)
			{
				return null;
			}

			Props props = ddSystem.propsMgr.GetPassPropsByConditonRandom(Props.PassiveType.Common,ConditionLevel.StageIndex);
			if (null != props)
			{
				DropItem(props,mv.position);
				
			}

			return  props;
		}

		[Server]
		public Props GetTreaturePropsByType(Vector3 pos,Props.TreasureCategory category)
		{
			Props treasure = ddSystem.propsMgr.getTreasureCloneByType( category);
			if(null != treasure)
			{
				DropItem(treasure,pos);
			}
			return treasure;
		}

		[Server]
		public Props GetCommonProps(Vector3 pos,ConditionLevel level = ConditionLevel.StageIndex)
		{

			Props common = ddSystem.propsMgr.GetPassPropsByConditonRandom(Props.PassiveType.Common,level);
			if (null != common)
			{
				DropItem(common , pos);
				
			}
			Debug.Log(common);
			return common;
		}

		[Server]
		public Props GetElfProps(Vector3 pos,ConditionLevel level = ConditionLevel.StageIndex)
		{
			Props elf = ddSystem.propsMgr.GetPassPropsByConditonRandom(Props.PassiveType.Elf,level);
			if (null != elf)
			{
				DropItem(elf , pos);
				
			}
			return elf;
		}

		[Server]
		public Props GetTreasureProps(Vector3 pos,ConditionLevel level = ConditionLevel.StageIndex)
		{
			Props treasure = ddSystem.propsMgr.GetPassPropsByConditonRandom(Props.PassiveType.Treasure,level);
			if (null != treasure)
			{
				DropItem(treasure , pos);
			}
			return treasure;
		}

		[Server]
		public List<Props> GetActProps(Vector3 pos)
		{
			List<Props> list = ddSystem.propsMgr.GetActivePropsByRandom();
			// Every prop in the list lands at the same position, but each gets its own random
			// direction.
			for(int i = 0; i < list.Count; i++)
			{
				Props p = list[i];
				DropItem(p,pos);
			}
			return list;
		}

		[Server]
		void DropItem(Item item,Vector3 pos)
		{
			item.transform.localPosition = pos;
			item.gameObject.SetActive(true);
			DropEntity d = item.GetComponent<DropEntity>();
			// The int overload returns 60 to 299. Values from 60 to 90 map to 30° down to 0°,
			// values from 270 to 299 map to 180° down to 151°, and the rest map to negative
			// angles. For example, 200 becomes −110°.
			float random = Random.Range(60,300);
			if(random <= 90)
			{
				random = 90 - random;
			}else if(random >= 270)
			{
				random = 180 - (random - 270);
			}else{
				random = -(random - 90);
			}
			// Launch speed is between 1 and 3, split into x and y by the angle.
			float random2 = Random.Range(1f,3f);
			float xSpeed = random2 * Mathf.Cos(random * Mathf.Deg2Rad);
			float ySpeed = random2 * Mathf.Sin(random * Mathf.Deg2Rad);
			d.SetSpeed(xSpeed ,ySpeed);
       if(item.gameObject == null){
      Debug.LogError("item name: " + item.transform.name);
       }
			NetworkServer.Spawn (item.gameObject);
			// The RPC is sent after Spawn so the object exists on clients when the call arrives.
			d.RpcDrop();
		}
	}
}
