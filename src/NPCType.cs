namespace Solvenex
{
	/// <summary>
	/// Which keeper NPC a genius works on: the weapon, treasure (chest) or potion keeper.
	/// </summary>
	public enum NPCType
	{
		Weapon,
		Treature,
		Potion
	}
}
