/*
 * Runs through testScenes_list one scene at a time and checks each scene after loading it.
 * startTestBatch launches one coroutine in play mode. Each pass loads the next scene through the
 * stage controller, activates a way and raises hero HP. It then counts a timer down frame by
 * frame, clearing monsters and spare stages as it passes 10 seconds and checking way colliders as
 * it passes 5. stopTestBatch ends the run after the current scene's timer; pause and resume only
 * hold it between scenes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Solvenex;

public class TestSceneBatch : MonoBehaviour
{
	[HideInInspector]
	public List<string> testScenes_list = new List<string>();
	
	public float check_scene_interval = 20;
	private float check_scene_timer;
	
	private bool isStartTest;
	private bool isTesting;

	private int cur_scene_index;

	void Start ()
	{
		DontDestroyOnLoad(this.gameObject);
	}
	
	void Update ()
	{
		
	}

	public void startTestBatch()
	{	
		if( !Application.isPlaying )
			return;

		// A second start while a run is active is ignored.
		if( isStartTest )
			return;

		isStartTest = true;
		isTesting = true;			

		cur_scene_index = 0;

		StartCoroutine(startTestBatchProcess());
	}

	public void stopTestBatch()
	{
		if( isStartTest ) {
			isStartTest = false;
			isTesting = false;	
		}
	}

	public void pauseTestBatch()
	{
		isTesting = false;
	}

	public void resumeTestBatch()
	{
		isTesting = true;
	}


	IEnumerator startTestBatchProcess()
	{
		yield return new WaitForEndOfFrame();

		// The bound includes Count so the last scene still gets its check pass; the break below
		// ends the loop after that.
		while( cur_scene_index <= testScenes_list.Count )
		{
			//检查场景是否通关
			while( check_scene_timer > 0 )
			{
				// Each flag is true only on the frame the timer crosses its mark. At 10.01 with a
				// 0.02 step the timer ends at 9.99, so monsters_kill_detect fires once and not on
				// the next frame. The timer starts at 0, so the first pass skips straight to
				// loading scene 0.
				bool monsters_kill_detect = false;
				bool exit_open_detect = false;

				if( check_scene_timer > 10 )
					monsters_kill_detect = true;
				if( check_scene_timer > 5 )
					exit_open_detect = true;
					
				check_scene_timer -= Time.deltaTime;
					
				if( check_scene_timer <= 10 && monsters_kill_detect )
					monsters_kill_detect = true;
				else
					monsters_kill_detect = false;
					
				if( check_scene_timer <= 5 && exit_open_detect )
					exit_open_detect = true;
				else
					exit_open_detect = false;
					
				if( monsters_kill_detect )
				{
					//检查怪物是否死光 或者 是否能在5秒钟内走完场景
					if( !SceneManager.GetActiveScene().name.Contains("boss") )
					{
						//检查怪物是否死光
						DDSystem ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
						// The count is taken once, before any monster is destroyed, and each pass
						// acts on the first child.
						int monster_count = ddSystem.stageCtrl.cur_stage.monster_layer.childCount;
						for( int i = 0; i < monster_count; i ++ )
						{
							Entity temp = ddSystem.stageCtrl.cur_stage.monster_layer.GetChild(0).GetComponent<Entity>();
							temp.DestorySelf();
						}	
							
					}
						
					//销毁多余stage
					GameStage[] temp_stages = GameObject.FindObjectsOfType<GameStage>();
					// Inactive stages left in the scene have their GameStage component destroyed.
					for(int i = 0; i < temp_stages.Length; i ++)
					{
						if( !temp_stages[i].gameObject.activeInHierarchy )
							Destroy(temp_stages[i]);
					}
				}
				
				if( exit_open_detect )
				{
					//检查场景出入口是否enable
					if( !SceneManager.GetActiveScene().name.Contains("boss") )
					{
						// Exit ways are checked only in scenes whose name contains neither boss
						// nor room; room scenes check their entry way below.
						if( !SceneManager.GetActiveScene().name.Contains("room") )
						{
							DDSystem ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
							for( int i = 0;	i <	ddSystem.stageCtrl.cur_stage.exit_ways.Count; i ++ )
							{
								StageWay exit_temp = ddSystem.stageCtrl.cur_stage.exit_ways[i];
									
								// A disabled BoxCollider2D is logged as an error, an enabled one
								// as a plain log line.
								bool flag_temp = exit_temp.GetComponent<BoxCollider2D>().enabled;
								if( !flag_temp )
								{
									Debug.LogError("cur scene exit way not enable " + SceneManager.GetActiveScene().name);			
								}
								else
								{
									Debug.Log("cur scene exit way enable " + SceneManager.GetActiveScene().name);
								}
							}
						}
					}
						
					if( SceneManager.GetActiveScene().name.Contains("room") )
					{
						DDSystem ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
						bool flag_temp = ddSystem.stageCtrl.cur_stage.entry_way.GetComponent<BoxCollider2D>().enabled;
						if( !flag_temp )
						{
							Debug.LogError("cur room entry way not enable " + SceneManager.GetActiveScene().name);			
						}
						else
						{
							Debug.Log("cur room entry way enable " + SceneManager.GetActiveScene().name);
						}
					}
				}
					
				yield return new WaitForEndOfFrame();
			}
			
			//停止检测
			
			if( !isStartTest )
				break;
				
			if( cur_scene_index >= testScenes_list.Count )
				break;

			// Pausing holds the run here, after the current scene's timer has run out.
			while( !isTesting )
			{
				yield return new WaitForEndOfFrame();
			}

			if( !isStartTest )
				break;

			check_scene_timer = check_scene_interval;

			//进入下一个场景
			GameObject ddSystem_obj = GameObject.Find("system");
			if( ddSystem_obj != null )
			{
				DDSystem ddSystem = ddSystem_obj.GetComponent<DDSystem>();
				if( ddSystem != null )
				{
					ddSystem.stageCtrl.setTestScene(testScenes_list[cur_scene_index], StageLevel.level_1, 0);
					if( ddSystem.stageCtrl.cur_stage.exit_ways[0] != null )
					{
						ddSystem.stageCtrl.StageWayActive(ddSystem.stageCtrl.cur_stage.exit_ways[0]);
					}
					else
					{
						ddSystem.stageCtrl.StageWayActive(ddSystem.stageCtrl.cur_stage.entry_way);
					}

					for( int i = 0; i < ddSystem.heros.Count; i ++)
					{
						ddSystem.heros[i].propertiesInspector.maxHp = 10000;
						ddSystem.heros[i].propertiesInspector.CurrentHp = 10000;
					}
				}
			}
			
			if( testScenes_list[cur_scene_index].Contains("boss") )
			{
				// Boss scenes get 40 seconds regardless of check_scene_interval.
				check_scene_timer = 40;
			}
			
			//切换场景
			cur_scene_index ++;
		}

	}

}
