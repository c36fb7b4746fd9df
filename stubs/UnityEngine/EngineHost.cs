// The engine stand-in's host-facing side (not Unity API): the start program (host/) and the tests drive
// the engine through this class, in the place of the Unity player.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		static Dictionary<string, Func<GameObject>> s_PrefabBuilders = new Dictionary<string, Func<GameObject>>();
		static Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

		/// <summary>A fresh world, for a test: every object gone (marked destroyed, without callbacks), time,
		/// frame count, input, Random, the active scene and the scene, prefab and animator-state registries
		/// cleared; unsaved PlayerPrefs dropped (read again from the file). Handlers on
		/// SceneManager.sceneLoaded are kept.</summary>
		public static void Reset()
		{
			foreach (GameObject go in World.LiveObjects())
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components)
					c.m_Destroyed = true;
			}
			World.Reset();
			Coroutines.Reset();
			Physics2D.Reset();
			Animator.Reset();
			Camera.Reset();
			Time.Reset();
			Input.Reset();
			Random.Reset();
			SceneManager.Reset();
			Resources.Reset();
			LayerMask.Reset();
			Application.Reset();
			Screen.Reset();
			QualitySettings.Reset();
			PlayerPrefs.Reload();
			Object.ResetIds();
			s_PrefabBuilders.Clear();
			s_Prefabs.Clear();
		}

		/// <summary>Registers a scene for SceneManager.LoadScene/LoadSceneAsync (build index = registration
		/// order). The builder creates the scene's objects (new GameObject, AddComponent, fields set as in the
		/// inspector); they get Awake/OnEnable only when it returns, in creation order, active ones only.</summary>
		public static void RegisterScene(string name, Action build) { SceneManager.Register(name, build); }

		/// <summary>Registers a prefab asset under a Resources path. Its builder runs once, lazily; what it
		/// creates is an asset: never alive (no messages), not found by GameObject.Find or FindObjectsOfType,
		/// untouched by scene loads. Instantiate gives live copies.</summary>
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			s_PrefabBuilders[path] = build;
			s_Prefabs.Remove(path);
		}

		/// <summary>The prefab registered under the path (built on first use).</summary>
		public static GameObject Prefab(string path)
		{
			GameObject prefab = FindPrefab(path);
			if ((object)prefab == null)
				throw new KeyNotFoundException("No prefab registered under '" + path + "'.");
			return prefab;
		}

		internal static GameObject FindPrefab(string path)
		{
			GameObject prefab;
			if (path == null)
				return null;
			if (s_Prefabs.TryGetValue(path, out prefab))
				return prefab;
			Func<GameObject> build;
			if (!s_PrefabBuilders.TryGetValue(path, out build))
				return null;
			prefab = World.BuildAsset(build);
			s_Prefabs[path] = prefab;
			return prefab;
		}

		/// <summary>Runs one frame.</summary>
		public static void Step() { World.Step(); }

		/// <summary>Runs frames one after the other.</summary>
		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
				World.Step();
		}

		/// <summary>Presses (true) or releases (false) a key; Input sees it from the next frame.</summary>
		public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }

		/// <summary>The names Input.GetJoystickNames answers (connected pads).</summary>
		public static void SetJoystickNames(params string[] names) { Input.SetJoystickNames(names); }

		/// <summary>Gives the animator controller of that name its states; the first is its default state.</summary>
		public static void RegisterAnimatorStates(string controllerName, params AnimState[] states)
		{
			Animator.RegisterStates(controllerName, states);
		}

		/// <summary>The controller asset of that name (the same object for the same name), to put on an
		/// Animator's runtimeAnimatorController or as an AnimatorOverrideController's base. Its
		/// animationClips hold one clip per registered state, named with the state's short name.</summary>
		public static RuntimeAnimatorController AnimatorController(string name) { return Animator.Controller(name); }

		/// <summary>True once Application.Quit took effect (at the end of the frame it was called in, after
		/// OnApplicationQuit and the destruction of every object).</summary>
		public static bool QuitRequested { get { return Application.s_QuitDone; } }

		/// <summary>An animator state: full path name ("Base Layer.attack.attackA", its short name the last
		/// part; "Base Layer." is put in front of a name without it), length in seconds, whether it loops, the
		/// state it goes to when it ends (for a state that does not loop), events, collider windows and parameter
		/// transitions.
		/// Other states are named as Play takes them: full path, short name or path below the layer.</summary>
		public sealed class AnimState
		{
			internal readonly string Name;
			internal readonly float Length;
			internal readonly bool Loop;
			internal readonly string Next;
			internal readonly List<AnimEvent> Events = new List<AnimEvent>();
			internal readonly List<AnimTransition> Transitions = new List<AnimTransition>();
			internal readonly List<AnimWindow> Windows = new List<AnimWindow>();

			public AnimState(string name, float length = 1f, bool loop = false, string next = null)
			{
				Name = name.StartsWith("Base Layer.") ? name : "Base Layer." + name;
				Length = length;
				Loop = loop;
				Next = next;
			}

			/// <summary>Adds an event: at time seconds into the state (every loop), SendMessage(function,
			/// argument) on the animator's object; argument null, a string, an int or a float.</summary>
			public AnimState Event(float time, string function, object argument = null)
			{
				Events.Add(new AnimEvent { Time = time, Function = function, Argument = argument });
				return this;
			}

			/// <summary>Adds a window, as a clip's curve on a collider's enabled flag (a hit window): the
			/// Collider2D of the object at path below the animator's is enabled from time from until time to
			/// in this state (every loop), and disabled in every other state of the controller.</summary>
			public AnimState Enable(string path, float from, float to)
			{
				Windows.Add(new AnimWindow { Path = path, From = from, To = to });
				return this;
			}

			/// <summary>Adds a window as Enable does, whose clip also curves the BoxCollider2D's size and offset: the
			/// box takes them while the window is open and keeps them until another window gives it others.</summary>
			public AnimState Enable(string path, float from, float to, Vector2 size, Vector2 offset)
			{
				Windows.Add(new AnimWindow { Path = path, From = from, To = to, Size = size, Offset = offset });
				return this;
			}

			/// <summary>Adds a transition: go to target as soon as the bool or int parameter equals value or, with
			/// an exit time (normalized, as Unity's), only if it does when the state's time passes that point.</summary>
			public AnimState When(string parameter, object value, string target, float exitTime = -1f)
			{
				Transitions.Add(new AnimTransition { Parameter = parameter, Value = value, Target = target, ExitTime = exitTime });
				return this;
			}
		}

		internal sealed class AnimEvent
		{
			public float Time;
			public string Function;
			public object Argument;
		}

		internal sealed class AnimWindow
		{
			public string Path;
			public float From;
			public float To;
			public Vector2? Size;
			public Vector2 Offset;
		}

		internal sealed class AnimTransition
		{
			public string Parameter;
			public object Value;
			public string Target;
			public float ExitTime;
		}
	}
}
