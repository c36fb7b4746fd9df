namespace Solvenex
{
	/// <summary>
	/// The boss of a boss stage, set on BossStageCtrl in the inspector; nothing in the code reads it.
	/// </summary>
	public enum BossType
	{
	}
}
