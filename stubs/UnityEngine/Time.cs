// Stands in for UnityEngine.Time. Deterministic: every frame lasts 1/60 s of real time, whatever the
// machine does; deltaTime is that times timeScale (fixedDeltaTime inside FixedUpdate, as in Unity).
using System;

namespace UnityEngine
{
	public class Time
	{
		internal const double FrameSeconds = 1.0 / 60.0;

		static double s_Time;
		static double s_FixedTime;
		static double s_Realtime;
		static int s_FrameCount;
		static float s_TimeScale = 1f;
		static float s_FixedDeltaTime = 0.02f;
		static bool s_InFixed;

		internal static void Reset()
		{
			s_Time = 0.0;
			s_FixedTime = 0.0;
			s_Realtime = 0.0;
			s_FrameCount = 0;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
			s_InFixed = false;
		}

		internal static void BeginFrame()
		{
			s_FrameCount++;
			s_Time += FrameSeconds * s_TimeScale;
			s_Realtime += FrameSeconds;
		}

		internal static void BeginFixed()
		{
			s_FixedTime += s_FixedDeltaTime;
			s_InFixed = true;
		}

		internal static void EndFixed() { s_InFixed = false; }

		public static float deltaTime { get { return s_InFixed ? s_FixedDeltaTime : (float)(FrameSeconds * s_TimeScale); } }

		/// <summary>Scaled seconds since the start (the fixed step's time inside FixedUpdate).</summary>
		public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }

		/// <summary>The frame's 1/60 s, whatever timeScale is.</summary>
		public static float unscaledDeltaTime { get { return (float)FrameSeconds; } }

		public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value; } }

		/// <summary>Unscaled seconds: 1/60 s per frame run.</summary>
		public static float realtimeSinceStartup { get { return (float)s_Realtime; } }

		public static int frameCount { get { return s_FrameCount; } }

		public static int renderedFrameCount { get { return s_FrameCount; } }

		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value; } }
	}
}
