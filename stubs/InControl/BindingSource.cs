// Stand-in for InControl's BindingSource: what an action is bound to (a key or a pad control), with the
// names shown for it. A binding equals another of the same kind and target.
namespace InControl
{
	public abstract class BindingSource : InputControlSource
	{
		internal PlayerAction BoundTo;

		public abstract string Name { get; }

		public abstract string DeviceName { get; }

		public abstract float GetValue(InputDevice inputDevice);

		public abstract bool GetState(InputDevice inputDevice);

		internal abstract bool GetLastState(InputDevice inputDevice);
	}
}
