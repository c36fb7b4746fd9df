// Stands in for Unity's 2D physics as far as src uses it: Collider2D, BoxCollider2D, Rigidbody2D and the
// trigger messages. A collider's world box comes from its transform (position, rotation, lossy scale), its
// offset and size. Each fixed step, every pair of enabled colliders on active live objects whose boxes
// overlap, where at least one is a trigger and at least one has a Rigidbody2D (on its object or a parent)
// and the two are not on the same Rigidbody2D, gets OnTriggerEnter2D the first step, OnTriggerStay2D the
// next ones and OnTriggerExit2D once they stop touching (also when one is disabled, deactivated or
// destroyed). Each message goes to the MonoBehaviours (disabled ones too, as Unity) of the collider's
// object and of its Rigidbody2D's object, with the other collider. Bodies do not move by themselves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public bool isKinematic { get; set; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }

		public Vector2 offset { get; set; }

		public Collider2D() { Physics2D.Add(this); }

		internal virtual Vector2 LocalSize { get { return Vector2.zero; } }

		internal bool Active { get { return !m_Destroyed && m_Enabled && World.IsLive(m_GameObject) && m_GameObject.activeInHierarchy; } }

		/// <summary>The Rigidbody2D on this object or the nearest parent that has one.</summary>
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.m_Parent)
				{
					Rigidbody2D rb = t.m_GameObject.GetComponent<Rigidbody2D>();
					if ((object)rb != null)
						return rb;
				}
				return null;
			}
		}

		/// <summary>The world box (empty for a disabled or inactive collider, as in Unity).</summary>
		public Bounds bounds
		{
			get
			{
				if (!m_Enabled || !m_GameObject.activeInHierarchy)
					return new Bounds();
				Transform t = transform;
				Vector3 p = t.position, s = t.lossyScale;
				Quaternion q = t.rotation;
				Vector2 half = LocalSize * 0.5f, o = offset;
				Vector3 lo = new Vector3(float.MaxValue, float.MaxValue), hi = new Vector3(float.MinValue, float.MinValue);
				for (int i = 0; i < 4; i++)
				{
					Vector3 corner = new Vector3(o.x + ((i & 1) == 0 ? -half.x : half.x), o.y + ((i & 2) == 0 ? -half.y : half.y), 0f);
					Vector3 w = p + q * Vector3.Scale(s, corner);
					lo = new Vector3(Math.Min(lo.x, w.x), Math.Min(lo.y, w.y));
					hi = new Vector3(Math.Max(hi.x, w.x), Math.Max(hi.y, w.y));
				}
				Bounds b = new Bounds();
				b.center = new Vector3((lo.x + hi.x) * 0.5f, (lo.y + hi.y) * 0.5f, p.z);
				b.extents = new Vector3((hi.x - lo.x) * 0.5f, (hi.y - lo.y) * 0.5f, 0f);
				return b;
			}
		}

		public bool OverlapPoint(Vector2 point) { return Active && bounds.Contains2D(point); }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		internal override Vector2 LocalSize { get { return size; } }
	}

	/// <summary>The trigger bookkeeping run by the frame loop.</summary>
	internal static class Physics2D
	{
		static List<Collider2D> s_Colliders = new List<Collider2D>();
		static Dictionary<long, KeyValuePair<Collider2D, Collider2D>> s_Contacts = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
		static List<long> s_ContactOrder = new List<long>();

		internal static void Add(Collider2D c) { s_Colliders.Add(c); }

		internal static void Reset()
		{
			s_Colliders.Clear();
			s_Contacts.Clear();
			s_ContactOrder.Clear();
		}

		struct Entry
		{
			public Collider2D c;
			public Bounds b;
			public Rigidbody2D rb;
		}

		internal static void Step()
		{
			s_Colliders.RemoveAll(c => c.m_Destroyed);
			List<Entry> active = new List<Entry>();
			foreach (Collider2D c in s_Colliders)
			{
				if (c.Active)
					active.Add(new Entry { c = c, b = c.bounds, rb = c.attachedRigidbody });
			}
			active.Sort((a, b) => a.b.min.x.CompareTo(b.b.min.x));
			Dictionary<long, KeyValuePair<Collider2D, Collider2D>> now = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
			List<long> order = new List<long>();
			for (int i = 0; i < active.Count; i++)
			{
				Entry a = active[i];
				float maxX = a.b.max.x;
				for (int j = i + 1; j < active.Count && active[j].b.min.x < maxX; j++)
				{
					Entry b = active[j];
					if (!a.c.isTrigger && !b.c.isTrigger)
						continue;
					if ((object)a.rb == null && (object)b.rb == null)
						continue;
					if ((object)a.rb == b.rb)
						continue;
					if (!a.b.Overlaps2D(b.b))
						continue;
					Collider2D first = a.c, second = b.c;
					if (first.GetInstanceID() > second.GetInstanceID())
					{
						first = b.c;
						second = a.c;
					}
					long key = ((long)first.GetInstanceID() << 32) | (uint)second.GetInstanceID();
					now[key] = new KeyValuePair<Collider2D, Collider2D>(first, second);
					order.Add(key);
				}
			}
			order.Sort();
			List<long> previous = s_ContactOrder;
			Dictionary<long, KeyValuePair<Collider2D, Collider2D>> before = s_Contacts;
			s_Contacts = now;
			s_ContactOrder = order;
			foreach (long key in previous)
			{
				if (!now.ContainsKey(key))
					Send(before[key], "OnTriggerExit2D");
			}
			foreach (long key in order)
				Send(now[key], before.ContainsKey(key) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
		}

		static void Send(KeyValuePair<Collider2D, Collider2D> pair, string message)
		{
			SendTo(pair.Key, pair.Value, message);
			SendTo(pair.Value, pair.Key, message);
		}

		static void SendTo(Collider2D self, Collider2D other, string message)
		{
			if (self.m_Destroyed)
				return;
			GameObject go = self.m_GameObject;
			Rigidbody2D rb = self.attachedRigidbody;
			SendTo(go, other, message);
			if ((object)rb != null && (object)rb.m_GameObject != go)
				SendTo(rb.m_GameObject, other, message);
		}

		static void SendTo(GameObject go, Collider2D other, string message)
		{
			if (go.m_Destroyed || !go.activeInHierarchy)
				return;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && !mb.m_Destroyed && Messages.Has(mb.GetType(), message))
					Messages.Call(mb, message, other, true);
			}
		}
	}
}
