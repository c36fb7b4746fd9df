// Stand-in for InControl's InputControl: one control of a pad (InputDevice). The host sets its raw value
// through InputDevice.SetControl; InputManager.Tick samples it once per frame (pressed when above 0).
namespace InControl
{
	public class InputControl : OneAxisInputControl
	{
		internal float rawValue;

		internal override void Refresh()
		{
			InputManager.Tick();
		}

		internal void Sample(bool focused)
		{
			lastState = thisState;
			thisValue = focused ? rawValue : 0f;
			thisState = thisValue > 0f;
		}

		internal void Clear()
		{
			rawValue = 0f;
			thisValue = 0f;
			thisState = false;
			lastState = false;
		}
	}
}
