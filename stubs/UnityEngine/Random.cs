// Stands in for UnityEngine.Random with its own deterministic generator (a counter hashed by a 32-bit
// mixer). seed and state read and set the whole state, so saving it and setting it back resumes the same numbers;
// the same seed always gives the same sequence. Range(int, int) excludes max, Range(float, float)
// includes both ends, as in Unity.
using System;

namespace UnityEngine
{
	public sealed class Random
	{
		static uint s_State;

		internal static void Reset() { s_State = 0u; }

		public static int seed { get { return (int)s_State; } set { s_State = (uint)value; } }

		[Serializable]
		public struct State { internal uint m_Value; }

		public static State state { get { return new State { m_Value = s_State }; } set { s_State = value.m_Value; } }

		static uint Next()
		{
			s_State += 0x9E3779B9u;
			uint z = s_State;
			z = (z ^ (z >> 16)) * 0x85EBCA6Bu;
			z = (z ^ (z >> 13)) * 0xC2B2AE35u;
			return z ^ (z >> 16);
		}

		static float Next01() { return Next() / (float)uint.MaxValue; }

		public static int Range(int min, int max)
		{
			if (min == max)
				return min;
			if (min < max)
				return (int)(min + (long)(Next() % (uint)((long)max - min)));
			return (int)(max + 1 + (long)(Next() % (uint)((long)min - max)));
		}

		public static float Range(float min, float max) { return min + (max - min) * Next01(); }

		/// <summary>A point uniformly inside the circle of radius 1.</summary>
		public static Vector2 insideUnitCircle
		{
			get
			{
				double r = Math.Sqrt(Next01());
				double a = Next01() * 2.0 * Math.PI;
				return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)));
			}
		}
	}
}
