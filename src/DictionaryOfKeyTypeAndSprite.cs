using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex
{
	/// <summary>
	/// A sprite for each input key, filled in the inspector. Keys and values are kept in two
	/// index-aligned lists, which serialize; reading a key that has no entry throws.
	/// </summary>
	[Serializable]
	public class DictionaryOfKeyTypeAndSprite
	{
		[SerializeField]
		List<InputController.KeyType> keys = new List<InputController.KeyType>();
		[SerializeField]
		List<Sprite> values = new List<Sprite>();

		public Sprite this[InputController.KeyType key]
		{
			get
			{
				int index = keys.IndexOf(key);
				if (index < 0)
				{
					throw new KeyNotFoundException("no sprite for " + key);
				}
				return values[index];
			}
		}

		/// <summary>
		/// Adds an entry, as the inspector does.
		/// </summary>
		public void Add(InputController.KeyType key, Sprite value)
		{
			keys.Add(key);
			values.Add(value);
		}
	}
}
