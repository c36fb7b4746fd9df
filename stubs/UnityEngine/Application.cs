// Stands in for UnityEngine.Application, Screen, Resolution, QualitySettings and RuntimePlatform. No window:
// the screen is a 1920x1080 full-screen display whose size follows SetResolution at once.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		LinuxPlayer = 13
	}

	public class Application
	{
		static int s_TargetFrameRate = -1;
		internal static bool s_QuitPending;
		internal static bool s_QuitDone;

		internal static void Reset()
		{
			s_TargetFrameRate = -1;
			s_QuitPending = false;
			s_QuitDone = false;
		}

		public static bool isPlaying { get { return true; } }

		/// <summary>The operating system this runs on, as the matching player.</summary>
		public static RuntimePlatform platform
		{
			get
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
					return RuntimePlatform.WindowsPlayer;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
					return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		/// <summary>Kept; frames run as fast as the host steps them.</summary>
		public static int targetFrameRate { get { return s_TargetFrameRate; } set { s_TargetFrameRate = value; } }

		/// <summary>Asks the player to quit: at the end of the frame every script gets OnApplicationQuit and
		/// EngineHost.QuitRequested turns true.</summary>
		public static void Quit() { s_QuitPending = true; }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public sealed class Screen
	{
		static int s_Width = 1920;
		static int s_Height = 1080;
		static bool s_FullScreen = true;

		internal static void Reset()
		{
			s_Width = 1920;
			s_Height = 1080;
			s_FullScreen = true;
		}

		public static int width { get { return s_Width; } }

		public static int height { get { return s_Height; } }

		public static bool fullScreen { get { return s_FullScreen; } set { s_FullScreen = value; } }

		/// <summary>The display's own resolution.</summary>
		public static Resolution currentResolution
		{
			get
			{
				Resolution r = new Resolution();
				r.width = 1920;
				r.height = 1080;
				r.refreshRate = 60;
				return r;
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
			s_FullScreen = fullscreen;
		}
	}

	public sealed class QualitySettings : Object
	{
		static int s_Level;

		internal static void Reset() { s_Level = 0; }

		public static void SetQualityLevel(int index) { s_Level = index; }
	}
}
