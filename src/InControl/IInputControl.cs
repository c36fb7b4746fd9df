/*
 * Read-only pressed and change state of an input control.
 */
namespace InControl
{
	public interface IInputControl
	{
		bool HasChanged { get; }

		bool IsPressed { get; }

		bool WasPressed { get; }

		bool WasReleased { get; }
	}
}
