// Stands in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode). A scene is the builder
// that the host registered under its name (EngineHost.RegisterScene); its build index is its registration
// order. When a load takes effect: LoadScene at the start of the next frame; LoadSceneAsync at the start
// of the first later frame where its allowSceneActivation is true. Loads run in the order
// asked. A load destroys every root object not kept by DontDestroyOnLoad (OnDisable/OnDestroy), runs the
// builder, gives its objects Awake/OnEnable, raises sceneLoaded, then sends OnLevelWasLoaded(buildIndex) (not
// for the program's first scene, as Unity);
// their Start comes before their first Update, in the same frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		internal string m_Name;
		internal int m_BuildIndex;

		public string name { get { return m_Name; } }
	}

	public class SceneManager
	{
		static Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		static List<string> s_Order = new List<string>();
		static List<KeyValuePair<string, AsyncOperation>> s_Queue = new List<KeyValuePair<string, AsyncOperation>>();
		static Scene s_Active = new Scene { m_Name = "", m_BuildIndex = -1 };

		/// <summary>Raised after a scene's objects had Awake/OnEnable. Kept across EngineHost.Reset.</summary>
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		internal static void Reset()
		{
			s_Builders.Clear();
			s_Order.Clear();
			s_Queue.Clear();
			s_Active = new Scene { m_Name = "", m_BuildIndex = -1 };
		}

		internal static void Register(string name, Action build)
		{
			if (!s_Builders.ContainsKey(name))
				s_Order.Add(name);
			s_Builders[name] = build;
		}

		public static Scene GetActiveScene() { return s_Active; }

		public static void LoadScene(string sceneName)
		{
			if (Known(sceneName))
				s_Queue.Add(new KeyValuePair<string, AsyncOperation>(sceneName, null));
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			if (!Known(sceneName))
				return null;
			AsyncOperation op = new AsyncOperation();
			s_Queue.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
			return op;
		}

		static bool Known(string sceneName)
		{
			if (sceneName != null && s_Builders.ContainsKey(sceneName))
				return true;
			Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
			return false;
		}

		/// <summary>Start of a frame: carries out the loads that are due.</summary>
		internal static void ProcessLoads()
		{
			// a load asked for while these run (e.g. in an Awake) waits for the next frame
			for (int n = s_Queue.Count; n > 0 && s_Queue.Count > 0; n--)
			{
				KeyValuePair<string, AsyncOperation> next = s_Queue[0];
				if (next.Value != null && !next.Value.allowSceneActivation)
					return;
				s_Queue.RemoveAt(0);
				Load(next.Key);
				if (next.Value != null)
					next.Value.m_Done = true;
			}
		}

		static void Load(string sceneName)
		{
			World.DestroySceneObjects();
			bool first = s_Active.m_BuildIndex < 0;
			s_Active = new Scene { m_Name = sceneName, m_BuildIndex = s_Order.IndexOf(sceneName) };
			World.BuildScene(s_Builders[sceneName]);
			UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
			if (handler != null)
			{
				try
				{
					handler(s_Active, LoadSceneMode.Single);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			if (!first)
				World.SendToAll("OnLevelWasLoaded", s_Active.m_BuildIndex);
		}
	}
}
