/*
 * Holds the portal's scene hooks. summonMonster waits one second before starting the monster's
 * summon, the two vignette methods differ only in their second argument, and bornFire activates
 * the fire environment and plays its burning sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Solvenex{
	public class Chapter0_Portal : MonoBehaviour {
		public Chapter0_MonsterSummonByEarl monster;
		public GameObject fire_enviroment;
		// Use this for initialization
		void Start () {

		}
		IEnumerator summonMonster(){
			yield return new WaitForSeconds(1);
			monster.beginSummon ();
		}
		void vignetteCamTiny(){
			Camera.main.GetComponent<CameraEffectCtrl> ().vignetteCamera (5f, 0.2f, true);
		}
		void vignetteCam(){
			Camera.main.GetComponent<CameraEffectCtrl> ().vignetteCamera (5f, 0.5f, true);
		}
		void bornFire(){
			fire_enviroment.SetActive(true);
			GameObject.Find ("system").GetComponent<DDSystem> ().audioMgr.playSoundEffect ("fire_environmentBurning", true, false, true);

		}

	}
}
