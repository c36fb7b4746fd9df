/*
 * When the scene starts, it finds the system, UI root and first-death animation objects by name.
 * If game data reports a first death, it records that and plays the first-death animation.
 * Otherwise it opens the genius UI with input routed to it.
 */
using UnityEngine;

namespace Solvenex
{
	public class GeniusSceneCtrl : MonoBehaviour
	{
		UIMgr uiMgr;
		DDSystem ddSystem;
		FirstDeathAnimCtrl firstDeathCtrl;
		// Use this for initialization
		void Start()
		{
			ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
			uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
			firstDeathCtrl = GameObject.Find("firstDeathAnim").GetComponent<FirstDeathAnimCtrl>();

			if (ddSystem.gameDataMgr.IsFirstDeath())
			{
				ddSystem.gameDataMgr.SetFirstDeath();
				ShowFirstDeath();
			}
			else
			{
				ShowGenius();
			}
		}

		private void ShowGenius()
		{
			ddSystem.inputCtrl.inputLayer = InputController.InputLayer.GeniusUI;
			uiMgr.geniusUI.Show();
			uiMgr.recordUI.Hide();
			uiMgr.gameOverMenu.Hide();
			uiMgr.sceneChange.UnCover();
		}

		private void ShowFirstDeath()
		{
			uiMgr.recordUI.Hide();
			uiMgr.gameOverMenu.Hide();
			// Unlike ShowGenius, this path leaves the input layer and the scene cover unchanged.
			firstDeathCtrl.PlayAnim();
		}
	}
}
