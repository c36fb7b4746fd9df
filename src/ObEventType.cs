namespace Solvenex
{
	/// <summary>
	/// What an ObEvent tells; each *Sub sends one of these.
	/// </summary>
	public enum ObEventType
	{
		GameLanguageChange,
		CharacterAttack,
		CharacterBeAttacked,
		CharacterBeAttackedAfter,
		CharacterDead,
		CharacterDoActionEnd,
		MonsterKilled,
		BossKilled,
		BeforeStageChange,
		StageChanged,
		EffectiveStageChange,
		GameRoundUp,
		PickUpMoney,
		PassivePropsTrigger,
		ButtomPressed,
		ButtomReleased,
		// The tutorial's name for a monster's death, which EnemyKilledSub tells as MonsterKilled.
		MonsterSwitchDead = MonsterKilled,
		// The vampire tooth's name for it.
		EnemyKilled = MonsterKilled
	}
}
