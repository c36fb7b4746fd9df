// The host's public entry, in the Unity player's place: registers the scenes (in build order, the first scene
// first), prefabs and animator controllers, and loads the first scene. A scene or prefab builder is registered
// here with one line.
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Solvenex.Host
{
	public static class Player
	{
		public const string FirstScene = SplashScene.Name;

		/// <summary>Registers every scene, prefab and animator controller.</summary>
		public static void Register()
		{
			StageContents.Clear();
			SplashScene.Register();
			MainMenuScene.Register();
			GameLobbyScene.Register();
			TestToolsScene.Register();
			LoadDataScene.Register();
			GeniusScene.Register();
			StartStageScene.Register();
			StagesScene.Register();
			Chapter0Scene.Register();
			TutorScene.Register();
			ServerUnitPrefab.Register();
			HeroPrefab.Register();
			EquipmentPrefabs.Register();
			WeaponPrefabs.Register();
			SkillPrefabs.Register();
			RecordMgrPrefab.Register();
			BagSystemPrefab.Register();
			SoulPrefab.Register();
			CharacterInfoPrefab.Register();
			DialogBoxPrefab.Register();
			MonsterPrefabs.Register();
			MonsterKinds.Register();
			DarkMonsters.Register();
			TutorUIPrefab.Register();
			DamageValuePrefab.Register();
			HitEffects.Register();
			Transformations.Register();
			Traps.Register();
			BossRooms.Register();
			ItemPrefabs.Register();
			PropPrefabs.Register();
			NpcPrefabs.Register();
			Shops.Register();
			NpcStages.Register();
		}

		/// <summary>Registers everything and loads the first scene (it comes alive in the first frame).</summary>
		public static void Boot()
		{
			Register();
			SceneManager.LoadScene(TestToolsScene.FirstScene(FirstScene));
		}

		/// <summary>Runs script lines (see Script) until they end or the program ends; returns what they
		/// printed.</summary>
		public static string Play(string script)
		{
			StringWriter output = new StringWriter();
			foreach (string line in script.Split('\n'))
			{
				if (!Script.Run(line, output))
					break;
			}
			return output.ToString();
		}
	}
}
