// Stands in for UnityEngine.Transform and RectTransform: the hierarchy (parent, children in sibling order,
// Find by path), local position/rotation/scale and the world ones through the parent chain.
// World = parent.position + parent.rotation * (parent.lossyScale * localPosition); scale composes per axis.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal List<Transform> m_Children = new List<Transform>();
		[NonSerialized] internal Vector3 m_LocalPosition;
		[NonSerialized] internal Quaternion m_LocalRotation = Quaternion.identity;
		[NonSerialized] internal Vector3 m_LocalScale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		internal Vector3 lossyScale
		{
			get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }

		internal Vector3 TransformPoint(Vector3 p)
		{
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x != 0f ? v.x / s.x : 0f, s.y != 0f ? v.y / s.y : 0f, s.z != 0f ? v.z / s.z : 0f);
		}

		/// <summary>Rotates by Euler angles about the object's own axes.</summary>
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		/// <summary>Rotates by angle degrees about an axis of the object's own space.</summary>
		public void Rotate(Vector3 axis, float angle)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
		}

		/// <summary>Moves along the object's own axes (rotation only, not scale), as Unity's default Space.Self.</summary>
		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public Transform parent { get { return m_Parent; } set { SetParent(value); } }

		/// <summary>Reparents keeping the world position, rotation and scale.</summary>
		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if ((object)parent == m_Parent)
				return;
			for (Transform t = parent; (object)t != null; t = t.m_Parent)
			{
				if ((object)t == this)
				{
					Debug.LogError("SetParent: cannot make an object a child of itself or of its descendant.");
					return;
				}
			}
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = m_GameObject.activeInHierarchy;
			if ((object)m_Parent != null)
				m_Parent.m_Children.Remove(this);
			m_Parent = parent;
			if ((object)parent != null)
				parent.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = (object)parent == null ? Vector3.one : parent.lossyScale;
				m_LocalScale = new Vector3(ps.x != 0f ? scale.x / ps.x : 0f, ps.y != 0f ? scale.y / ps.y : 0f, ps.z != 0f ? scale.z / ps.z : 0f);
			}
			World.ActiveChanged(m_GameObject, was);
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index) { return m_Children[index]; }

		public void SetSiblingIndex(int index)
		{
			if ((object)m_Parent == null)
				return;
			List<Transform> list = m_Parent.m_Children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }

		/// <summary>The descendant at the relative path "a/b/c" (children matched by name, inactive ones
		/// included), or null.</summary>
		/// <summary>The descendant at a path of names; an empty name (a slash at the end) is skipped, as Unity
		/// does.</summary>
		public Transform Find(string n)
		{
			return FindPath(this, n.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries), 0);
		}

		static Transform FindPath(Transform t, string[] parts, int i)
		{
			if (i == parts.Length)
				return t;
			foreach (Transform child in t.m_Children)
			{
				if (child.m_GameObject.name == parts[i])
				{
					Transform found = FindPath(child, parts, i + 1);
					if ((object)found != null)
						return found;
				}
			}
			return null;
		}

		/// <summary>Unity's older name for Find.</summary>
		public Transform FindChild(string n) { return Find(n); }

		/// <summary>Enumerates the children by index, as Unity does (a child moved away meanwhile shifts the
		/// others).</summary>
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_Children.Count; i++)
				yield return m_Children[i];
		}

		/// <summary>Puts a RectTransform in place of the object's Transform, keeping its values and links.</summary>
		internal static void ReplaceWithRect(GameObject go)
		{
			Transform old = go.m_Transform;
			RectTransform r = new RectTransform();
			r.m_GameObject = go;
			r.m_Parent = old.m_Parent;
			r.m_Children = old.m_Children;
			r.m_LocalPosition = old.m_LocalPosition;
			r.m_LocalRotation = old.m_LocalRotation;
			r.m_LocalScale = old.m_LocalScale;
			if ((object)old.m_Parent != null)
				old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = r;
			foreach (Transform child in r.m_Children)
				child.m_Parent = r;
			go.m_Components[0] = r;
			go.m_Transform = r;
			old.m_Destroyed = true;
		}
	}

	/// <summary>A UI object's transform. anchoredPosition is kept as the local x and y (anchors taken at the
	/// parent's centre); sizeDelta is kept as set.</summary>
	public sealed class RectTransform : Transform
	{
		[NonSerialized] internal Vector2 m_SizeDelta = new Vector2(100f, 100f);

		internal RectTransform() { }

		public Vector2 anchoredPosition
		{
			get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
			set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
		}

		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
	}
}
