namespace Solvenex
{
	/// <summary>
	/// The level being played; GameStageCtrl starts at level_1 and counts up with level++.
	/// level_1 is 0, as GameStageCtrl's note on storing levels says, so (StageLevel)3, the highest
	/// level EquipmentMgr picks equipment for, is level_4, the top weapon tier.
	/// </summary>
	public enum StageLevel
	{
		level_1 = 0,
		level_2,
		level_3,
		level_4,
		level_5,
		Level0
	}
}
