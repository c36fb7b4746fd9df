/*
 * Picks the scene each exit of the current stage leads to, and drives the change from one stage to
 * the next in a networked dungeon run. Start loads the scene lists from a JSON text asset into two
 * holders and, on the server, ConfirmNextStage writes a destination scene name into every exit.
 * When a hero triggers an exit, StageWayActive starts the camera transition, the camera calls
 * beginStageChange, and that either reactivates a stage kept from earlier or loads a new scene.
 * For a new scene, SceneChangeCallBack links the old and new stages by instance ID and picks exits
 * for the new stage. Left stages are kept alive in stageObj_list until the run crosses into the
 * next level.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using MiniJSON;

namespace Solvenex
{

	/// <summary>
	/// Holds the run's position as level and stageIndex and the stage objects visited in the
	/// current level.
	/// </summary>
	public class GameStageCtrl : NetworkBehaviour
	{
		//how to store level and stage
		//level = 0 , stage = 0 , stage will be '1-1' , first stage
		//level = 0 , stage = 1 , stage will be '1-2'
		//level = 1 , stage = 0 , stage will be '2-1' , second level , first stage
		//level = 1 , stage = 1 , stage will be '2-2'
		public StageLevel level;
		/// <summary>
		/// Set in Start from the object named "stage" and replaced through setCurrentStage;
		/// ConfirmNextStage and beginStageChange read its exits and layers.
		/// </summary>
		public GameStage cur_stage = null;
		/// <summary>
		/// Counts stages entered in the current level: ChangeToNewStage raises it and
		/// beginNextLevelAnimation sets it back to 0. From 4 onward the boss routing in
		/// ConfirmNextStage applies.
		/// </summary>
		public int stageIndex ;
		public Animator ToNextLevel_prefab ;
		/// <summary>
		/// Found by name in Start; gives access to heroes, input, bag, camera, audio and this
		/// controller.
		/// </summary>
		DDSystem ddSystem = null;
		/// <summary>
		/// True from StageWayActive until beginStageChange starts, so a second trigger during the
		/// camera transition is ignored.
		/// </summary>
		bool isStageChanging = false;
		public bool IsStageChanging{ get { return isStageChanging; } }
		/// <summary>
		/// Stage objects of the current level that are kept alive so an exit with a stored instance
		/// ID can return to them; setCurrentStage adds to it and DestroyStageListObj destroys its
		/// objects.
		/// </summary>
		List<GameObject> stageObj_list;
		/// <summary>
		/// The exit being taken; StageWayActive stores it and it is read by beginStageChange,
		/// ChangeToNewStage, SceneChangeCallBack and ToNextLevelCallBack.
		/// </summary>
		StageWay active_stageWay;
		/// <summary>
		/// The stage object just left; SceneChangeCallBack stores its instance ID in the new
		/// stage's entry way.
		/// </summary>
		GameObject last_stage_obj;

		/// <summary>
		/// True when beginStageChange loaded a new scene; SceneChangeCallBack links ways and picks
		/// exits only in that case.
		/// </summary>
		bool isNewSceneChange;

		/// <summary>
		/// Set by setTestScene; the next beginStageChange replaces the exit's destination with
		/// test_scene once and clears the flag.
		/// </summary>
		bool isTestScene = false;
		string test_scene;

		void Awake()
		{
			stageObj_list = new List<GameObject> ();
		}

		/// <summary>
		/// Lists that lose a scene each time it is picked, so picks don't repeat until a list runs
		/// empty.
		/// </summary>
		GameScenesHolder gameScenesHolder;
		/// <summary>
		/// Same lists filled from the same JSON; the code never removes from them, so they serve as
		/// the fallback once a list in gameScenesHolder is empty and as the pool for retry picks.
		/// </summary>
		GameScenesHolder gameScenesHolder_No_Remove;
		// Use this for initialization
		void Start ()
		{
			// Both lookups go by object name, so the scene must contain objects named "system" and
			// "stage".
			ddSystem = GameObject.Find ("system").GetComponent<DDSystem> ();
			cur_stage = GameObject.Find ("stage").GetComponent<GameStage> ();
			setupGameScenesHolder ();
			// The lists must be loaded before ConfirmNextStage, which reads them.
			setCurrentStage (cur_stage);
			if (cur_stage == null) {
				Debug.LogError ("can't find current stage!!!!!!!!!");
			}
			// Returns at once on clients; only the server assigns destinations.
			ConfirmNextStage();

		}

		/// <summary>
		/// Resets only the level and stage counters; kept stage objects and consumed scene lists
		/// stay as they are.
		/// </summary>
		public void RestartGame()
		{
			this.level = StageLevel.level_1;
			stageIndex = 0;
		}

		/// <summary>
		/// Assigns a scene name to every StageExit way of cur_stage and marks at most one of them
		/// as a room way. Each exit draws from the list named for the opposite side of its move
		/// direction: RIGHT uses *_LEFT, DOWN uses *_UP and UP uses *_DOWN.
		/// </summary>
		public void ConfirmNextStage()
		{


			// Clients get the chosen names from elsewhere; this method only writes fields on the
			// server's objects.
			if (!isServer) {
				return;
			
			}
			// Index of the exit that leads to a room instead of a stage, or -1 for none.
			int random_exit = -1;
			//contral to exit stage
			if (cur_stage.exit_ways.Count > 1) {
				// Only with two or more exits; the upper bound is exclusive, so with 3 exits the
				// room exit is 0, 1 or 2 and the other two get stages.
				random_exit = UnityEngine.Random.Range (0, cur_stage.exit_ways.Count);
			}

			string curSceneName = SceneManager.GetActiveScene ().name;

			//播放场景背景音乐
			if (level == StageLevel.level_1 && stageIndex == 1) {
				StartCoroutine (playBkgMusicDelay (AudioCategory.sceneBGM_goblinTower.ToString ()));
			} else if (level == StageLevel.level_2 && stageIndex == 0) {
				StartCoroutine (playBkgMusicDelay (AudioCategory.sceneBGM_courtyard.ToString ()));
			} else if (level == StageLevel.level_3 && stageIndex == 0) {
				StartCoroutine (playBkgMusicDelay (AudioCategory.sceneBGM_skullDungeon.ToString ()));
			} else if (level == StageLevel.level_4 && stageIndex == 0) {
				StartCoroutine (playBkgMusicDelay (AudioCategory.sceneBGM_demonCastle.ToString ()));
			}

			Debug.Log("cur scene name : " + curSceneName );

			// Every exit except the room exit gets a stage scene here; the room exit is handled
			// after the loop.
			for (int i = 0; i < cur_stage.exit_ways.Count; i++) {
				if (i == random_exit)
					continue;
				StageWay way = cur_stage.exit_ways [i];
				if (way.wayType == StageWayType.StageExit) {
				
					List<string>  scenes_list =  null;
					//boss stage
					if (!way.isToNextLayer && level == StageLevel.level_1 && stageIndex >= 4 ) {
						if (way.inputToMove == DIR.DOWN)
						{
		
							way.to_scene_name = "boss_goblin_king";
						}
						else if (way.inputToMove == DIR.RIGHT)
						{
							way.to_scene_name = "boss_the_puppy";
							// Taking this boss in level 1 removes its level 2 variant from the
							// level 2 boss pool, so that pool won't offer it later.
							gameScenesHolder.level_2_boss.Remove ("boss_the_puppy_level2");

						} 
						else
						{
							string randscene = string.Empty ;
							// Up to 10 random picks from the full list, stopping early at a name
							// containing "Down" or "Right"; if none match, the tenth pick is used.
							for (int i1 = 0; i1 < 10; i1++) {
								scenes_list = gameScenesHolder_No_Remove.level_1_scenes_DOWN;
									randscene = scenes_list [UnityEngine.Random.Range (0, scenes_list.Count)];
								if (randscene.Contains ("Down") || randscene.Contains ("Right") == true) {
									break;
								}
							}
							way.to_scene_name = randscene;
						}
					}
					else if (!way.isToNextLayer && level == StageLevel.level_2 && stageIndex >= 4 &&  way.inputToMove == DIR.RIGHT)
					{
						// A RIGHT exit late in level 2 picks a boss from the level 2 boss pool;
						// other level 2 exits fall through to the normal branch below.
						scenes_list = gameScenesHolder.level_2_boss;
						string randscene = scenes_list[UnityEngine.Random.Range(0, scenes_list.Count)];
						way.to_scene_name = randscene;
					}

					else if	(!way.isToNextLayer && level == StageLevel.level_3 && stageIndex >= 4 )
					{
						// In level 3, RIGHT picks a boss scene; UP and other directions retry up
						// to 10 picks from the full lists for a name containing "Right", keeping
						// the last pick if none has it.
						if (way.inputToMove == DIR.RIGHT)
						{
							scenes_list = gameScenesHolder.level_3_boss;

							string randscene = scenes_list[UnityEngine.Random.Range(0, scenes_list.Count)];
							way.to_scene_name = randscene;
						}
						else if(way.inputToMove == DIR.UP)
						{
							string randscene = string.Empty;
							for (int i1 = 0; i1 < 10; i1++)
							{
								scenes_list = gameScenesHolder_No_Remove.level_3_scenes_DOWN;

								randscene = scenes_list[UnityEngine.Random.Range(0, scenes_list.Count)];
								if (randscene.Contains("Right") == true)
								{

									break;
								}
							}
							way.to_scene_name = randscene;
						}
						else
						{
							string randscene = string.Empty;
							for (int i1 = 0; i1 < 10; i1++)
							{
								scenes_list = gameScenesHolder_No_Remove.level_3_scenes_UP;
								randscene = scenes_list[UnityEngine.Random.Range(0, scenes_list.Count)];
								if (randscene.Contains("Right") == true)
								{

									break;
								}
							}

							way.to_scene_name = randscene;
						}

					}
					else if	(!way.isToNextLayer && level == StageLevel.level_4  && stageIndex >= 4 )
					{
						// Late in level 4 RIGHT follows a fixed chain keyed on the current scene:
						// a Beettarius boss leads to the guard scene, then to the demon lord, then
						// to the final chapter room. Other directions use the same 10-pick retry
						// as level 3.
						if (way.inputToMove == DIR.RIGHT)
						{



							if (curSceneName.Equals("boss_demon_lord"))
							{
								way.to_scene_name = "chapterFinal_dukeSecretRoom_firstRound";
							}
							else if (curSceneName.Equals("boss_demon_Beettarius_C") || curSceneName.Equals("boss_demon_Beettarius_D") || curSceneName.Equals("boss_demon_Beettarius_CD"))
							{
								way.to_scene_name = "boss_demon_after_guard_1";
							}
							else if (curSceneName.Equals("boss_demon_after_guard_1"))
							{
								way.to_scene_name = "boss_demon_lord";

							}
							else if(ddSystem.heros.Count==1)
							{
								// With a single hero, Normal picks C or D at random and Nightmare
								// gets the combined CD fight; in any other mode to_scene_name is
								// left as it was.
								if(GameDifficultyMode.getSingleton().Mode
									== GameDifficultyMode.DifficultyMode.Normal)
								{
									scenes_list = new List<string>();

									scenes_list.Add("boss_demon_Beettarius_C");
									scenes_list.Add("boss_demon_Beettarius_D");


									String tempScene = scenes_list [UnityEngine.Random.Range (0, scenes_list.Count)];

									way.to_scene_name= tempScene;
								}
								else if(GameDifficultyMode.getSingleton().Mode
									== GameDifficultyMode.DifficultyMode.Nightmare)
								{
									way.to_scene_name= "boss_demon_Beettarius_CD";
								}

							}
							else
							{
								// More than one hero always gets the combined CD fight.
								way.to_scene_name = "boss_demon_Beettarius_CD";
							}

						}
						else if(way.inputToMove == DIR.UP)
						{
							string randscene = string.Empty;
							for (int i1 = 0; i1 < 10; i1++)
							{
								scenes_list = gameScenesHolder_No_Remove.level_4_scenes_DOWN;
								randscene = scenes_list[UnityEngine.Random.Range(0, scenes_list.Count)];
								if (randscene.Contains("Right") == true)
								{

									break;
								}

							}
							way.to_scene_name = randscene;
						}
						else
						{
							string randscene = string.Empty;
							for (int i1 = 0; i1 < 10; i1++)
							{
								scenes_list = gameScenesHolder_No_Remove.level_4_scenes_UP;
								randscene = scenes_list[UnityEngine.Random.Range(0, scenes_list.Count)];
								if (randscene.Contains("Right") == true)
								{
									break;
								}

							}
							way.to_scene_name = randscene;
						}
					}

					else {
						// Normal stages: scenes_list is the consumable pool and scenes_list2 its
						// full copy for when the pool is empty.
						List<string> scenes_list2  = null;
						// A level 1 exit without isToNextLayer stays in level 1.
						if (level == StageLevel.level_1 && !way.isToNextLayer) {
							if (way.inputToMove == DIR.RIGHT) {
								scenes_list = gameScenesHolder.level_1_scenes_LEFT;
								scenes_list2 = gameScenesHolder_No_Remove.level_1_scenes_LEFT;
							} else if (way.inputToMove == DIR.DOWN) {
								scenes_list = gameScenesHolder.level_1_scenes_UP;
								scenes_list2 = gameScenesHolder_No_Remove.level_1_scenes_UP;
							} else if (way.inputToMove == DIR.UP) {
								scenes_list = gameScenesHolder.level_1_scenes_DOWN;
								scenes_list2 = gameScenesHolder_No_Remove.level_1_scenes_DOWN;
							}
						} else if (level == StageLevel.level_2 && !way.isToNextLayer || level == StageLevel.level_1 && way.isToNextLayer) {
							if (level == StageLevel.level_1 && way.isToNextLayer) {
								scenes_list = gameScenesHolder.level_2_scenes_LEFT;
								scenes_list2 = gameScenesHolder_No_Remove.level_2_scenes_LEFT;
							} else if (way.inputToMove == DIR.RIGHT) {
								scenes_list = gameScenesHolder.level_2_scenes_LEFT;
								scenes_list2 = gameScenesHolder_No_Remove.level_2_scenes_LEFT;
							} else if (way.inputToMove == DIR.DOWN) {
								scenes_list = gameScenesHolder.level_2_scenes_UP;
								scenes_list2 = gameScenesHolder_No_Remove.level_2_scenes_UP;
							} else if (way.inputToMove == DIR.UP) {
								scenes_list = gameScenesHolder.level_2_scenes_DOWN;
								scenes_list2 = gameScenesHolder_No_Remove.level_2_scenes_DOWN;

							}
						} else if (level == StageLevel.level_3 && !way.isToNextLayer || level == StageLevel.level_2 && way.isToNextLayer) {
							if (way.inputToMove == DIR.RIGHT) {
								scenes_list = gameScenesHolder.level_3_scenes_LEFT;
								scenes_list2 = gameScenesHolder_No_Remove.level_3_scenes_LEFT;
							} else if (way.inputToMove == DIR.DOWN) {
								scenes_list = gameScenesHolder.level_3_scenes_UP;
								scenes_list2 = gameScenesHolder_No_Remove.level_3_scenes_UP;
							} else if (way.inputToMove == DIR.UP) {
								scenes_list = gameScenesHolder.level_3_scenes_DOWN;
								scenes_list2 = gameScenesHolder_No_Remove.level_3_scenes_DOWN;
							}
						} else if (level == StageLevel.level_4 && !way.isToNextLayer || level == StageLevel.level_3 && way.isToNextLayer) {
							if (way.inputToMove == DIR.RIGHT) {
								scenes_list = gameScenesHolder.level_4_scenes_LEFT;
								scenes_list2 = gameScenesHolder_No_Remove.level_4_scenes_LEFT;
							} else if (way.inputToMove == DIR.DOWN) {
								scenes_list = gameScenesHolder.level_4_scenes_UP;
								scenes_list2 = gameScenesHolder_No_Remove.level_4_scenes_UP;
							} else if (way.inputToMove == DIR.UP) {
								scenes_list = gameScenesHolder.level_4_scenes_DOWN;
								scenes_list2 = gameScenesHolder_No_Remove.level_4_scenes_DOWN;
							}
						}
						// Takes a random scene and removes it, so with 3 scenes the pool is empty
						// after three picks and later picks come from the full copy. A direction
						// other than RIGHT, DOWN or UP leaves both lists null.
						string scene = string.Empty;
						if (scenes_list.Count > 0) {
							scene = scenes_list [UnityEngine.Random.Range (0, scenes_list.Count)];
							scenes_list.Remove (scene);
						} else {
							scene = scenes_list2 [UnityEngine.Random.Range (0, scenes_list2.Count)];
						}
						way.to_scene_name = scene;
					}

				}
			}

			// The chosen room exit draws from the rooms lists of the current level with the same
			// pool-then-fallback rule.
			if (random_exit != -1) {
				StageWay way = cur_stage.exit_ways [random_exit];
				if (way.wayType == StageWayType.StageExit) {
					List<string> scenes_list , scenes_list2;
					scenes_list = scenes_list2 = null;

					if (level == StageLevel.level_1) {
						if (way.inputToMove == DIR.RIGHT) {
							scenes_list = gameScenesHolder.level_1_rooms_LEFT;
							scenes_list2 = gameScenesHolder_No_Remove.level_1_rooms_LEFT;
						} else if (way.inputToMove == DIR.DOWN) {
							scenes_list = gameScenesHolder.level_1_rooms_UP;
							scenes_list2 = gameScenesHolder_No_Remove.level_1_rooms_UP;
						} else if (way.inputToMove == DIR.UP) {
							scenes_list = gameScenesHolder.level_1_rooms_DOWN;
							scenes_list2 = gameScenesHolder_No_Remove.level_1_rooms_DOWN;
						}
					} else if (level == StageLevel.level_2) {
						if (way.inputToMove == DIR.RIGHT) {
							scenes_list = gameScenesHolder.level_2_rooms_LEFT;
							scenes_list2 = gameScenesHolder_No_Remove.level_2_rooms_LEFT;
						} else if (way.inputToMove == DIR.DOWN) {
							scenes_list = gameScenesHolder.level_2_rooms_UP;
							scenes_list2 = gameScenesHolder_No_Remove.level_2_rooms_UP;
						} else if (way.inputToMove == DIR.UP) {
							scenes_list = gameScenesHolder.level_2_rooms_DOWN;
							scenes_list2 = gameScenesHolder_No_Remove.level_2_rooms_DOWN;
						}
					} else if (level == StageLevel.level_3) {
						if (way.inputToMove == DIR.RIGHT) {
							scenes_list = gameScenesHolder.level_3_rooms_LEFT;
							scenes_list2 = gameScenesHolder_No_Remove.level_3_rooms_LEFT;
						} else if (way.inputToMove == DIR.DOWN) {
							scenes_list = gameScenesHolder.level_3_rooms_UP;
							scenes_list2 = gameScenesHolder_No_Remove.level_3_rooms_UP;
						} else if (way.inputToMove == DIR.UP) {
							scenes_list = gameScenesHolder.level_3_rooms_DOWN;
							scenes_list2 = gameScenesHolder_No_Remove.level_3_rooms_DOWN;
						}
					} else if (level == StageLevel.level_4) {
						if (way.inputToMove == DIR.RIGHT) {
							scenes_list = gameScenesHolder.level_4_rooms_LEFT;
							scenes_list2 = gameScenesHolder_No_Remove.level_4_rooms_LEFT;
						} else if (way.inputToMove == DIR.DOWN) {
							scenes_list = gameScenesHolder.level_4_rooms_UP;
							scenes_list2 = gameScenesHolder_No_Remove.level_4_rooms_UP;
						} else if (way.inputToMove == DIR.UP) {
							scenes_list = gameScenesHolder.level_4_rooms_DOWN;
							scenes_list2 = gameScenesHolder_No_Remove.level_4_rooms_DOWN;
						}
					}

					string random_scene = string.Empty;
					if (scenes_list.Count > 0) {
						random_scene = scenes_list [UnityEngine.Random.Range (0, scenes_list.Count)];
						scenes_list.Remove (random_scene);
					} else {
						random_scene = scenes_list2 [UnityEngine.Random.Range (0, scenes_list2.Count)];
					}
					way.to_scene_name = random_scene;
					// Marks the way so other code can tell a room exit from a stage exit.
					way.isRoomWay = true;
				}
			}

		}



		//player trigger , request server to change levle , only server has authority.
		//then server's real stage change obj change stage, it will request other client to change stage

		public void StageWayActive (StageWay stageWay)
		{
			// Called when a hero triggers an exit; it locks input, stores the way and lets the
			// camera run its transition, which later calls beginStageChange.
			if (isStageChanging) {
				return;
			}
			isStageChanging = true;
			this.active_stageWay = stageWay;
			// Input stays ignored from here; this method does not turn it back on.
			ddSystem.inputCtrl.IgnoreInput(true);
			CameraCtrl cam = Camera.main.GetComponent<CameraCtrl> ();
			cam.beginStageTransition (stageWay.inputToMove);
		}


		//after camera has finished shader effect , it will trigger this method
		public void beginStageChange ()
		{
			// Runs after the camera transition: parks the current stage so it can be revisited,
			// then goes to the exit's destination.
			isStageChanging = false;

			// A pending test scene overrides the destination once.
			if (isTestScene) {
				isTestScene = false;
				active_stageWay.to_scene_name = test_scene;
			}
			// Listeners are told before heroes are moved and the stage is hidden, so they see the
			// stage as it was.
			BeforeStageChangeSub.getInstance ().BeforeStageChange (active_stageWay);

			//set heros freeze and change parent
			foreach (Hero hero in ddSystem.heros) {
				// Heroes are moved under the system object so they leave with it instead of with
				// the stage being hidden.
				hero.transform.parent  = ddSystem.transform;
				hero.transform.FindChild ("shadow").GetComponent<BoxCollider2D> ().enabled = false;
			}
			ddSystem.bagMgr.ElfPropsToNextScenePre ();
			// The stage is hidden, not destroyed, so a later return can reactivate it with its
			// state.
			cur_stage.gameObject.SetActive (false);
			// Gives the parked stage a unique name so only the active stage is called "stage";
			// ChangeToExistingStage names it back.
			cur_stage.transform.name = "stage" + cur_stage.GetInstanceID();
			// Keeps the stage object alive through the scene load that follows.
			DontDestroyOnLoad (cur_stage.gameObject);

			// Records which exit was used to leave, for use when the stage is entered again.
			cur_stage.lasted_activated_stageWay = active_stageWay;
			last_stage_obj = cur_stage.gameObject;
			// Temporary objects are destroyed, while monsters stay.
			for (int i = 0; i < ddSystem.stageCtrl.cur_stage.temp_objs_layer.childCount; i++) {
				Destroy (ddSystem.stageCtrl.cur_stage.temp_objs_layer.GetChild (i).gameObject);
			}

			// Living monsters are reset to their idle animation from frame 0 so a returning player
			// finds them at rest.
			for (int i = 0; i < ddSystem.stageCtrl.cur_stage.monster_layer.childCount; i++) {

				Animator tmp_anim = ddSystem.stageCtrl.cur_stage.monster_layer.GetChild(i).GetComponent<Animator> ();
				if (tmp_anim != null) {
					Monster tmp_monster = tmp_anim.GetComponent<Monster> ();
					if (tmp_monster != null && tmp_monster.isAlive == true) {
						tmp_anim.Play ("idle", 0, 0f);
					}
				}
			}
			// A nonzero to_scene_InstanceId means SceneChangeCallBack linked this way to a stage
			// object earlier, so the kept object is reused instead of loading a scene.
			if (active_stageWay.to_scene_InstanceId != 0) {
				isNewSceneChange = false;
				for (int i = 0; i < stageObj_list.Count; i++) {
					if (stageObj_list [i] != null &&  stageObj_list [i].GetInstanceID () == active_stageWay.to_scene_InstanceId) {
						ChangeToExistingStage (stageObj_list [i]);
						return;
					}
				}
				Debug.LogError ("can't find existing game stage obj" + active_stageWay.to_scene_InstanceId);
			} else {
				// No link yet: load a new scene, and SceneChangeCallBack will link it.
				isNewSceneChange = true;
				ChangeToNewStage ();
			}
				
		}

		/// <summary>
		/// Reactivates a kept stage under the name "stage" and hands over to gameSceneChange; no
		/// scene is loaded, and stageIndex does not change.
		/// </summary>
		void ChangeToExistingStage (GameObject toStage)
		{
			toStage.transform.name = "stage";
			toStage.SetActive (true);
			ddSystem.gameSceneChange.StageChange ();
			if (!isServer)
				return;
		}

		/// <summary>
		/// A way with isToNextLayer plays the level change animation and leaves the scene load to
		/// ToNextLevelCallBack; otherwise stageIndex goes up and the server loads the scene right
		/// away.
		/// </summary>
		void ChangeToNewStage ()
		{
			if (active_stageWay.isToNextLayer) {
				StartCoroutine (beginNextLevelAnimation ());
			} else {
				stageIndex++;
				if (isServer) {
					// Only the server starts the scene change through the network manager.
					NetworkManager.singleton.ServerChangeScene (active_stageWay.to_scene_name);
				}
			}

		}

		//camera run scene base on trigger from stageway
		public void SceneChangeCallBack ()
		{
			// Listeners hear of every change; linking and new exits happen only after a new scene.
			StageChangedSub.getSingleton ().StageChanged (active_stageWay);
			if (!isNewSceneChange) {
				return;
			}
			EffectiveStageChangeSub.GetInstance ().NewEffetiveStage ();
			// Links the exit to the new stage and the new stage's entry back to the old one, so
			// going either way later finds a kept object.
			active_stageWay.to_scene_InstanceId = cur_stage.gameObject.GetInstanceID ();
			cur_stage.entry_way.to_scene_InstanceId = last_stage_obj.gameObject.GetInstanceID ();
			// The new stage needs destinations for its exits; this again does nothing on clients.
			ConfirmNextStage ();
		}

		/// <summary>
		/// After a one-second wait, hides the game UI, fades the camera and plays the animation for
		/// the level just finished; level 4 has no animation here.
		/// </summary>
		IEnumerator beginNextLevelAnimation ()
		{
			yield return new WaitForSeconds (1.0f);
			UIMgr ui_mgr = GameObject.Find ("UI_Root").GetComponent<UIMgr> ();
			ui_mgr.gameUI.Hide ();
			ui_mgr.bloodEdg.Hide ();
			ddSystem.camCtrl.GetComponent<CameraEffectCtrl> ().FadeInCamera (0.5f);
			Animator ToNextLevel_animator = Instantiate (ToNextLevel_prefab);
			if (level == StageLevel.level_1) {
				ToNextLevel_animator.Play ("stageChange1");
			} else if (level == StageLevel.level_2) {
				ToNextLevel_animator.Play ("stageChange2");
			} else if (level == StageLevel.level_3) {
				ToNextLevel_animator.Play ("stageChange3");
			}
			// Moves the run to the first stage of the next level, so ConfirmNextStage checks
			// against the new level.
			stageIndex = 0;
			level++;
			foreach (Hero hero in ddSystem.heros) {
				// Each hero's direction is set with changeDir(1).
				hero.changeDir (1);
			}
		}

		/// <summary>
		/// Finishes a level change: the server loads the destination scene and the game UI hidden
		/// by beginNextLevelAnimation is shown again.
		/// </summary>
		public void ToNextLevelCallBack ()
		{
			if (isServer) {
				NetworkManager.singleton.ServerChangeScene (active_stageWay.to_scene_name);
			}
			UIMgr ui_mgr = GameObject.Find ("UI_Root").GetComponent<UIMgr> ();
			ui_mgr.gameUI.Show ();
			ui_mgr.bloodEdg.Show ();
		}

		/// <summary>
		/// Sends the next transition to test_scene and sets the level counters to the given values.
		/// </summary>
		public void setTestScene (string test_scene , StageLevel gameLevel , int stageindex)
		{
			isTestScene = true;
			this.test_scene = test_scene;
			level = gameLevel;
			stageIndex = stageindex;
		}

		/// <summary>
		/// Makes stage active and current, copies its camera bounds, and adds it to stageObj_list
		/// at most once.
		/// </summary>
		public void setCurrentStage (GameStage stage)
		{
			cur_stage = stage;
			stage.gameObject.SetActive (true);
			CameraCtrl cam = Camera.main.GetComponent<CameraCtrl> ();
			cam.cam_min_y = stage.camera_min_y;
			cam.cam_min_x = stage.camera_min_x;
			cam.cam_max_x = stage.camera_max_x;


			// After entering a new level, the kept stage objects of the previous level are
			// destroyed.
			if (active_stageWay != null && active_stageWay.isToNextLayer) {
				DestroyStageListObj ();
			}

			if (!stageObj_list.Contains (stage.gameObject)) {
				stageObj_list.Add (stage.gameObject);
			}
		}

		/// <summary>
		/// Destroys each kept stage object; entries in the list become destroyed references.
		/// </summary>
		public void DestroyStageListObj ()
		{
			for (int i = 0; i < stageObj_list.Count; i++) {
				Destroy (stageObj_list [i]);
			}
		}

		/// <summary>
		/// Reads the scene list text and fills both holders from the same JSON keys.
		/// </summary>
		void setupGameScenesHolder ()
		{
			gameScenesHolder = new GameScenesHolder ();
			gameScenesHolder_No_Remove = new GameScenesHolder ();
			string json = TextReader.readTxt ("Stages_List");
			Debug.Log ("file list :" + json);
			// The JSON must be an object whose keys name the lists, each holding an array of scene
			// names.
			Dictionary<string, object> scenedict = Json.Deserialize (json) as Dictionary<string, object>;
			if (scenedict == null) {
			
				Debug.LogError ("scenedict is null");
			}

			// A key missing from the JSON, or a value that is not an array, fails on the lookup or
			// in setHolderScenes.
			setHolderScenes (gameScenesHolder.level_1_boss, scenedict ["level_1_boss"] as List<object>);
			setHolderScenes (gameScenesHolder.level_1_scenes_LEFT, scenedict ["level_1_scenes_LEFT"] as List<object>);
			setHolderScenes (gameScenesHolder.level_1_scenes_UP, scenedict ["level_1_scenes_UP"] as List<object>);
			setHolderScenes (gameScenesHolder.level_1_scenes_DOWN, scenedict ["level_1_scenes_DOWN"] as List<object>);


			setHolderScenes (gameScenesHolder.level_2_boss, scenedict ["level_2_boss"] as List<object>);
			setHolderScenes (gameScenesHolder.level_2_scenes_LEFT, scenedict ["level_2_scenes_LEFT"] as List<object>);
			setHolderScenes (gameScenesHolder.level_2_scenes_UP, scenedict ["level_2_scenes_UP"] as List<object>);
			setHolderScenes (gameScenesHolder.level_2_scenes_DOWN, scenedict ["level_2_scenes_DOWN"] as List<object>);


			setHolderScenes (gameScenesHolder.level_3_boss, scenedict ["level_3_boss"] as List<object>);
			setHolderScenes (gameScenesHolder.level_3_scenes_LEFT, scenedict ["level_3_scenes_LEFT"] as List<object>);
			setHolderScenes (gameScenesHolder.level_3_scenes_UP, scenedict ["level_3_scenes_UP"] as List<object>);
			setHolderScenes (gameScenesHolder.level_3_scenes_DOWN, scenedict ["level_3_scenes_DOWN"] as List<object>);


			setHolderScenes (gameScenesHolder.level_4_boss, scenedict ["level_4_boss"] as List<object>);
			setHolderScenes (gameScenesHolder.level_4_scenes_LEFT, scenedict ["level_4_scenes_LEFT"] as List<object>);
			setHolderScenes (gameScenesHolder.level_4_scenes_UP, scenedict ["level_4_scenes_UP"] as List<object>);
			setHolderScenes (gameScenesHolder.level_4_scenes_DOWN, scenedict ["level_4_scenes_DOWN"] as List<object>);


			setHolderScenes (gameScenesHolder.level_5_boss, scenedict ["level_5_boss"] as List<object>);
			setHolderScenes (gameScenesHolder.level_5_scenes_LEFT, scenedict ["level_5_scenes_LEFT"] as List<object>);
			setHolderScenes (gameScenesHolder.level_5_scenes_UP, scenedict ["level_5_scenes_UP"] as List<object>);
			setHolderScenes (gameScenesHolder.level_5_scenes_DOWN, scenedict ["level_5_scenes_DOWN"] as List<object>);


			setHolderScenes (gameScenesHolder.level_1_rooms_LEFT, scenedict ["level_1_rooms_LEFT"] as List<object>);
			setHolderScenes (gameScenesHolder.level_1_rooms_UP, scenedict ["level_1_rooms_UP"] as List<object>);
			setHolderScenes (gameScenesHolder.level_1_rooms_DOWN, scenedict ["level_1_rooms_DOWN"] as List<object>);


			setHolderScenes (gameScenesHolder.level_2_rooms_LEFT, scenedict ["level_2_rooms_LEFT"] as List<object>);
			setHolderScenes (gameScenesHolder.level_2_rooms_UP, scenedict ["level_2_rooms_UP"] as List<object>);
			setHolderScenes (gameScenesHolder.level_2_rooms_DOWN, scenedict ["level_2_rooms_DOWN"] as List<object>);


			setHolderScenes (gameScenesHolder.level_3_rooms_LEFT, scenedict ["level_3_rooms_LEFT"] as List<object>);
			setHolderScenes (gameScenesHolder.level_3_rooms_UP, scenedict ["level_3_rooms_UP"] as List<object>);
			setHolderScenes (gameScenesHolder.level_3_rooms_DOWN, scenedict ["level_3_rooms_DOWN"] as List<object>);


			setHolderScenes (gameScenesHolder.level_4_rooms_LEFT, scenedict ["level_4_rooms_LEFT"] as List<object>);
			setHolderScenes (gameScenesHolder.level_4_rooms_UP, scenedict ["level_4_rooms_UP"] as List<object>);
			setHolderScenes (gameScenesHolder.level_4_rooms_DOWN, scenedict ["level_4_rooms_DOWN"] as List<object>);


			setHolderScenes (gameScenesHolder.level_5_rooms_LEFT, scenedict ["level_5_rooms_LEFT"] as List<object>);
			setHolderScenes (gameScenesHolder.level_5_rooms_UP, scenedict ["level_5_rooms_UP"] as List<object>);
			setHolderScenes (gameScenesHolder.level_5_rooms_DOWN, scenedict ["level_5_rooms_DOWN"] as List<object>);


			// The second holder gets the same names; the code never removes from it.
			setHolderScenes (gameScenesHolder_No_Remove.level_1_boss, scenedict ["level_1_boss"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_1_scenes_LEFT, scenedict ["level_1_scenes_LEFT"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_1_scenes_UP, scenedict ["level_1_scenes_UP"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_1_scenes_DOWN, scenedict ["level_1_scenes_DOWN"] as List<object>);


			setHolderScenes (gameScenesHolder_No_Remove.level_2_boss, scenedict ["level_2_boss"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_2_scenes_LEFT, scenedict ["level_2_scenes_LEFT"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_2_scenes_UP, scenedict ["level_2_scenes_UP"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_2_scenes_DOWN, scenedict ["level_2_scenes_DOWN"] as List<object>);


			setHolderScenes (gameScenesHolder_No_Remove.level_3_boss, scenedict ["level_3_boss"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_3_scenes_LEFT, scenedict ["level_3_scenes_LEFT"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_3_scenes_UP, scenedict ["level_3_scenes_UP"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_3_scenes_DOWN, scenedict ["level_3_scenes_DOWN"] as List<object>);


			setHolderScenes (gameScenesHolder_No_Remove.level_4_boss, scenedict ["level_4_boss"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_4_scenes_LEFT, scenedict ["level_4_scenes_LEFT"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_4_scenes_UP, scenedict ["level_4_scenes_UP"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_4_scenes_DOWN, scenedict ["level_4_scenes_DOWN"] as List<object>);


			setHolderScenes (gameScenesHolder_No_Remove.level_5_boss, scenedict ["level_5_boss"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_5_scenes_LEFT, scenedict ["level_5_scenes_LEFT"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_5_scenes_UP, scenedict ["level_5_scenes_UP"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_5_scenes_DOWN, scenedict ["level_5_scenes_DOWN"] as List<object>);


			setHolderScenes (gameScenesHolder_No_Remove.level_1_rooms_LEFT, scenedict ["level_1_rooms_LEFT"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_1_rooms_UP, scenedict ["level_1_rooms_UP"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_1_rooms_DOWN, scenedict ["level_1_rooms_DOWN"] as List<object>);


			setHolderScenes (gameScenesHolder_No_Remove.level_2_rooms_LEFT, scenedict ["level_2_rooms_LEFT"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_2_rooms_UP, scenedict ["level_2_rooms_UP"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_2_rooms_DOWN, scenedict ["level_2_rooms_DOWN"] as List<object>);


			setHolderScenes (gameScenesHolder_No_Remove.level_3_rooms_LEFT, scenedict ["level_3_rooms_LEFT"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_3_rooms_UP, scenedict ["level_3_rooms_UP"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_3_rooms_DOWN, scenedict ["level_3_rooms_DOWN"] as List<object>);


			setHolderScenes (gameScenesHolder_No_Remove.level_4_rooms_LEFT, scenedict ["level_4_rooms_LEFT"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_4_rooms_UP, scenedict ["level_4_rooms_UP"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_4_rooms_DOWN, scenedict ["level_4_rooms_DOWN"] as List<object>);


			setHolderScenes (gameScenesHolder_No_Remove.level_5_rooms_LEFT, scenedict ["level_5_rooms_LEFT"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_5_rooms_UP, scenedict ["level_5_rooms_UP"] as List<object>);
			setHolderScenes (gameScenesHolder_No_Remove.level_5_rooms_DOWN, scenedict ["level_5_rooms_DOWN"] as List<object>);
		}

		/// <summary>
		/// Appends each JSON entry to the target list as a string, keeping order and duplicates.
		/// </summary>
		void setHolderScenes (List<string> scenes_list_to, List<object> scenes_list_source)
		{
			
			foreach (object obj in scenes_list_source) {
				scenes_list_to.Add ((string)obj);
			}
		}


		#region UNET
		#region Network life cycle

		/// <summary>
		/// Runs on every client, so all players hear the same music.
		/// </summary>
		[ClientRpc]
		void RpcPlayStageBkgMusic (string bkg_music)
		{
			ddSystem.audioMgr.playBkgMusic (bkg_music);
		}


		/// <summary>
		/// Waits three end-of-frame points before sending the music call to clients.
		/// </summary>
		IEnumerator playBkgMusicDelay (string bkg_music)
		{
			yield return new WaitForEndOfFrame ();
			yield return new WaitForEndOfFrame ();
			yield return new WaitForEndOfFrame ();
			RpcPlayStageBkgMusic (bkg_music);
		}

		#endregion
		#endregion
	}
}
