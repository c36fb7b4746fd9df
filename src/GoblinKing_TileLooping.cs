/*
 * Runs the chase stage: four tiles are recycled leftward as heroes advance, and on each recycle
 * the server spawns a random layout of networked scene items. Objects near or behind the king are
 * culled, and heroes that get too far ahead of the king cannot move left. Dead heroes caught by
 * the king are hidden and dragged along with a living hero. Once the tank breaks, the exit is
 * placed on the last tile, distant objects are cleared, hidden heroes are revived beside it and
 * that tile is destroyed.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;

namespace Solvenex
{
	public class GoblinKing_TileLooping : NetworkBehaviour {

		public Transform Goblin_King;

		public Transform tile0;
		public Transform tile1;
		public Transform tile2;
		public Transform tile3;

		private DDSystem ddSystem;

		public Transform WinWay;

		public List<Transform> things_prefab_list;
		public List<GameObject> sceneItem_prefab_list;

		/// <summary>
		/// Local heroes currently blocked from moving left; membership changes only when they cross
		/// the 14.5 distance threshold.
		/// </summary>
		private List<Hero> confirmNotMoveLeft;
		private GoblinKing_AI boss_ai;
		private List<Hero> hasDiedHero_list;

		/// <summary>
		/// Net ids of spawned scene items, synced so clients can find and reparent their copies in
		/// setSceneItemToTempLayer.
		/// </summary>
		private SyncListUInt sceneItemNetID = new SyncListUInt();
		// Use this for initialization
		void Start () {
			ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
			boss_ai = Goblin_King.GetComponent<GoblinKing_AI>();

			confirmNotMoveLeft = new List<Hero>();
			hasDiedHero_list = new List<Hero>();

			if (isServer)
			{
				StartCoroutine(SpawnThingsDelay());
			}
		}

		private IEnumerator SpawnThingsDelay()
		{
			yield return new WaitForSeconds(1.0f);
			instantiateThings(tile3.localPosition);
		}
		// Update is called once per frame
		void Update () {

			// After DestroyImmediate, tile3 compares equal to null, so the cleanup and revive body
			// runs once and later frames just return.
			if (boss_ai.isTankBroken())
			{
				if (null != tile3) 
				{
					Vector3 center_pos = tile3.localPosition;
					WinWay.transform.localPosition = center_pos;

					// Destroy takes effect at the end of the frame, so childCount and the indices
					// stay stable while this loop runs.
					for (int i=0; i<ddSystem.stageCtrl.cur_stage.temp_objs_layer.childCount; i++)
					{
						Transform obj = ddSystem.stageCtrl.cur_stage.temp_objs_layer.GetChild(i);
						Vector3 hero_pos = ddSystem.GetLeftHeroPos();

						if (hero_pos.x > obj.localPosition.x + 10)
						{
							GameObject.Destroy(obj.gameObject);
						}
					}					


					for (int i=0; i<hasDiedHero_list.Count; i++)
					{
						// Revived heroes appear 4 units to the right of WinWay.
						Vector3 hero_revive_pos = WinWay.transform.position;
						hero_revive_pos.x += 4f;
						if (null != hasDiedHero_list[i])
						{
							hasDiedHero_list[i].transform.position = hero_revive_pos;
							hasDiedHero_list[i].GetComponent<EntityHide>().ReShow();
							GameObject.Find("UI_Root").GetComponent<UIMgr>().reviveUI.ShowTips(hasDiedHero_list[i].transform);
						}
					}
					hasDiedHero_list.Clear();




					GameObject.DestroyImmediate(tile3.gameObject);
				}
				return;
			}



			Vector3 right_hero_pos = ddSystem.GetRightHeroPos();

			// Example: tile2 at x 0 and rightmost hero at x -3.5 gives -0.5 < 0, so tile0 jumps to
			// tile3.x - 15.36 and the names rotate, making it the new leftmost tile3.
			if(right_hero_pos.x + 3f < tile2.localPosition.x)
			{
				Vector3 left_pos = tile3.localPosition;
				left_pos.x -= 15.36f;
				tile0.localPosition = left_pos;
				
				Transform temp = tile0;
				tile0 = tile1;
				tile1 = tile2;
				tile2 = tile3;
				tile3 = temp;

				if (isServer)
				{
					instantiateThings(left_pos);
				}
			}

			for (int i=0; i<ddSystem.stageCtrl.cur_stage.temp_objs_layer.childCount; i++)
			{
				Transform obj = ddSystem.stageCtrl.cur_stage.temp_objs_layer.GetChild(i);
				// Bombs are exempt, so tank shots are not removed while flying past the king.
				if (!obj.name.Contains("Bomb"))
				{
					if(obj.localPosition.x > this.Goblin_King.localPosition.x - 3.8f)
					{
						GameObject.Destroy(obj.gameObject);
					}
				}
			}


			for (int i=0; i<ddSystem.stageCtrl.cur_stage.item_layer.childCount; i++)
			{
				Transform item = ddSystem.stageCtrl.cur_stage.item_layer.GetChild(i);
				if(item.localPosition.x > this.Goblin_King.localPosition.x - 3.2f)
				{
					GameObject.Destroy(item.gameObject);
				}
			}

			foreach (Hero hero_item in ddSystem.heros)
			{
				// Each client only limits its own hero, since canLeft is set on the local player
				// alone.
				if(!hero_item.isLocalPlayer) continue;

				float dis_delta = Goblin_King.transform.localPosition.x - hero_item.transform.localPosition.x;
				// Example: king at x 20 and hero at x 5 gives 15, which is at least 14.5, so the
				// hero is blocked.
				if (dis_delta >= 14.5f)
				{
					if (!confirmNotMoveLeft.Contains(hero_item))
					{
						confirmNotMoveLeft.Add(hero_item);
					}
				}
				else 
				{
					if (confirmNotMoveLeft.Contains(hero_item))
					{
						confirmNotMoveLeft.Remove(hero_item);
						hero_item.moveHandler.canLeft = true;
					}
				}
			}

			// canLeft is forced false again every frame for blocked heroes and restored only when
			// a hero leaves the list.
			for (int i=0; i<confirmNotMoveLeft.Count; i++)
			{
				if (null != confirmNotMoveLeft[i])
				{
					confirmNotMoveLeft[i].moveHandler.canLeft = false;
				}
			}

			setSceneItemToTempLayer();
			checkPlayerDieAndDisappear();
		}

		/// <summary>
		/// Chooses one layout at random and matches each of its children by name to a scene item
		/// prefab; unmatched children are skipped. Each item is spawned at the child's offset plus
		/// to_pos and its net id is recorded.
		/// </summary>
		[ServerAttribute]
		private void instantiateThings(Vector3 to_pos)
		{
			int part_index = Random.Range(0, things_prefab_list.Count);
			Transform part_obj = things_prefab_list[part_index];
			for (int i=0; i<part_obj.childCount; i++)
			{
				Transform child_obj = part_obj.GetChild(i);
				GameObject thing_prefab = null;
				foreach (GameObject sceneItem in sceneItem_prefab_list)
				{
					if (sceneItem.name.Equals(child_obj.name))
					{
						thing_prefab = sceneItem;
						break;
					}
				}
				if (null == thing_prefab)
				{
					continue;
				}
				GameObject new_thing = GameObject.Instantiate(thing_prefab);
				new_thing.transform.position = child_obj.transform.localPosition + to_pos;
				NetworkServer.Spawn(new_thing);
				this.sceneItemNetID.Add(new_thing.GetComponent<NetworkIdentity>().netId.Value);
				new_thing.name = new_thing.name.Replace("(Clone)", string.Empty);

				if(new_thing.name.Equals("fire_trap") || new_thing.name.Equals("ice_trap")) 
				{
					// Damage and start delay come from the layout child, not the prefab, so they
					// are pushed to clients through RpcSetTrapDamageAndDelay.
					FireTrap fire_trap_comp = child_obj.GetComponent<FireTrap>();
					RpcSetTrapDamageAndDelay(new_thing.GetComponent<NetworkIdentity>().netId,fire_trap_comp.damage, fire_trap_comp.start_delay);
				}
			}
		}

		[ClientRpc]
		private void RpcSetTrapDamageAndDelay(NetworkInstanceId netId,int damage, float startDelay) 
		{
			NetworkIdentity target = ClientScene.objects[netId];
			if (target != null) 
			{
				FireTrap fire_trap_comp = target.GetComponent<FireTrap>();
				if (fire_trap_comp != null) 
				{
					fire_trap_comp.damage = damage;
					fire_trap_comp.start_delay = startDelay;
				}
			}
		}

		/// <summary>
		/// Each frame, every tracked item found in ClientScene.objects is moved under the temporary
		/// layer. At most one id that was not found is removed per frame, and only after the loop,
		/// because changing the list during foreach would throw.
		/// </summary>
		private void setSceneItemToTempLayer()
		{
			uint temp_key = 0;
			foreach (uint sceneItemID in this.sceneItemNetID)
			{
				bool findKey = false;
				foreach (KeyValuePair<NetworkInstanceId, NetworkIdentity> k in ClientScene.objects)
				{
					if (sceneItemID == k.Key.Value)
					{			
						// A matching entry with a null identity keeps scanning, so the id can
						// still count as not found.
						if (null == k.Value) continue;
						GameObject item_obj = k.Value.gameObject;
						item_obj.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
						findKey = true;
						break;
					}
				}
				if (!findKey)
				{
					temp_key = sceneItemID;
				}
				
			}
			
			if (temp_key != 0)
			{
				this.sceneItemNetID.Remove(temp_key);
			}
		}

		/// <summary>
		/// Runs only while some hero lives. Dead heroes within 3.2 units of the king on x are
		/// hidden once and added to hasDiedHero_list, then every collected hero is moved onto the
		/// first living hero each frame until Update revives them.
		/// </summary>
		private void checkPlayerDieAndDisappear()
		{
			if (!ddSystem.isHerosDie())
			{
				Hero other_hero = null;

				for (int i=0; i<ddSystem.heros.Count; i++)
				{
					Hero h_ent = ddSystem.heros[i];
					if (null != h_ent && h_ent.isAlive)
					{
						other_hero = h_ent;
						break;
					}
				}
			

				for (int i=0; i<ddSystem.heros.Count; i++)
				{
					Hero h_ent = ddSystem.heros[i];

					if (null != h_ent)
					{
						if (!h_ent.isAlive)
						{
							if (Mathf.Abs(h_ent.transform.position.x - Goblin_King.transform.position.x) < 3.2f)
							{
								if (!hasDiedHero_list.Contains(h_ent))
								{
									hasDiedHero_list.Add(h_ent);
									h_ent.gameObject.AddComponent<EntityHide>();
									GameObject.Find("UI_Root").GetComponent<UIMgr>().reviveUI.ReviveOver();
								}
							}
						}
					}
				}

				for (int i=0; i<hasDiedHero_list.Count; i++)
				{
					Hero h_ent = hasDiedHero_list[i];
					if (null != h_ent)
					{
						h_ent.transform.position = other_hero.transform.position;
					}
				}
			}
		}
	}
}
