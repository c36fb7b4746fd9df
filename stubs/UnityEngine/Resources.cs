// Stands in for UnityEngine.Resources and TextAsset. Load(path) answers the prefab that the host
// registered under that path (EngineHost.RegisterPrefab), else a TextAsset read from the file
// AppContext.BaseDirectory + "Resources/" + path with the extension .txt, .json or .bytes (the game's build
// copies src/Resources there), else null. Repeated loads give the same object, as Unity does.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal string m_Text;

		public string text { get { return m_Text; } }
	}

	public sealed class Resources
	{
		static Dictionary<string, TextAsset> s_Texts = new Dictionary<string, TextAsset>();

		internal static void Reset() { s_Texts.Clear(); }

		public static Object Load(string path)
		{
			GameObject prefab = EngineHost.FindPrefab(path);
			if ((object)prefab != null)
				return prefab;
			return LoadText(path);
		}

		/// <summary>The prefab itself for GameObject, its component for a component type, a TextAsset.</summary>
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(TextAsset))
				return (T)(Object)LoadText(path);
			GameObject prefab = EngineHost.FindPrefab(path);
			if ((object)prefab == null)
				return null;
			if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object))
				return (T)(Object)prefab;
			return prefab.GetComponent<T>();
		}

		static TextAsset LoadText(string path)
		{
			TextAsset asset;
			if (s_Texts.TryGetValue(path, out asset))
				return asset;
			string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (string ext in new string[] { ".txt", ".json", ".bytes" })
			{
				if (File.Exists(basePath + ext))
				{
					asset = new TextAsset();
					asset.m_Text = File.ReadAllText(basePath + ext);
					asset.name = Path.GetFileName(path);
					s_Texts[path] = asset;
					return asset;
				}
			}
			return null;
		}
	}
}
