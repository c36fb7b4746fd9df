using UnityEngine;

namespace Solvenex{
	public class ToNextLevelAnim : MonoBehaviour {

		DDSystem ddSystem;
		
		// Use this for initialization
		void Start () {
			this.ddSystem = GameObject.Find ("system").GetComponent<DDSystem>();
		}
		
		// Update is called once per frame
		void Update () {
			// The animation follows the camera while its z is kept at 0.
			Vector3 pos = ddSystem.camCtrl.transform.position;
			pos.z = 0f;
			this.transform.position = pos;
		}

		/// <summary>
		/// Called by an animation event when the clip ends, which is what starts the level change.
		/// </summary>
		void EvtAnimEnd() {
			ddSystem.stageCtrl.ToNextLevelCallBack ();
		}
	}
}
