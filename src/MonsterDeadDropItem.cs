/*
 * Sits on a monster and subscribes to kill events in Start. When an event names this object, the
 * server rolls once for each treasure prop in the list. A hit drops a treasure prop of that
 * category at the monster's local position.
 */
namespace Solvenex
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.Networking;

	public class MonsterDeadDropItem : NetworkBehaviour, Observer
	{
		public List<Props> pass_treature_props_list;
		private DDSystem ddSystem;
		public int drop_prob_without = 5;
		public int drop_prob_had = 20;

		private void Start()
		{
			ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
			EnemyKilledSub.getSingleton().addObserver(this);
		}

		public void onNotify ( ObEvent obEvent ) {
			ObEventType type = obEvent.type;
			switch(type){
			case ObEventType.MonsterKilled:{
					MonsterValue whichMonster = (MonsterValue)obEvent.obj;
					// Matching is by transform name, so every monster with that name drops.
					if (transform.name == whichMonster.name) {
						DropItem();
					}
					break;
				}
			} 
		}

		[Server]
		public void DropItem()
		{
			if (!isServer)
				return;
			for (int i = 0; i < pass_treature_props_list.Count; i++) {
				// The roll is 0 to 99, and the chance is 5, or 20 if any bag holds an item with
				// that name. Example: a roll of 12 drops only at the chance of 20.
				int rand = UnityEngine.Random.Range (0, 100);
				int drop_prob = drop_prob_without;
				if (ddSystem.bagMgr.IsHadItemInAllBag (pass_treature_props_list [i].name)) {
					drop_prob = drop_prob_had;
				}
				UnityEngine.Debug.Log (rand + "," + drop_prob);
				if (rand < drop_prob) {
					ddSystem.itemDropSys.props_dropSys.GetTreaturePropsByType (this.transform.localPosition, pass_treature_props_list [i].treasure_category);
				}
			}
		}

		public void ClearSelfFromSub()
		{
			EnemyKilledSub.getSingleton().removeObserver(this);
		}

		private void OnDestroy()
		{
			ClearSelfFromSub ();
		}
	}
}
