/*
 * Reads a value and a pressed state from an input device.
 */
namespace InControl
{
	public interface InputControlSource
	{
		float GetValue(InputDevice inputDevice);

		bool GetState(InputDevice inputDevice);
	}
}
