namespace Solvenex
{
	/// <summary>
	/// The kind of a StageWay; GameStageCtrl rolls a destination for exits.
	/// </summary>
	public enum StageWayType
	{
		StageExit
	}
}
