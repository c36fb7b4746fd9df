// SoulMgr's two soul prefabs: a soul and a big soul (worth ten) that monsters drop and a hero takes by
// walking over them; every hero's bag gets its value.
using UnityEngine;

namespace Solvenex.Host
{
	internal static class SoulPrefab
	{
		public const string SoulPath = "Items/soul";
		public const string BigSoulPath = "Items/soul_big";

		public static void Register()
		{
			EngineHost.RegisterPrefab(SoulPath, () => Create("soul", 1));
			EngineHost.RegisterPrefab(BigSoulPath, () => Create("soul_big", 10));
		}

		static GameObject Create(string name, int value)
		{
			DictionaryOfGameLanguageAndString shownName = value > 1 ? Build.Lang("Big soul", "大灵魂") : Build.Lang("Soul", "灵魂");
			Soul soul = ItemPrefabs.Item<Soul>(name, true, shownName, Build.Lang("Spend souls on talents.", "灵魂可用来学习天赋。"));
			soul.value = value;
			return soul.gameObject;
		}
	}
}
