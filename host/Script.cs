// The input script, one command a line: `press KEY`, `release KEY`, `tap KEY` (pressed for one frame, then
// released for one), `wait N` (frames of 1/60 s), `screen` (prints what a player sees), `quit`; `plug NAME`
// and `unplug NAME` attach and detach a pad (a device; NAME is one word; plugged back, it is the same device),
// whose controls are keys named NAME.CONTROL (InControl's InputControlType names, e.g. pad1.DPadDown). KEY is a
// Unity KeyCode name.
// The mouse: `point TARGET` moves the pointer onto a UI object, `click TARGET` clicks it (TARGET: the object's
// path, or the text it shows); `type TEXT` writes TEXT into the input field that has the focus (`type` alone
// empties it). `sleep SECONDS` lets real time pass with no frame run (for what runs on threads of its own, such as
// the LAN discovery).
// A # starts a comment; blank lines are skipped.
using System;
using System.Collections.Generic;
using System.IO;
using InControl;
using UnityEngine;

namespace Solvenex.Host
{
	public static class Script
	{
		static readonly Dictionary<string, InputDevice> Pads = new Dictionary<string, InputDevice>();

		/// <summary>Runs one line; false once the program is to end (`quit`, or the game quit).</summary>
		public static bool Run(string line, TextWriter output)
		{
			int comment = line.IndexOf('#');
			string[] words = (comment < 0 ? line : line.Substring(0, comment)).Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return !EngineHost.QuitRequested;
			bool rest = words[0] == "point" || words[0] == "click" || words[0] == "type";
			if (!rest && words.Length > (words[0] == "screen" || words[0] == "quit" ? 1 : 2))
				throw new FormatException("too many words: " + line);
			string argument = words.Length < 2 ? null : rest ? string.Join(" ", words, 1, words.Length - 1) : words[1];
			switch (words[0])
			{
				case "press":
					Press(argument, true);
					break;
				case "release":
					Press(argument, false);
					break;
				case "tap":
					Press(argument, true);
					Frames(1);
					Press(argument, false);
					Frames(1);
					break;
				case "wait":
					int frames;
					if (!int.TryParse(argument, out frames) || frames < 0)
						throw new FormatException("wait needs a number of frames: " + line);
					Frames(frames);
					break;
				case "sleep":
					double seconds;
					if (!double.TryParse(argument, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds) || seconds < 0)
						throw new FormatException("sleep needs a number of seconds: " + line);
					System.Threading.Thread.Sleep(TimeSpan.FromSeconds(seconds));
					break;
				case "screen":
					output.Write(Screenshot.Take());
					break;
				case "plug":
					InputManager.AttachDevice(Plugged(Word(argument, line)));
					PadNames();
					break;
				case "unplug":
					InputManager.DetachDevice(Pad(argument));
					PadNames();
					break;
				case "point":
					Pointer.Point(Word(argument, line));
					Frames(1);
					break;
				case "click":
					Pointer.Click(Word(argument, line));
					Frames(1);
					break;
				case "type":
					Pointer.Type(argument ?? "");
					break;
				case "quit":
					return false;
				default:
					throw new FormatException("unknown command: " + line);
			}
			return !EngineHost.QuitRequested;
		}

		static void Frames(int n)
		{
			for (int i = 0; i < n && !EngineHost.QuitRequested; i++)
				EngineHost.Step();
		}

		static void Press(string key, bool down)
		{
			Word(key, "a key is missing");
			int dot = key.IndexOf('.');
			if (dot < 0)
			{
				KeyCode code;
				if (!Enum.TryParse(key, false, out code) || !Enum.IsDefined(typeof(KeyCode), code))
					throw new FormatException("no such KeyCode: " + key);
				EngineHost.SetKey(code, down);
				return;
			}
			InputControlType control;
			if (!Enum.TryParse(key.Substring(dot + 1), false, out control) || !Enum.IsDefined(typeof(InputControlType), control))
				throw new FormatException("no such pad control: " + key);
			Pad(key.Substring(0, dot)).SetControl(control, down ? 1f : 0f);
		}

		static InputDevice Pad(string name)
		{
			foreach (InputDevice device in InputManager.Devices)
			{
				if (device.Name == name)
					return device;
			}
			throw new FormatException("no pad plugged in as " + name);
		}

		/// <summary>The pad of that name: the one plugged in under it before, as a pad's slot gives it back,
		/// else a new one.</summary>
		static InputDevice Plugged(string name)
		{
			InputDevice pad;
			if (!Pads.TryGetValue(name, out pad))
			{
				pad = new InputDevice(name);
				Pads[name] = pad;
			}
			return pad;
		}

		/// <summary>Unity's joystick names follow the attached pads.</summary>
		static void PadNames()
		{
			List<string> names = new List<string>();
			foreach (InputDevice device in InputManager.Devices)
				names.Add(device.Name);
			EngineHost.SetJoystickNames(names.ToArray());
		}

		static string Word(string word, string line)
		{
			if (string.IsNullOrEmpty(word))
				throw new FormatException("missing argument: " + line);
			return word;
		}
	}
}
