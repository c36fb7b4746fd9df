/*
 * Opens the Gate on this object once the assigned boss dies. Checking starts one second after
 * Start. The first frame that finds the boss dead sets isOpened, so the delayed open is scheduled
 * only once, and only the server calls OpenGate.
 */
using UnityEngine;
using System.Collections;

namespace Solvenex
{

	public class GateOpenWhenBossDie : MonoBehaviour 
	{
		public Monster boss;

		private Gate gate;

		private GameStageCtrl stageCtrl;

		private bool isOpened = false;

		private bool beginCheck;

		public float delay_open_time = 2;

		void Start ()
		{
			gate = GetComponent<Gate>();

			StartCoroutine(BeginCheckDelay());
		}

		IEnumerator BeginCheckDelay()
		{
			yield return new WaitForSeconds(1f);

			beginCheck = true;
		}

		void Update ()
		{
			if (boss == null) {
				return;
			}
			if( isOpened ) {
				return;
			}
			if( !beginCheck ) {
				return;
			}

			if( boss.isAlive == false ) {
				isOpened = true;

				StartCoroutine(DelayOpenGate());
			}
		}

		IEnumerator DelayOpenGate()
		{
			yield return new WaitForSeconds(delay_open_time);

			if( gate.isServer ) {
				gate.OpenGate();
			}
		}

	}

}
