namespace Solvenex
{
	/// <summary>
	/// Which drop condition an item pool is filtered by: the current stage level, the stage index,
	/// the next stage level or the game round.
	/// </summary>
	public enum ConditionLevel
	{
		StageLevel,
		StageIndex,
		NextStageLevel,
		GameRound
	}
}
