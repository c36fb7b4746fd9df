namespace Solvenex
{
	/// <summary>
	/// A direction on the stage; NIL is none, as a bullet that hit no wall side.
	/// </summary>
	public enum DIR
	{
		UP,
		DOWN,
		LEFT,
		RIGHT,
		NIL
	}
}
