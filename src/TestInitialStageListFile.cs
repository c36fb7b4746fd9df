/*
 * Stores scene and list-file paths; its constructor and InitialStageListFile method have empty
 * bodies.
 */
using UnityEngine;

public class TestInitialStageListFile : MonoBehaviour {

	public string stage_scenes_path;
	public string stage_list_file_path;

	public TestInitialStageListFile()
	{}
	
	public void InitialStageListFile()
	{
	}

}
