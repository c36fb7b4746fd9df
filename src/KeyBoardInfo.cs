using System;
using UnityEngine;

namespace Solvenex
{
	/// <summary>
	/// A keyboard key's picture and name. A struct: an unbound key is default(KeyBoardInfo), whose
	/// null sprite hides the key.
	/// </summary>
	[Serializable]
	public struct KeyBoardInfo
	{
		public Sprite sprite;
		public string name;
	}
}
