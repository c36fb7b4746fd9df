/*
 * Listener contract: reset, then listen for a binding on a device.
 */
namespace InControl
{
	public interface BindingSourceListener
	{
		void Reset();

		BindingSource Listen(BindingListenOptions listenOptions, InputDevice device);
	}
}
