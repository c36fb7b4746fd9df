/*
 * Test hook that points the stage controller at one chosen scene. Only a test instance survives
 * scene loads; others are destroyed in Start. After a load, it passes test_scene, gameLevel and
 * stageIndex to setTestScene once, as soon as a "system" object with a DDSystem exists.
 * TurnToScene does the same in play mode before activating a way.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Solvenex;

public class TestScene : MonoBehaviour
{
	public bool isTestScene = false;
	public string test_scene;

	public int testSceneSelect;
	public StageLevel gameLevel;
	public int stageIndex;

	public bool isFIlter;
	public bool isBoss;
	public StageLevel filter_level;
	
	private bool isTestOver = false;

	void Start ()
	{
		if( isTestScene )
		{
			DontDestroyOnLoad(this.gameObject);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
	
	void Update ()
	{
		
	}
	
	void OnLevelWasLoaded(int level)
	{
		if( !isTestOver )
		{
			GameObject ddSystemObj = GameObject.Find("system");
			if( ddSystemObj != null )
			{
				DDSystem ddSystem = ddSystemObj.GetComponent<DDSystem>();
				if( ddSystem != null )
				{
					isTestOver = true;
					Debug.Log("ready to test scene : " + test_scene);
					ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
					ddSystem.stageCtrl.setTestScene(test_scene, gameLevel, stageIndex);
				}
			}
		}	
	}

	public void TurnToScene()
	{
		if(Application.isPlaying)
			StartCoroutine(turnToSceneDelay());
	}

	IEnumerator turnToSceneDelay()
	{
		yield return new WaitForSeconds(0.1f);

		DDSystem ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
		ddSystem.stageCtrl.setTestScene(test_scene, gameLevel, stageIndex);
		
		// The first exit way is preferred; the entry way is used when that slot is null.
		if( ddSystem.stageCtrl.cur_stage.exit_ways[0] != null )
		{
			ddSystem.stageCtrl.StageWayActive(ddSystem.stageCtrl.cur_stage.exit_ways[0]);
		}
		else
		{
			ddSystem.stageCtrl.StageWayActive(ddSystem.stageCtrl.cur_stage.entry_way);
		}
	}
}
