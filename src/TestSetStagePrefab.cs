using UnityEngine;

/// <summary>
/// Empty component with only a constructor.
/// </summary>
public class TestSetStagePrefab : MonoBehaviour {

	public TestSetStagePrefab()
	{
	}

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update () 
	{

	}


}
