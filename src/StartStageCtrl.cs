/*
 * Runs the opening sequence of the start stage. Start blocks input, empties bags and hides the
 * network HUD. A timed coroutine then uncovers the scene, revives the heroes, shows the local
 * hero's opening line, restores game input, restarts game data and opens the gates, enabling
 * gate_way_1 two seconds later. Update waits for a local hero, then places the camera and plays
 * the heroes' fall-down animation. TranslateToHall moves every hero and the camera to the exit
 * gate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using InControl;
namespace Solvenex
{
	public class StartStageCtrl : MonoBehaviour {
		public Animator room1_gate;
		public Animator room1_gate_exit;
		public BoxCollider2D gate_way_1;


		private DDSystem ddSystem;
		private bool isBegin;
		private UIMgr uiMgr;
		public GameObject spawnPlayer;
		public DictionaryOfGameLanguageAndString start_player_dialog;
        private CameraCtrl cam_ctrl;
		void Awake () {
			ddSystem = GameObject.Find ("system").GetComponent<DDSystem> ();
			if (ddSystem.heros.Count > 0) 
			{
				spawnPlayer.SetActive (false);
			}

		}

		// Use this for initialization
		void Start () {
			uiMgr = GameObject.Find ("UI_Root").GetComponent<UIMgr> ();
			uiMgr.sceneChange.Default ();
			ddSystem.bagMgr.ClearAllBag(true);
			ddSystem.inputCtrl.inputLayer = InputController.InputLayer.IGNORE;
			GameObject.Find ("NetworkManager").GetComponent<NetworkManagerHUD> ().showGUI = false;
			StartCoroutine (DelayRecoverInput ());
		}

		/// <summary>
		/// The waits add up to a timeline: UI changes at 3 s, revive at 4 s, dialog at 4.5 s, game
		/// input and open doors at 6 s, and gate_way_1 enabled at about 8 s after Start.
		/// </summary>
		IEnumerator DelayRecoverInput()
		{
			yield return new WaitForSeconds (3.0F);
			uiMgr.geniusUI.Hide ();
			uiMgr.gameUI.Show ();
			uiMgr.sceneChange.UnCover();
			yield return new WaitForSeconds(1.0F);
			foreach (Hero hero in ddSystem.heros) 
			{
				hero.GetComponent<HeroAnim> ().Revive ();
			}
			yield return new WaitForSeconds (0.5F);
			Hero h = ddSystem.GetLocalPlayer ();
			// The dialog is picked from start_player_dialog by the current language setting, and
			// GetLocalPlayer must return a hero by this point.
			h.Talking (start_player_dialog [GameSettingMgr.singleton.language], true);
			yield return new WaitForSeconds (1.5F);
			ddSystem.inputCtrl.inputLayer = InputController.InputLayer.GAME;
			ddSystem.gameDataMgr.RestartGame ();
			OpenDoor ();
            yield return new WaitForSeconds(2f);
            // The gate_way_1 collider stays disabled until two seconds after the doors start
            // opening.
            gate_way_1.enabled = true;
		}


	
		// Update is called once per frame
        void Update()
        {

            // isBegin makes begin run once, on the first frame where a local hero exists.
            if (!isBegin && ddSystem.IsHadLocalHero())
            {
                isBegin = true;
                begin();
            }
        }

		void OpenDoor()
		{
			room1_gate.Play ("open",0,0);
			room1_gate_exit.Play ("open", 0, 0);
		}
        void begin()
		{
            Vector3 pos = transform.position;
            pos.z = -30;
            Camera.main.transform.position = pos;

            cam_ctrl = Camera.main.GetComponent<CameraCtrl>();
            // The ±1000 x limits leave horizontal camera movement practically open, while y is
            // held at no lower than -24.
            cam_ctrl.cam_min_y = -24f;
			cam_ctrl.cam_min_x = -1000f;
			cam_ctrl.cam_max_x = 1000f;

			StartCoroutine (setHeroDown ());
            
		}

		IEnumerator setHeroDown()
		{
			yield return new WaitForSeconds (0.5F);
			foreach (Hero hero in ddSystem.heros) {
				// Playing "fellDown" from normalized time 0.25 skips its first quarter; three
				// seconds later every hero's IsDead parameter is set to 1.
				hero.GetComponent<Animator> ().Play ("fellDown",0,0.25f);
			}
			yield return new WaitForSeconds (3.0F);
			foreach (Hero hero in ddSystem.heros) {
				hero.GetComponent<Animator> ().SetInteger ("IsDead", 1);
			}
				
		}


		//----------------
		public void TranslateToHall(int room_index)
		{
			// Input is ignored and the camera starts a 0.5 s upward move, and setupToHall waits
			// the same 0.5 s before moving the heroes.
			ddSystem.inputCtrl.IgnoreInput (true);
			Camera.main.GetComponent<CameraCtrl> ().beginCamAct (DIR.UP, 100, 0.5f);
			StartCoroutine(setupToHall ());
		}

		IEnumerator setupToHall()
		{
			yield return new WaitForSeconds (0.5f);
			foreach (Hero hero in ddSystem.heros) {
				hero.toNextStage ();
				hero.setToNextStageParam (1, new Vector3 (0, 2, 0));
				// Each hero is placed one unit below the exit gate; a gate at y 10 puts the heroes
				// at y 9.
				Vector3 pos_hero = room1_gate_exit.transform.position;
				pos_hero.y--;
				hero.transform.position = pos_hero;
			}
			Vector3 pos = Camera.main.transform.position;
			pos.x = room1_gate_exit.transform.position.x;
			// The camera jumps 15 units below the gate, scrolls up again, and a second later shows
			// the current stage's name in the set language.
			pos.y = room1_gate_exit.transform.position.y - 15;
			Camera.main.transform.position = pos;
			Camera.main.GetComponent<CameraCtrl> ().beginCamAct (DIR.UP, 100, 0.135f);
			yield return new WaitForSeconds (1.0f);
			uiMgr.stageName.UpdateStageName (ddSystem.stageCtrl.cur_stage.stage_name [GameSettingMgr.singleton.language]);

		}
	}
}
