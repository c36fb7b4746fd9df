// The game's developer tools, as a developer pressed Play with them in the scene. The setting TEST_SCENE (an
// environment variable) turns them on; without it nothing changes.
// - TEST_SCENE names a stage (or several, with commas): the program starts in the main menu, which holds TestScene, which makes the first
//   stage change of a game (out of the start stage's hall) go to the first one named, and TestSceneBatch with
//   them all (a click on it starts the batch); the named stage holds TempStageCtrl; the networked "system"
//   holds TestThings, the server's hotkeys.
// - TEST_SCENE=TestTools: the program starts in the "TestTools" scene instead of the splash. It holds the tools
//   that need no game, with their inspector values, and a clickable entry for each of their inspector buttons.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Solvenex.Host
{
	internal static class TestToolsScene
	{
		public const string Name = "TestTools";
		public const string Setting = "TEST_SCENE";

		/// <summary>The stages TEST_SCENE names (none when it is not set or names the tools' scene).</summary>
		public static string[] Stages
		{
			get
			{
				string value = Environment.GetEnvironmentVariable(Setting);
				if (string.IsNullOrEmpty(value) || value == Name)
					return new string[0];
				return value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			}
		}

		/// <summary>The scene the program starts in, as a developer pressed Play there: this one when the
		/// setting names it, the main menu when it names stages (TestScene acts on the next load that has a
		/// "system", which must be a game's).</summary>
		public static string FirstScene(string usual)
		{
			if (Environment.GetEnvironmentVariable(Setting) == Name)
				return Name;
			return Stages.Length > 0 ? MainMenuScene.Name : usual;
		}

		public static void Register()
		{
			EngineHost.RegisterScene(Name, Create);
			if (Stages.Length > 0)
				StageContents.Add(Stages[0], stage => stage.gameObject.AddComponent<TempStageCtrl>());
		}

		/// <summary>The main menu's tools: TestScene and TestSceneBatch, kept across loads.</summary>
		public static void MenuTools()
		{
			string[] stages = Stages;
			if (stages.Length == 0)
				return;
			TestScene test = new GameObject("TestScene").AddComponent<TestScene>();
			test.isTestScene = true;
			test.test_scene = stages[0];
			test.gameLevel = Level(stages[0]);
			GameObject batchObj = new GameObject("TestSceneBatch");
			TestSceneBatch batch = batchObj.AddComponent<TestSceneBatch>();
			batch.testScenes_list = new List<string>(stages);
			Pointer.On(batchObj, null, batch.startTestBatch);
		}

		/// <summary>The networked system's tool: TestThings.</summary>
		public static void SystemTools(GameObject system)
		{
			if (Stages.Length > 0)
				system.AddComponent<TestThings>().magicCrystal_prefab = EngineHost.Prefab(PropPrefabs.Crystal);
		}

		/// <summary>The level a stage name carries ("level_3_..."), else the first.</summary>
		static StageLevel Level(string stage)
		{
			int level;
			if (stage.StartsWith("level_") && stage.Length > 6 && int.TryParse(stage.Substring(6, 1), out level) && level >= 1 && level <= 5)
				return (StageLevel)(level - 1);
			return StageLevel.level_1;
		}

		static void Create()
		{
			MainMenuScene.MainCamera();
			GameObject ui = new GameObject("UI_Root");
			Build.Text(ui.transform, "title", "Test tools", 0f, 400f);

			TestGameSetting setting = new GameObject("TestGameSetting").AddComponent<TestGameSetting>();
			setting.type_list = new List<ControllerType> { ControllerType.KeyBoard };
			setting.player_num = 1;
			new GameObject("TestSetPlay").AddComponent<TestSetPlay>();
			new GameObject("TestSetStagePrefab").AddComponent<TestSetStagePrefab>();
			new GameObject("TestInitialStageLib").AddComponent<TestInitialStageLib>().stage_lib_path = "Scenes/Stages";
			TestInitialStageListFile listFile = new GameObject("TestInitialStageListFile").AddComponent<TestInitialStageListFile>();
			listFile.stage_scenes_path = "Scenes/Stages";
			listFile.stage_list_file_path = "Resources/Stages_List.txt";
			Button(ui.transform, "Write the stage list", 200f, listFile.InitialStageListFile);

			TestSetEntityLayer layer = new GameObject("TestSetEntityLayer").AddComponent<TestSetEntityLayer>();
			layer.target = new GameObject("entity");
			Build.Child(layer.target.transform, "body").AddComponent<SpriteRenderer>();
			Build.Child(layer.target.transform, "shadow").AddComponent<SpriteRenderer>();
			Button(ui.transform, "Set the entity's layers", 120f, layer.setEntityLayerForTarget);

			new GameObject("TestDebuff").AddComponent<TestDebuff>();
			TestParticleMove particle = new GameObject("TestParticleMove").AddComponent<TestParticleMove>();
			particle.veloci = new Vector3(1f, 0f, 0f);
			particle.isMove = true;
			new GameObject("TestScript").AddComponent<TestScript>();
			GameObject netTransform = new GameObject("TestNetTransform");
			netTransform.AddComponent<NetworkIdentity>();
			netTransform.AddComponent<TestNetTransform>();

			// the legacy network's test pair, on this machine only
			TestNetServer server = new GameObject("TestNetServer").AddComponent<TestNetServer>();
			server.serverPort = 25000;
			Button(ui.transform, "Start the server", 40f, server.startServer);
			TestNetClient client = new GameObject("TestNetClient").AddComponent<TestNetClient>();
			client.ServerIpToConnect = "127.0.0.1";
			client.port = server.serverPort;
			Button(ui.transform, "Connect", -40f, client.connect);

			new GameObject("Test_Steamworks").AddComponent<Test_Steamworks>();
			new GameObject("TestSteamGameLobby").AddComponent<TestSteamGameLobby>();
		}

		/// <summary>An inspector button, as a text to click.</summary>
		static void Button(Transform ui, string label, float y, Action click)
		{
			Pointer.On(Build.Text(ui, label, label, 0f, y).gameObject, null, click);
		}
	}
}
