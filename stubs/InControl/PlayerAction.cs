// Stand-in for InControl's PlayerAction: an action of a PlayerActionSet, pressed while any of its bindings
// (keys, or controls of the set's pad) is pressed; its value is the largest binding value. It is brought up
// to date lazily once per frame (Time.frameCount), from the keys and controls sampled in this frame, and
// compared with its state in the previous frame, so WasPressed and WasReleased hold for exactly one frame
// whatever order scripts read them in. A change of bindings is seen at once.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public class PlayerAction : OneAxisInputControl
	{
		private readonly string name;
		private readonly PlayerActionSet owner;
		private readonly List<BindingSource> bindings = new List<BindingSource>();
		private int updateFrame = -1;
		private bool dirty;

		internal PlayerAction(string name, PlayerActionSet owner)
		{
			this.name = name;
			this.owner = owner;
		}

		internal InputDevice Device
		{
			get { return owner.Device ?? InputManager.ActiveDevice; }
		}

		public void AddDefaultBinding(Key key)
		{
			AddBinding(new KeyBindingSource(key));
		}

		public void AddDefaultBinding(InputControlType control)
		{
			AddBinding(new DeviceBindingSource(control));
		}

		public void ClearBindings()
		{
			foreach (BindingSource binding in bindings)
			{
				binding.BoundTo = null;
			}
			bindings.Clear();
			dirty = true;
		}

		private void AddBinding(BindingSource binding)
		{
			if (bindings.Contains(binding))
			{
				return;
			}
			binding.BoundTo = this;
			bindings.Add(binding);
			dirty = true;
		}

		internal override void Refresh()
		{
			int frame = Time.frameCount;
			if (updateFrame == frame && !dirty)
			{
				return;
			}
			InputManager.Tick();
			InputDevice device = Device;
			if (updateFrame != frame)
			{
				if (updateFrame == frame - 1)
				{
					// the state this action had in the previous frame
					lastState = thisState;
				}
				else
				{
					// not brought up to date last frame: what its bindings read in the previous frame
					lastState = false;
					foreach (BindingSource binding in bindings)
					{
						lastState |= binding.GetLastState(device);
					}
				}
				updateFrame = frame;
			}
			dirty = false;
			thisValue = 0f;
			thisState = false;
			foreach (BindingSource binding in bindings)
			{
				thisValue = Mathf.Max(thisValue, binding.GetValue(device));
				thisState |= binding.GetState(device);
			}
		}
	}
}
