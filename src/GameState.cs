namespace Solvenex
{
	/// <summary>
	/// Play is the first value, so a new GameStateController is playing: only the test scenes'
	/// TestSetPlay sets a state.
	/// </summary>
	public enum GameState
	{
		Play
	}
}
