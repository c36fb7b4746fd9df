/*
 * Plays a one-off cutscene when the scene starts. Start caches the system and UI objects and
 * narrows the camera bounds, then launches a single coroutine that does all the work. The
 * coroutine walks the heroes forward, shows question and then astonish tips over each one,
 * triggers the trap, and brings two monsters in to speak. It then fades out, empties every hero's
 * soul count and moves to the start stage. Update keeps input blocked for the whole sequence.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

namespace Solvenex
{
    public class Chapter2_TutorPart4 : MonoBehaviour
    {
        /// <summary>
        /// Looked up in Start from the object named "system". It supplies the heroes, input, bags,
        /// stage control, game data and achievements used by the coroutine.
        /// </summary>
        private DDSystem ddSystem;
        public GameObject trap_cape;
        public Monster monster_1;
        public Monster monster_2;

        public DictionaryOfGameLanguageAndString monster1_dialog;
        public DictionaryOfGameLanguageAndString monster2_dialog;

        public GameObject question_tip_prefab;
        public GameObject astonish_tip_prefab;

        /// <summary>
        /// These are copied into the main camera's CameraCtrl in Start. Only the X range and the
        /// minimum Y are changed.
        /// </summary>
        public float camera_minX;
        public float camera_maxX;
        public float camera_minY;

        private UIMgr uiMgr;
        void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
			uiMgr = GameObject.Find ("UI_Root").GetComponent<UIMgr> ();


			CameraCtrl cam_ctrl = Camera.main.GetComponent<CameraCtrl> ();
			cam_ctrl.cam_min_x = camera_minX;
			cam_ctrl.cam_max_x = camera_maxX;
			cam_ctrl.cam_min_y = camera_minY;
			StartCoroutine (Anim ());
        }

		void Update()
		{
			// 在场景切换过程中阻断输入
			ddSystem.inputCtrl.IgnoreInput(true);
		}
			
        IEnumerator Anim()
        {
			yield return new WaitForSeconds (0.05f);

			// Hides the game UI for the cutscene, one short wait after start.
			uiMgr.gameUI.Hide ();
			CameraEffectCtrl cam_effect_ctrl = Camera.main.GetComponent<CameraEffectCtrl>();
			cam_effect_ctrl.FadeInCamera (3);
			// The fade lasts 3 seconds, but the heroes start walking after 2, so the last second
			// of the fade overlaps the walk.
			yield return new WaitForSeconds (2f);
			foreach(Hero h in ddSystem.heros)
			{
				h.GetComponent<Animator> ().CrossFade ("move", 0.04f);
			}	

			// Each hero moves 3 units per second for about 4.5 seconds, or roughly 13.5 units. The
			// loop stops only once the timer passes 4.5, so the final frame can add a little
			// extra.
			float timer = 0f;
			while (timer <= 4.5f)
			{
				timer += Time.deltaTime;
				foreach(Hero h in ddSystem.heros)
				{
					Vector3 temp = h.transform.localPosition;
					temp.x += 3 * Time.deltaTime;
					h.transform.localPosition = temp;
				}

				yield return new WaitForEndOfFrame ();
			}
			foreach(Hero h in ddSystem.heros)
			{
				h.ToIdleState ();
				GameObject temp_obj = Instantiate (question_tip_prefab)as GameObject;

				GameObjectProcessor.ChangeObjectSortingLayer(temp_obj,"Effect",null);
				// The "(Clone)" suffix is removed so the tip's name matches the prefab name.
				// FindChild relies on this later to find and destroy the tip.
				temp_obj.transform.name = temp_obj.transform.name.Replace ("(Clone)", string.Empty);
				temp_obj.transform.parent = h.tip;
				temp_obj.transform.localPosition = Vector3.zero;
				temp_obj.GetComponent<Animator> ().Play ("dialogBox_appear");
			}
			yield return new WaitForSeconds (0.5f);
			trap_cape.GetComponent<Animator> ().CrossFade ("activate", 0.1f);
			yield return new WaitForSeconds (0.5f);
			foreach(Hero h in ddSystem.heros)
			{ 
				h.ToIdleState ();
				// Finds the question tip by the prefab's name, which only works because of the
				// rename above.
				Destroy (h.tip.transform.FindChild (question_tip_prefab.name).gameObject);
				GameObject temp_obj = Instantiate (astonish_tip_prefab)as GameObject;

				GameObjectProcessor.ChangeObjectSortingLayer(temp_obj,"Effect",null);
				temp_obj.transform.name = temp_obj.transform.name.Replace ("(Clone)", string.Empty);

				temp_obj.transform.parent = h.tip;
				temp_obj.transform.localPosition = Vector3.zero;
				temp_obj.GetComponent<Animator> ().Play ("dialogBox_appear");
			}
			yield return new WaitForSeconds (0.5f);

			// The loop rolls four times, with turn_timer at 1, 2, 3 and 4, and waits 0.5 seconds
			// only after the first three rolls. Random.Range(0, 100) returns 0 to 99, so values
			// above 50 give a 49-in-100 chance per roll. Only local-player heroes can be flagged
			// to turn.
			int turn_timer = 0;
			while (true)
			{
				
				foreach(Hero h in ddSystem.heros)
				{
					if (h.isLocalPlayer)
					{
						int random = Random.Range (0, 100);
						if (random > 50)
						{
						
								h.moveHandler.needTurn  = true;
						
						}
					}
				}
				turn_timer++;
				if (turn_timer > 3)
				{
					break;
				}
				yield return new WaitForSeconds(0.5f);
			}
			yield return new WaitForSeconds (0.5f);
			foreach(Hero h in ddSystem.heros)
			{
				// Removes the astonish tip by name, then sets every hero's direction with
				// changeDir(1).
				Destroy (h.tip.transform.FindChild (astonish_tip_prefab.name).gameObject);
				h.changeDir (1);
			}

			// Both monsters walk left at 1.2 units per second for 5 seconds, about 6 units. The
			// flags make each line start only once. Monster 1 speaks at 1.2 seconds; at 4.5
			// seconds it stops and monster 2 speaks. Each line is chosen by the current language
			// setting.
			float monster_move_timer = 0f;
			bool isHadTalk_1 = false;
			bool isHadTalk_2 = false;

			monster_1.GetComponent<MonsterAnim> ().move ();
			monster_2.GetComponent<MonsterAnim> ().move ();
			while (monster_move_timer < 5f)
			{
				monster_move_timer += Time.deltaTime;
				Vector3 temp = monster_1.transform.localPosition;
				temp.x -= 1.2f * Time.deltaTime;
				monster_1.transform.localPosition = temp;

				temp = monster_2.transform.localPosition;
				temp.x -= 1.2f * Time.deltaTime;
				monster_2.transform.localPosition = temp;
				if(!isHadTalk_1 && monster_move_timer >= 1.2f)
				{
					isHadTalk_1 = true;
					monster_1.Talking (monster1_dialog[GameSettingMgr.singleton.language], true, false, false);
				}
					
				if (!isHadTalk_2 && monster_move_timer >= 4.5f)
				{
					monster_1.EndTalking ();
					isHadTalk_2 = true;
					monster_2.Talking (monster2_dialog[GameSettingMgr.singleton.language], true, false, false);
				}

				yield return new WaitForEndOfFrame ();
			}
			monster_1.GetComponent<MonsterAnim> ().idle ();
			monster_2.GetComponent<MonsterAnim> ().idle ();


			yield return new WaitForSeconds (2f);


			cam_effect_ctrl.FadeOutCamera (3f);
			yield return new WaitForSeconds (3f);
			foreach(Hero hero in ddSystem.heros)
			{ 
				// Each hero is re-parented under the system object. Its soul total is then reduced
				// by its own current value, which leaves it at zero.
				hero.transform.parent = ddSystem.transform;
				BagSystem bag = ddSystem.bagMgr.GetBagSystem (hero.name);
				int soul = bag.GetSoul ();
				bag.AddSoul (-soul);
			}
			// Only the server requests the scene change. Setting the first-time flag and granting
			// the achievement run on every instance.
			if (ddSystem.stageCtrl.isServer)
			{
				NetworkManager.singleton.ServerChangeScene (uiMgr.sceneChange.startStageName);
			}
			ddSystem.gameDataMgr.SetFirstTime ();
			ddSystem.achievementMgr.GainAchievement (AchievementType.Lost_in_The_Castle);


        }


    }
}
