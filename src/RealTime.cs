using UnityEngine;

namespace Solvenex
{
	/// <summary>
	/// Frame time that ignores Time.timeScale, for UI that keeps moving while the game is paused.
	/// </summary>
	public static class RealTime
	{
		public static float deltaTime
		{
			get { return Time.unscaledDeltaTime; }
		}
	}
}
