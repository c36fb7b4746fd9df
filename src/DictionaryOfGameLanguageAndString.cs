using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex
{
	/// <summary>
	/// A text in each language, filled in the inspector. Keys and values are kept in two
	/// index-aligned lists, which serialize; reading a language that has no entry throws.
	/// </summary>
	[Serializable]
	public class DictionaryOfGameLanguageAndString
	{
		[SerializeField]
		List<GameLanguage> keys = new List<GameLanguage>();
		[SerializeField]
		List<string> values = new List<string>();

		public string this[GameLanguage key]
		{
			get
			{
				int index = keys.IndexOf(key);
				if (index < 0)
				{
					throw new KeyNotFoundException("no text for " + key);
				}
				return values[index];
			}
		}

		public int Count
		{
			get { return keys.Count; }
		}

		public bool ContainsKey(GameLanguage key)
		{
			return keys.Contains(key);
		}

		/// <summary>
		/// Adds an entry, as the inspector does.
		/// </summary>
		public void Add(GameLanguage key, string value)
		{
			keys.Add(key);
			values.Add(value);
		}
	}
}
