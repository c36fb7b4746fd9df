namespace Solvenex
{
	/// <summary>
	/// What a player object is: its playerControllerId modulo 8. SpawnPlayer adds a hero with a
	/// multiple of 8 and a hero's other forms take its id plus their number, which CharacterCocoon
	/// (1), CharacterWereWolf (4) and CharacterAnimal (its playerType) take off to find the hero.
	/// </summary>
	public enum PlayerType
	{
		Character = 0,
		CharaCocoon = 1,
		CharaDog = 2,
		CharaFrog = 3,
		CharaWerewolf = 4
	}
}
