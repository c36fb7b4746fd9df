// Stand-in for InControl's KeyInfo: one entry per Key, in Key's order (KeyList[(int)key].Key == key), with
// the engine key codes it reads through UnityEngine.Input.GetKey. The pressed state of every key is sampled
// once per frame (InputManager.Tick), so IsPressedDown is true in the one frame the key went down.
using UnityEngine;

namespace InControl
{
	public struct KeyInfo
	{
		private readonly Key key;
		private readonly KeyCode[] keyCodes;

		// pressed state of each key in this frame and in the frame before, indexed by (int)Key
		private static bool[] thisState;
		private static bool[] lastState;

		private KeyInfo(Key key, params KeyCode[] keyCodes)
		{
			this.key = key;
			this.keyCodes = keyCodes;
		}

		public Key Key
		{
			get { return key; }
		}

		public bool IsPressedDown
		{
			get
			{
				InputManager.Tick();
				return thisState[(int)key] && !lastState[(int)key];
			}
		}

		/// <summary>
		/// Reads the state that Tick sampled at the frame's first read, so a press mid-frame shows
		/// next frame; InControl's KeyInfo.IsPressed asks Input.GetKey for its key codes each time
		/// it is read.
		/// </summary>
		internal static bool IsPressed(Key key, bool lastFrame)
		{
			int index = (int)key;
			if (index < 0 || index >= KeyList.Length)
			{
				return false;
			}
			InputManager.Tick();
			return lastFrame ? lastState[index] : thisState[index];
		}

		// Called once per frame by InputManager.Tick; an unfocused application reads every key released.
		internal static void Sample(bool focused)
		{
			if (thisState == null)
			{
				thisState = new bool[KeyList.Length];
				lastState = new bool[KeyList.Length];
			}
			for (int i = 0; i < KeyList.Length; i++)
			{
				lastState[i] = thisState[i];
				bool pressed = false;
				if (focused)
				{
					foreach (KeyCode keyCode in KeyList[i].keyCodes)
					{
						pressed |= Input.GetKey(keyCode);
					}
				}
				thisState[i] = pressed;
			}
		}

