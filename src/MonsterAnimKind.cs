namespace Solvenex
{
	/// <summary>
	/// Values of the monster animator's "IsDead" parameter; Monster sets 2 for a dead monster.
	/// </summary>
	public enum MonsterAnimKind
	{
		k_MonsterDied = 2
	}
}
