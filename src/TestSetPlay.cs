using UnityEngine;

/// <summary>
/// Forces the game state to Play on Start.
/// </summary>
public class TestSetPlay : MonoBehaviour 
{

	public TestSetPlay()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
		Debug.Log("Set Game State = Play");
		Solvenex.GameStateController.getsSingleton().setGameState(Solvenex.GameState.Play);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
