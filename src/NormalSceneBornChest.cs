/*
 * Drops a reward chest once every monster in the current stage is dead. On the server, Start
 * spawns the chest at (1000, 1000), and after a one-second grace period Update scans the stage's
 * monster layer each frame. When none is alive, it waits another second and sends the chest's
 * RpcFallToGround message with the born point nearest to any hero. The hasSpawnChest flag makes
 * this happen at most once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Solvenex
{
	public class NormalSceneBornChest : NetworkBehaviour
	{
		public GameObject chest_prefab;
		public List<Transform> born_pos;

		private DDSystem ddSystem;
		private bool hasSpawnChest;
		private GameObject chest_obj;
		private bool beginCheck;


		// Use this for initialization
		void Start () {
			ddSystem = GameObject.Find ("system").GetComponent<DDSystem> ();

			if (isServer)
			{
				BornChestOnStart ();
			}

			StartCoroutine (BeginCheckDelay());

		}

		IEnumerator BeginCheckDelay()
		{
			yield return new WaitForSeconds (1);
			beginCheck = true;
		}
	
		// Update is called once per frame
		void Update () {
			if (beginCheck == false)
				return;
			if (hasSpawnChest)
				return;
			//--check if all enemy had die  
			if (isServer) {
				// An empty monster layer counts as all dead, so the drop starts as soon as
				// checking begins.
				bool allBodyDie = true;
				foreach (Transform tran in ddSystem.stageCtrl.cur_stage.monster_layer) {
					Creature monster = tran.GetComponent<Creature> ();
					if (monster.isAlive) {
						allBodyDie = false;
						break;
					}
				}
				if (allBodyDie) {
					// Set before the delayed spawn so the following frames do not start a second
					// coroutine during the one-second wait.
					hasSpawnChest = true;
					StartCoroutine (bornChestDelay());

				}
			}

		}

		//-------------------------Born Chest On Start---------

		[ServerAttribute]
		void BornChestOnStart()
		{
			if (!NetworkServer.active)
			{
				Debug.LogWarning("[Server] function 'System.Void Solvenex.NormalSceneBornChest::BornChestOnStart()' called on client");
				return;
			}
			// The instance is kept in chest_obj so bornChest can later move this same networked
			// chest instead of spawning another.
			chest_obj = GameObject.Instantiate (chest_prefab);
			chest_obj.transform.position = new Vector3 (1000, 1000, 0);
			NetworkServer.Spawn (chest_obj);
		}

		IEnumerator bornChestDelay()
		{
			yield return new WaitForSeconds (1.0F);
			bornChest ();
		}

		[ServerAttribute]
		void bornChest()
		{
			if (!NetworkServer.active)
			{
				Debug.LogWarning("[Server] function 'System.Void Solvenex.NormalSceneBornChest::bornChest()' called on client");
				return;
			}
			//--find closest born point
			Vector3 pos = Vector3.zero;
			float minDistance = float.MaxValue;
			// The nested loops pick the born point with the smallest distance to any single hero.
			// With point A at 3 and 7 from two heroes and point B at 5 and 2, B wins because 2 is
			// the overall minimum. If born_pos or heros is empty, pos stays Vector3.zero.
			foreach (Transform tran in born_pos) {

				foreach (Hero h in ddSystem.heros) {
					float distance = MyMath.Distance (h.transform.position, tran.transform.position);
					if (distance < minDistance) {
						pos = tran.transform.position;
						minDistance = distance;
					}
				}
			}
			//--
			chest_obj.BroadcastMessage("RpcFallToGround",pos);
		}









		//---------------------UNET--------
		private void UNetVersion()
		{
		}

		/// <summary>
		/// Reports nothing dirty and writes nothing, so this behaviour carries no synced state.
		/// </summary>
		public override bool OnSerialize (NetworkWriter writer, bool forceAll)
		{
			bool dirty = false;
			return dirty;
		}


		public override void OnDeserialize (NetworkReader reader, bool initialState)
		{
		}

	}
}
