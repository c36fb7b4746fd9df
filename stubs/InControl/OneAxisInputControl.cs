// Stand-in for InControl's OneAxisInputControl: a control's value and pressed state in this frame, compared
// with the frame before. Subclasses bring the state up to the current frame in Refresh.
namespace InControl
{
	public class OneAxisInputControl
	{
		internal float thisValue;
		internal bool thisState;
		internal bool lastState;

		internal virtual void Refresh()
		{
		}

		public bool IsPressed
		{
			get
			{
				Refresh();
				return thisState;
			}
		}

		public bool WasPressed
		{
			get
			{
				Refresh();
				return thisState && !lastState;
			}
		}

		public bool WasReleased
		{
			get
			{
				Refresh();
				return !thisState && lastState;
			}
		}

		public float Value
		{
			get
			{
				Refresh();
				return thisValue;
			}
		}
	}
}
