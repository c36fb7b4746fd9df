namespace Solvenex
{
	/// <summary>
	/// The row of a genius tree that a genius sits on.
	/// </summary>
	public enum GeniusLayer
	{
		Layer_1,
		Layer_2,
		Layer_3
	}
}
