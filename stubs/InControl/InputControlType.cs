// Stand-in for InControl's InputControlType: the pad controls, with InControl's own numbers, since saved
// bindings and InputMapping's defaults store them raw (15 LeftTrigger ... 30 Action12, Start 101).
namespace InControl
{
	public enum InputControlType
	{
		None = 0,

		LeftStickUp = 1,
		LeftStickDown,
		LeftStickLeft,
		LeftStickRight,
		LeftStickButton,

		RightStickUp,
		RightStickDown,
		RightStickLeft,
		RightStickRight,
		RightStickButton,

		DPadUp,
		DPadDown,
		DPadLeft,
		DPadRight,

		LeftTrigger,
		RightTrigger,

		LeftBumper,
		RightBumper,

		Action1,
		Action2,
		Action3,
		Action4,
		Action5,
		Action6,
		Action7,
		Action8,
		Action9,
		Action10,
		Action11,
		Action12,

		Start = 101
	}
}
