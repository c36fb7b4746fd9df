// Stand-in for InControl's InputManager: the attached pads (the host attaches and detaches them), the active
// one (the pad whose controls changed last, else the first, else a pad with nothing pressed), focus, and the
// once-per-frame sampling of keys and pads (Tick, run by the first read in a frame and by InControlManager).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
	public static class InputManager
	{
		private static readonly List<InputDevice> devices = new List<InputDevice>();
		private static readonly InputDevice noDevice = new InputDevice("None");
		private static bool focused = true;
		private static int tickFrame = -1;
		private static int changeCount;

		public static readonly ReadOnlyCollection<InputDevice> Devices = new ReadOnlyCollection<InputDevice>(devices);

		public static InputDevice ActiveDevice
		{
			get
			{
				InputDevice active = devices.Count > 0 ? devices[0] : noDevice;
				foreach (InputDevice device in devices)
				{
					if (device.lastChange > active.lastChange)
					{
						active = device;
					}
				}
				return active;
			}
		}

		public static void AttachDevice(InputDevice device)
		{
			if (!devices.Contains(device))
			{
				devices.Add(device);
			}
		}

		public static void DetachDevice(InputDevice device)
		{
			if (devices.Remove(device))
			{
				device.Clear();
			}
		}

		// While the application is out of focus every key and control reads released.
		public static void OnApplicationFocus(bool focusState)
		{
			focused = focusState;
		}

		internal static int NextChange()
		{
			return ++changeCount;
		}

		internal static void Tick()
		{
			if (tickFrame == Time.frameCount)
			{
				return;
			}
			tickFrame = Time.frameCount;
			KeyInfo.Sample(focused);
			foreach (InputDevice device in devices)
			{
				device.Sample(focused);
			}
		}
	}
}
