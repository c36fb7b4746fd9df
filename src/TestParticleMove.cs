/*
 * Moves the object at veloci while isMove is on, in the editor too, and snaps it back to where it
 * started when isMove turns off.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TestParticleMove : MonoBehaviour 
{
	
	public Vector3 veloci;
	
	public bool isMove;

	private Vector3 origin_pos;

	private bool lastFrame_isMove;

	private float realTimeSinceStartup;

	public TestParticleMove()
	{
	}
	

	void Start ()
	{

	}

	void Update ()
	{
		// The first call only stores the clock, since there is no previous time to measure from.
		if( realTimeSinceStartup == 0 )
		{
			realTimeSinceStartup = Time.realtimeSinceStartup;
			return;
		}

		if( isMove && !lastFrame_isMove )
		{
			//记录当前位置
			origin_pos = transform.localPosition;
		}

		if( !isMove && lastFrame_isMove )
		{
			//回到记录的位置，否则位置错误的时间太长
			transform.localPosition = origin_pos;
		}


		//移动
		if (isMove) 
		{
			Vector3 pos = transform.localPosition;
			pos += veloci * (Time.realtimeSinceStartup - realTimeSinceStartup);
			transform.localPosition = pos;
		}

		lastFrame_isMove = isMove;

		realTimeSinceStartup = Time.realtimeSinceStartup;
	}

}
