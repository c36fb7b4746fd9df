/*
 * Opens the Gate on this object once no monster in the current stage is alive. After a one-second
 * delay, Update scans the stage's monster layer each frame. When the scan finds none alive, it
 * opens the gate 3.5 seconds later, on the server only.
 */
using UnityEngine;
using System.Collections;

namespace Solvenex
{

	public class GateOpenWhenEnemiesOver : MonoBehaviour 
	{
		private Gate gate;

		private DDSystem ddSystem;

		private GameStageCtrl stageCtrl;

		private bool isOpened = false;

		private bool beginCheck;

		void Start ()
		{
			gate = GetComponent<Gate>();

			ddSystem = GameObject.Find("system").GetComponent<DDSystem>();

			StartCoroutine(BeginCheckDelay());
		}

		IEnumerator BeginCheckDelay()
		{
			yield return new WaitForSeconds(1f);

			beginCheck = true;
		}

		void Update ()
		{
			if( !beginCheck ) {
				return;
			}

			if( !isOpened ) {
				bool ret = true;
				// Each child is expected to carry a Creature; an empty layer counts as cleared.
				foreach(Transform tran in ddSystem.stageCtrl.cur_stage.monster_layer)
				{
					Creature c = tran.GetComponent<Creature>();
					if( c.isAlive == true )
					{
						ret = false;
						break;
					}
				}
				if (ret == true) {
					isOpened = true;
					StartCoroutine(OpenGate());
				}
			}
		}

		IEnumerator OpenGate()
		{
			yield return new WaitForSeconds(3.5f);

			if (gate.isServer) {
				gate.OpenGate ();
			}
		}

	}

}
