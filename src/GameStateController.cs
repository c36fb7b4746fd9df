/*
 * Holds the current GameState in a lazily created singleton; isPlaying is true only while the
 * stored state equals GameState.Play. Before any setGameState call, the state is the enum's
 * default value.
 */
namespace Solvenex
{
	public class GameStateController
	{
		private GameState gameState;

		private static GameStateController gameStateController;

		private GameStateController(){}
		public static GameStateController getsSingleton()
		{
			if (gameStateController == null) {
				gameStateController = new GameStateController ();
			}
			return gameStateController;
		}
		public GameState getGameState()
		{
			return this.gameState;
		}
		public void setGameState(GameState state)
		{
			this.gameState = state;
		}

		public bool isPlaying()
		{
			return GameState.Play == this.gameState;
		}
	}
}
