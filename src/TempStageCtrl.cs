using UnityEngine;

namespace Solvenex
{
	/// <summary>
	/// 用于通过场景测试的脚本
	/// </summary>
	public class TempStageCtrl : MonoBehaviour {
		// Use this for initialization
		void Start () {
			DDSystem sys = GameObject.Find ("system").GetComponent<DDSystem> ();
			sys.stageCtrl.cur_stage = this.GetComponent<GameStage> ();
		}
	}
}
