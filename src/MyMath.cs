using UnityEngine;

namespace Solvenex
{
	/// <summary>
	/// Distances on the stage plane: z, which only orders and flips sprites, is left out.
	/// </summary>
	public static class MyMath
	{
		public static float Distance(Vector3 a, Vector3 b)
		{
			float dx = a.x - b.x;
			float dy = a.y - b.y;
			return Mathf.Sqrt(dx * dx + dy * dy);
		}

		/// <summary>
		/// As Distance, with the y difference counted at half its length.
		/// </summary>
		public static float DistanceYHalf(Vector3 a, Vector3 b)
		{
			float dx = a.x - b.x;
			float dy = (a.y - b.y) * 0.5f;
			return Mathf.Sqrt(dx * dx + dy * dy);
		}
	}
}
