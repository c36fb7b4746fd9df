/*
 * Shows one randomly chosen line from a list of per-language strings, in the current game
 * language, on a text element.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Solvenex
{
	public class EvilTalk : MonoBehaviour
	{
		public List<DictionaryOfGameLanguageAndString> talking_list;
		public Text talking_text;

		public void Talking()
		{
			// The integer overload of Random.Range excludes its upper bound, so rand stays within
			// 0..Count-1.
			int rand = UnityEngine.Random.Range(0, talking_list.Count);
			talking_text.text = talking_list[rand][GameSettingMgr.singleton.language];
		}
	}
}
