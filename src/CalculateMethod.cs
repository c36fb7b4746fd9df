namespace Solvenex
{
	/// <summary>
	/// The curve an AnimatorCtrlSystem speed change follows over its time.
	/// </summary>
	public enum CalculateMethod
	{
		One_Minus_Cos_0_0x5pi,
		Late_Climb
	}
}
