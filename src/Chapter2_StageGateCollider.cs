/*
 * Starts the stage change once every hero stands on the gate trigger. The server tracks heroes
 * through their hero_shadow colliders in hero_list: it adds them on enter and stay and removes
 * them on exit. It then tells all clients to run TranslateToNextStage.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

namespace Solvenex{
	public class Chapter2_StageGateCollider : NetworkBehaviour {
		Chapter2_StageChangeCtrl stageChangeCtrl;
		List<Hero> hero_list;
		DDSystem ddSystem;
		// Use this for initialization
		void Start () {
			hero_list = new List<Hero> ();
			ddSystem = GameObject.Find ("system").GetComponent<DDSystem> ();
			stageChangeCtrl = transform.parent.GetComponent<Chapter2_StageChangeCtrl> ();
		}
		bool isBeginTranslate=false;
		[ServerCallback]
		void OnTriggerEnter2D(Collider2D other) { 
			if (!other.tag.Equals ("hero_shadow"))
				return;
			// The Hero is taken from the collider's attached rigidbody, not from the collider's
			// own object.
			Hero hero = other.attachedRigidbody.GetComponent<Hero> ();
			if (!hero_list.Contains(hero))
				hero_list.Add(hero);
			
				// Only the enter callback checks the count, and isBeginTranslate is never reset,
				// so the transition fires at most once per gate.
				if (hero_list.Count == ddSystem.heros.Count) {
				if (!isBeginTranslate) {
						isBeginTranslate = true;
					RpcTranslateToHall ();
					}
				}
		}

        // 玩家於門板上停留時將其紀錄
        [ServerCallback]
        void OnTriggerStay2D(Collider2D other)
        {
            if (!other.tag.Equals("hero_shadow"))
                return;
            Hero hero = other.attachedRigidbody.GetComponent<Hero>();
            if (!hero_list.Contains(hero))
                hero_list.Add(hero);
        }

		//離開門板時移除玩家
		[ServerCallback]
		void OnTriggerExit2D(Collider2D other) { 
			if (other.tag.Equals ("hero_shadow")) {
				Hero hero = other.attachedRigidbody.GetComponent<Hero> ();
				if (hero_list.Contains(hero)){
					hero_list.Remove (hero);
				}
			}
		}
		[ClientRpc]
		void RpcTranslateToHall(){
			stageChangeCtrl.TranslateToNextStage ();
		}
	}
}
