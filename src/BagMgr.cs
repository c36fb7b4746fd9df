/*
 * Keeps one BagSystem per player, keyed by player name, and passes item actions (pick up, use,
 * discard, cycling the selection, equipment attribute totals) to the named player's bag. The
 * id-based AddPlayer creates a bag from the prefab and spawns it on the network. The name-based
 * AddPlayer is what puts a bag into the lookup, so the other calls work only after that
 * registration. The manager also moves the current stage's props and non-ScareCrow teammates into
 * its own temp layers. ElfPropsToNextScenePre does that move and ElfPropsToNextSceneAfter moves
 * them back into whatever stage is current then, so the stage must change between the two calls.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

namespace Solvenex
{
	public class BagMgr : NetworkBehaviour
	{
		public GameObject bagSystem_prefab;
		public DictionaryOfGameLanguageAndString bagFullDialog; 
		public DictionaryOfGameLanguageAndString commonPropFullDialog; 
		public DictionaryOfGameLanguageAndString treaturePropHadDialog; 
		
		//保存所有玩家副本的背包列表,由于都是key-value形式的数据,使用Dictionary<>比较方便.
		private Dictionary <string, BagSystem> bag_list;

		/// <summary>
		/// Parents that hold props and teammates between stages. Start finds both by name among
		/// this object's children.
		/// </summary>
		private Transform temp_props_layer;
		private Transform temp_teammate_layer;
		
		void Start()
		{
			// Created in Start, so a bag can't be registered by name before Start has run.
			// ClearAllBag returns early in that case.
			this.bag_list = new Dictionary<string, BagSystem> ();

			temp_props_layer = transform.FindChild("temp_props_layer");
			temp_teammate_layer = transform.FindChild("temp_teammate_layer");
		}

		public void AddPlayer(NetworkInstanceId player_id)
		{
			GameObject bag = UnityEngine.Object.Instantiate<GameObject>(this.bagSystem_prefab);
			// Unity adds "(Clone)" to instantiated names. Removing it keeps the prefab's name.
			bag.transform.name = bag.transform.name.Replace("(Clone)", string.Empty);
			bag.transform.parent = transform;
			bag.transform.localPosition = Vector3.zero;
			BagSystem tmp_bag = bag.GetComponent<BagSystem>();
			tmp_bag.NetworkplayerId = player_id;
			// Spawn must run on the server. It creates the bag on connected clients as well.
			NetworkServer.Spawn(bag);
		}

		public void AddPlayer(string player_name, BagSystem bag)
		{
			// Dictionary.Add throws if a bag is already registered under this name.
			this.bag_list.Add (player_name, bag);
		}
		
		public void ClearAllBag(bool isClearSoul = true)
		{
			if (null == this.bag_list)
			{
				return;
			}
			
			foreach (BagSystem bag in this.bag_list.Values)
			{
				bag.CleanBag(isClearSoul);
			}

		}

		public void PickUpItem(string playerName, Item item)
		{
			// Like the other lookups by name, the indexer throws KeyNotFoundException for an
			// unregistered player.
			BagSystem bag = this.bag_list [playerName];
			bag.pickupItem (item);
		}
		
		public bool PickUpCheck(string playerName, Item item)
		{
			return this.bag_list [playerName].pickupCheck (item);
		}

		public int UseItem(string playerName, int seed)
		{
			return this.bag_list [playerName].UseItem (seed);
		}
		
		public void UseItem(string playerName, int index, int seed)
		{
			this.bag_list [playerName].UseItem (index, seed);
		}

		public int DiscardItem(string playerName)
		{
			return this.bag_list [playerName].DiscardItem ();
		}
		
		public void DiscardItem(string playerName, int index)
		{
			this.bag_list [playerName].DiscardItem (index);
		}

		public void NextBagItem(string playerName)
		{
			this.bag_list [playerName].NextItem ();
		}

		public void PreBagItem(string playerName)
		{
			this.bag_list [playerName].PreItem ();
		}

		public BagSystem GetBagSystem(string playerName)
		{
			return this.bag_list [playerName];
		}

		//获取玩家身上装备中指定类型的属性加成值。
		public int GetValueForAttrType(string player_name, Equipment.EquipAttributeType attrType)
		{
			return this.bag_list[player_name].getValueForAttrType(attrType);
		}

		//清空所有玩家身上的背包（用于关闭一个副本的时候进行系统清理工作）。
		public void ClearBagSystem()
		{
			// Destroy takes effect at the end of the frame, but the dictionary is emptied at once.
			foreach(BagSystem bag in this.bag_list.Values)
			{
				UnityEngine.Object.Destroy(bag.gameObject);
			}
			this.bag_list.Clear();
		}
		
		public bool IsHadItemInAllBag(string item_name)
		{
			bool ret = false;
			foreach(BagSystem bag in this.bag_list.Values)
			{
				// FindChild matches by child name under the bag. The loop checks every bag and
				// does not stop at the first match.
				if(null != bag.transform.FindChild(item_name))
				{
					ret = true;
				}
			}

			return ret;
		}

		public void ElfPropsToNextScenePre()
		{
			DDSystem ddSystem = GameObject.Find("system").GetComponent<DDSystem>();

			int childCount1 = ddSystem.stageCtrl.cur_stage.props_layer.childCount;
			for(int i=0; i<childCount1; ++i)
			{
				// Reparenting takes the child out of props_layer, so index 0 is always the next
				// child. The count is read before the loop for this reason.
				Transform child = ddSystem.stageCtrl.cur_stage.props_layer.GetChild(0);
				child.parent = this.temp_props_layer;
			}

			int childCount2 = ddSystem.stageCtrl.cur_stage.hero_layer.childCount;
			int keepCount = 0;
			for(int i=0; i<childCount2; ++i)
			{
				// keepCount skips the ScareCrows that stay. For [ScareCrow, A, B]: step 0 keeps
				// the ScareCrow (keepCount 1), then steps 1 and 2 each move the child at index 1,
				// first A and then B.
				Transform child = ddSystem.stageCtrl.cur_stage.hero_layer.GetChild(keepCount);
				if(null == child.GetComponent<ScareCrow>())
				{
					child.parent = this.temp_teammate_layer;
				}
				else
				{
					++keepCount;
				}
			}
		}

		public void ElfPropsToNextSceneAfter()
		{
			DDSystem ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
			
			int childCount1 = temp_props_layer.childCount;
			for(int i=0; i<childCount1; ++i)
			{
				Transform child = temp_props_layer.GetChild(0);
				child.parent = ddSystem.stageCtrl.cur_stage.props_layer;
				// With no activated stage way, props go beside entry_way, offset 1.4 on x or 0.8
				// on y against its inputToMove. For example, LEFT places them 1.4 to its right.
				if(null == ddSystem.stageCtrl.cur_stage.lasted_activated_stageWay)
				{
					StageWay stageWayTemp = ddSystem.stageCtrl.cur_stage.entry_way;
					Vector3 tempPos = Vector3.zero;
					switch (stageWayTemp.inputToMove)
					{
					case DIR.LEFT:
						tempPos.x += 1.4f;
						break;
					case DIR.RIGHT:
						tempPos.x -= 1.4f;
						break;
					case DIR.DOWN:
						tempPos.y += 0.8f;
						break;
					case DIR.UP:
						tempPos.y -= 0.8f;
						break;
					}
					child.position = stageWayTemp.transform.position + tempPos;
				}
				else
				{
					child.position = ddSystem.stageCtrl.cur_stage.lasted_activated_stageWay.transform.position;
				}
			}
			
			int childCount2 = temp_teammate_layer.childCount;
			for(int i=0; i<childCount2; ++i)
			{
				Transform child = temp_teammate_layer.GetChild(0);
				child.parent = ddSystem.stageCtrl.cur_stage.hero_layer;
				
				// The block below sets position again, so teammates end up where props do: at the
				// activated stage way, or at the offset point beside entry_way.
				if(null == ddSystem.stageCtrl.cur_stage.lasted_activated_stageWay)
				{
					child.position = ddSystem.stageCtrl.cur_stage.entry_way.transform.position;
				}
				else
				{
					child.position = ddSystem.stageCtrl.cur_stage.lasted_activated_stageWay.transform.position;
				}

				if(null == ddSystem.stageCtrl.cur_stage.lasted_activated_stageWay)
				{
					StageWay stageWayTemp = ddSystem.stageCtrl.cur_stage.entry_way;
					Vector3 tempPos = Vector3.zero;
					switch (stageWayTemp.inputToMove)
					{
					case DIR.LEFT:
						tempPos.x += 1.4f;
						break;
					case DIR.RIGHT:
						tempPos.x -= 1.4f;
						break;
					case DIR.DOWN:
						tempPos.y += 0.8f;
						break;
					case DIR.UP:
						tempPos.y -= 0.8f;
						break;
					}
					child.position = stageWayTemp.transform.position + tempPos;
				}
				else
				{
					child.position = ddSystem.stageCtrl.cur_stage.lasted_activated_stageWay.transform.position;
				}
			}
		}
	}
}
