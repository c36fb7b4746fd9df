// Stand-in for InControl's KeyBindingSource: a binding to a keyboard key, read from the keys sampled in this
// frame and the frame before (KeyInfo).
namespace InControl
{
	public class KeyBindingSource : BindingSource
	{
		private readonly Key key;

		public KeyBindingSource(Key key)
		{
			this.key = key;
		}

		public override string Name
		{
			get { return key.ToString(); }
		}

		public override string DeviceName
		{
			get { return "Keyboard"; }
		}

		public override float GetValue(InputDevice inputDevice)
		{
			return GetState(inputDevice) ? 1f : 0f;
		}

		public override bool GetState(InputDevice inputDevice)
		{
			return KeyInfo.IsPressed(key, false);
		}

		internal override bool GetLastState(InputDevice inputDevice)
		{
			return KeyInfo.IsPressed(key, true);
		}

		public override bool Equals(object other)
		{
			KeyBindingSource binding = other as KeyBindingSource;
			return binding != null && binding.key == key;
		}

		public override int GetHashCode()
		{
			return key.GetHashCode();
		}
	}
}
