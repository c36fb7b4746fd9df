/*
 * Keeps one process-wide set of typed key-value stores, one dictionary each for int, float, string
 * and bool values, reached through a lazily created singleton. The four stores are independent, so
 * the same key can hold an int and a string at once without conflict. Setters insert or overwrite,
 * getters fall back to a caller-supplied value when a key is absent, and cleanGameData empties all
 * four stores together.
 */
using System.Collections.Generic;

namespace Solvenex
{
	public class GameDataHolder
	{
		/// <summary>
		/// The constructor is private, so instances come only from getSingleton, and all four
		/// dictionaries are created here so no getter or setter meets a null map.
		/// </summary>
		private GameDataHolder(){
			map_int = new Dictionary<string, int> ();
			map_float = new Dictionary<string, float> ();
			map_string = new Dictionary<string, string> ();
			map_bool = new Dictionary<string, bool> ();
		}

		private Dictionary<string ,int > map_int ;
		private Dictionary<string ,float > map_float;
		private Dictionary<string ,string > map_string;
		private Dictionary<string ,bool > map_bool;

		private static GameDataHolder gameDataHolder;
		/// <summary>
		/// Creates the instance on the first call and returns that same instance on every later
		/// call.
		/// </summary>
		public static GameDataHolder getSingleton()
		{
			if (gameDataHolder == null) {
				gameDataHolder = new GameDataHolder ();
			}
			return gameDataHolder;
		}
			

		//-------------------------For Set Value
		public void setInt(string key,int value)
		{
			// Overwrites an existing entry or adds a new one, so calling setInt twice with one key
			// keeps only the last value; a null key makes the dictionary throw.
			if (map_int.ContainsKey (key)) 
			{
				map_int [key] = value;
			}
			else
			{
				map_int.Add (key, value);
			}
		}

		public void setFloat(string key,float value)
		{
			if (map_float.ContainsKey (key)) 
			{
				map_float [key] = value;
			}
			else
			{
				map_float.Add (key, value);
			}
		}

		public void setString(string key,string value)
		{
			if (map_string.ContainsKey (key)) {
				map_string [key] = value;
			} else {
				map_string.Add (key, value);
			}
		}

		public void setBool(string key,bool value)
		{
			if (map_bool.ContainsKey (key)) {
				map_bool [key] = value;
			} else {
				map_bool.Add (key, value);
			}
		}


		//-------------------------For Get Value------------------------------------


		public int getInt(string key,int default_value = 0)
		{
			// A missing key yields default_value: on an empty store getInt("x") returns 0 and
			// getInt("x", 5) returns 5, so a stored 0 looks the same as a missing key read with
			// the default.
			if (map_int.ContainsKey (key))
				return map_int [key];
			else
				return default_value;
		}

		public float getFloat(string key ,float default_value = 0)
		{
			if (map_float.ContainsKey (key))
				return map_float [key];
			else
				return default_value;
		}

		public string getString(string key,string default_value = null)
		{
			if (map_string.ContainsKey (key))
				return map_string [key];
			else
				return default_value;
		}

		public bool getBool(string key,bool default_value = false)
		{
			if (map_bool.ContainsKey (key))
				return map_bool [key];
			else
				return default_value;
		}


		//--------------------------clean all data--------------
		public void cleanGameData()
		{
			// Only the contents are cleared; the singleton and its dictionaries stay in place for
			// reuse.
			map_int.Clear ();
			map_float.Clear ();
			map_string.Clear ();
			map_bool.Clear ();
		}
	}

}
