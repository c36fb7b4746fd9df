/*
 * Kinds of input source a binding can come from.
 */
namespace InControl
{
	public enum BindingSourceType
	{
		None,
		DeviceBindingSource,
		KeyBindingSource,
		MouseBindingSource
	}
}
