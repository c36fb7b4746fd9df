// Stand-in for InControl's InputDevice: a pad the host creates and attaches with InputManager.AttachDevice.
// Controls is indexed by (int)InputControlType; the host sets a control's state with SetControl (a value
// from 0 to 1, pressed when above 0). Vibrate keeps the motor values; nothing is felt.
using System;
using System.Collections.ObjectModel;

namespace InControl
{
	public class InputDevice
	{
		private readonly InputControl[] controls;
		private float leftMotor;
		private float rightMotor;
		internal int lastChange;

		public InputDevice(string name)
		{
			Name = name;
			controls = new InputControl[(int)InputControlType.Start + 1];
			foreach (InputControlType type in Enum.GetValues(typeof(InputControlType)))
			{
				if (type != InputControlType.None)
				{
					controls[(int)type] = new InputControl();
				}
			}
			Controls = new ReadOnlyCollection<InputControl>(controls);
		}

		public string Name { get; private set; }

		public ReadOnlyCollection<InputControl> Controls { get; private set; }

		// null for a number that names no control
		public InputControl GetControl(InputControlType type)
		{
			int index = (int)type;
			return index >= 0 && index < controls.Length ? controls[index] : null;
		}

		public void SetControl(InputControlType type, float value)
		{
			InputControl control = GetControl(type);
			if (control != null && control.rawValue != value)
			{
				control.rawValue = value;
				lastChange = InputManager.NextChange();
			}
		}

		public void Vibrate(float leftMotor, float rightMotor)
		{
			this.leftMotor = leftMotor;
			this.rightMotor = rightMotor;
		}

		internal void Sample(bool focused)
		{
			foreach (InputControl control in controls)
			{
				if (control != null)
				{
					control.Sample(focused);
				}
			}
		}

		internal void Clear()
		{
			foreach (InputControl control in controls)
			{
				if (control != null)
				{
					control.Clear();
				}
			}
			leftMotor = 0f;
			rightMotor = 0f;
		}
	}
}
