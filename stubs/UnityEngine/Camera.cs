// Stands in for UnityEngine.Camera: values kept, nothing drawn. Camera.main is the first enabled camera on
// an active live object tagged "MainCamera". Screen, viewport and world points map through a plain
// orthographic view centred on the camera's position (its rotation ignored): the view is 2 *
// orthographicSize high and as wide as the screen's aspect makes it; the screen is pixelWidth x
// pixelHeight (the Screen's size).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		static List<Camera> s_All = new List<Camera>();

		public Camera() { s_All.Add(this); }

		internal static void Reset() { s_All.Clear(); }

		public float orthographicSize { get; set; } = 5f;

		public float fieldOfView { get; set; } = 60f;

		public int cullingMask { get; set; } = -1;

		public int pixelWidth { get { return Screen.width; } }

		public int pixelHeight { get { return Screen.height; } }

		public static Camera main
		{
			get
			{
				s_All.RemoveAll(c => c.m_Destroyed);
				foreach (Camera c in s_All)
				{
					if (c.m_Enabled && World.IsLive(c.m_GameObject) && c.m_GameObject.activeInHierarchy && c.m_GameObject.tag == "MainCamera")
						return c;
				}
				return null;
			}
		}

		float HalfHeight { get { return orthographicSize; } }

		float HalfWidth { get { return orthographicSize * pixelWidth / (float)pixelHeight; } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3((position.x - c.x) / (2f * HalfWidth) + 0.5f, (position.y - c.y) / (2f * HalfHeight) + 0.5f, position.z - c.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (position.x / pixelWidth - 0.5f) * 2f * HalfWidth, c.y + (position.y / pixelHeight - 0.5f) * 2f * HalfHeight, c.z + position.z);
		}
	}
}
