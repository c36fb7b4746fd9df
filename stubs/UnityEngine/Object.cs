// Stands in for UnityEngine.Object: names, instance ids, Unity's "destroyed equals null" comparison,
// Destroy (end of frame, or after a delay), DestroyImmediate, DontDestroyOnLoad, FindObjectsOfType and
// Instantiate (the copying itself is in Instantiate.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string m_Name;
		[NonSerialized] int m_InstanceID;
		[NonSerialized] internal bool m_Destroyed;

		static int s_NextId;

		public Object()
		{
			m_InstanceID = ++s_NextId;
		}

		internal static void ResetIds() { s_NextId = 0; }

		/// <summary>A component's name is its GameObject's name, as in Unity.</summary>
		public string name
		{
			get
			{
				Component c = this as Component;
				if ((object)c != null && (object)c.m_GameObject != null)
					return c.m_GameObject.name;
				return m_Name;
			}
			set
			{
				Component c = this as Component;
				if ((object)c != null && (object)c.m_GameObject != null)
					c.m_GameObject.name = value;
				else
					m_Name = value;
			}
		}

		public int GetInstanceID() { return m_InstanceID; }

		public override string ToString() { return (m_Destroyed ? "null" : name) + " (" + GetType().FullName + ")"; }

		public override int GetHashCode() { return m_InstanceID; }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if ((object)o == null && other != null)
				return false;
			return Compare(this, o);
		}

		static bool Compare(Object x, Object y)
		{
			bool xNull = (object)x == null, yNull = (object)y == null;
			if (xNull && yNull)
				return true;
			if (yNull)
				return x.m_Destroyed;
			if (xNull)
				return y.m_Destroyed;
			return x.m_InstanceID == y.m_InstanceID;
		}

		public static bool operator ==(Object x, Object y) { return Compare(x, y); }
		public static bool operator !=(Object x, Object y) { return !Compare(x, y); }
		public static implicit operator bool(Object exists) { return !Compare(exists, null); }

		/// <summary>Destroys the object at the end of the current frame (a GameObject with its children
		/// and components; a component alone).</summary>
		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		/// <summary>Destroys the object at the end of the first frame where t seconds (scaled) have passed.</summary>
		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.m_Destroyed)
				return;
			World.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed)
				return;
			World.DestroyNow(obj);
		}

		/// <summary>Keeps the root object (or the component's root object) through scene loads. As in Unity
		/// it takes effect for root objects only.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component)
				go = ((Component)target).m_GameObject;
			if ((object)go == null)
				return;
			if ((object)go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_DontDestroyOnLoad = true;
		}

		/// <summary>Every live component of type T (or GameObject) on an active object, in creation order.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in World.LiveObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (go is T)
					found.Add((T)(Object)go);
				foreach (Component c in go.m_Components)
				{
					if (c is T)
						found.Add((T)(Object)c);
				}
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, null); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, null); }

		/// <summary>A copy whose root is placed at that world position and rotation.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, position, rotation);
		}
	}
}
