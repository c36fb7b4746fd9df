/*
 * Empty MonoBehaviour with only an explicit parameterless constructor and no behaviour.
 */
using UnityEngine;

public class TestDebuff : MonoBehaviour 
{

	public TestDebuff()
	{
	}
	
}
