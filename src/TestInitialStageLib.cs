/*
 * Holds a stage library path in the inspector; Start and Update do nothing.
 */
using UnityEngine;

public class TestInitialStageLib : MonoBehaviour {

	public string stage_lib_path;
	
	void Start ()
	{

	}

	void Update () {
	}
}
