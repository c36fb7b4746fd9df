/*
 * Shapes available for touch control sprites: oval or rectangle.
 */
namespace InControl
{
	public enum TouchSpriteShape
	{
		Oval,
		Rectangle
	}
}
