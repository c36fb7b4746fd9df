using UnityEngine;

/// <summary>
/// Three timers counting down from 5, 10 and 15 seconds.
/// </summary>
public class TestScript : MonoBehaviour 
{
	private GameObject new_stage_prefab;

	private float a = 5;
	private float b = 10;
	private float c = 15;

	public TestScript()
	{
	}
	

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		a -= Time.deltaTime;
		if( a < 0 )
		{
			// When a timer passes zero it is set to int.MaxValue as a float, so it stops firing
			// again in practice.
			a = 2147483647;
			
		}
		
		b -= Time.deltaTime;
		if( b < 0 )
		{
			b = 2147483647;
			
		}
		
		c -= Time.deltaTime;
		if( c < 0 )
		{
			c = 2147483647;
			
		}
	}

	
}
