// Stands in for UnityEngine.PlayerPrefs: ints and strings kept in a JSON file, at the path in the
// environment variable PLAYERPREFS_PATH, else PlayerPrefs.txt in the working folder. Loaded on first use;
// Save writes it (the engine also saves when the application quits, as Unity does).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class PlayerPrefs
	{
		// key -> [ "int" | "string", value ]
		static SortedDictionary<string, string[]> s_Values;

		static string FilePath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
				return string.IsNullOrEmpty(p) ? Path.Combine(Environment.CurrentDirectory, "PlayerPrefs.txt") : p;
			}
		}

		/// <summary>Forgets unsaved values: the file is read again on next use.</summary>
		internal static void Reload() { s_Values = null; }

		static SortedDictionary<string, string[]> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = new SortedDictionary<string, string[]>(StringComparer.Ordinal);
					string path = FilePath;
					if (File.Exists(path))
					{
						try
						{
							Dictionary<string, string[]> read = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path));
							if (read != null)
							{
								foreach (KeyValuePair<string, string[]> e in read)
									s_Values[e.Key] = e.Value;
							}
						}
						catch (Exception e)
						{
							Debug.LogError("PlayerPrefs: cannot read " + path + ": " + e.Message);
						}
					}
				}
				return s_Values;
			}
		}

		static string Get(string key, string type)
		{
			string[] v;
			if (key != null && Values.TryGetValue(key, out v) && v != null && v.Length == 2 && v[0] == type)
				return v[1];
			return null;
		}

		public static void SetInt(string key, int value) { Values[key] = new string[] { "int", value.ToString(System.Globalization.CultureInfo.InvariantCulture) }; }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, "int");
			int r;
			return v != null && int.TryParse(v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}

		public static void SetString(string key, string value) { Values[key] = new string[] { "string", value ?? "" }; }

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }

		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			string path = FilePath;
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			if (!string.IsNullOrEmpty(dir))
				Directory.CreateDirectory(dir);
			File.WriteAllText(path, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
