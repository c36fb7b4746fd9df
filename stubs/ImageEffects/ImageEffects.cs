// Stand-in for Unity's Standard Assets image effects used by CameraEffectCtrl (BlurOptimized,
// CameraMotionBlur, Fisheye, ScreenOverlay, TiltShift, Twirl, VignetteAndChromaticAberration). They are
// renderer effects: here inert components that keep the values set on them and draw nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour
	{
		public float blurSize;
		public int blurIterations;
		public int downsample;
	}

	public class CameraMotionBlur : MonoBehaviour
	{
	}

	public class Fisheye : MonoBehaviour
	{
		public float strengthX;
		public float strengthY;
	}

	public class ScreenOverlay : MonoBehaviour
	{
		public enum OverlayBlendMode
		{
			Multiply = 2
		}

		public OverlayBlendMode blendMode;
		public float intensity;
		public Texture2D texture;
	}

	public class TiltShift : MonoBehaviour
	{
	}

	public class Twirl : MonoBehaviour
	{
		public Vector2 radius;
		public float angle;
		public Vector2 center;
	}

	public class VignetteAndChromaticAberration : MonoBehaviour
	{
		public float intensity;
	}
}
