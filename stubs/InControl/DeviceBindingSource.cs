// Stand-in for InControl's DeviceBindingSource: a binding to a pad control, read from the pad the action
// reads (its set's Device, else the active pad).
namespace InControl
{
	public class DeviceBindingSource : BindingSource
	{
		private readonly InputControlType control;

		public DeviceBindingSource(InputControlType control)
		{
			this.control = control;
		}

		public override string Name
		{
			// Gives the enum name, for example "Action1"; InControl's own class gives the bound
			// pad's label for the control.
			get { return control.ToString(); }
		}

		public override string DeviceName
		{
			get { return BoundTo != null ? BoundTo.Device.Name : "Controller"; }
		}

		public override float GetValue(InputDevice inputDevice)
		{
			InputControl inputControl = Find(inputDevice);
			return inputControl != null ? inputControl.Value : 0f;
		}

		public override bool GetState(InputDevice inputDevice)
		{
			InputControl inputControl = Find(inputDevice);
			return inputControl != null && inputControl.IsPressed;
		}

		internal override bool GetLastState(InputDevice inputDevice)
		{
			InputControl inputControl = Find(inputDevice);
			return inputControl != null && inputControl.IsPressed != (inputControl.WasPressed || inputControl.WasReleased);
		}

		private InputControl Find(InputDevice inputDevice)
		{
			return inputDevice != null ? inputDevice.GetControl(control) : null;
		}

		public override bool Equals(object other)
		{
			DeviceBindingSource binding = other as DeviceBindingSource;
			return binding != null && binding.control == control;
		}

		public override int GetHashCode()
		{
			return control.GetHashCode();
		}
	}
}
