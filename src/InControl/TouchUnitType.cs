/*
 * Units for touch control sizes: screen percent or pixels.
 */
namespace InControl
{
	public enum TouchUnitType
	{
		Percent,
		Pixels
	}
}
