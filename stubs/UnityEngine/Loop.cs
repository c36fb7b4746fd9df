// Stands in for Unity's player loop and object lifetime: which objects are alive, Awake/OnEnable/Start,
// the frame, OnDisable/OnDestroy, and Unity messages found by name (SendMessage too).
// A frame (EngineHost.Step): time advances 1/60 s (times timeScale); due scene loads (SceneManagement.cs);
// on the first frame OnApplicationFocus(true) to every script; Start for scripts that have not had it;
// fixed steps of Time.fixedDeltaTime (0.02 s, scaled time accumulated) each with FixedUpdate then the 2D
// trigger messages; Update; due Invokes; coroutines; animators; LateUpdate; WaitForEndOfFrame coroutines;
// the destructions due (OnDisable, OnDestroy); and, once Application.Quit was called, the quit.
// Single-threaded and deterministic: every list is walked in creation order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		// Every GameObject of the world (not prefab assets), in creation order; destroyed ones are dropped
		// at the end of each frame. Objects of a scene being built are in it, flagged m_Pending.
		static List<GameObject> s_Objects = new List<GameObject>();
		// Components of live objects in the order they came alive.
		static List<Component> s_Live = new List<Component>();
		static List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
		static List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		static List<Invocation> s_Invokes = new List<Invocation>();
		static List<GameObject> s_Building;   // objects created while a scene builder runs
		static int s_AssetDepth;              // > 0 while a prefab builder runs
		static double s_FixedAccumulator;

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
		}

		internal static void Reset()
		{
			s_Objects.Clear();
			s_Live.Clear();
			s_StartQueue.Clear();
			s_DestroyQueue.Clear();
			s_Invokes.Clear();
			s_Building = null;
			s_AssetDepth = 0;
			s_FixedAccumulator = 0.0;
		}

		internal static IEnumerable<GameObject> LiveObjects(bool withBuilding = false)
		{
			for (int i = 0; i < s_Objects.Count; i++)
			{
				GameObject go = s_Objects[i];
				if (!go.m_Destroyed && (!go.m_Pending || withBuilding))
					yield return go;
			}
		}

		internal static void Register(GameObject go)
		{
			if (s_AssetDepth > 0)
			{
				go.m_IsAsset = true;
				return;
			}
			if (s_Building != null)
			{
				go.m_Pending = true;
				s_Building.Add(go);
			}
			s_Objects.Add(go);
		}

		internal static bool IsLive(GameObject go) { return !go.m_IsAsset && !go.m_Pending && !go.m_Destroyed; }

		/// <summary>Runs a prefab builder: what it creates is an asset, never alive.</summary>
		internal static T BuildAsset<T>(Func<T> build)
		{
			s_AssetDepth++;
			try
			{
				return build();
			}
			finally
			{
				s_AssetDepth--;
			}
		}

		/// <summary>Runs a scene builder, then brings what it created alive: Awake/OnEnable in creation
		/// order for the active ones.</summary>
		internal static void BuildScene(Action build)
		{
			List<GameObject> outer = s_Building;
			List<GameObject> created = new List<GameObject>();
			s_Building = created;
			try
			{
				build();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				s_Building = outer;
			}
			foreach (GameObject go in created)
			{
				go.m_Pending = false;
				if (go.m_Destroyed)
					continue;
				foreach (Component c in go.m_Components)
					s_Live.Add(c);
			}
			foreach (GameObject go in created)
			{
				if (!go.m_Destroyed && go.activeInHierarchy)
				{
					foreach (Component c in go.m_Components.ToArray())
						Activate(c);
				}
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (!IsLive(c.m_GameObject))
				return;
			s_Live.Add(c);
			if (c.m_GameObject.activeInHierarchy)
				Activate(c);
		}

		/// <summary>Brings a freshly copied tree alive (Instantiate).</summary>
		internal static void TreeCreated(GameObject root)
		{
			if (!IsLive(root))
				return;
			AddTree(root.m_Transform);
			if (root.activeInHierarchy)
				ActivateTree(root.m_Transform);
		}

		static void AddTree(Transform t)
		{
			foreach (Component c in t.m_GameObject.m_Components)
				s_Live.Add(c);
			foreach (Transform child in t.m_Children)
				AddTree(child);
		}

		/// <summary>Awake the first time, then OnEnable if enabled, for a MonoBehaviour on an active live object.</summary>
		static void Activate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb == null || mb.m_Destroyed || !IsLive(mb.m_GameObject) || !mb.m_GameObject.activeInHierarchy)
				return;
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Messages.Call(mb, "Awake", null, false);
				if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
					return;
			}
			if (mb.m_Enabled && !mb.m_EnableCalled)
			{
				mb.m_EnableCalled = true;
				if (!mb.m_Started)
					s_StartQueue.Add(mb);
				Messages.Call(mb, "OnEnable", null, false);
			}
		}

		static void Deactivate(MonoBehaviour mb)
		{
			if (!mb.m_EnableCalled)
				return;
			mb.m_EnableCalled = false;
			Messages.Call(mb, "OnDisable", null, false);
		}

		static void ActivateTree(Transform t)
		{
			foreach (Component c in t.m_GameObject.m_Components.ToArray())
				Activate(c);
			foreach (Transform child in t.m_Children.ToArray())
			{
				if (child.m_GameObject.m_ActiveSelf && (object)child.m_Parent == t)
					ActivateTree(child);
			}
		}

		static void DeactivateTree(Transform t)
		{
			foreach (Component c in t.m_GameObject.m_Components.ToArray())
			{
				if (c is Animator)
					((Animator)c).m_Init = false;
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null)
					continue;
				Deactivate(mb);
				Coroutines.StopAll(mb);
			}
			foreach (Transform child in t.m_Children.ToArray())
			{
				if (child.m_GameObject.m_ActiveSelf && (object)child.m_Parent == t)
					DeactivateTree(child);
			}
		}

		/// <summary>Called after activeSelf or the parent changed; was = activeInHierarchy before.</summary>
		internal static void ActiveChanged(GameObject go, bool was)
		{
			if (!IsLive(go))
				return;
			bool now = go.activeInHierarchy;
			if (was == now)
				return;
			if (now)
				ActivateTree(go.m_Transform);
			else
				DeactivateTree(go.m_Transform);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b is Animator && !b.m_Enabled)
				((Animator)b).m_Init = false;
			MonoBehaviour mb = b as MonoBehaviour;
			if ((object)mb == null || !IsLive(mb.m_GameObject) || !mb.m_GameObject.activeInHierarchy)
				return;
			if (mb.m_Enabled)
				Activate(mb);
			else
				Deactivate(mb);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed)
				return;
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				DestroyGameObject(go);
				return;
			}
			Component c = obj as Component;
			if ((object)c == null)
			{
				obj.m_Destroyed = true;
				return;
			}
			if (c is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				Deactivate(mb);
				if (mb.m_Awoken)
					Messages.Call(mb, "OnDestroy", null, false);
				Coroutines.StopAll(mb);
			}
			c.m_Destroyed = true;
			c.m_GameObject.m_Components.Remove(c);
		}

		static void DestroyGameObject(GameObject root)
		{
			List<GameObject> tree = new List<GameObject>();
			Gather(root.m_Transform, tree);
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					if (c is MonoBehaviour)
						Deactivate((MonoBehaviour)c);
				}
			}
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && mb.m_Awoken && !mb.m_Destroyed)
						Messages.Call(mb, "OnDestroy", null, false);
				}
			}
			Transform parent = root.m_Transform.m_Parent;
			if ((object)parent != null)
				parent.m_Children.Remove(root.m_Transform);
			foreach (GameObject go in tree)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components)
				{
					c.m_Destroyed = true;
					if (c is MonoBehaviour)
						Coroutines.StopAll((MonoBehaviour)c);
				}
			}
		}

		static void Gather(Transform t, List<GameObject> list)
		{
			list.Add(t.m_GameObject);
			foreach (Transform child in t.m_Children)
				Gather(child, list);
		}

		/// <summary>Destroys at once every live root object not kept by DontDestroyOnLoad (scene load).</summary>
		internal static void DestroySceneObjects()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed && !go.m_Pending && (object)go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad)
					DestroyGameObject(go);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			Invocation inv = new Invocation();
			inv.owner = owner;
			inv.method = method;
			inv.due = Time.time + time;
			s_Invokes.Add(inv);
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in s_Invokes.ToArray())
			{
				if (inv.owner.m_Destroyed)
				{
					s_Invokes.Remove(inv);
					continue;
				}
				if (Time.time < inv.due)
					continue;
				s_Invokes.Remove(inv);
				if (!Messages.Call(inv.owner, inv.method, null, false))
					Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
			}
		}

		/// <summary>Start, once, for every enabled MonoBehaviour that has not had it yet.</summary>
		static void RunStarts()
		{
			while (s_StartQueue.Count > 0)
			{
				MonoBehaviour[] batch = s_StartQueue.ToArray();
				s_StartQueue.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					if (mb.m_Destroyed || mb.m_Started || !mb.m_EnableCalled)
						continue;
					mb.m_Started = true;
					Messages.Call(mb, "Start", null, false);
				}
			}
		}

		/// <summary>Calls a message on every started, enabled MonoBehaviour that defines it.</summary>
		static void Broadcast(string message)
		{
			Component[] all = s_Live.ToArray();
			foreach (Component c in all)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed || !mb.m_Started || !mb.m_EnableCalled)
					continue;
				if (Messages.Has(mb.GetType(), message))
					Messages.Call(mb, message, null, false);
			}
		}

		/// <summary>Sends a message with one argument to every live MonoBehaviour on an active object.</summary>
		internal static void SendToAll(string message, object arg)
		{
			foreach (Component c in s_Live.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
					continue;
				if (Messages.Has(mb.GetType(), message))
					Messages.Call(mb, message, arg, arg != null);
			}
		}

		/// <summary>One frame. See Loop.cs's header for the order.</summary>
		internal static void Step()
		{
			Time.BeginFrame();
			SceneManagement.SceneManager.ProcessLoads();
			if (Time.frameCount == 1)
				SendToAll("OnApplicationFocus", true);   // the player window has the focus from the start
			RunStarts();
			s_FixedAccumulator += Time.deltaTime;
			double fixedStep = Time.fixedDeltaTime;
			while (fixedStep > 0.0 && s_FixedAccumulator >= fixedStep - 1e-9)
			{
				s_FixedAccumulator -= fixedStep;
				Time.BeginFixed();
				Broadcast("FixedUpdate");
				Physics2D.Step();
				Time.EndFixed();
				RunStarts();
			}
			Broadcast("Update");
			RunInvokes();
			Coroutines.RunFrame();
			Animator.UpdateAll(Time.deltaTime);
			Broadcast("LateUpdate");
			Coroutines.RunEndOfFrame();
			RunDestroyQueue();
			if (Application.s_QuitPending && !Application.s_QuitDone)
				Quit();
			s_Objects.RemoveAll(go => go.m_Destroyed);
			s_Live.RemoveAll(c => c.m_Destroyed);
		}

		/// <summary>Application.Quit's effect: OnApplicationQuit to every script, PlayerPrefs saved, every
		/// object destroyed (OnDisable/OnDestroy), as the Unity player does when it closes.</summary>
		static void Quit()
		{
			SendToAll("OnApplicationQuit", null);
			PlayerPrefs.Save();
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed && !go.m_Pending && (object)go.m_Transform.m_Parent == null)
					DestroyGameObject(go);
			}
			Application.s_QuitDone = true;
		}

		static void RunDestroyQueue()
		{
			for (int round = 0; round < 100 && s_DestroyQueue.Count > 0; round++)
			{
				List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
				foreach (KeyValuePair<Object, float> e in s_DestroyQueue)
				{
					if (Time.time >= e.Value)
						due.Add(e);
				}
				if (due.Count == 0)
					return;
				foreach (KeyValuePair<Object, float> e in due)
					s_DestroyQueue.Remove(e);
				foreach (KeyValuePair<Object, float> e in due)
					DestroyNow(e.Key);
			}
		}
	}

	/// <summary>Unity messages: methods found by name (any access) on a MonoBehaviour's class and its bases
	/// below MonoBehaviour, called with 0 or 1 argument.</summary>
	internal static class Messages
	{
		static Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		static MethodInfo[] Find(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_Cache.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				s_Cache[type] = byName;
			}
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found))
				return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1)
						continue;
					// the most derived declaration of each signature wins (virtual calls dispatch anyway)
					bool shadowed = false;
					foreach (MethodInfo k in list)
					{
						if (SameParameters(k, m))
							shadowed = true;
					}
					if (!shadowed)
						list.Add(m);
				}
			}
			found = list.ToArray();
			byName[name] = found;
			return found;
		}

		static bool SameParameters(MethodInfo a, MethodInfo b)
		{
			ParameterInfo[] pa = a.GetParameters(), pb = b.GetParameters();
			return pa.Length == pb.Length && (pa.Length == 0 || pa[0].ParameterType == pb[0].ParameterType);
		}

		internal static bool Has(Type type, string name) { return Find(type, name).Length > 0; }

		/// <summary>Calls the message; true if the class has a method of that name. Without an argument only
		/// a method without parameters is called, except for SendMessage (sent), which gives a one-parameter
		/// method its default value. A returned IEnumerator is started as a coroutine; an exception is logged.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object arg, bool hasArg, bool sent = false)
		{
			MethodInfo[] methods = Find(mb.GetType(), name);
			if (methods.Length == 0)
				return false;
			MethodInfo chosen = null;
			object[] args = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (hasArg && ps.Length == 1 && Fits(ps[0].ParameterType, arg))
				{
					chosen = m;
					args = new object[] { arg };
					break;
				}
			}
			if (chosen == null)
			{
				foreach (MethodInfo m in methods)
				{
					if (m.GetParameters().Length == 0)
					{
						chosen = m;
						break;
					}
				}
			}
			if (chosen == null)
			{
				MethodInfo m = methods[0];
				Type pt = m.GetParameters()[0].ParameterType;
				if (!sent && !hasArg)
					return false;
				if (hasArg)
				{
					Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": the argument does not match the parameter type " + pt.Name);
					return true;
				}
				chosen = m;
				args = new object[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
			}
			object result = null;
			try
			{
				result = chosen.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
				mb.StartCoroutine(routine);
			return true;
		}

		static bool Fits(Type t, object arg)
		{
			if (arg == null)
				return !t.IsValueType || Nullable.GetUnderlyingType(t) != null;
			return t.IsInstanceOfType(arg);
		}

		/// <summary>SendMessage: every MonoBehaviour of an active object (disabled ones too, as Unity).</summary>
		internal static void Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
		{
			bool found = go.activeInHierarchy && SendTo(go, name, arg, hasArg);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void Broadcast(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
		{
			bool found = go.activeInHierarchy && BroadcastTo(go.m_Transform, name, arg, hasArg);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + name + " has no receiver!");
		}

		static bool SendTo(GameObject go, string name, object arg, bool hasArg)
		{
			bool found = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && !mb.m_Destroyed && Call(mb, name, arg, hasArg, true))
					found = true;
			}
			return found;
		}

		static bool BroadcastTo(Transform t, string name, object arg, bool hasArg)
		{
			bool found = SendTo(t.m_GameObject, name, arg, hasArg);
			foreach (Transform child in t.m_Children.ToArray())
			{
				if (child.m_GameObject.m_ActiveSelf && BroadcastTo(child, name, arg, hasArg))
					found = true;
			}
			return found;
		}
	}
}
