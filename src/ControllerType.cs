namespace Solvenex
{
	/// <summary>
	/// A player's input device. A controller's number is its index in InputManager.Devices, and
	/// LocalCoopUI turns a pick into one (pick 0 is the keyboard, 4).
	/// </summary>
	public enum ControllerType
	{
		Controller_1 = 0,
		Controller_2 = 1,
		Controller_3 = 2,
		Controller_4 = 3,
		KeyBoard = 4
	}
}
