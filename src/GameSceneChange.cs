/*
 * Moves heroes into a newly loaded stage scene in two phases. StageChange, called from Start,
 * registers the stage, camera controller and carried bag items with the "system" object's
 * DDSystem. The first Update afterwards runs init, which reparents each hero into the stage's hero
 * layer and starts the camera transition. The isInit flag separates the phases, so init runs once
 * per StageChange call.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
	public class GameSceneChange :  NetworkBehaviour
	{


		private bool isInit;

		// Use this for initialization
		void Start () {

			GameObject.Find ("system").GetComponent<DDSystem> ().gameSceneChange = this;
            StageChange();

		}
	
		// Update is called once per frame
		void Update () {
			// Deferring init to Update means it runs on a frame after Start, once StageChange has
			// set the current stage that init reads.
			if (isInit == false)
			{
				isInit = true;
				init ();
			}

		}


		void init()
		{
			UnityEngine.Random.seed = (int)Time.realtimeSinceStartup;
			DDSystem sys = GameObject.Find ("system").GetComponent<DDSystem> ();

			//--hero enter next stage 
			foreach (Hero h in sys.heros) {
				// Clearing dirty bits, zeroing interpolation and disabling NetworkTransform keep
				// the component from syncing or interpolating the hero's position while it moves
				// to the new stage.
				h.transform.parent = sys.stageCtrl.cur_stage.hero_layer;
				h.toNextStage();
				h.GetComponent<NetworkTransform>().ClearAllDirtyBits();
				h.GetComponent<NetworkTransform>().interpolateMovement = 0;
				h.GetComponent<NetworkTransform>().enabled = false;
			}

			//--camera stop
			CameraCtrl cam_ctrl = Camera.main.GetComponent<CameraCtrl> ();
			cam_ctrl.beginToNextStage ();

			sys.stageCtrl.SceneChangeCallBack ();

		}


        public void StageChange(){
            DDSystem sys = GameObject.Find("system").GetComponent<DDSystem>();
            sys.camCtrl = Camera.main.GetComponent<CameraCtrl>();

            GameStage stage = GameObject.Find("stage").GetComponent<GameStage>();
            sys.stageCtrl.setCurrentStage(stage);
            sys.bagMgr.ElfPropsToNextSceneAfter();

            // Resetting isInit makes the next Update run init again, so each call to this public
            // method repeats the handoff.
            isInit = false;

        }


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