		public static readonly KeyInfo[] KeyList = new KeyInfo[]
		{
			new KeyInfo(Key.None),
			new KeyInfo(Key.Shift, KeyCode.LeftShift, KeyCode.RightShift),
			new KeyInfo(Key.Alt, KeyCode.LeftAlt, KeyCode.RightAlt),
			new KeyInfo(Key.Command, KeyCode.LeftCommand, KeyCode.RightCommand),
			new KeyInfo(Key.Control, KeyCode.LeftControl, KeyCode.RightControl),
			new KeyInfo(Key.LeftShift, KeyCode.LeftShift),
			new KeyInfo(Key.LeftAlt, KeyCode.LeftAlt),
			new KeyInfo(Key.LeftCommand, KeyCode.LeftCommand),
			new KeyInfo(Key.LeftControl, KeyCode.LeftControl),
			new KeyInfo(Key.RightShift, KeyCode.RightShift),
			new KeyInfo(Key.RightAlt, KeyCode.RightAlt),
			new KeyInfo(Key.RightCommand, KeyCode.RightCommand),
			new KeyInfo(Key.RightControl, KeyCode.RightControl),
			new KeyInfo(Key.Escape, KeyCode.Escape),
			new KeyInfo(Key.F1, KeyCode.F1),
			new KeyInfo(Key.F2, KeyCode.F2),
			new KeyInfo(Key.F3, KeyCode.F3),
			new KeyInfo(Key.F4, KeyCode.F4),
			new KeyInfo(Key.F5, KeyCode.F5),
			new KeyInfo(Key.F6, KeyCode.F6),
			new KeyInfo(Key.F7, KeyCode.F7),
			new KeyInfo(Key.F8, KeyCode.F8),
			new KeyInfo(Key.F9, KeyCode.F9),
			new KeyInfo(Key.F10, KeyCode.F10),
			new KeyInfo(Key.F11, KeyCode.F11),
			new KeyInfo(Key.F12, KeyCode.F12),
			new KeyInfo(Key.Key0, KeyCode.Alpha0),
			new KeyInfo(Key.Key1, KeyCode.Alpha1),
			new KeyInfo(Key.Key2, KeyCode.Alpha2),
			new KeyInfo(Key.Key3, KeyCode.Alpha3),
			new KeyInfo(Key.Key4, KeyCode.Alpha4),
			new KeyInfo(Key.Key5, KeyCode.Alpha5),
			new KeyInfo(Key.Key6, KeyCode.Alpha6),
			new KeyInfo(Key.Key7, KeyCode.Alpha7),
			new KeyInfo(Key.Key8, KeyCode.Alpha8),
			new KeyInfo(Key.Key9, KeyCode.Alpha9),
			new KeyInfo(Key.A, KeyCode.A),
			new KeyInfo(Key.B, KeyCode.B),
			new KeyInfo(Key.C, KeyCode.C),
			new KeyInfo(Key.D, KeyCode.D),
			new KeyInfo(Key.E, KeyCode.E),
			new KeyInfo(Key.F, KeyCode.F),
			new KeyInfo(Key.G, KeyCode.G),
			new KeyInfo(Key.H, KeyCode.H),
			new KeyInfo(Key.I, KeyCode.I),
			new KeyInfo(Key.J, KeyCode.J),
			new KeyInfo(Key.K, KeyCode.K),
			new KeyInfo(Key.L, KeyCode.L),
			new KeyInfo(Key.M, KeyCode.M),
			new KeyInfo(Key.N, KeyCode.N),
			new KeyInfo(Key.O, KeyCode.O),
			new KeyInfo(Key.P, KeyCode.P),
			new KeyInfo(Key.Q, KeyCode.Q),
			new KeyInfo(Key.R, KeyCode.R),
			new KeyInfo(Key.S, KeyCode.S),
			new KeyInfo(Key.T, KeyCode.T),
			new KeyInfo(Key.U, KeyCode.U),
			new KeyInfo(Key.V, KeyCode.V),
			new KeyInfo(Key.W, KeyCode.W),
			new KeyInfo(Key.X, KeyCode.X),
			new KeyInfo(Key.Y, KeyCode.Y),
			new KeyInfo(Key.Z, KeyCode.Z),
			new KeyInfo(Key.Backquote, KeyCode.BackQuote),
			new KeyInfo(Key.Minus, KeyCode.Minus),
			new KeyInfo(Key.Equals, KeyCode.Equals),
			new KeyInfo(Key.Backspace, KeyCode.Backspace),
			new KeyInfo(Key.Tab, KeyCode.Tab),
			new KeyInfo(Key.LeftBracket, KeyCode.LeftBracket),
			new KeyInfo(Key.RightBracket, KeyCode.RightBracket),
			new KeyInfo(Key.Backslash, KeyCode.Backslash),
			new KeyInfo(Key.Semicolon, KeyCode.Semicolon),
			new KeyInfo(Key.Quote, KeyCode.Quote),
			new KeyInfo(Key.Return, KeyCode.Return),
			new KeyInfo(Key.Comma, KeyCode.Comma),
			new KeyInfo(Key.Period, KeyCode.Period),
			new KeyInfo(Key.Slash, KeyCode.Slash),
			new KeyInfo(Key.Space, KeyCode.Space),
			new KeyInfo(Key.Insert, KeyCode.Insert),
			new KeyInfo(Key.Delete, KeyCode.Delete),
			new KeyInfo(Key.Home, KeyCode.Home),
			new KeyInfo(Key.End, KeyCode.End),
			new KeyInfo(Key.PageUp, KeyCode.PageUp),
			new KeyInfo(Key.PageDown, KeyCode.PageDown),
			new KeyInfo(Key.LeftArrow, KeyCode.LeftArrow),
			new KeyInfo(Key.RightArrow, KeyCode.RightArrow),
			new KeyInfo(Key.UpArrow, KeyCode.UpArrow),
			new KeyInfo(Key.DownArrow, KeyCode.DownArrow),
			new KeyInfo(Key.Pad0, KeyCode.Keypad0),
			new KeyInfo(Key.Pad1, KeyCode.Keypad1),
			new KeyInfo(Key.Pad2, KeyCode.Keypad2),
			new KeyInfo(Key.Pad3, KeyCode.Keypad3),
			new KeyInfo(Key.Pad4, KeyCode.Keypad4),
			new KeyInfo(Key.Pad5, KeyCode.Keypad5),
			new KeyInfo(Key.Pad6, KeyCode.Keypad6),
			new KeyInfo(Key.Pad7, KeyCode.Keypad7),
			new KeyInfo(Key.Pad8, KeyCode.Keypad8),
			new KeyInfo(Key.Pad9, KeyCode.Keypad9),
			new KeyInfo(Key.Numlock, KeyCode.Numlock),
			new KeyInfo(Key.PadDivide, KeyCode.KeypadDivide),
			new KeyInfo(Key.PadMultiply, KeyCode.KeypadMultiply),
			new KeyInfo(Key.PadMinus, KeyCode.KeypadMinus),
			new KeyInfo(Key.PadPlus, KeyCode.KeypadPlus),
			new KeyInfo(Key.PadEnter, KeyCode.KeypadEnter),
			new KeyInfo(Key.PadPeriod, KeyCode.KeypadPeriod),
			new KeyInfo(Key.Clear, KeyCode.Clear),
			new KeyInfo(Key.PadEquals, KeyCode.KeypadEquals),
			new KeyInfo(Key.F13, KeyCode.F13),
			new KeyInfo(Key.F14, KeyCode.F14),
			new KeyInfo(Key.F15, KeyCode.F15)
		};
	}
}
