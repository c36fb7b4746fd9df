// Stands in for UnityEngine.GameObject: name, tag, layer, active flag, components and GameObject.Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> m_Components = new List<Component>();
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal bool m_IsAsset;
		[NonSerialized] internal bool m_Pending;
		[NonSerialized] internal bool m_DontDestroyOnLoad;
		[NonSerialized] string m_Tag = "Untagged";
		[NonSerialized] int m_Layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			World.Register(this);
		}

		public Transform transform { get { return m_Transform; } }

		public GameObject gameObject { get { return this; } }

		public string tag { get { return m_Tag; } set { m_Tag = value; } }

		public int layer { get { return m_Layer; } set { m_Layer = value; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		/// <summary>Active and all parents active; false for a prefab asset, as in Unity.</summary>
		public bool activeInHierarchy { get { return !m_IsAsset && ActiveChain; } }

		/// <summary>activeSelf of this object and of every parent (prefab assets included).</summary>
		internal bool ActiveChain
		{
			get
			{
				for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
						return false;
				}
				return true;
			}
		}

		/// <summary>Sets activeSelf; objects that become active in the hierarchy get Awake (the first time)
		/// and OnEnable, those that stop being active get OnDisable and lose their coroutines.</summary>
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			World.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform))
			{
				if (!(m_Transform is RectTransform))
					Transform.ReplaceWithRect(this);
				return m_Transform;
			}
			if (typeof(Transform).IsAssignableFrom(type))
				return null;
			// UI components live on a RectTransform, as their RequireComponent asks in Unity.
			if (typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) && !(m_Transform is RectTransform))
				Transform.ReplaceWithRect(this);
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if ((object)GetComponent(req.m_Type0) == null)
					AddComponent(req.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			World.ComponentAdded(c);
			return c;
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T)
					return (T)(object)c;
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
			{
				if (c is T)
					list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		/// <summary>The first T on this object or a descendant (depth first) that is active.</summary>
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		/// <summary>Every T on this object and its descendants, depth first; inactive objects only when
		/// includeInactive.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			if (includeInactive || ActiveChain)
				Collect(m_Transform, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> list)
		{
			foreach (Component c in t.m_GameObject.m_Components)
			{
				if (c is T)
					list.Add((T)(object)c);
			}
			foreach (Transform child in t.m_Children)
			{
				if (includeInactive || child.m_GameObject.m_ActiveSelf)
					Collect(child, includeInactive, list);
			}
		}

		/// <summary>The first T on this object or a parent, on an active object.</summary>
		public T GetComponentInParent<T>()
		{
			if (!ActiveChain)
				return default(T);
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				T c = t.m_GameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options); }

		public void BroadcastMessage(string methodName) { Messages.Broadcast(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { Messages.Broadcast(this, methodName, parameter, true, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Messages.Broadcast(this, methodName, null, false, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Messages.Broadcast(this, methodName, parameter, true, options); }

		/// <summary>The first active live object with that name, or, for a path "a/b/c", an object c whose
		/// parent is b whose parent is a ("/a/b" asks a to be a root object). The objects of a scene being built
		/// are found too, as a scene's objects are in Unity while it loads.</summary>
		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			string[] parts = name.Split('/');
			bool rooted = name.StartsWith("/");
			int first = rooted ? 1 : 0;
			foreach (GameObject go in World.LiveObjects(true))
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1])
					continue;
				Transform t = go.m_Transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= first && ok; i--)
				{
					t = t.m_Parent;
					ok = (object)t != null && t.m_GameObject.name == parts[i];
				}
				if (ok && rooted && (object)t.m_Parent != null)
					ok = false;
				if (ok)
					return go;
			}
			return null;
		}
	}
}
