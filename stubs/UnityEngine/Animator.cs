// Stands in for Unity's Animator and its assets (RuntimeAnimatorController, AnimatorOverrideController,
// AnimationClip, AnimationClipPair, AnimatorStateInfo). There are no controllers or clips: the states of a
// controller are a table that the host registers by controller name (EngineHost.RegisterAnimatorStates; an
// override controller uses its own name's table if there is one, else its base's). A state played that the
// table lacks (or on an animator with no table) simply stays, with length 1 s and no events.
// As in Unity, Play/CrossFade take effect at the animator's next update (the frame loop's, before
// LateUpdate, or Animator.Update); CrossFade switches at once (no blending, never in transition); a played
// state that is already current is not restarted unless a normalizedTime is given; normalizedTime grows
// past 1 once a state has run its length; a state that ends goes to its next state if it has one; a
// transition on a parameter is looked at from the update after its state was entered, and taken as soon as
// the parameter holds or, with an exit time, only if it holds in the update the state's time passes that
// point; events fire by SendMessage on the animator's object when the state's time passes them; a state's
// windows (a clip's curve on a collider's enabled flag, such as a hit window) enable a collider below the
// animator's object while its time is inside them, and every other state of the controller disables it (a
// window may also give a box collider its size and offset, as a clip's curves on them do); the animator
// starts over (default state, parameters cleared) when it is re-enabled or its controller changes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public AnimationClip() { }
	}

	public class AnimationClipPair
	{
		public AnimationClip originalClip;
		public AnimationClip overrideClip;
	}

	public class RuntimeAnimatorController : Object
	{
		internal AnimationClip[] m_Clips = new AnimationClip[0];

		internal RuntimeAnimatorController() { }

		public virtual AnimationClip[] animationClips { get { return (AnimationClip[])m_Clips.Clone(); } }

		/// <summary>The name whose state table this controller uses.</summary>
		internal virtual string TableName { get { return name; } }
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		RuntimeAnimatorController m_Base;
		Dictionary<AnimationClip, AnimationClip> m_Overrides = new Dictionary<AnimationClip, AnimationClip>(ReferenceEqualityComparer.Instance);

		public AnimatorOverrideController() { }

		/// <summary>The controller whose clips this one overrides.</summary>
		public RuntimeAnimatorController runtimeAnimatorController { get { return m_Base; } set { m_Base = value; } }

		/// <summary>A fresh array of (base clip, override clip or null) pairs; assigning it applies the overrides.</summary>
		public AnimationClipPair[] clips
		{
			get
			{
				AnimationClip[] originals = (object)m_Base == null ? new AnimationClip[0] : m_Base.animationClips;
				AnimationClipPair[] pairs = new AnimationClipPair[originals.Length];
				for (int i = 0; i < originals.Length; i++)
				{
					AnimationClip o;
					m_Overrides.TryGetValue(originals[i], out o);
					pairs[i] = new AnimationClipPair { originalClip = originals[i], overrideClip = o };
				}
				return pairs;
			}
			set
			{
				foreach (AnimationClipPair p in value)
				{
					if ((object)p.originalClip != null)
						m_Overrides[p.originalClip] = p.overrideClip;
				}
			}
		}

		public override AnimationClip[] animationClips
		{
			get
			{
				AnimationClipPair[] pairs = clips;
				AnimationClip[] r = new AnimationClip[pairs.Length];
				for (int i = 0; i < pairs.Length; i++)
					r[i] = (object)pairs[i].overrideClip != null ? pairs[i].overrideClip : pairs[i].originalClip;
				return r;
			}
		}

		internal override string TableName
		{
			get
			{
				if (name != null && Animator.HasTable(name))
					return name;
				return (object)m_Base == null ? null : m_Base.TableName;
			}
		}
	}

	public struct AnimatorStateInfo
	{
		internal int m_FullPathHash;
		internal float m_Length;
		internal float m_NormalizedTime;

		public int fullPathHash { get { return m_FullPathHash; } }

		public float length { get { return m_Length; } }

		/// <summary>Time in the state over its length; its integer part counts the runs.</summary>
		public float normalizedTime { get { return m_NormalizedTime; } }
	}

	public class Animator : Behaviour
	{
		sealed class State
		{
			public string fullPath;
			public int fullPathHash;
			public List<int> hashes = new List<int>();   // full path and each shorter dotted suffix
			public float length = 1f;
			public bool loop;
			public string next;
			public List<EngineHost.AnimEvent> events = new List<EngineHost.AnimEvent>();
			public List<EngineHost.AnimTransition> transitions = new List<EngineHost.AnimTransition>();
			public List<EngineHost.AnimWindow> windows = new List<EngineHost.AnimWindow>();

			public State(string path, int hash)
			{
				fullPath = path;
				fullPathHash = hash;
				hashes.Add(hash);
				if (path != null)
				{
					for (int i = path.IndexOf('.'); i >= 0; i = path.IndexOf('.', i + 1))
						hashes.Add(StringToHash(path.Substring(i + 1)));
				}
			}

			public bool Matches(string n) { return fullPath != null && (fullPath == n || fullPath.EndsWith("." + n)); }
		}

		static List<Animator> s_All = new List<Animator>();
		static Dictionary<string, List<State>> s_Tables = new Dictionary<string, List<State>>();
		static Dictionary<string, RuntimeAnimatorController> s_Controllers = new Dictionary<string, RuntimeAnimatorController>();

		RuntimeAnimatorController m_Controller;
		[NonSerialized] float m_Speed = 1f;
		[NonSerialized] internal bool m_Init;   // false: starts over (default state, no parameters) on next use
		[NonSerialized] State m_Current;
		[NonSerialized] float m_Time;
		[NonSerialized] bool m_Fresh;
		[NonSerialized] State m_Pending;
		[NonSerialized] float m_PendingTime;
		[NonSerialized] Dictionary<string, object> m_Params = new Dictionary<string, object>();
		[NonSerialized] Dictionary<string, State> m_AdHoc = new Dictionary<string, State>();

		public Animator() { s_All.Add(this); }

		internal static void Reset()
		{
			s_All.Clear();
			s_Tables.Clear();
			s_Controllers.Clear();
		}

		internal static bool HasTable(string name) { return s_Tables.ContainsKey(name); }

		internal static void RegisterStates(string controllerName, EngineHost.AnimState[] states)
		{
			List<State> table = new List<State>();
			foreach (EngineHost.AnimState s in states)
			{
				State st = new State(s.Name, StringToHash(s.Name));
				st.length = s.Length;
				st.loop = s.Loop;
				st.next = s.Next;
				st.events.AddRange(s.Events);
				st.transitions.AddRange(s.Transitions);
				st.windows.AddRange(s.Windows);
				table.Add(st);
			}
			s_Tables[controllerName] = table;
			RuntimeAnimatorController c;
			if (s_Controllers.TryGetValue(controllerName, out c))
				c.m_Clips = Clips(table);
		}

		static AnimationClip[] Clips(List<State> table)
		{
			AnimationClip[] clips = new AnimationClip[table.Count];
			for (int i = 0; i < table.Count; i++)
			{
				clips[i] = new AnimationClip();
				clips[i].name = table[i].fullPath.Substring(table[i].fullPath.LastIndexOf('.') + 1);
			}
			return clips;
		}

		internal static RuntimeAnimatorController Controller(string name)
		{
			RuntimeAnimatorController c;
			if (!s_Controllers.TryGetValue(name, out c))
			{
				c = new RuntimeAnimatorController();
				c.name = name;
				List<State> table;
				if (s_Tables.TryGetValue(name, out table))
					c.m_Clips = Clips(table);
				s_Controllers[name] = c;
			}
			return c;
		}

		/// <summary>A fixed 32-bit hash of the name (CRC-32).</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (char ch in name)
			{
				crc ^= (byte)ch;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return (int)~crc;
		}

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set
			{
				m_Controller = value;
				m_Init = false;
			}
		}

		public float speed { get { return m_Speed; } set { m_Speed = value; } }

		List<State> Table
		{
			get
			{
				string n = (object)m_Controller == null ? null : m_Controller.TableName;
				List<State> t;
				return n != null && s_Tables.TryGetValue(n, out t) ? t : null;
			}
		}

		void EnsureInit()
		{
			if (m_Init)
				return;
			m_Init = true;
			m_Params.Clear();
			m_Pending = null;
			List<State> table = Table;
			m_Current = table != null && table.Count > 0 ? table[0] : null;
			m_Time = 0f;
			m_Fresh = true;
		}

		State Resolve(string stateName)
		{
			List<State> table = Table;
			if (table != null)
			{
				foreach (State s in table)
				{
					if (s.Matches(stateName))
						return s;
				}
			}
			string path = stateName.StartsWith("Base Layer.") ? stateName : "Base Layer." + stateName;
			State st;
			if (!m_AdHoc.TryGetValue(path, out st))
			{
				st = new State(path, StringToHash(path));
				m_AdHoc[path] = st;
			}
			return st;
		}

		State Resolve(int hash)
		{
			if (hash == 0)
				return m_Current;
			List<State> table = Table;
			if (table != null)
			{
				foreach (State s in table)
				{
					if (s.hashes.Contains(hash))
						return s;
				}
			}
			foreach (State s in m_AdHoc.Values)
			{
				if (s.hashes.Contains(hash))
					return s;
			}
			State st = new State(null, hash);
			m_AdHoc["#" + hash] = st;
			return st;
		}

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

		public void Play(string stateName, int layer, float normalizedTime)
		{
			EnsureInit();
			Request(Resolve(stateName), normalizedTime);
		}

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			EnsureInit();
			Request(Resolve(stateNameHash), normalizedTime);
		}

		/// <summary>Like Play: the state is switched to at the next update, without a blend.</summary>
		public void CrossFade(string stateName, float transitionDuration)
		{
			EnsureInit();
			Request(Resolve(stateName), float.NegativeInfinity);
		}

		void Request(State s, float normalizedTime)
		{
			if (s == null)
				return;
			m_Pending = s;
			m_PendingTime = normalizedTime;
		}

		public void SetBool(string name, bool value)
		{
			EnsureInit();
			m_Params[name] = value;
		}

		public void SetInteger(string name, int value)
		{
			EnsureInit();
			m_Params[name] = value;
		}

		public bool HasState(int layerIndex, int stateID)
		{
			List<State> table = Table;
			if (table != null)
			{
				foreach (State s in table)
				{
					if (s.hashes.Contains(stateID))
						return true;
				}
			}
			return false;
		}

		public bool IsInTransition(int layerIndex) { return false; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			EnsureInit();
			AnimatorStateInfo info = new AnimatorStateInfo();
			if (m_Current != null)
			{
				info.m_FullPathHash = m_Current.fullPathHash;
				info.m_Length = m_Current.length;
				info.m_NormalizedTime = m_Current.length > 0f ? m_Time / m_Current.length : 0f;
			}
			return info;
		}

		/// <summary>Empty: there is never a transition in progress.</summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

		/// <summary>Advances the animator by deltaTime (times speed) now.</summary>
		public void Update(float deltaTime) { Advance(deltaTime); }

		internal static void UpdateAll(float deltaTime)
		{
			s_All.RemoveAll(a => a.m_Destroyed);
			foreach (Animator a in s_All.ToArray())
			{
				if (!a.m_Destroyed && a.m_Enabled && World.IsLive(a.m_GameObject) && a.m_GameObject.activeInHierarchy)
					a.Advance(deltaTime);
			}
		}

		void Enter(State s, float time)
		{
			m_Current = s;
			m_Time = time;
			m_Fresh = true;
		}

		void Advance(float deltaTime)
		{
			Step(deltaTime);
			ApplyWindows();
		}

		/// <summary>Enables each windowed collider while the current state's time is inside one of its
		/// windows for it, and disables it otherwise.</summary>
		void ApplyWindows()
		{
			List<State> table = Table;
			if (table == null || m_Destroyed)
				return;
			foreach (State s in table)
			{
				foreach (EngineHost.AnimWindow w in s.windows)
				{
					Transform t = transform.Find(w.Path);
					Collider2D c = (object)t == null ? null : t.GetComponent<Collider2D>();
					if ((object)c == null)
						continue;
					EngineHost.AnimWindow open = Open(w.Path);
					c.enabled = open != null;
					BoxCollider2D box = c as BoxCollider2D;
					if (open != null && open.Size.HasValue && (object)box != null)
					{
						box.size = open.Size.Value;
						box.offset = open.Offset;
					}
				}
			}
		}

		/// <summary>The current state's window for the collider at path that its time is inside, if any.</summary>
		EngineHost.AnimWindow Open(string path)
		{
			if (m_Current == null)
				return null;
			float t = m_Current.loop && m_Current.length > 0f ? m_Time % m_Current.length : m_Time;
			foreach (EngineHost.AnimWindow w in m_Current.windows)
			{
				if (w.Path == path && t >= w.From && t < w.To)
					return w;
			}
			return null;
		}

		void Step(float deltaTime)
		{
			EnsureInit();
			if (m_Pending != null)
			{
				State p = m_Pending;
				m_Pending = null;
				if (p != m_Current || !float.IsNegativeInfinity(m_PendingTime))
					Enter(p, float.IsNegativeInfinity(m_PendingTime) ? 0f : m_PendingTime * p.length);
			}
			if (m_Current == null)
				return;
			// a state entered in this step (by Play or CrossFade) takes none of its transitions before the next
			foreach (EngineHost.AnimTransition tr in m_Current.transitions)
			{
				if (!m_Fresh && tr.ExitTime < 0f && Holds(tr))
				{
					Enter(Resolve(tr.Target), 0f);
					break;
				}
			}
			float from = m_Time;
			m_Time += deltaTime * m_Speed;
			if (!Fire(m_Current, from, m_Time, m_Fresh))
				return;
			m_Fresh = false;
			for (int guard = 0; guard < 100; guard++)
			{
				float at;
				State to = Exit(from, out at);
				if (to == null)
					return;
				float over = m_Time - at;
				Enter(to, over);
				from = 0f;
				if (!Fire(m_Current, 0f, over, true))
					return;
				m_Fresh = false;
			}
		}

		bool Holds(EngineHost.AnimTransition tr)
		{
			object v;
			if (!m_Params.TryGetValue(tr.Parameter, out v))
				v = tr.Value is bool ? (object)false : (object)0;
			return Equals(v, tr.Value);
		}

		/// <summary>The state the current one leaves for now that its time went from from to m_Time, and
		/// the time it left at: a transition whose exit time was passed and whose parameter holds, else its
		/// next state once it has run its length; null if it stays.</summary>
		State Exit(float from, out float at)
		{
			foreach (EngineHost.AnimTransition tr in m_Current.transitions)
			{
				at = tr.ExitTime * m_Current.length;
				if (tr.ExitTime >= 0f && from < at && at <= m_Time && Holds(tr))
					return Resolve(tr.Target);
			}
			at = m_Current.length;
			if (m_Current.loop || m_Current.next == null || at <= 0f || m_Time < at)
				return null;
			return Resolve(m_Current.next);
		}

		/// <summary>Sends the state's events whose time lies in (from, to] ([from, to] for a state just
		/// entered), each loop over for a looping state. False if the animator's object went away.</summary>
		bool Fire(State s, float from, float to, bool inclusive)
		{
			foreach (EngineHost.AnimEvent e in s.events)
			{
				float t = e.Time;
				while (true)
				{
					if ((inclusive ? t >= from : t > from) && t <= to)
					{
						if (e.Argument == null)
							m_GameObject.SendMessage(e.Function);
						else
							m_GameObject.SendMessage(e.Function, e.Argument);
						if (m_Destroyed || !m_GameObject.activeInHierarchy)
							return false;
					}
					if (!s.loop || s.length <= 0f || t > to)
						break;
					t += s.length;
				}
			}
			return true;
		}
	}
}
