namespace Solvenex
{
	/// <summary>
	/// Lazy singleton holding the difficulty of the game being played.
	/// </summary>
	public class GameDifficultyMode
	{
		/// <summary>
		/// Normal is 0: a new record stores "DifficultyMode":0, and GameDataMgr.GetGameMode takes a
		/// record in Normal as the ordinary case.
		/// </summary>
		public enum DifficultyMode
		{
			Normal = 0,
			Nightmare,
			Easy,
			Coop
		}

		public DifficultyMode Mode;

		private GameDifficultyMode() { }

		private static GameDifficultyMode instance;

		public static GameDifficultyMode getSingleton()
		{
			if (instance == null)
			{
				instance = new GameDifficultyMode();
			}
			return instance;
		}
	}
}
